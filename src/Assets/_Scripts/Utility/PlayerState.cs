/// <summary>
/// PlayerController moves and records the player only in Ride.
/// </summary>
public enum PlayerState
{
	Ride,
	Dead,
	LevelEnd
}
