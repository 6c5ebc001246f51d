/*
 * Holds one ghost's leaderboard entry and fetches its replay string on demand. Download first
 * looks in a static cache shared by all instances, keyed by table, name and score. On a miss it
 * asks WebDatabase.GetReplay and fills ReplayData and the cache when the answer arrives.
 * Subclasses override the virtual properties to supply data another way.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/**
 * Stores one single ghost's data.
 */

public class GhostData
{
	/// <summary>
	/// Declaration order matters: UtilityGhost.RequestGhostData starts at FRIEND and increments the
	/// category at each section marker in the server list.
	/// </summary>
	public enum Category
	{
		FRIEND,
		ALL_TIME,
		MONTH,
		WEEK,
		DAY,
		LOCAL
	}
	
	private static Dictionary<string, string> s_cachedGhosts = new Dictionary<string, string>();
	

	public static string CategoryToString(Category pCategory)
	{
		switch (pCategory)
		{
			case Category.FRIEND:
				return "Friends";

			case Category.ALL_TIME:
				return "All Time";

			case Category.MONTH:
				return "Month";

			case Category.WEEK:
				return "Week";

			case Category.DAY:
				return "24h";
		}
		// LOCAL, and any value outside the listed cases, falls through to "Local".
		return "Local";
	}


	public virtual Category ScoreCategory { get; protected set; }
	public virtual string TableName { get; protected set; }
	public virtual string Name { get; protected set; }
	public virtual int Score { get; protected set; }
	public virtual MyConst.Platform Platform { get; protected set; }
	public virtual string ReplayData { get; protected set; }
	/// <summary>
	/// Only 0 or 1: it becomes 1 once replay data is set or a download has failed.
	/// </summary>
	public virtual float ReplayDataDownloadProgress { get { return ReplayData != null || m_isError ? 1f : 0f; } }

	private bool m_isDownloading;
	private bool m_isError;


	public GhostData(Category pScoreCategory, string pTableName, string pName, int pScore, MyConst.Platform pPlatform)
	{
		ScoreCategory = pScoreCategory;
		TableName = pTableName;
		Name = pName;
		Score = pScore;
		Platform = pPlatform;

		ReplayData = null;
	}
	

	public virtual void Download(MonoBehaviour pWorker)
	{
		// A call while a download is running, or after data has arrived, does nothing.
		if (string.IsNullOrEmpty(ReplayData) && !m_isDownloading)
		{
			m_isDownloading = true;

			string cachedReplayData;
			if (s_cachedGhosts.TryGetValue(TableName + ";" + Name + ";" + Score, out cachedReplayData))
			{
				ReplayData = cachedReplayData;
			}
			else
			{
				WebDatabase.GetReplay(pWorker, TableName, Name, Score, (serverAnswer) =>
				{
					if (WebDatabase.ResultCodes.IsAnyError(serverAnswer))
					{
						if (serverAnswer == null)
						{
							UtilityGUI.ShowErrorMessage("Could not load replay!\nPlease check your internet connection!");
						}
						else
						{
							UtilityGUI.ShowErrorMessage("Sorry!\nServer error!\n"+serverAnswer);
						}

						m_isError = true;
						// Clearing the flag after an error lets a later Download call try again.
						m_isDownloading = false;
					}
					else if (serverAnswer.Length > 5)
					{
						// Answers longer than five characters count as a replay; shorter ones take
						// the corrupted branch below.
						ReplayData = serverAnswer;
						s_cachedGhosts[TableName + ";" + Name + ";" + Score] = serverAnswer;
					}
					else
					{
						m_isError = true;
						Debug.LogError("GhostData: Download: corrupted replay data!\n"+serverAnswer);
					}
				});
			}
		}
	}
}
