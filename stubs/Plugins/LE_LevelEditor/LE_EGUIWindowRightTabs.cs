// Stand-in for the Multiplatform Runtime Level Editor asset's LE_EGUIWindowRightTabs (the asset is not available here).
public enum LE_EGUIWindowRightTabs
{
	LEVEL,
	TERRAIN,
	OBJECTS
}
