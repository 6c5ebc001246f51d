/*
 * Shows a level's preview popup: a title strip, race and trick play boxes, a close button, and
 * medal icons with target scores. A supported serialization version builds the play UI at once.
 * Version 255 first loads the level meta behind a loading popup and decides by the meta's version.
 * Any other value shows a version error. The constructor also switches the menu camera to its TV
 * state and shows the preview on a scene TV if one exists, and Close reverses both. Picking race
 * or trick stores the level and mode in LevelLoader and loads the "Game" scene.
 */
using UnityEngine;

public class GUIWindowLevelPreviewPopup : GUIMyWindowPopupBase
{
    public GUIWindowLevelPreviewPopup(GUIBase p_parent, string p_levelName, bool p_isBuiltIn, byte p_serialVersion, System.Action<LevelLoader.GUIType> p_onContinue)
        : base(p_parent)
    {
        //title
        Rect levelPathRect = new Rect(0f, MyConst.SCREEN_HEIGHT - 45, MyConst.SCREEN_WIDTH, 45);
        // Underscores become spaces, e.g. "My_Level_1" shows as "My Level 1"; the strip is 45 high
        // along the bottom edge.
        AddElement(new GUIMyText(levelPathRect, "<size=35>" + p_levelName.Replace("_", " ") + "</size>", "label"));

		//check that level file serialization version is supported, load meta data only if it is version 255
		if(LE_SaveLoad.IsSerializationVersionSupported(p_serialVersion))
		{
			ShowLevelUI(p_parent, p_levelName, p_isBuiltIn, p_serialVersion, p_onContinue);
		}
		else if(p_serialVersion == 255)
		{
			GUIMyWindowPopupBase loadingPopup = UtilityGUI.ShowLoadingPopup(p_parent, this);
			UtilityLevelSerialization.LoadLevelMetaOnly(p_levelName, p_isBuiltIn, true, false, delegate(LE_SaveLoad.LevelMetaData pMeta)
			{
				// Closed before either outcome so the loading popup never stays over the result.
				loadingPopup.Close();
				
				// A null meta falls through to the version error, the same as an unsupported
				// version.
				if(pMeta != null && pMeta.Version != 255 && LE_SaveLoad.IsSerializationVersionSupported(pMeta.Version))
					ShowLevelUI(p_parent, p_levelName, p_isBuiltIn, p_serialVersion, p_onContinue);
				else
					ShowVersionMismatchUI();
			});
		}
		else
			ShowVersionMismatchUI();
        
        // Runs in every branch, including the version error and before the asynchronous meta load
        // returns.
        MainMenuCamera.Instance.SetState(MainMenuCamera.State.STATE_TV);
        
        // The TV is looked up in the scene here and again in Close; if there is none, the preview
        // is skipped.
        TV tv = Object.FindObjectOfType(typeof(TV)) as TV;
        if (tv != null)
            tv.ShowLevelPreview(p_levelName, p_isBuiltIn);
    }

    public override void Close()
    {
        base.Close();
        // The camera is reset after base.Close, in every case, including after a version error.
        MainMenuCamera.Instance.SetState(MainMenuCamera.State.STATE_DEFAULT);

        TV tv = Object.FindObjectOfType(typeof(TV)) as TV;
        if (tv != null)
            tv.HideLevelPreview();
    }

