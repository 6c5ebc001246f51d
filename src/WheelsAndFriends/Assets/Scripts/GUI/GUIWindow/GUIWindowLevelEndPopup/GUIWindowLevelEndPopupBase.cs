/*
 * Builds the whole level-end popup in its constructor. It lays out a score row with a star or
 * clock icon, an optional help button that opens the level summary, an optional "new record"
 * label, and an XP row copied below the score row. It also adds an empty mission text that
 * subclasses can fill through mMissionText and, when achievements are given, a medal box with
 * bronze, silver and gold thresholds. Most rects are derived from LEVEL_END or from rects made
 * earlier, so the order of these steps matters. Buttons are wired last, and Replay starts a ghost
 * playback through PlayerReplay.
 */
using UnityEngine;

/// <summary>
/// Base for popup when passing a level.
/// </summary>
public abstract class GUIWindowLevelEndPopupBase : GUIWindowPopupCircleButtons
{
	private const float NEW_RECORD_ANIM_PERIOD = 0.25f;
	protected GUIMyText mMissionText;

	public GUIWindowLevelEndPopupBase(GUILevelBase p_parent, GUILevelAchievements p_levelAchievements,
		string p_header, int p_xp, string p_score, string p_scoreSmallText, string p_levelSummary, bool p_isNewRecord, ButtonType[] p_buttons)
		: base(p_parent, MyConst.Rects.LEVEL_END, p_header, null, p_buttons, GUIMyBoxWithHeading.Size.BIG)
	{
		// The icon side is 21.5% of the popup height. It sizes the star or clock icon and the XP
		// icon, and it also sets several horizontal offsets.
		float iconSize = 0.215f * MyConst.Rects.LEVEL_END.height;

		// occupy almost 2/3 wide
		Rect scoreRect = new Rect(MyConst.Rects.LEVEL_END);
		// The score box starts 41% down the popup, is 15% of its height tall and 65% of its width
		// wide, and is centred. Its left edge then moves right by half an icon, so for a width W
		// the box ends up 0.65W - iconSize/2 wide.
		scoreRect.yMin += 0.41f * scoreRect.height;
		scoreRect.height = 0.15f * MyConst.Rects.LEVEL_END.height;
		scoreRect.width *= 0.65f;
		scoreRect.x = MyConst.Rects.LEVEL_END.center.x - scoreRect.width * 0.5f;
		scoreRect.xMin += iconSize * 0.5f;

		AddElement(new GUIMyBox(scoreRect, p_score, "v3_score_level_end_box"));

		// Star or Clock.
		Rect starOrClockRect = new Rect(scoreRect);
		// The icon is centred vertically on the score box and sticks out half its width past the
		// box's left edge.
		starOrClockRect.yMin = scoreRect.center.y - 0.5f * iconSize;
		starOrClockRect.xMin -= 0.5f * iconSize;
		starOrClockRect.width = iconSize;
		starOrClockRect.height = iconSize;

		AddElement(new GUIMyBox(
			starOrClockRect,
			string.Empty,
			(p_levelAchievements == null || p_levelAchievements.GuiType == LevelLoader.GUIType.TRICK) ? "v3_btn_star" : "v3_btn_clock"));

		// Help button.
		if (!string.IsNullOrEmpty(p_levelSummary))
		{
			// The visible help button and the invisible one share this delegate.
			GUIMyButton.ButtonFunction showScoreDetails = delegate
			{
				UtilityGUI.ShowInfoPopupBig(this, "Score Details", p_levelSummary);
			};

			float helpBtnSize = 44f;
			Rect buttonRect = new Rect(scoreRect.xMax - 0.6f * helpBtnSize, scoreRect.yMin - 0.4f * helpBtnSize, helpBtnSize, helpBtnSize);
			AddElement(new GUIMyButton(buttonRect, string.Empty, showScoreDetails, true, "v3_btn_help"));

			// invisible help button bigger to the left.
			Rect invisibleBtnRect = new Rect(starOrClockRect.xMin, starOrClockRect.yMin, scoreRect.width + 0.5f * iconSize, starOrClockRect.height);
			AddElement(new GUIMyButton(invisibleBtnRect, string.Empty, showScoreDetails, true, "v3_invisible"));
		}

		// 'score'.
		Rect smallTextRect = new Rect(scoreRect);
		// The caption starts at the icon's right edge and uses the top 56% of the score box.
		smallTextRect.xMin = starOrClockRect.xMax;
		smallTextRect.height *= 0.56f;
		AddElement(new GUIMyText(smallTextRect, "<size=21><color=#cf3c00ff>" + p_scoreSmallText + "</color></size>", "v3_label_middle_left"));

		// NEW RECORD!.
		if (p_isNewRecord)
		{
			Rect newRecordRect = new Rect(scoreRect);
			newRecordRect.xMin -= 0.5f * iconSize;
			newRecordRect.height = 36f;
			// The label is placed above the icon and overlaps it by 40% of the label's own height.
			newRecordRect.y = starOrClockRect.yMin - 0.6f * newRecordRect.height;

			AddElement(new GUIMyText(newRecordRect, "<color=#f9e484ff>new record</color>", "label"));
		}

		// Level and xp.
		float xpVerticalOffset = starOrClockRect.yMax + 20f - scoreRect.yMin;
		Rect levelAndXPRect = new Rect(scoreRect);
		levelAndXPRect.y += xpVerticalOffset;
		AddElement(new GUIMyBox(
			levelAndXPRect,
			UtilityGUI.FormatBigNumber(p_xp),
			"v3_level_and_xp"
			));

		// xp icon.
		Rect xpIconRect = new Rect(starOrClockRect);
		xpIconRect.y += xpVerticalOffset;
		AddElement(new GUIMyBox(xpIconRect, string.Empty, "v3_btn_xp"));

		Rect earnedXpTextRect = new Rect(smallTextRect);
		earnedXpTextRect.y += xpVerticalOffset;
		AddElement(new GUIMyText(earnedXpTextRect, "<size=21><color=#294766ff>experience:</color></size>", "v3_label_middle_left"));

		// Mission complete.
		Rect missionTextRect = new Rect(MyConst.Rects.LEVEL_END);
		missionTextRect.xMin += 20f;
		missionTextRect.xMax -= 20f;
		missionTextRect.yMin += 49f;
		// The mission text fills the space from under the heading down to 10 units above the icon.
		missionTextRect.yMax = starOrClockRect.yMin - 10f;
		mMissionText = new GUIMyText(missionTextRect, string.Empty, "label");
		AddElement(mMissionText);

		if (p_levelAchievements != null)
		{
			// icons.

			Rect medalsBoxRect = new Rect(MyConst.Rects.LEVEL_END);
			medalsBoxRect.xMin += 20f;
			medalsBoxRect.xMax -= 20f;
			// The medal box starts 5 units below the XP icon and ends 52.5 units above the popup
			// bottom.
			medalsBoxRect.yMin = xpIconRect.yMax + 5f;
			medalsBoxRect.yMax -= 52.5f;

			Texture2D texture = p_levelAchievements.GuiType == LevelLoader.GUIType.TRICK ? MyConst.Textures.STAR_GOLD : MyConst.Textures.CLOCK_GOLD;

			Rect medalTextRect = new Rect(medalsBoxRect);
			medalTextRect.yMin += 5f;

			AddElement(new GUIMyBox(medalsBoxRect, string.Empty, "v3_box_inner"));

			Rect medalIconRect = new Rect(medalsBoxRect);
			// Each icon is half the box height less 10, so two of them stack vertically inside the
			// box.
			medalIconRect.height = (medalIconRect.height - 10f) * 0.5f;
			medalIconRect.width = medalIconRect.height;
			medalIconRect.x += 10f;
			// The first column holds a single icon, centred vertically.
			medalIconRect.center = new Vector2(medalIconRect.center.x, medalsBoxRect.center.y);
			AddElement(new GUIMyIcon(medalIconRect, texture));
			medalTextRect.xMin = medalIconRect.xMax;

			// The second column, at 34.5% of the box width, holds two stacked icons. The bronze
			// text fills the gap between the first and second columns.
			medalIconRect.x = medalsBoxRect.xMin + 0.345f * medalsBoxRect.width;
			medalIconRect.y = medalsBoxRect.yMin + 5f;
			AddElement(new GUIMyIcon(medalIconRect, texture));
			medalIconRect.y += medalIconRect.height;
			AddElement(new GUIMyIcon(medalIconRect, texture));
			medalTextRect.xMax = medalIconRect.xMin;

			// Trick levels show a point threshold, and other levels show a formatted time.
			string medalText = p_levelAchievements.GuiType == LevelLoader.GUIType.TRICK
				? ("<size=21>" + p_levelAchievements.BronzeScore.ToString() + "</size>")
				: UtilityGUI.FormatTimeString(p_levelAchievements.BronzeTime);
			AddElement(new GUIMyText(medalTextRect, medalText, "v3_label_middle_left"));
			medalTextRect.xMin = medalIconRect.xMax;
			
			// The third column starts at 63% of the box width, and the silver text spans from the
			// second column to here.
			medalIconRect.x = medalsBoxRect.xMin + 0.63f * medalsBoxRect.width;
			AddElement(new GUIMyIcon(medalIconRect, texture));
			medalTextRect.xMax = medalIconRect.xMin;

			medalText = p_levelAchievements.GuiType == LevelLoader.GUIType.TRICK
				? ("<size=21>" + p_levelAchievements.SilverScore.ToString() + "</size>")
				: UtilityGUI.FormatTimeString(p_levelAchievements.SilverTime);
			AddElement(new GUIMyText(
				medalTextRect, medalText,
				"v3_label_middle_left"));

			// A second lower icon goes to the right, then a third is placed half an icon back and
			// one row up. The three icons form a triangle, and the gold text runs from their right
			// to the box edge.
			medalIconRect.x += medalIconRect.width;

			medalTextRect.xMin = medalIconRect.xMax;
			AddElement(new GUIMyIcon(medalIconRect, texture));
			medalIconRect.x -= 0.5f * medalIconRect.width;
			medalIconRect.y -= medalIconRect.height;
			AddElement(new GUIMyIcon(medalIconRect, texture));
			medalTextRect.xMax = medalsBoxRect.xMax;

			medalText = p_levelAchievements.GuiType == LevelLoader.GUIType.TRICK
				? ("<size=21>" + p_levelAchievements.GoldScore.ToString() + "</size>")
				: UtilityGUI.FormatTimeString(p_levelAchievements.GoldTime);
			AddElement(new GUIMyText(
				medalTextRect, medalText,
				"v3_label_middle_left"));
		}

		// Event handling of buttons

		for (int i = 0; i < p_buttons.Length; i++)
		{
			// Replay is hooked up only when REPLAY is among the buttons, and the loop stops at the
			// first match.
			if (p_buttons[i] == ButtonType.REPLAY)
			{
				AddOnButtonFunction(ButtonType.REPLAY, Replay);
				break;
			}
		}

		// RESTART is hooked up even when it is not in the button list.
		AddOnButtonFunction(ButtonType.RESTART, p_parent.RestartLevel);
	}

	public void Replay()
	{
		m_isClosed = false;

		// The ghost gets a sphere collider and a kinematic rigidbody, so Unity physics forces do
		// not move it while PlayerReplay drives it.
		GameObject ghost = UtilityPlayer.InstantiatePlayerGhost();
		ghost.AddComponent<SphereCollider>();
		Rigidbody rigidbody = ghost.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;

		PlayerReplay.Replay(ghost);
	}
}
