using UnityEngine;

/**
 * A ghost that has the replay data assigned directly instead of downloading it from the server.
 */

public class ForcedGhostData : GhostData
{
	public ForcedGhostData(Category pScoreCategory, string pTableName, string pName, int pScore, MyConst.Platform pPlatform)
		: base(pScoreCategory, pTableName, pName, pScore, pPlatform)
	{
	}


	public void Force(string pReplayData)
	{
		ReplayData = pReplayData;
	}
}
