using System;
using UnityEngine;

/**
 * Where the game finds its levels and its web server.
 */

public static class Urls
{
	/**
	 * Built-in levels (the level loader takes them from the resources by file name).
	 */
	public static string BUILT_IN_LEVEL_ROOT_URL
	{
		get { return "file://" + Application.dataPath + "/Resources/"; }
	}

	/**
	 * Folder of the downloaded and edited levels, as a file path (for writing).
	 */
	public static string LOCAL_LEVEL_ROOT_FILEPATH
	{
		get { return Application.persistentDataPath + "/Levels/"; }
	}

	/**
	 * Folder of the downloaded and edited levels, as an URL (for WWW).
	 */
	public static string LOCAL_LEVEL_ROOT_URL
	{
		get { return "file://" + LOCAL_LEVEL_ROOT_FILEPATH; }
	}

	/**
	 * Address of the game's web server (environment variable GAME_SERVER_URL), null if not set: the game is offline.
	 */
	public static string GAME_SERVER_URL
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			// An empty value counts as unset. The variable is read anew on every access.
			return string.IsNullOrEmpty(url) ? null : url;
		}
	}
}
