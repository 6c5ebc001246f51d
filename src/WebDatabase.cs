using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Client of the game's web server (accounts, saved games, highscores, replays, friends, community levels).
/// Every request posts a form with the field "action" (the request's name) to Urls.GAME_SERVER_URL and hands the
/// answer text to the callback; the answer is null if the game is offline or the server could not be reached.
/// </summary>
public static class WebDatabase
{
	//-------------------------------------------------------------------------------------------------------------------
	#region result codes

	public static class ResultCodes
	{
		/// <summary>
		/// True if the server could not be reached (null) or answered with an error ("ERROR...").
		/// </summary>
		public static bool IsAnyError(string p_serverAnswer)
		{
			// A server error still arrives as text, so callers check this rather than only null.
			return p_serverAnswer == null || p_serverAnswer.StartsWith("ERROR");
		}
	}

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region members

	private const string GLOBAL_RANK_TABLE_NAME = "GlobalRank";

	/// <summary>
	/// What WebRequestRetryHandler does with a request that failed: nothing, send each again, or send only the latest again.
	/// </summary>
	private enum RetryMode { NONE, EACH, LATEST }

	private static IWebRequestRetryHandler	s_requestRetryHandler	= null;
	/// <summary>
	/// Holds only the last started request and is never cleared, so Progress keeps reporting it
	/// after it ends. Offline calls leave it unchanged.
	/// </summary>
	private static WWW						s_runningRequest		= null;

	private static string					s_cachedName			= null;
	private static string					s_cachedPass			= null;
	private static bool						s_isFacebookLogin		= false;

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region properties

	public static bool IsNamePassLogin
	{
		// Both login properties are false once the cached name is null. s_isFacebookLogin only
		// tells the two kinds of login apart.
		get { return s_cachedName != null && !s_isFacebookLogin; }
	}

	public static bool IsFacebookLogin
	{
		get { return s_cachedName != null && s_isFacebookLogin; }
	}

	/// <summary>
	/// Name of the logged-in account, null if not logged-in.
	/// </summary>
	public static string CachedName
	{
		get { return s_cachedName; }
	}

	/// <summary>
	/// Highscores table of the experience of all players (the server fills it from the saved games).
	/// </summary>
	public static string GlobalRankTableName
	{
		get { return GLOBAL_RANK_TABLE_NAME; }
	}

	/// <summary>
	/// Progress [0, 1] of the last started request.
	/// </summary>
	public static float Progress
	{
		get { return s_runningRequest == null ? 1f : s_runningRequest.progress; }
	}

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region account

	public static void SetRequestRetryHandler(IWebRequestRetryHandler p_handler)
	{
		s_requestRetryHandler = p_handler;
	}

	public static void CacheAccountNamePass(string p_name, string p_pass)
	{
		s_cachedName = p_name;
		s_cachedPass = p_pass;
		s_isFacebookLogin = false;
	}

	public static void CacheAccountFacebook(string p_name, string p_pass)
	{
		s_cachedName = p_name;
		s_cachedPass = p_pass;
		s_isFacebookLogin = true;
	}

	/// <summary>
	/// Keeps the cached secret and the kind of login.
	/// </summary>
	public static void UpdateCachedAccountName(string p_name)
	{
		s_cachedName = p_name;
	}

