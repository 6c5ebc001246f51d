/*
 * Declares the game's persisted settings and progress values as typed variables, each keyed by a
 * short string and placed in a SYNCHRONIZED, LOCAL or SPECIAL_1 category. Fixed values are static
 * readonly fields, filled once in textual order the first time the class is used. Values per
 * highscore table or per level are made on demand by methods that build the key from a name or
 * index plus a suffix. Every variable is obtained from DBVarCreator by category, key and default.
 */
using UnityEngine;

public static class DBVars
{	
	/// <summary>
	/// A plain constant rather than a stored variable, so the compiler bakes its value into callers
	/// at compile time.
	/// </summary>
	public const int SavedGameDBVersion = 1;
	
	/// <summary>
	/// The only SPECIAL_1 variable. It defaults to 1 while LastSavedRevision defaults to 0, so on a
	/// fresh install the two start out different.
	/// </summary>
	public static readonly DBVar<int> Revision = DBVarCreator.GetOrCreateInt( DBVarType.SPECIAL_1, "r", 1 );
	
	/// <summary>
	/// Defaults to -1, unlike the other synchronized ints, so an unset value differs from any
	/// version of zero or above.
	/// </summary>
	public static readonly DBVar<int> Version		= DBVarCreator.GetOrCreateInt( DBVarType.SYNCHRONIZED, "g0", -1 );
	public static readonly DBVar<int> CharacterID	= DBVarCreator.GetOrCreateInt( DBVarType.SYNCHRONIZED, "g1", 0 );
	public static readonly DBVar<int> Level			= DBVarCreator.GetOrCreateInt( DBVarType.SYNCHRONIZED, "g2", 1 );
	public static readonly DBVar<int> XP			= DBVarCreator.GetOrCreateInt( DBVarType.SYNCHRONIZED, "g3", 0 );
	public static readonly DBVar<int> XPSum			= DBVarCreator.GetOrCreateInt( DBVarType.SYNCHRONIZED, "g4", 0 );
	
	/// <summary>
	/// These unlock flags are strings with a null default rather than bools, so an unset flag reads
	/// as null, not false.
	/// </summary>
	public static readonly DBVar<string> IsAdsRemoved		= DBVarCreator.GetOrCreateString( DBVarType.SYNCHRONIZED, "u0", null );
	public static readonly DBVar<string> IsGolemUnlocked	= DBVarCreator.GetOrCreateString( DBVarType.SYNCHRONIZED, "u1", null );
	public static readonly DBVar<string> IsSchoolGirlUnlocked	= DBVarCreator.GetOrCreateString( DBVarType.SYNCHRONIZED, "u2", null );
	public static readonly DBVar<string> IsUCharUnlocked	= DBVarCreator.GetOrCreateString( DBVarType.SYNCHRONIZED, "u3", null );
	public static readonly DBVar<string> IsWerewolfUnlocked	= DBVarCreator.GetOrCreateString( DBVarType.SYNCHRONIZED, "u4", null );
	public static readonly DBVar<string> IsAllUnlocked		= DBVarCreator.GetOrCreateString( DBVarType.SYNCHRONIZED, "u5", null );
	
