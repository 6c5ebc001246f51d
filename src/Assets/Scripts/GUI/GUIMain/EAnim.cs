// values of the player character animator's "pose": ride is the default, the others are played at random in the main menu
public enum EAnim
{
	/// <summary>
	/// As value 0, ride is also the default of an unset EAnim.
	/// </summary>
	ride,
	jump_goofy,
	jump_regular,
	look,
	flip,
	grab_indy,
	grab_melon,
	grab_mute,
	grab_nose,
	grab_tail,
	grab_method,
	grab_stalefish,
	wave,
	cheer
}
