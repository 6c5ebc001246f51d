/*
 * Level-end popup titled Preview whose mission text tells the player that no score was submitted
 * and no XP was received.
 */
using UnityEngine;

public class GUIWindowLevelEndPopupInvalidHash : GUIWindowLevelEndPopupBase
{
	/// <summary>
	/// Replayable levels get a Replay button ahead of Restart and Play; other levels offer only
	/// Restart and Play.
	/// </summary>
	public GUIWindowLevelEndPopupInvalidHash(GUILevelBase p_parent, int p_levelXP, GUILevelAchievements p_levelAchievements, string p_score, string p_scoreSmallText, string p_levelSummary, bool p_isNewRecord, bool p_isReplayable)
		: base(p_parent, p_levelAchievements, "<color=#d03c01ff>Preview</color>", p_levelXP, p_score, p_scoreSmallText, p_levelSummary, p_isNewRecord,
			p_isReplayable ? new ButtonType[] { ButtonType.REPLAY, ButtonType.RESTART, ButtonType.PLAY } : new ButtonType[] { ButtonType.RESTART, ButtonType.PLAY}
		)
	{
		mMissionText.text = "<color=#f9e484ff><size=19>No score submitted\nno XP received.\nTo view and submit highscores\nupload your new level or\nredownload modified level.</size></color>";
	}
}