	/// <summary>
	/// From here on the keys are in the LOCAL category, kept apart from the synchronized u0 to u5
	/// strings above.
	/// </summary>
	public static readonly DBVar<int> FinishedLevelCount		= DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, "u00", 0 );
	public static readonly DBVar<bool> IsGolemUnlockNotified	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "u01", false );
	public static readonly DBVar<bool> IsSchoolGirlUnlockNotified	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "u02", false );
	public static readonly DBVar<bool> IsUCharUnlockNotified	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "u03", false );
		
	public static readonly DBVar<int> LastSavedRevision	= DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, "lr", 0 );
	
	public static readonly DBVar<bool> HasRated			= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "lg1", false );
	public static readonly DBVar<bool> IsFacebookLiked	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "lg2", false );
		
	public static readonly DBVar<string> AccountName	= DBVarCreator.GetOrCreateString( DBVarType.LOCAL, "lg3", string.Empty );
	public static readonly DBVar<string> AccountPass	= DBVarCreator.GetOrCreateString( DBVarType.LOCAL, "lg4", string.Empty );
	
	public static readonly DBVar<bool> IsSynchronizeVisited	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "lg5", false );
	
	public static readonly DBVar<float> OverallPlaytime	= DBVarCreator.GetOrCreateFloat( DBVarType.LOCAL, "lg6", 0f );
	public static readonly DBVar<string> InstallationDate = DBVarCreator.GetOrCreateString( DBVarType.LOCAL, "lg7", null );
	
	
	/// <summary>
	/// The DatabaseHelper default calls run once, during static initialization, not on each read of
	/// the variable.
	/// </summary>
	public static readonly DBVar<int> Quality 		= DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, "s1", DatabaseHelper.GetInitialQuality() );
	public static readonly DBVar<int> ScreenResolution	= DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, "s2", DatabaseHelper.GetInitialResolution() );
	public static readonly DBVar<bool> IsShadowsEnabled	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "s3", true );
	
	// control vars
	
	public static readonly DBVar<int> CtrlMode		= DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, "s4", DatabaseHelper.GetInitialControlMode() );
	
	/// <summary>
	/// Control sizes are floats. The joystick defaults to 0.85 and the buttons to 0.5.
	/// </summary>
	public static readonly DBVar<float> CtrlSizeJoystick	= DBVarCreator.GetOrCreateFloat( DBVarType.LOCAL, "s5", 0.85f );
	public static readonly DBVar<bool> CtrlIsJoystickRight	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "s6", false );
	
	public static readonly DBVar<float> CtrlSizeButtons		= DBVarCreator.GetOrCreateFloat( DBVarType.LOCAL, "s7", 0.5f );
	public static readonly DBVar<bool> CtrlIsButtonsSimple	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "s8", true );
	public static readonly DBVar<bool> CtrlIsButtonsRight	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "s9", false );
	
	public static readonly DBVar<float> CtrlTiltSensitivity	= DBVarCreator.GetOrCreateFloat( DBVarType.LOCAL, "s10", 0.5f );
	
	// volume
	
	public static readonly DBVar<float> VolumeGeneral	= DBVarCreator.GetOrCreateFloat( DBVarType.LOCAL, "s11", 0.75f );
	public static readonly DBVar<float> VolumeMusic		= DBVarCreator.GetOrCreateFloat( DBVarType.LOCAL, "s12", 0.6f );
	
	public static readonly DBVar<bool> ForceAdsNextRun	= DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, "ddd01", false );
	
	
	/// <summary>
	/// The key wraps the index in S characters. For example, table "t" and index 2 give "tS2S". The
	/// default -1 sits below any non-negative score.
	/// </summary>
	public static DBVar<int> LocalScore( string pHighscoresTableName, int pLocalScoreIndex )
	{
		return DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, pHighscoresTableName + "S" + pLocalScoreIndex + "S", -1 );
	}
	
	public static DBVar<string> LocalReplay( string pHighscoresTableName )
	{
		// The key is the table name plus "R", so table "t" gives "tR". The default is null.
		return DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pHighscoresTableName + "R", null );
	}
	
	public static DBVar<bool> IsLevelFinished( string pLevelName )
	{
		// The key is the level name plus "F", so "level_1" gives "level_1F".
		return DBVarCreator.GetOrCreateBool( DBVarType.LOCAL, pLevelName + "F", false );
	}
	
	public static DBVar<int> Medals( string pHighscoresTableName )
	{
		// The key is the table name plus "MM". The count defaults to 0.
		return DBVarCreator.GetOrCreateInt( DBVarType.LOCAL, pHighscoresTableName + "MM", 0 );
	}
	
	public static DBVar<string> LevelHash( string pLevelName, bool pIsMeta )
	{
		// For level_1 to level_4, the creator is first called with the same key the final line
		// builds, but with a fixed string default, and the result is discarded. Any other level
		// name goes straight to the final call with a null default.
		if( pLevelName == "level_1" && pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "HM", "8412b2a4686c9b0169a6f00640622f67b89cf4f8" ); }
		if( pLevelName == "level_1" && !pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "H", "693b3f8a72c98d66d1bdfcbe8b37d85bc83df30d" ); }
		if( pLevelName == "level_2" && pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "HM", "57ccffef75096f4a33fbb9d335b41dd833cc2e15" ); }
		if( pLevelName == "level_2" && !pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "H", "79d31c2b6aacaf7d6c50a5b75c829c66366801b0" ); }
		if( pLevelName == "level_3" && pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "HM", "d5cb09e7b3ea843abc45fd1c14acecab1e4b3bd9" ); }
		if( pLevelName == "level_3" && !pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "H", "649cad44f2d4ca12cb03701b6077d8273aba1346" ); }
		if( pLevelName == "level_4" && pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "HM", "efacd1c500cc7e81af06fb16a7f104970845aa5b" ); }
		if( pLevelName == "level_4" && !pIsMeta ) { DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + "H", "646bf93160d3da0efc9a5bc73cd289a6333de0fd" ); }
		// pIsMeta picks the "HM" suffix, otherwise "H". For example, level_2 without meta gives
		// "level_2H".
		return DBVarCreator.GetOrCreateString( DBVarType.LOCAL, pLevelName + ( ( pIsMeta ) ? ( "HM" ) : ( "H" ) ), null );
	}
	
	public static DBVar<bool> IsLevelUnlocked( int p_levelIndex )
	{
		// Indexes below 3 (0, 1 and 2) default to unlocked, and 3 upward to locked. The key is
		// "u10_" plus the index, so index 5 gives "u10_5". Unlike the per-level values above, this
		// one is synchronized.
		return DBVarCreator.GetOrCreateBool( DBVarType.SYNCHRONIZED, "u10_" + p_levelIndex, ( p_levelIndex < 3 ) ? ( true ) : ( false ) );
	}
}
