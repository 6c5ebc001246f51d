using System;
using UnityEngine;

// The player's rank in the global ranking (the highscores table of all players' experience).
public static class PlayerGlobalRank
{
	/**
	 * p_onLoaded gets the formatted rank and the experience sum, it is not called if the server could not give them.
	 */
	public static void LoadFromServer(MonoBehaviour p_worker, Action<string, string> p_onLoaded)
	{
		WebDatabase.GetScore(p_worker, WebDatabase.GlobalRankTableName, delegate(string p_serverAnswer)
		{
			if (WebDatabase.ResultCodes.IsAnyError(p_serverAnswer))
			{
				Debug.LogError("PlayerGlobalRank: LoadFromServer: " + p_serverAnswer);
				return;
			}

			// first part as in GUIWindowHighscoresPopup: name#best score#24h#7d#30d#friends rank#24h rank#7d rank#30d rank#all time rank
			string[] details = p_serverAnswer.Split(';')[0].Split('#');
			int xpSum;
			// Any other field count or a non-numeric XP logs an error and skips p_onLoaded.
			if (details.Length == 10 && int.TryParse(details[1], out xpSum))
			{
				p_onLoaded(UtilityGUI.FormatRank(details[9]), xpSum.ToString());
			}
			else
			{
				Debug.LogError("PlayerGlobalRank: LoadFromServer: format error in " + p_serverAnswer);
			}
		});
	}
}
