using UnityEngine;

/**
 * Data for the player ghost, that will represent the player's last (not necessarily best) run.
 */

public class PlayerGhostData : GhostData
{
	public PlayerGhostData(string p_tableName)
		: base(Category.LOCAL, p_tableName, string.Empty, 0, MyConst.GetPlatform())
	{
	}
	
	
	public override string Name { get { return "you"; } protected set { } }

	public override int Score { get { return DB.GetInt(DBVars.LocalScore(UtilityGhost.GetHighscoresTableName(), 0)); } protected set { } }

	public override string ReplayData
	{
		get
		{
			string replayData = DB.GetString(DBVars.LocalReplay(UtilityGhost.GetHighscoresTableName()));
			return string.IsNullOrEmpty(replayData) ? null : replayData;
		}
		protected set { }
	}

	public override float ReplayDataDownloadProgress { get { return 1f; } }


	public override void Download(MonoBehaviour pWorker)
	{
		// Do nothing
	}
}
