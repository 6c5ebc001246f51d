public static class PlayerLevel
{
	// the step from level n to level n + 1 needs n * XP_PER_LEVEL_STEP experience
	private const int XP_PER_LEVEL_STEP = 250;

	private static bool s_isNextLevel = false;

	// true after a reward has brought the player to a new level, until the main menu has reported it
	public static bool IsNextLevel
	{
		get { return s_isNextLevel; }
		set { s_isNextLevel = value; }
	}

	// experience needed in all to reach p_level (level 1 is where the player starts)
	public static int GetXPSum( int p_level )
	{
		return XP_PER_LEVEL_STEP * p_level * ( p_level - 1 ) / 2;
	}

	public static void RewardXP( int p_xp )
	{
		int xpSum = DB.GetInt( DBVars.XPSum ) + p_xp;
		int level = DB.GetInt( DBVars.Level );
		while( xpSum >= GetXPSum( level + 1 ) )
		{
			level++;
			s_isNextLevel = true;
		}

		DB.SetInt( DBVars.Level, level );
		DB.SetInt( DBVars.XP, xpSum - GetXPSum( level ) );
		DB.SetInt( DBVars.XPSum, xpSum );
	}
}