	private void ShowLevelUI(GUIBase p_parent, string p_levelName, bool p_isBuiltIn, byte p_serialVersion, System.Action<LevelLoader.GUIType> p_onContinue)
	{
		//play buttons
		float boxWidth = MyConst.SCREEN_WIDTH * 0.178f;
		// For example, a screen width of 1000 gives a 178 by 172.66 box; it starts at x = 133.5
		// with its bottom 125 above the screen edge.
		float boxHeight = boxWidth * 0.97f;
		Rect raceBoxRect = new Rect(20f + 113f + 0.5f, MyConst.SCREEN_HEIGHT - boxHeight - 95f - 30f, boxWidth, boxHeight);
		AddElement(new GUIMyBoxWithHeading(raceBoxRect, "Race", GUIMyBoxWithHeading.Size.SMALL));
		// Shared by the play icon and an invisible button over the whole box, so a tap anywhere on
		// the box starts the race. p_onContinue runs before the level is stored and the scene
		// loads.
		GUIMyButton.ButtonFunction raceButtonFunction = () =>
		{
			if (p_onContinue != null)
				p_onContinue(LevelLoader.GUIType.RACE);
			LevelLoader.SetLevelToLoad(p_levelName, LevelLoader.GUIType.RACE);
			p_parent.LoadScene("Game");
		};
		Rect raceButtonRect = new Rect(raceBoxRect);
		// The icon's left edge sits 47.5 left of the box. Its bottom is 20 above the box bottom,
		// because setting the height after yMin moves yMax.
		raceButtonRect.xMin -= 47.5f;
		raceButtonRect.yMin = raceButtonRect.yMax - MyConst.BTN_SIZE_CIRCLE - 20f;
		raceButtonRect.width = MyConst.BTN_SIZE_CIRCLE;
		raceButtonRect.height = MyConst.BTN_SIZE_CIRCLE;
		AddElement(new GUIMyButton(raceButtonRect, string.Empty, raceButtonFunction, true, "v3_btn_play"));
		AddElement(new GUIMyButton(raceBoxRect, string.Empty, raceButtonFunction, true, "v3_invisible"));

		Rect trickBoxRect = new Rect(raceBoxRect);
		// Mirrors the race box, so its right gap equals the race box's left gap, e.g. 133.5.
		trickBoxRect.x = MyConst.SCREEN_WIDTH - trickBoxRect.xMin - trickBoxRect.width;
		AddElement(new GUIMyBoxWithHeading(trickBoxRect, "Trick", GUIMyBoxWithHeading.Size.SMALL));
		GUIMyButton.ButtonFunction trickButtonFunction = () =>
		{
			if (p_onContinue != null)
				p_onContinue(LevelLoader.GUIType.TRICK);
			LevelLoader.SetLevelToLoad(p_levelName, LevelLoader.GUIType.TRICK);
			p_parent.LoadScene("Game");
		};
		Rect trickButtonRect = new Rect(trickBoxRect);
		// The icon's left edge sits 47.5 inside the box's right edge; setting the width to one
		// circle button then sets how far it reaches past that edge.
		trickButtonRect.xMin = trickButtonRect.xMax - 47.5f;
		trickButtonRect.yMin = trickButtonRect.yMax - MyConst.BTN_SIZE_CIRCLE - 20f;
		trickButtonRect.width = MyConst.BTN_SIZE_CIRCLE;
		trickButtonRect.height = MyConst.BTN_SIZE_CIRCLE;
		AddElement(new GUIMyButton(trickButtonRect, string.Empty, trickButtonFunction, true, "v3_btn_play"));
		AddElement(new GUIMyButton(trickBoxRect, string.Empty, trickButtonFunction, true, "v3_invisible"));

		//close button
		Rect backButtonRect = new Rect(10, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
		AddElement(new GUIMyButton(backButtonRect, string.Empty, Close, true, "v3_btn_close"));

		//meta data, achievements
		int trickMedals = DB.GetInt(DBVars.Medals(DatabaseHelper.GetHighscoreTableName(p_levelName, LevelLoader.GUIType.TRICK)));
		int raceMedals = DB.GetInt(DBVars.Medals(DatabaseHelper.GetHighscoreTableName(p_levelName, LevelLoader.GUIType.RACE)));
		// This zero-height strip spans both boxes at the trick icon's vertical centre;
		// GetAchievementRects derives all six icon rects from it.
		Rect achievementArea = new Rect(raceBoxRect.xMin, trickButtonRect.center.y, trickBoxRect.xMax - raceBoxRect.xMin, 0);
		Rect bronzeTrick, silverTrick, goldTrick, bronzeRace, silverRace, goldRace;
		GUIMyLevelButton.GetAchievementRects(achievementArea, 1f, out bronzeTrick, out silverTrick, out goldTrick, out bronzeRace, out silverRace, out goldRace);
		AddElement(new GUIMyIcon(goldTrick, trickMedals > 2 ? MyConst.Textures.STAR_GOLD : MyConst.Textures.STAR_GREY));
		AddElement(new GUIMyIcon(silverTrick, trickMedals > 1 ? MyConst.Textures.STAR_GOLD : MyConst.Textures.STAR_GREY));
		AddElement(new GUIMyIcon(bronzeTrick, trickMedals > 0 ? MyConst.Textures.STAR_GOLD : MyConst.Textures.STAR_GREY));
		AddElement(new GUIMyIcon(goldRace, raceMedals > 2 ? MyConst.Textures.CLOCK_GOLD : MyConst.Textures.CLOCK_GREY));
		AddElement(new GUIMyIcon(silverRace, raceMedals > 1 ? MyConst.Textures.CLOCK_GOLD : MyConst.Textures.CLOCK_GREY));
		AddElement(new GUIMyIcon(bronzeRace, raceMedals > 0 ? MyConst.Textures.CLOCK_GOLD : MyConst.Textures.CLOCK_GREY));
		// The score and time labels beside the icons are added later, when the meta load returns.
		LoadAchievementsText(p_levelName, p_isBuiltIn, trickBoxRect, raceBoxRect, bronzeTrick, silverTrick, goldTrick, bronzeRace, silverRace, goldRace);
	}

	private void ShowVersionMismatchUI()
	{
		GUIWindowPopupCircleButtons errorPopup = UtilityGUI.ShowErrorPopupBig(this, "Version Error", "Please update game to play this level...");
		// The error popup's button also closes this preview, which resets the camera and hides the
		// TV preview.
		errorPopup.AddOnButtonFunction(UtilityGUI.GetInfoAndErrorButtonType(), delegate { Close(); });
	}

	private void LoadAchievementsText(string p_levelName, bool p_isBuiltIn, Rect p_trickBoxRect, Rect p_raceBoxRect, Rect p_bronzeTrick, Rect p_silverTrick, Rect p_goldTrick, Rect p_bronzeRace, Rect p_silverRace, Rect p_goldRace)
	{
		UtilityLevelSerialization.LoadLevelMetaOnly(p_levelName, p_isBuiltIn, true, false, delegate(LE_SaveLoad.LevelMetaData p_meta)
        {
			// If the meta is null, nothing is added and only the icons are shown.
			if (p_meta != null)
			{
				int bestGemScore, bestTime, bestCratesScore;
				UtilityLevelSerialization.ParseLevelDataMetaValues(p_meta, out bestGemScore, out bestTime, out bestCratesScore);

				// Trick labels are right-aligned, span from the trick box's left edge to each
				// icon, sit 2 lower, and grow from size 23 to 27. Gold shows the best crates score
				// itself, while bronze and silver are derived from it.
				Rect trickDisplayBronze = new Rect(p_trickBoxRect.xMin, p_bronzeTrick.yMin + 2f, p_bronzeTrick.xMin - p_trickBoxRect.xMin, p_bronzeTrick.height);
				AddElement(new GUIMyText(trickDisplayBronze, "<size=23>" + GUILevelAchievements.GetBronzeScore(bestCratesScore) + "</size>", "v3_label_middle_right"));
				Rect trickDisplaySilver = new Rect(p_trickBoxRect.xMin, p_silverTrick.yMin + 2f, p_silverTrick.xMin - p_trickBoxRect.xMin, p_silverTrick.height);
				AddElement(new GUIMyText(trickDisplaySilver, "<size=25>" + GUILevelAchievements.GetSilverScore(bestCratesScore) + "</size>", "v3_label_middle_right"));
				Rect trickDisplayGold = new Rect(p_trickBoxRect.xMin, p_goldTrick.yMin + 2f, p_goldTrick.xMin - p_trickBoxRect.xMin, p_goldTrick.height);
				AddElement(new GUIMyText(trickDisplayGold, "<size=27>" + bestCratesScore + "</size>", "v3_label_middle_right"));

				// Race labels are left-aligned from each icon's right edge to the race box's right
				// edge; gold shows the formatted best time, and bronze and silver show times
				// derived from it.
				Rect raceDisplayBronze = new Rect(p_bronzeRace.xMax, p_bronzeRace.yMin + 2f, p_raceBoxRect.xMax - p_bronzeRace.xMax, p_bronzeRace.height);
				AddElement(new GUIMyText(raceDisplayBronze, "<size=23>" + UtilityGUI.FormatTimeString(GUILevelAchievements.GetBronzeTime(bestTime)) + "</size>", "v3_label_middle_left"));
				Rect raceDisplaySilver = new Rect(p_silverRace.xMax, p_silverRace.yMin + 2f, p_raceBoxRect.xMax - p_silverRace.xMax, p_silverRace.height);
				AddElement(new GUIMyText(raceDisplaySilver, "<size=25>" + UtilityGUI.FormatTimeString(GUILevelAchievements.GetSilverTime(bestTime)) + "</size>", "v3_label_middle_left"));
				Rect raceDisplayGold = new Rect(p_goldRace.xMax, p_goldRace.yMin + 2f, p_raceBoxRect.xMax - p_goldRace.xMax, p_goldRace.height);
				AddElement(new GUIMyText(raceDisplayGold, "<size=27>" + UtilityGUI.FormatTimeString(bestTime) + "</size>", "v3_label_middle_left"));
			}
		});
	}
}
