/**
 * The windows of the main menu.
 */
public enum GUIWindowType
{
	/// <summary>
	/// Every value needs a window in GUIMainMenu.initWindows, or looking it up throws.
	/// </summary>
	MAIN,
	PLAY,
	LOGIN,
	SETTINGS,
	CONTROLS,
	CREDITS,
	COMMUNITY_LEVELS
}