	/// <summary>
	/// Answer: "OK" if the name is free, "EXISTS" if it is taken.
	/// </summary>
	public static void CheckIfAccountExists(MonoBehaviour p_worker, string p_name, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("CheckIfAccountExists");
		form.AddField("name", p_name);
		request(p_worker, "CheckIfAccountExists", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK" if the account was created.
	/// </summary>
	public static void CreateAccount(MonoBehaviour p_worker, string p_name, string p_pass, string p_email, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("CreateAccount");
		form.AddField("name", p_name);
		form.AddField("pass", p_pass);
		// No email field is sent when p_email is null.
		if (p_email != null)
		{
			form.AddField("email", p_email);
		}
		request(p_worker, "CreateAccount", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "signature;saved game" (the saved game as DatabaseHelper.GetSynchronizedVarsSavedToString writes it).
	/// </summary>
	public static void LoadAccountData(MonoBehaviour p_worker, string p_name, string p_pass, Action<string> p_onAnswer)
	{
		// Sends the given name and secret rather than the cached ones, so it works before
		// CacheAccountNamePass or CacheAccountFacebook is called.
		WWWForm form = createForm("LoadAccountData");
		form.AddField("name", p_name);
		form.AddField("pass", p_pass);
		request(p_worker, "LoadAccountData", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK" if the saved game of the logged-in account was stored.
	/// </summary>
	public static void SaveAccountData(MonoBehaviour p_worker, string p_savedGame, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("SaveAccountData");
		form.AddField("data", p_savedGame);
		// LATEST: only the newest failed save is sent again; older failed saves of this action are
		// dropped.
		request(p_worker, "SaveAccountData", form, RetryMode.LATEST, p_onAnswer);
	}

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region highscores and replays

	/// <summary>
	/// Answer: the best scores of the table (see GUIWindowHighscoresPopup).
	/// </summary>
	public static void GetScore(MonoBehaviour p_worker, string p_tableName, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("GetScore");
		form.AddField("table", p_tableName);
		request(p_worker, "GetScore", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "NEW RECORD" if the score is the account's best in the table, "OK" otherwise.
	/// </summary>
	public static void SubmitScore(MonoBehaviour p_worker, int p_score, string p_tableName, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("SubmitScore");
		form.AddField("table", p_tableName);
		form.AddField("score", p_score.ToString());
		// EACH: every failed score submission is handed to the retry handler.
		request(p_worker, "SubmitScore", form, RetryMode.EACH, p_onAnswer);
	}

	/// <summary>
	/// Counts a play of a player without account. Answer: "OK".
	/// </summary>
	public static void ReportPlayOffline(MonoBehaviour p_worker, string p_tableName, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("ReportPlayOffline");
		form.AddField("table", p_tableName);
		request(p_worker, "ReportPlayOffline", form, RetryMode.EACH, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK".
	/// </summary>
	public static void SubmitReplay(MonoBehaviour p_worker, string p_tableName, string p_replayData, int p_score, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("SubmitReplay");
		form.AddField("table", p_tableName);
		form.AddField("replay", p_replayData);
		form.AddField("score", p_score.ToString());
		form.AddField("platform", ((int)MyConst.GetPlatform()).ToString());
		request(p_worker, "SubmitReplay", form, RetryMode.EACH, p_onAnswer);
	}

	/// <summary>
	/// Answer: the replays of the table by category (see UtilityGhost.RequestGhostData).
	/// </summary>
	public static void GetReplaysList(MonoBehaviour p_worker, string p_tableName, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("GetReplaysList");
		form.AddField("table", p_tableName);
		request(p_worker, "GetReplaysList", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: the replay data.
	/// </summary>
	public static void GetReplay(MonoBehaviour p_worker, string p_tableName, string p_name, int p_score, Action<string> p_onAnswer)
	{
		// Sends no account fields, unlike GetReplaysList.
		WWWForm form = createForm("GetReplay");
		form.AddField("table", p_tableName);
		form.AddField("player", p_name);
		form.AddField("score", p_score.ToString());
		request(p_worker, "GetReplay", form, RetryMode.NONE, p_onAnswer);
	}

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region friends

	/// <summary>
	/// Answer: the friends' names separated by '#' (empty if none).
	/// </summary>
	public static void GetFriends(MonoBehaviour p_worker, Action<string> p_onAnswer)
	{
		request(p_worker, "GetFriends", createAccountForm("GetFriends"), RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK".
	/// </summary>
	public static void AddFriend(MonoBehaviour p_worker, string p_friendName, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("AddFriend");
		form.AddField("friend", p_friendName);
		request(p_worker, "AddFriend", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK".
	/// </summary>
	public static void RemoveFriend(MonoBehaviour p_worker, string p_friendName, Action<string> p_onAnswer)
	{
		WWWForm form = createAccountForm("RemoveFriend");
		form.AddField("friend", p_friendName);
		request(p_worker, "RemoveFriend", form, RetryMode.NONE, p_onAnswer);
	}

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region community levels

	/// <summary>
	/// Answer: "OK" and one "#name;size in MB;time;width;length;downloads;plays" per level of the page p_offset.
	/// </summary>
	public static void GetLevelList(MonoBehaviour p_worker, int p_sortMode, int p_offset, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("GetLevelList");
		form.AddField("sort", p_sortMode.ToString());
		form.AddField("offset", p_offset.ToString());
		request(p_worker, "GetLevelList", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK#" and the content of the level's meta file.
	/// </summary>
	public static void GetLevelMeta(MonoBehaviour p_worker, string p_levelName, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("GetLevelMeta");
		form.AddField("level", p_levelName);
		request(p_worker, "GetLevelMeta", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK#" and the content of the level's data file.
	/// </summary>
	public static void GetLevelData(MonoBehaviour p_worker, string p_levelName, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("GetLevelData");
		form.AddField("level", p_levelName);
		request(p_worker, "GetLevelData", form, RetryMode.NONE, p_onAnswer);
	}

	/// <summary>
	/// Answer: "OK".
	/// </summary>
	public static void ReportLevelDownload(MonoBehaviour p_worker, string p_levelName, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("ReportLevelDownload");
		form.AddField("level", p_levelName);
		request(p_worker, "ReportLevelDownload", form, RetryMode.EACH, p_onAnswer);
	}

	/// <summary>
	/// Adds a level (the content of its data and meta files) to the community levels. Answer: "OK", an error if the name is taken.
	/// </summary>
	public static void UploadLevel(MonoBehaviour p_worker, string p_levelName, string p_data, string p_meta, Action<string> p_onAnswer)
	{
		WWWForm form = createForm("UploadLevel");
		form.AddField("level", p_levelName);
		form.AddField("data", p_data);
		form.AddField("meta", p_meta);
		request(p_worker, "UploadLevel", form, RetryMode.NONE, p_onAnswer);
	}

	#endregion

	//-------------------------------------------------------------------------------------------------------------------
	#region helpers

	/// <summary>
	/// Lowercase hex SHA1 of the UTF-8 bytes of p_input.
	/// </summary>
	public static string GetSHA1Hash(string p_input)
	{
		byte[] hash;
		using (SHA1 sha1 = SHA1.Create())
		{
			hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(p_input));
		}
		// Two lowercase hex digits per byte, and "x2" pads, so 10 gives "0a". SHA1's 20 bytes give
		// 40 characters.
		StringBuilder hex = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			hex.Append(hash[i].ToString("x2"));
		}
		return hex.ToString();
	}

	private static WWWForm createForm(string p_action)
	{
		WWWForm form = new WWWForm();
		form.AddField("action", p_action);
		return form;
	}

	/// <summary>
	/// A form with the name and secret of the logged-in account (none if not logged-in).
	/// </summary>
	private static WWWForm createAccountForm(string p_action)
	{
		WWWForm form = createForm(p_action);
		// When not logged in, the form carries only the action field.
		if (s_cachedName != null)
		{
			form.AddField("name", s_cachedName);
			form.AddField("pass", s_cachedPass);
		}
		return form;
	}

	/// <summary>
	/// Posts the form to the server address with the action as query, so that WebRequestRetryHandler keeps the failed requests of
	/// each action apart (RetryMode.LATEST drops only the older requests of the same action).
	/// </summary>
	private static void request(MonoBehaviour p_worker, string p_action, WWWForm p_form, RetryMode p_retryMode, Action<string> p_onAnswer)
	{
		string url = Urls.GAME_SERVER_URL;
		// The action is appended as query, as in "...?GetScore". A null server address is passed
		// on as null, which means offline.
		p_worker.StartCoroutine(requestRoutine(url == null ? null : url + "?" + p_action, p_form, p_retryMode, p_onAnswer));
	}

	/// <summary>
	/// The callback is called exactly once. It gets null when offline or on a network error, and
	/// the answer text otherwise.
	/// </summary>
	private static IEnumerator requestRoutine(string p_url, WWWForm p_form, RetryMode p_retryMode, Action<string> p_onAnswer)
	{
		if (p_url == null) // offline
		{
			// Waits one frame so the callback never runs inside the call that started the request.
			yield return null;
			p_onAnswer(null);
			yield break;
		}

		WWW www = new WWW(p_url, p_form);
		// Set before waiting so Progress follows this request.
		s_runningRequest = www;
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("WebDatabase: request to '" + p_url + "' failed: " + www.error);
			// Retries only when a handler is set and the mode allows it. The url already holds the
			// action, and the last argument asks to keep only the latest.
			if (p_retryMode != RetryMode.NONE && s_requestRetryHandler != null)
			{
				s_requestRetryHandler.Retry(p_url, p_form, p_retryMode == RetryMode.LATEST);
			}
			// The callback still gets null when a retry is queued, so callers see the failure.
			p_onAnswer(null);
		}
		else
		{
			// An answer starting with "ERROR" also arrives here; ResultCodes.IsAnyError tells it
			// apart.
			p_onAnswer(www.text);
		}
	}

	#endregion
}
