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
		float a = 0.215f * MyConst.Rects.LEVEL_END.height;

		// occupy almost 2/3 wide
		Rect scoreRect = new Rect(MyConst.Rects.LEVEL_END);
		scoreRect.yMin += 0.41f * scoreRect.height;
		scoreRect.height = 0.15f * MyConst.Rects.LEVEL_END.height;
		scoreRect.width *= 0.65f;
		scoreRect.x = MyConst.Rects.LEVEL_END.center.x - scoreRect.width * 0.5f;
		scoreRect.xMin += a * 0.5f;

		AddElement(new GUIMyBox(scoreRect, p_score, "v3_score_level_end_box"));

		// Star or Clock.
		Rect starOrClockRect = new Rect(scoreRect);
		starOrClockRect.yMin = scoreRect.center.y - 0.5f * a;
		starOrClockRect.xMin -= 0.5f * a;
		starOrClockRect.width = a;
		starOrClockRect.height = a;

		AddElement(new GUIMyBox(
			starOrClockRect,
			string.Empty,
			(p_levelAchievements == null || p_levelAchievements.GuiType == GUILevelAchievements.GuiTypeEnum.STAR) ? "v3_btn_star" : "v3_btn_clock"));

		// Help button.
		if (!string.IsNullOrEmpty(p_levelSummary))
		{
			GUIMyButton.ButtonFunction f = delegate
			{
				UtilityGUI.ShowInfoPopupBig(this, "Score Details", p_levelSummary);
			};

			float l = 44f;
			Rect buttonRect = new Rect(scoreRect.xMax - 0.6f * l, scoreRect.yMin - 0.4f * l, l, l);
			AddElement(new GUIMyButton(buttonRect, string.Empty, f, true, "v3_btn_help"));

			// invisible help button bigger to the left.
			Rect n = new Rect(starOrClockRect.xMin, starOrClockRect.yMin, scoreRect.width + 0.5f * a, starOrClockRect.height);
			AddElement(new GUIMyButton(n, string.Empty, f, true, "v3_invisible"));
		}

		// 'score'.
		Rect smallTextRect = new Rect(scoreRect);
		smallTextRect.xMin = starOrClockRect.xMax;
		smallTextRect.height *= 0.56f;
		AddElement(new GUIMyText(smallTextRect, "<size=21><color=#cf3c00ff>" + p_scoreSmallText + "</color></size>", "v3_label_middle_left"));

		// NEW RECORD!.
		if (p_isNewRecord)
		{
			Rect r = new Rect(scoreRect);
			r.xMin -= 0.5f * a;
			r.height = 36f;
			r.y = starOrClockRect.yMin - 0.6f * r.height;

			AddElement(new GUIMyText(r, "<color=#f9e484ff>new record</color>", "label"));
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
		Rect r3 = new Rect(MyConst.Rects.LEVEL_END);
		r3.xMin += 20f;
		r3.xMax -= 20f;
		r3.yMin += 49f;
		r3.yMax = starOrClockRect.yMin - 10f;
		mMissionText = new GUIMyText(r3, string.Empty, "label");
		AddElement(mMissionText);

		if (p_levelAchievements != null)
		{
			// icons.

			Rect big = new Rect(MyConst.Rects.LEVEL_END);
			big.xMin += 20f;
			big.xMax -= 20f;
			big.yMin = xpIconRect.yMax + 5f;
			big.yMax -= 52.5f;

			Texture2D texture = p_levelAchievements.GuiType == GUILevelAchievements.GuiTypeEnum.STAR ? MyConst.Textures.STAR_GOLD : MyConst.Textures.CLOCK_GOLD;

			Rect rect3 = new Rect(big);
			rect3.yMin += 5f;

			AddElement(new GUIMyBox(big, string.Empty, "v3_box_inner"));

			Rect rect4 = new Rect(big);
			rect4.height = (rect4.height - 10f) * 0.5f;
			rect4.width = rect4.height;
			rect4.x += 10f;
			rect4.center = new Vector2(rect4.center.x, big.center.y);
			AddElement(new GUIMyIcon(rect4, texture));
			rect3.xMin = rect4.xMax;

			rect4.x = big.xMin + 0.345f * big.width;
			rect4.y = big.yMin + 5f;
			AddElement(new GUIMyIcon(rect4, texture));
			rect4.y += rect4.height;
			AddElement(new GUIMyIcon(rect4, texture));
			rect3.xMax = rect4.xMin;

			string tempString = p_levelAchievements.GuiType == GUILevelAchievements.GuiTypeEnum.STAR
				? ("<size=21>" + p_levelAchievements.BronzeScore.ToString() + "</size>")
				: UtilityGUI.FormatTimeString(p_levelAchievements.BronzeTime);
			AddElement(new GUIMyText(rect3, tempString, "v3_label_middle_left"));
			rect3.xMin = rect4.xMax;
			
			rect4.x = big.xMin + 0.63f * big.width;
			AddElement(new GUIMyIcon(rect4, texture));
			rect3.xMax = rect4.xMin;

			tempString = p_levelAchievements.GuiType == GUILevelAchievements.GuiTypeEnum.STAR
				? ("<size=21>" + p_levelAchievements.SilverScore.ToString() + "</size>")
				: UtilityGUI.FormatTimeString(p_levelAchievements.SilverTime);
			AddElement(new GUIMyText(
				rect3, tempString,
				"v3_label_middle_left"));

			rect4.x += rect4.width;

			rect3.xMin = rect4.xMax;
			AddElement(new GUIMyIcon(rect4, texture));
			rect4.x -= 0.5f * rect4.width;
			rect4.y -= rect4.height;
			AddElement(new GUIMyIcon(rect4, texture));
			rect3.xMax = big.xMax;

			tempString = p_levelAchievements.GuiType == GUILevelAchievements.GuiTypeEnum.STAR
				? ("<size=21>" + p_levelAchievements.GoldScore.ToString() + "</size>")
				: UtilityGUI.FormatTimeString(p_levelAchievements.GoldTime);
			AddElement(new GUIMyText(
				rect3, tempString,
				"v3_label_middle_left"));
		}

		// Event handling of buttons

		for (int i = 0; i < p_buttons.Length; i++)
		{
			if (p_buttons[i] == ButtonType.REPLAY)
			{
				AddOnButtonFunction(ButtonType.REPLAY, Replay);
				break;
			}
		}

		AddOnButtonFunction(ButtonType.RESTART, p_parent.RestartLevel);
	}

	public void Replay()
	{
		m_isClosed = false;

		GameObject ghost = UtilityPlayer.InstantiatePlayerGhost();
		ghost.AddComponent<SphereCollider>();
		Rigidbody r = ghost.AddComponent<Rigidbody>();
		r.isKinematic = true;

		PlayerReplay.Replay(ghost);
	}
}
