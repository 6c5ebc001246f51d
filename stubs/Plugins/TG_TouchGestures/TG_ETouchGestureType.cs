// Stand-in for the touch-gesture asset's TG_ETouchGestureType (the asset is not available here).
public enum TG_ETouchGestureType
{
	PRESS_1_FINGER
}
