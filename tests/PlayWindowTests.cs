using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayWindowTests
{
	// the in-process tests save PlayerPrefs in a folder of their own
	static PlayWindowTests()
	{
		// The static constructor runs once, so all tests here share one data folder and DB values
		// carry over between them.
		Application.SetPersistentDataPathForPlayer(Directory.CreateTempSubdirectory("msvr-pw").FullName);
	}

	// a player with a save holding these PlayerPrefs lines (key, type, value)
	private const string OPEN_PLAY = "frames 100\nclick Play\nclick v3_btn_accept\nframes 30\n";
	private const string LEVEL_1_FINISHED = "level_1F\ti\t1";

	private static int Count(string p_text, string p_part)
	{
		// The part is escaped so it matches literally. Non-overlapping matches are counted.
		return Regex.Matches(p_text, Regex.Escape(p_part)).Count;
	}

	[Fact]
	public void PlayWindowListsLevelsWithMedalsCharactersEditorCommunityAndHome()
	{
		// level_1TrickMM of 2 means two of the three trick medals.
		string output = PlayerRun.WithPrefs(LEVEL_1_FINISHED, "level_1TrickMM\ti\t2").Run(OPEN_PLAY + "show\nclick v3_btn_home\nshow");
		string[] shows = output.Split("> show");
		// level_1 finished: 2 of 3 trick medals, no race medal; level_2 to level_4 unfinished (star); level_4 offers its purchase
		Assert.Equal(2, Count(shows[1], "texture=StarGold"));
		Assert.Equal(1, Count(shows[1], "texture=StarGrey"));
		Assert.Equal(3, Count(shows[1], "texture=ClockGrey"));
		Assert.Equal(3, Count(shows[1], "texture=IconStar"));
		Assert.Equal(1, Count(shows[1], "texture=ButtonBuy"));
		Assert.Contains("style=v3_btn_home", shows[1]);
		Assert.Contains("\"Play\"", shows[2]);
		Assert.DoesNotContain("v3_btn_home", shows[2]);
	}

	[Fact]
	public void UnlockedCharacterIsChosenAndLockedOneOffersAPurchaseTheStoreRefuses()
	{
		// golem (3750 XP) and school girl (11250 XP) unlocked by XP, their popups already shown; u_char needs 22750 XP
		PlayerRun player = PlayerRun.WithPrefs(LEVEL_1_FINISHED, "g4\ti\t11250", "u01\ti\t1", "u02\ti\t1");
		string output = player.Run(OPEN_PLAY + "click v3_btn_right\nclick v3_btn_right\nclick v3_btn_right\nshow\nclick v3_btn_buy\nshow");
		Assert.Contains("11.250/<color=#d03c01ff>22.750 XP", output);
		Assert.Contains("In app purchase failed!\\nThe app store is not available: 'u_char' was not bought.", output);
		Assert.Matches("(?m)^g1\ti\t2$", player.PlayerPrefs);
	}

	[Fact]
	public void LevelButtonOpensPreviewWithNameModesMedalThresholdsAndClose()
	{
		// the selected level is the first unfinished one: level_2 (gold score 80000, gold time 40 s)
		string output = PlayerRun.WithPrefs(LEVEL_1_FINISHED).Run(OPEN_PLAY + "click none\nshow\nclick v3_btn_close\nshow");
		string[] shows = output.Split("> show");
		Assert.Contains("level 2</size>", shows[1]);
		Assert.Contains("\"Race\"", shows[1]);
		Assert.Contains("\"Trick\"", shows[1]);
		// Gold is 80000 and 40 s. Silver is half the score (40000) and 1.5 times the time (60 s).
		// Bronze is 15 % of the score (12000) and 3 times the time (120 s).
		foreach (string threshold in new[] { ">80000<", ">40000<", ">12000<", ">00:40<", ">01:00<", ">02:00<" })
		{
			Assert.Contains(threshold, shows[1]);
		}
		Assert.DoesNotContain("\"Race\"", shows[2]);
		Assert.Contains("style=v3_btn_home", shows[2]);
	}

	[Fact]
	public void RaceGoesThroughLoadingSceneToGame()
	{
		string output = PlayerRun.WithPrefs(LEVEL_1_FINISHED).Run(OPEN_PLAY + "click none\nclick v3_btn_play\nframes 10");
		Assert.Matches("scene loaded: _LoadingScene\\s+scene loaded: Game", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void PlayStartsFirstMissionOnFreshSaveAndOpensPlayWindowOnceLevel1IsFinished()
	{
		string fresh = new PlayerRun().Run("frames 100\nclick Play\nshow\nclick v3_btn_accept\nframes 10");
		Assert.Contains("\"Stand Up To Play\"", fresh);
		Assert.Contains("scene loaded: Game", fresh);
		string finished = PlayerRun.WithPrefs(LEVEL_1_FINISHED).Run(OPEN_PLAY + "show");
		Assert.DoesNotContain("scene loaded: Game", finished);
		Assert.Contains("style=v3_btn_home", finished);
	}

	[Fact]
	public void CharacterUnlockedPopupShowsOnceWhenXPSumReachesThreshold()
	{
		// exactly the golem's XP (PlayerLevel.GetXPSum(6)), too little for the school girl
		PlayerRun player = PlayerRun.WithPrefs("g4\ti\t3750");
		// Accepting the popup stores u01, so a later run never shows it again.
		string first = player.Run("frames 100\nshow\nclick v3_btn_accept\nframes 200\nshow");
		string[] shows = first.Split("> show");
		Assert.Contains("\"Character Unlocked!\"", shows[1]);
		Assert.DoesNotContain("Character Unlocked!", shows[2]);
		Assert.Matches("(?m)^u01\ti\t1$", player.PlayerPrefs);
		Assert.DoesNotContain("Character Unlocked!", player.Run("frames 200\nshow"));
	}

	[Fact]
	public void MenuReplayPlaysTheBuiltInRunOnTheCharacterModel()
	{
		PlayerReplayWorker worker = new GameObject("TestReplay").AddComponent<PlayerReplayWorker>();
		worker.Init(GUIMainMenuReplays.REPLAYS[0]);
		GameObject model = new GameObject("TestModel");
		worker.Play(model);
		worker.SetTime(1.5f);
		Assert.Equal(0, worker.ModelID);
		Assert.Same(model, worker.Model);
		Assert.True((new Vector3(1.2493f, -6f, 22.3952f) - worker.transform.position).magnitude < 0.001f);
		// in the menu: the run ends after 12 s and starts again, without errors
		string output = new PlayerRun().Run("frames 100\nwait 15\nshow");
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void MedalThresholdsAreStoredAsBestMedalsOfTheTable()
	{
		Assert.Equal(7500, GUILevelAchievements.GetBronzeScore(50000));
		Assert.Equal(25000, GUILevelAchievements.GetSilverScore(50000));
		Assert.Equal(90f, GUILevelAchievements.GetBronzeTime(30f));
		Assert.Equal(45f, GUILevelAchievements.GetSilverTime(30f));
		// The gold score is 50000, so 25000 is silver (2) and 50000 is gold (3).
		Assert.Equal(2, FinishRun("pw_test_trick", LevelLoader.GUIType.TRICK, 25000, 0f));
		Assert.Equal(2, FinishRun("pw_test_trick", LevelLoader.GUIType.TRICK, 7500, 0f)); // a worse run keeps the best
		Assert.Equal(3, FinishRun("pw_test_trick", LevelLoader.GUIType.TRICK, 50000, 0f));
		// The gold time is 30 s. 91 s earns nothing, 90.9 s still earns bronze against the 90 s
		// bronze time, and 30.5 s earns gold.
		Assert.Equal(0, FinishRun("pw_test_race", LevelLoader.GUIType.RACE, 0, 91f));
		Assert.Equal(1, FinishRun("pw_test_race", LevelLoader.GUIType.RACE, 0, 90.9f));
		Assert.Equal(3, FinishRun("pw_test_race", LevelLoader.GUIType.RACE, 0, 30.5f));
		Assert.True(GUILevelDatabase.Instance.GetCustomLevelIsFinishedState("pw_test_race"));
		// Finishing in race mode leaves the trick medals of the level untouched.
		Assert.Equal(0, DB.GetInt(DBVars.Medals("pw_test_raceTrick")));
	}

	private static int FinishRun(string p_level, LevelLoader.GUIType p_type, int p_score, float p_time)
	{
		GUILevelAchievements achievements = GUILevelDatabase.Instance.GetCustomLevel(p_level);
		achievements.BeforeLoadLevel(p_type);
		// Gold time 30 s and gold score 50000; the medals asserted above bear out this order.
		achievements.StartLevel(30f, 50000);
		achievements.Score = p_score;
		achievements.Time = p_time;
		achievements.IsLevelFinished = true;
		achievements.EndLevel();
		// Medals are stored under the highscore table name, which depends on both the level and
		// the mode.
		return DB.GetInt(DBVars.Medals(DatabaseHelper.GetHighscoreTableName(p_level, p_type)));
	}

	[Fact]
	public void RewardXPClimbsLevelSteps()
	{
		Assert.Equal(new[] { 0, 250, 750, 3750, 11250, 22750 }, new[] { 1, 2, 3, 6, 10, 14 }.Select(PlayerLevel.GetXPSum));
		Assert.Equal(PlayerLevel.GetXPSum(6), DatabaseHelper.GetNeededXPForGolem());
		DB.SetInt(DBVars.XPSum, 0);
		DB.SetInt(DBVars.Level, 1);
		PlayerLevel.IsNextLevel = false;
		PlayerLevel.RewardXP(200);
		Assert.Equal((1, 200, false), (DB.GetInt(DBVars.Level), DB.GetInt(DBVars.XP), PlayerLevel.IsNextLevel));
		// 1100 XP passes level 2 (250) and level 3 (750), leaving 1100 - 750 = 350 XP in level 3.
		PlayerLevel.RewardXP(900); // 1100 XP: past level 2 (250) and level 3 (750)
		Assert.Equal((3, 350, 1100, true), (DB.GetInt(DBVars.Level), DB.GetInt(DBVars.XP), DB.GetInt(DBVars.XPSum), PlayerLevel.IsNextLevel));
		// Resets the static flag for later tests.
		PlayerLevel.IsNextLevel = false;
	}

	[Fact]
	public void FirstThreeLevelsAreUnlockedAndFinishingDoesNotUnlockTheFourth()
	{
		Assert.Equal(new[] { "level_1", "level_2", "level_3", "level_4" }, new[] { 0, 1, 2, 3 }.Select(GUILevelDatabase.Instance.GetLevelName));
		// Only the first three levels start unlocked.
		Assert.Equal(new[] { true, true, true, false }, new[] { 0, 1, 2, 3 }.Select(i => DB.GetBool(DBVars.IsLevelUnlocked(i))));
		FinishRun("level_3", LevelLoader.GUIType.TRICK, 50000, 0f);
		Assert.True(GUILevelDatabase.Instance.GetLevelIsFinishedStates()[2]);
		Assert.False(DB.GetBool(DBVars.IsLevelUnlocked(3)));
	}

	[Fact]
	public void SaveLoadRoundTripOfLevelAndMeta()
	{
		byte[] data;
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			// The layout written here is: version, terrain flag, terrain position and size (3
			// floats each), object count, then per object its path and 10 floats. The first three
			// of those floats are the position.
			writer.Write(LE_SaveLoad.SERIALIZATION_VERSION);
			writer.Write(true);
			foreach (float f in new[] { 0f, 0f, 0f, 500f, 50f, 400f }) { writer.Write(f); }
			writer.Write(1);
			writer.Write("Objects/GameLogic/PlayerStartPosition");
			foreach (float f in new[] { 1f, 2f, 3f, 0f, 0f, 0f, 1f, 1f, 1f, 1f }) { writer.Write(f); }
			data = stream.ToArray();
		}
		LE_SaveLoad.LoadedLevel level = LE_SaveLoad.LoadLevelDataFromByteArray(data, null, null, null);
		Assert.Equal(new Vector3(500f, 50f, 400f), level.TerrainObject.GetComponent<Terrain>().terrainData.size);
		Assert.Equal(new Vector3(1f, 2f, 3f), GameObject.Find("Objects/GameLogic/PlayerStartPosition").transform.position);
		Assert.Equal("Objects/GameLogic/PlayerStartPosition", level.LevelObjects[0].ResourcePath);
		int removed;
		// Saving the loaded level gives exactly the bytes it was loaded from.
		Assert.Equal(data, LE_SaveLoad.SaveCurrentLevelDataToByteArray(out removed));

		Texture2D icon = new Texture2D(2, 1);
		icon.SetPixels(new[] { Color.white, Color.black });
		// Key "3" is the level time, "5" the gold time and "4" the gold score, as the parsed
		// triple below shows.
		Dictionary<string, string> values = new Dictionary<string, string> { { "4", "50000" }, { "5", "30" }, { "3", "60" } };
		LE_SaveLoad.LevelMetaData meta = UtilityLevelSerialization.LoadLevelMetaOnly("pw_test_meta", LE_SaveLoad.SaveCurrentLevelMetaToByteArray(icon, values), true);
		Assert.Equal(LE_SaveLoad.SERIALIZATION_VERSION, meta.Version);
		Assert.Equal(new[] { Color.white, Color.black }, meta.Icon.GetPixels());
		Assert.Equal(values, meta.MetaData);
		int levelTime, goldTime, goldScore;
		UtilityLevelSerialization.ParseLevelDataMetaValues(meta, out levelTime, out goldTime, out goldScore);
		Assert.Equal((60, 30, 50000), (levelTime, goldTime, goldScore));
	}
}
