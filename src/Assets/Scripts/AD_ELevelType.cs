public enum AD_ELevelType
{
	MENU,
	GAME,
	INTERMEDIATE	// loading scenes: the ads stay as they are
}
