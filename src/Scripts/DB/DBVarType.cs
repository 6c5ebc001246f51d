/*************************
 *		DBVarType
 *************************/

public enum DBVarType
{
	LOCAL,			// kept in the PlayerPrefs of this device only
	SYNCHRONIZED,	// kept in the PlayerPrefs and saved with the player account on the server
	HARD_DRIVE,		// kept in the local database file (string type only)
	SPECIAL_1		// kept in the PlayerPrefs, a change does not count as a new revision
}
