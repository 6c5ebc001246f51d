/*
 * Keeps local save data in step with a web copy and decides which characters, levels and ad-free
 * status the player has. Saves bump a revision counter. For synchronized values with a logged-in
 * player, they queue one upload at end of frame. Loading merges a pipe-separated server string,
 * keeping the higher progress value or the newer revision. Unlock flags are stored as hash strings
 * that SetUnlockCheckSum writes and IsUnlockCheckSumValid recomputes, and the unlock getters write
 * that hash themselves once XP or a bought purchase qualifies. Purchase button handlers buy
 * through UtilityPlatformIAP and then apply the same unlock methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;

public static class DatabaseHelper
{
	/// <summary>
	/// True from when an upload is scheduled until the coroutine has handed it to WebDatabase, so
	/// several synchronized changes in one frame produce a single upload.
	/// </summary>
	private static bool s_isSaveWaitingForEndOfFrame = false;
	
	/// <summary>
	/// Matches the DB.OnSave signature; LoadSynchronizedVarsFromString removes it from that event.
	/// </summary>
	public static void SaveDatabaseInWeb( DBVarType p_varType )
	{
		// SPECIAL_1 values change neither the revision nor the server copy.
		if( p_varType == DBVarType.SPECIAL_1 )
		{
			return;
		}
		
		// Every other save increments the revision, e.g. 7 becomes 8, which
		// setSynchronizedVarsFromString later compares with the server's revision.
		int rev = DB.GetInt( DBVars.Revision );
		DB.SetInt( DBVars.Revision, rev + 1 );
	
		if( p_varType != DBVarType.SYNCHRONIZED )
		{
			return;
		}
		
		// Uploads only when no upload is pending and the player is logged in by name/password or
		// Facebook.
		if( s_isSaveWaitingForEndOfFrame == false && ( WebDatabase.IsNamePassLogin || WebDatabase.IsFacebookLogin ) )
		{
			s_isSaveWaitingForEndOfFrame = true;
			
			// The worker's game object hosts the coroutine and is destroyed in the server answer
			// callback.
			UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
			worker.StartCoroutine( saveDatabaseInWebAtEndOfFrame( worker ) );
		}
	}
	
	private static IEnumerator saveDatabaseInWebAtEndOfFrame( UtilityWorkerBehaviour worker )
	{
		// Waiting until the end of the frame lets every change made in this frame reach the
		// serialized string.
		yield return new WaitForEndOfFrame();
		
		WebDatabase.SaveAccountData( worker, GetSynchronizedVarsSavedToString(), delegate( string serverAnswer )
		{
			if( serverAnswer != "OK" )
			{
				UtilityGUI.ShowErrorMessage( "Could not save game progress!\nPlease check your internet connection!" );
			}
			
			GameObject.Destroy( worker.gameObject );
		} );
		
		// Cleared once the request is handed off, not when the answer arrives, so a later save can
		// schedule another upload while this one is still in flight.
		s_isSaveWaitingForEndOfFrame = false;
	}
	
	/// <summary>
	/// Fields in fixed order: version, revision, character ID, level, XP, XP sum, four character
	/// unlock hashes, ads-removed hash, 11 in all. setSynchronizedVarsFromString reads them by the
	/// same positions, so any order change must be made in both.
	/// </summary>
	public static string GetSynchronizedVarsSavedToString()
	{
		string saveString = DB.GetInt( DBVars.Version ) + "|" + DB.GetInt( DBVars.Revision ) + "|";
		saveString += DB.GetInt( DBVars.CharacterID ) + "|";
		saveString += DB.GetInt( DBVars.Level ) + "|";
		saveString += DB.GetInt( DBVars.XP ) + "|";
		saveString += DB.GetInt( DBVars.XPSum ) + "|";
		saveString += DB.GetString( DBVars.IsGolemUnlocked ) + "|";
		saveString += DB.GetString( DBVars.IsSchoolGirlUnlocked ) + "|";
		saveString += DB.GetString( DBVars.IsUCharUnlocked ) + "|";
		saveString += DB.GetString( DBVars.IsWerewolfUnlocked ) + "|";
		saveString += DB.GetString( DBVars.IsAdsRemoved );
		
		return saveString;
	}

	public static void LoadSynchronizedVarsFromString( string p_savedVarsString )
	{
		// Strings with two or fewer fields are ignored; int.Parse throws if the first field is not
		// an integer.
		string[] varArray = p_savedVarsString.Split( '|' );
		if( varArray.Length > 2 )
		{
			int savedVersion = int.Parse( varArray[0] );
			// Only an exactly matching version is merged; a lower version is only logged.
			if( savedVersion == DBVars.SavedGameDBVersion )
			{
				setSynchronizedVarsFromString( varArray );
			}
			else if( savedVersion < DBVars.SavedGameDBVersion )
			{
				Debug.LogError( "LoadSynchronizedVarsFromString: No upgrade procedure is defined to upgrade from '" + savedVersion + "' to '" + DBVars.SavedGameDBVersion + "'!" );
			}
			else
			{
				// A save from a newer game version is not loaded. The message's display time is
				// extended by 2, and this handler is removed from DB.OnSave so later local saves
				// no longer upload.
				UtilityGUI.ShowErrorMessage( "Saved game not loaded!\nPlease update you game!" ).mTime += 2;
				DB.OnSave -= SaveDatabaseInWeb;
			}
		}
	}

	static void setSynchronizedVarsFromString( string[] vars )
	{
		// Becomes true when any received field did not replace the local value, meaning the local
		// copy holds data the server should get.
		bool pushToServer = false;
		
		int x = 1; // skip version

		// revision
		
		int currentRevision = DB.GetInt( DBVars.Revision );
		int savedRevision = int.Parse( vars[x] );
		// Revision and character ID come from the server only when its revision is higher; e.g.
		// local 7 and saved 9 takes revision 9 and the saved character.
		if( currentRevision < savedRevision )
		{
			DB.SetInt( DBVars.Revision, savedRevision );
		}
		x++;

		// set character if revision is newer
		
		if( currentRevision < savedRevision )
		{
			DB.SetInt( DBVars.CharacterID, int.Parse( vars[x] ) );
		}
		x++;

		// Progress values keep the larger of local and saved. SetIntIfGreater returns false when
		// the local value is kept, equal values included, and that sets pushToServer.
		pushToServer = !SetIntIfGreater( DBVars.Level, int.Parse( vars[x] ) ) || pushToServer;
		x++;
		pushToServer = !SetIntIfGreater( DBVars.XP, int.Parse( vars[x] ) ) || pushToServer;
		x++;
		pushToServer = !SetIntIfGreater( DBVars.XPSum, int.Parse( vars[x] ) ) || pushToServer;
		x++;
		
		// Unlock hashes are read only when fields remain after XP sum, and the ads hash only when
		// a field remains after those four.
		if( x < vars.Length )
		{
			// A saved hash replaces the local one only when the local hash does not validate; a
			// locally valid unlock is kept and triggers a push.
			pushToServer = !SetStringIfNotUnlocked( DBVars.IsGolemUnlocked, vars[x] ) || pushToServer;
			x++;
			pushToServer = !SetStringIfNotUnlocked( DBVars.IsSchoolGirlUnlocked, vars[x] ) || pushToServer;
			x++;
			pushToServer = !SetStringIfNotUnlocked( DBVars.IsUCharUnlocked, vars[x] ) || pushToServer;
			x++;
			pushToServer = !SetStringIfNotUnlocked( DBVars.IsWerewolfUnlocked, vars[x] ) || pushToServer;
			x++;
		}
		
		if( x < vars.Length )
		{
			pushToServer = !SetStringIfNotUnlocked( DBVars.IsAdsRemoved, vars[x] ) || pushToServer;
			x++;
		}

		// Pushes the merged state back through the same DB.OnSave path used for local saves.
		if( pushToServer && DB.OnSave != null )
		{
			DB.OnSave( DBVarType.SYNCHRONIZED );
		}
	}
	
	/// <summary>
	/// Returns true only when p_newValue was stored.
	/// </summary>
	private static bool SetIntIfGreater( DBVar<int> p_var, int p_newValue )
	{
		int curValue = DB.GetInt( p_var );
		if( curValue < p_newValue )
		{
			DB.SetInt( p_var, p_newValue );
			return true;
		}
			
		return false;
	}
	
	/// <summary>
	/// Returns true when the local value did not validate and was replaced; the incoming value is
	/// stored without validating it.
	/// </summary>
	private static bool SetStringIfNotUnlocked( DBVar<string> p_var, string p_newValue )
	{
		if( !IsUnlockCheckSumValid( p_var ) )
		{
			DB.SetString( p_var, p_newValue );
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// A stored -1 is treated as a fresh install and stamped with the current version; any other
	/// mismatch is only logged and the data is left untouched.
	/// </summary>
	public static void CheckDBVersion()
	{
		int version = DB.GetInt( DBVars.Version );

		if( version == -1 ) // fresh install?
		{
			DB.SetInt( DBVars.Version, DBVars.SavedGameDBVersion );
		}
		else if( version != DBVars.SavedGameDBVersion )
		{
			if( version > DBVars.SavedGameDBVersion )
			{
				Debug.LogError( "CheckDBVersion: Local game code version is older than the saved data!" );
			}
			else
			{
				Debug.LogError( "CheckDBVersion: No upgrade procedure is defined to upgrade from '" + version + "' to '" + DBVars.SavedGameDBVersion + "'!" );
			}
		}
	}
	
	public static int GetInitialQuality()
	{
		return 1;
	}
	
	public static int GetInitialResolution()
	{
		return 1;
	}
	
	public static int GetInitialControlMode()
	{
		return 0;
	}
	
	public static bool IsGlobalRankingUnlocked
	{
		get
		{
			// Needs strictly more than 5000 accumulated XP; exactly 5000 stays locked.
			return ( DB.GetInt( DBVars.XPSum ) > 5000 );
		}
	}
	
	public static bool IsReadyToRate
    {
        get
        {
			// The rating prompt opens from four finished levels, while ads need five.
			return ( DB.GetInt( DBVars.FinishedLevelCount ) >= 4 );
        }
    }
	
	public static bool IsReadyToShowAds
    {
        get
        {
			return ( DB.GetInt( DBVars.FinishedLevelCount ) >= 5 );
        }
    }
	
	public static string GetModelResourcePath( int p_modelID )
	{
		switch( p_modelID )
		{
		// Model IDs 0 to 4 map to resource paths; the unlock and purchase methods below use the
		// same IDs.
		case 0:	return "CharacterModels/SnowboardGirl";
		case 1:	return "CharacterModels/Golem";
		case 2:	return "CharacterModels/SchoolGirl";
		case 3:	return "CharacterModels/UChar";
		case 4:	return "CharacterModels/Werewolf";
		}

		// Unknown IDs log an error and fall back to model 0's path rather than returning null.
		Debug.LogError( "DatabaseHelper: GetModelResourcePath: Unknown Model ID '" + p_modelID + "'" );
		return "CharacterModels/SnowboardGirl";
	}
	
	public static bool IsAdsRemovedByInAppPurchase
    {
        get
        {
			// Reading this property can write: a bought purchase without a valid local hash calls
			// RemoveAds, which stores the hash so later reads return at this first check.
			if( IsUnlockCheckSumValid( DBVars.IsAdsRemoved ) )
			{
				return true;
			}
			
			if( UtilityPlatformIAP.IsInAppPurchaseBought( GetRemoveAdsInAppPurchaseID() ) )
			{
				RemoveAds();
				return true;
			}
			
			return false;
        }
    }
	
	public static bool IsGolemUnlockedLocal
    {
        get
        {
			// The third argument is the model ID passed to UnlockCharacter; reading writes the
			// unlock hash once XP sum reaches the threshold.
			return IsUnlockedLocal( DBVars.IsGolemUnlocked, GetNeededXPForGolem(), 1 );
        }
    }
	
	public static bool IsGolemUnlocked
    {
        get
        {
			// The local getter is evaluated first, so an XP unlock is written even when a purchase
			// also exists.
			return IsUnlockedLocalOrByInAppPurchase( IsGolemUnlockedLocal, DBVars.IsGolemUnlocked, 1 );
        }
    }
	
	public static bool IsSchoolGirlUnlockedLocal
    {
        get
        {
			return IsUnlockedLocal( DBVars.IsSchoolGirlUnlocked, GetNeededXPForSchoolGirl(), 2 );
        }
    }
	
	public static bool IsSchoolGirlUnlocked
    {
        get
        {
			return IsUnlockedLocalOrByInAppPurchase( IsSchoolGirlUnlockedLocal, DBVars.IsSchoolGirlUnlocked, 2 );
        }
    }
	
	public static bool IsUCharUnlockedLocal
    {
        get
        {
			return IsUnlockedLocal( DBVars.IsUCharUnlocked, GetNeededXPForUChar(), 3 );
        }
    }
	
	public static bool IsUCharUnlocked
    {
        get
        {
			return IsUnlockedLocalOrByInAppPurchase( IsUCharUnlockedLocal, DBVars.IsUCharUnlocked, 3 );
        }
    }
	
	/// <summary>
	/// XP sum equal to p_neededXP already counts (&gt;=). The hash is then written, so later calls
	/// return at the checksum test.
	/// </summary>
	private static bool IsUnlockedLocal( DBVar<string> p_unlockVar, int p_neededXP, int p_modelID )
	{
		if( IsUnlockCheckSumValid( p_unlockVar ) )
		{
			return true;
		}
		
		if( DB.GetInt( DBVars.XPSum ) >= p_neededXP )
		{
			UnlockCharacter( p_modelID );
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The caller has already evaluated p_isLocalUnlock; the platform purchase is queried only when
	/// it is false.
	/// </summary>
	private static bool IsUnlockedLocalOrByInAppPurchase( bool p_isLocalUnlock, DBVar<string> p_unlockVar, int p_modelID )
	{
		if( p_isLocalUnlock )
		{
			return true;
		}
		
		if( UtilityPlatformIAP.IsInAppPurchaseBought( GetCharacterInAppPurchaseID( p_modelID ) ) )
		{
			UnlockCharacter( p_modelID );
			return true;
		}
		
		return false;
	}
	
	public static bool IsWerewolfUnlocked
    {
        get
        {
			// The werewolf has no XP threshold; only a valid hash or a bought purchase unlocks it.
			if( IsUnlockCheckSumValid( DBVars.IsWerewolfUnlocked ) )
			{
				return true;
			}
			
			if( UtilityPlatformIAP.IsInAppPurchaseBought( GetCharacterInAppPurchaseID( 4 ) ) )
			{
				UnlockCharacter( 4 );
				return true;
			}
			
			return false;
        }
    }
	
	public static bool IsAllUnlocked
    {
        get
        {
			// A purchase found here runs UnlockAll, which also sets the level flags and logs an
			// analytics event.
			if( IsUnlockCheckSumValid( DBVars.IsAllUnlocked ) )
			{
				return true;
			}
			
			if( UtilityPlatformIAP.IsInAppPurchaseBought( GetUnlockAllInAppPurchaseID() ) )
			{
				UnlockAll();
				return true;
			}
			
			return false;
        }
    }
	
	public static bool IsLevelUnlocked( int p_levelIndex )
	{
		if( IsAllUnlocked )
		{
			return true;
		}
		
		// Without unlock-all, each level's own boolean flag decides.
		return DB.GetBool( DBVars.IsLevelUnlocked( p_levelIndex ) );
	}
	
	public static int GetNeededXPForGolem()
	{
		// Thresholds are PlayerLevel.GetXPSum at 6, 10 and 14, compared with the stored XP sum by
		// IsUnlockedLocal.
		return PlayerLevel.GetXPSum( 6 );
	}
	
	public static int GetNeededXPForSchoolGirl()
	{
		return PlayerLevel.GetXPSum( 10 );
	}
	
	public static int GetNeededXPForUChar()
	{
		return PlayerLevel.GetXPSum( 14 );
	}
	
	public static bool IsUnlockCheckSumValid( DBVar<string> p_var )
	{
		// Recomputes the SHA-1 string of the variable's ID joined with entries of the MissionInfo
		// resource and a character of the main camera's name. It must match SetUnlockCheckSum
		// exactly or every stored unlock reads as locked. It throws without a main camera whose
		// name has at least nine characters.
		string calcHash = WebDatabase.GetSHA1Hash( p_var.ID + ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[2] + ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ int.Parse( ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ 11 ] ) ] + ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ int.Parse( ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ 13 ] ) - int.Parse( ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ 15 ] ) ] + "f" + Camera.main.name[ 8 ] + "e" );
		
		// An empty or altered stored string fails, so the unlock counts as missing.
		return ( DB.GetString( p_var ) == calcHash );
	}
	
	public static string GetCharacterInAppPurchaseID( int p_modelID )
	{
		// Model 0 has no purchase; it and unknown IDs log an error and return null.
		switch( p_modelID )
		{
		case 1:	return "golem";
		case 2:	return "school_girl";
		case 3:	return "u_char";
		case 4:	return "werewolf";
		}

		Debug.LogError( "DatabaseHelper: GetCharacterInAppPurchaseID: no in app purchase for Model ID '" + p_modelID + "'" );
		return null;
	}
	
	public static string GetRemoveAdsInAppPurchaseID()
	{
		return "remove_ads";
	}
	
	public static string GetUnlockAllInAppPurchaseID()
	{
		return "unlock_all";
	}
	
	/// <summary>
	/// Writes the unlock hash for models 1 to 4; other IDs log an error, yet the analytics event is
	/// still sent.
	/// </summary>
	public static void UnlockCharacter( int p_modelID )
	{
		switch( p_modelID )
		{
		case 1:	SetUnlockCheckSum( DBVars.IsGolemUnlocked ); break;
		case 2:	SetUnlockCheckSum( DBVars.IsSchoolGirlUnlocked ); break;
		case 3:	SetUnlockCheckSum( DBVars.IsUCharUnlocked ); break;
		case 4:	SetUnlockCheckSum( DBVars.IsWerewolfUnlocked ); break;
		default:	Debug.LogError( "DatabaseHelper: UnlockCharacter: no in app purchase for Model ID '" + p_modelID + "'" );
			break;
		}
		
		A_Analytics.Instance.LogEvent( "char", "#", p_modelID );
	}
	
	public static void UnlockLevel( int p_levelIndex )
	{
		// Rebuilding the play window, when the main menu exists, shows the new lock state.
		DB.SetBool( DBVars.IsLevelUnlocked( p_levelIndex ), true );
		
		GUIMainMenu mainMenu = GameObject.FindObjectOfType<GUIMainMenu>();
		if( mainMenu != null )
		{
			mainMenu.RebuildWindow( GUIWindowType.PLAY );
		}
	}

	public static void OnRemoveAdsButtonClick( GUIMyWindowPopupBase p_loadingPopup )
	{
		// When ads are already removed, no purchase starts. A non-null loading popup is closed on
		// every path, including inside the purchase callback.
		if( !IsAdsRemovedByInAppPurchase )
		{
			UtilityPlatformIAP.BuyInAppPurchase( GetRemoveAdsInAppPurchaseID(), delegate( string p_id, bool p_isError, string p_error )
			{
				if( p_loadingPopup != null )
				{
					p_loadingPopup.Close();
				}
				
				if( p_isError )
				{
					// On failure nothing is stored.
					UtilityGUI.ShowErrorMessage( "In app purchase failed!\n" + p_error );
				}
				else
				{
					RemoveAds();
				}
			} );
		}
		else if( p_loadingPopup != null )
		{
			p_loadingPopup.Close();
		}
	}
	
	public static void OnUnlockAllButtonClick( GUIMyWindowPopupBase p_loadingPopup )
	{
		// The purchase is offered only while IsUnlockAllPossible holds.
		if( IsUnlockAllPossible() )
		{
			UtilityPlatformIAP.BuyInAppPurchase( GetUnlockAllInAppPurchaseID(), delegate( string p_id, bool p_isError, string p_error )
			{
				if( p_loadingPopup != null )
				{
					p_loadingPopup.Close();
				}
				
				if( p_isError )
				{
					UtilityGUI.ShowErrorMessage( "In app purchase failed!\n" + p_error );
				}
				else
				{
					UnlockAll();
				}
			} );
		}
		else if( p_loadingPopup != null )
		{
			p_loadingPopup.Close();
		}
	}
	
	public static void RemoveAds()
	{
		// The hash is stored first, so IsAdsRemovedByInAppPurchase is already true when ads are
		// disabled; without an AdsManager only the hash is written.
		SetUnlockCheckSum( DBVars.IsAdsRemoved );
		
		AdsManager adsManager = AdsManager.Instance;
		if( adsManager != null )
		{
			adsManager.DisableAds();
		}
		
		A_Analytics.Instance.LogEvent( "remove ads" );
	}
	
	public static void UnlockAll()
	{
		SetUnlockCheckSum( DBVars.IsAllUnlocked );
		
		// Sets flags from level index 3 up; indices 0 to 2 are not touched.
		for( int i = 3; i < GUILevelDatabase.Instance.LevelCount; i++ )
		{
			DB.SetBool( DBVars.IsLevelUnlocked( i ), true );
		}
		
		GUIMainMenu mainMenu = GameObject.FindObjectOfType<GUIMainMenu>();
		if( mainMenu != null )
		{
			mainMenu.RebuildWindow( GUIWindowType.PLAY );
		}
		
		A_Analytics.Instance.LogEvent( "unlock all" );
	}
	
	public static bool IsUnlockAllPossible()
	{
		if( IsAllUnlocked )
		{
			return false;
		}
		
		string installationDate = DB.GetString( DBVars.InstallationDate );
		if( !string.IsNullOrEmpty( installationDate ) )
		{    
			// The install date must be in round-trip "o" format or ParseExact throws. The offer
			// ends 15 days after it; with no stored date there is no time limit.
			DateTime savedDate = DateTime.ParseExact( installationDate, "o", CultureInfo.InvariantCulture );
			DateTime offerEndDate = savedDate.AddDays( 15 );
			
			if( DateTime.Compare( offerEndDate, DateTime.Now ) < 0 )
			{
				return false;
			}
		}
		
		// Adds 0.75 per still-locked level from index 3, so 3.75 means at least five locked
		// levels: five give 3.75 (true), four give 3.0 (false). 0.75 is exact in float, so the sum
		// reaches 3.75 exactly.
		float percentageFinished = 0;
		for( int i = 3; i < GUILevelDatabase.Instance.LevelCount; i++ )
		{
			if( !DB.GetBool( DBVars.IsLevelUnlocked( i ) ) )
			{
				percentageFinished += 0.75f;
			}
		}
		
		return ( percentageFinished >= 3.75f ) ? true : false;
	}
	
	public static void SetUnlockCheckSum( DBVar<string> p_var )
	{
		// Uses the same input string as IsUnlockCheckSumValid; the two must be changed together.
		string hash = WebDatabase.GetSHA1Hash( p_var.ID + ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[2] + ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ int.Parse( ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ 11 ] ) ] + ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ int.Parse( ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ 13 ] ) - int.Parse( ( Resources.Load( "Missions/MissionInfo" ) as StringHolder ).content[ 15 ] ) ] + "f" + Camera.main.name[ 8 ] + "e" );
		DB.SetString( p_var, hash );
	}
	
	public static string GetHighscoreTableName( string p_levelName, LevelLoader.GUIType p_guiType )
	{
		// E.g. level "Alps" with TRICK gives "AlpsTrick", and any other GUI type gives "AlpsRace".
		return ( p_levelName + ( p_guiType == LevelLoader.GUIType.TRICK ? "Trick" : "Race" ) );
	}
}
