using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class GameTests
{
	// main menu Play, "Stand Up To Play" accepted: the first mission (level_1, Trick) on a fresh save
	private const string FIRST_MISSION = "click Play\nclick v3_btn_accept\n";
	// after level_1 was finished the same path opens the Play window: level_1 (left of the centered one), Race
	private const string LEVEL_1_RACE = "click Play\nclick v3_btn_accept\nclick v3_btn_left\nframes 60\nclick none\nclick v3_btn_play\n";

	private static string Prefs(PlayerRun p_player, string p_key)
	{
		// p_key is used as a regex pattern. The type is one character. Returns null when the key
		// is not stored.
		Match match = Regex.Match(p_player.PlayerPrefs, "(?m)^" + p_key + "\t.\t(.*)$");
		return match.Success ? match.Groups[1].Value : null;
	}

	private static float TimerSeconds(string p_output, int p_index)
	{
		// Timer text is mm:ss, so "01:30" gives 90. A leading minus is matched but dropped.
		// p_index counts timer lines across the whole output.
		Match match = Regex.Matches(p_output, "text TimerText \"(-?)(\\d\\d):(\\d\\d)\"")[p_index];
		return int.Parse(match.Groups[2].Value) * 60 + int.Parse(match.Groups[3].Value);
	}

	[Fact]
	public void StartButtonStartsTrickLevelAndTimerCountsDownFromTrickTime()
	{
		string output = new PlayerRun().Run(FIRST_MISSION + "show\nframes 180\nshow\npress StartButton\nwait 3\nshow");
		Assert.Contains("scene loaded: Game", output);
		Assert.Contains("button StartButton", output);
		float before = TimerSeconds(output, 0);
		// The trick timer starts at 60 s, and at least one frame has passed before the show.
		Assert.InRange(before, 58, 59);
		Assert.Equal(before, TimerSeconds(output, 1)); // paused until started
		Assert.InRange(TimerSeconds(output, 2), before - 4, before - 2);
	}

	[Fact]
	public void TimeOutShowsGameOverThenRestartAndHome()
	{
		// Each 3700-frame wait is meant to outlast the 60 s trick timer, so the run times out.
		string output = new PlayerRun().Run(FIRST_MISSION + "press StartButton\nframes 3700\nshow\nclick v3_btn_restart\nshow\npress StartButton\nframes 3700\nclick v3_btn_home");
		string gameOver = output.Substring(output.IndexOf("> frames 3700"));
		Assert.Contains("\"Game Over\"", gameOver);
		Assert.Contains("\"Time Out!\"", gameOver);
		Assert.Contains("style=v3_btn_home", gameOver);
		Assert.Contains("button RestartButton", gameOver);
		string restarted = output.Substring(output.IndexOf("> click v3_btn_restart"));
		// Only the part before the next press is checked: a restart returns to the not-yet-started
		// state.
		Assert.Contains("button StartButton", restarted.Substring(0, restarted.IndexOf("> press")));
		Assert.Contains("scene loaded: Menu", output.Substring(output.IndexOf("> click v3_btn_home")));
	}

	[Fact]
	public void FinishTrickThenRaceRewardsStoresAndReportsOfflinePlay()
	{
		// A new server data file, so the offline play report can be read back from it.
		string serverData = Path.Combine(Directory.CreateTempSubdirectory("msvr").FullName, "server.json");
		using ServerRun server = new ServerRun("--data " + serverData);
		PlayerRun player = new PlayerRun();
		string trick = player.Run(FIRST_MISSION + "press StartButton\nwait 2\ntrigger Player FinishLine\nshow", server.Url);
		Assert.Contains("text ScoreTimeTextSmall \"score:\"", trick);
		Assert.Contains("\"Completed\"", trick);
		Assert.Contains("\"50\" style=v3_level_and_xp", trick); // 50 + ScoreToXP(0)
		Assert.Equal("1", Prefs(player, "level_1F"));
		Assert.Equal("0", Prefs(player, "level_1TrickS0S"));
		Assert.Equal("50", Prefs(player, "g4"));
		Assert.Matches("\"level_1Trick\":\\s*1", File.ReadAllText(serverData)); // ReportPlayOffline

		string race = player.Run(LEVEL_1_RACE + "press StartButton\nwait 3\ntrigger Player FinishLine\nshow", server.Url);
		int milli = int.Parse(Regex.Match(race, "milli=(\\d+)").Groups[1].Value);
		Assert.Contains("text ScoreTimeTextSmall \"time:\"", race);
		// Holds only for runs under 10 s, since the seconds digit is built as "0" + seconds.
		Assert.Contains("text ScoreTimeTextBig \"00:0" + milli / 1000 + "\"", race);
		Assert.Contains("new record", race);
		Assert.Contains("\"" + RaceXP(milli) + "\" style=v3_level_and_xp", race);
		Assert.Contains("\"+500XP\"", race);
		Assert.Equal("3", Prefs(player, "level_1RaceMM")); // gold medal
		// Allows 1 ms either way between the shown milli value and the stored time.
		Assert.InRange(int.Parse(Prefs(player, "level_1RaceS0S")), milli - 1, milli + 1);
		int xpSum = 50 + RaceXP(milli) + UtilityRPG.XPforBronze + UtilityRPG.XPforSilver + UtilityRPG.XPforGold; // the three new medals' XP
		Assert.Equal(xpSum.ToString(), Prefs(player, "g4"));

		// the medals are no longer new: only the run's XP
		string again = player.Run(LEVEL_1_RACE + "press StartButton\nwait 3\ntrigger Player FinishLine\nshow", server.Url);
		Assert.DoesNotContain("style=v3_medal_xp", again);
		Assert.Equal((xpSum + RaceXP(int.Parse(Regex.Match(again, "milli=(\\d+)").Groups[1].Value))).ToString(), Prefs(player, "g4"));

		// a level file whose hash does not verify: the preview popup, no XP, not even for the new medals
		PlayerRun tampered = PlayerRun.WithPrefs("level_1H\ts\tbad", "level_1F\ti\t1");
		string invalid = tampered.Run(LEVEL_1_RACE + "press StartButton\ntrigger Player FinishLine\nshow");
		Assert.Contains("Preview", invalid);
		Assert.Contains("No score submitted", invalid);
		// The medal is still recorded, but XP (g4) is never written.
		Assert.Equal("3", Prefs(tampered, "level_1RaceMM"));
		Assert.Null(Prefs(tampered, "g4"));
	}

	/// <summary>
	/// 100 XP plus 5 per second under 60 s, truncated. For example, 3000 ms gives 100 + 57 * 5 =
	/// 385, and 3400 ms gives 100 + (int)283.0 = 383.
	/// </summary>
	private static int RaceXP(int p_milli) => 100 + (int)((60f - p_milli / 1000f) * 5f);

	[Fact]
	public void ChosenCharacterRidesAndStartCanvasIsPlacedBeforeItsHead()
	{
		// the golem (character 1) chosen, unlocked by XP, its popup already shown
		string output = PlayerRun.WithPrefs("g4\ti\t3750", "u01\ti\t1", "g1\ti\t1").Run(FIRST_MISSION + "find HEAD_VR_POINT\nfind StartCanvas");
		Assert.Contains("object Player/Golem(Clone)/HEAD_VR_POINT at", output);
		Assert.Contains("object vrUI/StartCanvas at", output);
		Assert.DoesNotContain("StartCanvas at (0.0, 0.0, 0.0)", output); // where it stands until vrUI places it
	}

	[Fact]
	public void LoggedInFinishSubmitsScoreAndReplayAsNewRecord()
	{
		using ServerRun server = new ServerRun();
		Assert.Equal("OK", ServerRun.Post(server.Url, "action", "CreateAccount", "name", "Rider", "pass", "secret1"));
		PlayerRun player = new PlayerRun();
		// The first run has no server; finishing level_1 is what opens the Play window.
		player.Run(FIRST_MISSION + "press StartButton\ntrigger Player FinishLine");
		// The name (lg3) and password (lg4) are appended between runs, so the second run starts
		// logged in.
		File.AppendAllText(Path.Combine(player.DataPath, "PlayerPrefs.txt"), "lg3\ts\tRider\nlg4\ts\tsecret1\n");
		// The trailing 60 frames give the score and replay upload time before the server is
		// queried.
		string race = player.Run("frames 60\n" + LEVEL_1_RACE + "press StartButton\nwait 2\ntrigger Player FinishLine\nframes 60\nshow", server.Url);
		Assert.Contains("new record", race);
		string scores = ServerRun.Post(server.Url, "action", "GetScore", "table", "level_1Race");
		Assert.StartsWith("Rider#", scores);
		string replays = ServerRun.Post(server.Url, "action", "GetReplaysList", "table", "level_1Race");
		Assert.Contains("Rider;", replays);
	}

	[Fact]
	public void ContinueGoesToNextLevelAndLockedLevelShowsUnlockCanvasWhosePurchaseFails()
	{
		const string FINISH_CONTINUE = "press StartButton\ntrigger Player FinishLine\npress ContinueButton\n";
		PlayerRun player = new PlayerRun();
		// Three finish-and-continue runs in a row; the last Continue reaches the locked level and
		// its purchase attempt.
		string output = player.Run(FIRST_MISSION + FINISH_CONTINUE + "show\n" + FINISH_CONTINUE + FINISH_CONTINUE + "show\npress BuyThisLevelButton\nshow\npress ContinueGoToFirstButton\nshow");
		// The first show is in level_2, whose timer starts at 90 s.
		Assert.InRange(TimerSeconds(output, 0), 88, 89); // level_2: 90 s
		Assert.Contains("name=level_3", output);
		Assert.Contains("button BuyThisLevelButton", output);
		Assert.Contains("text UnlockText \"In app purchase failed!", output);
		Assert.Equal("1", Prefs(player, "level_3F"));
		Assert.InRange(TimerSeconds(output.Substring(output.IndexOf("> press ContinueGoToFirstButton")), 0), 58, 59); // level_1 again
	}

	[Fact]
	public void DeadlySurfaceFailsLevelWithDeathMessage()
	{
		string output = new PlayerRun().Run(FIRST_MISSION + "press StartButton\ntrigger Player Rock\nshow\npress HomeButton\nframes 300");
		Assert.Contains("\"Game Over\"", output);
		Assert.Contains("\"You crashed!\"", output);
		Assert.Contains("button HomeButton", output);
		Assert.Contains("scene loaded: Menu", output.Substring(output.IndexOf("> press HomeButton")));
	}

	[Fact]
	public void TrickScoreGetsTimeBonusForRestTime()
	{
		Assert.Equal(4750, GUITrickLevel.GetScoreWithTimeBonus(15f, 60f, 1000));
		// A run that used all the time earns no bonus.
		Assert.Equal(1000, GUITrickLevel.GetScoreWithTimeBonus(60f, 60f, 1000));
	}

	[Fact]
	public void BetterScoreIsHigherForTrickAndLowerForRace()
	{
		GUILevelBase trick = new GUITrickLevel(), race = new GUIRaceLevel();
		Assert.True(trick.isBetterScore(100, 200));
		Assert.False(trick.isBetterScore(200, 200)); // a tie is no new record
		Assert.False(trick.isBetterScore(200, 100));
		Assert.True(race.isBetterScore(200, 100));
		Assert.False(race.isBetterScore(100, 200));
		// The first argument is the stored score and the second the new one. A stored -1 is beaten
		// by any race time.
		Assert.True(race.isBetterScore(-1, 5000));
	}

	[Fact]
	public void LocalTopTenKeepsRaceTimesInOrder()
	{
		PlayerRun player = new PlayerRun();
		player.Run(FIRST_MISSION + "press StartButton\ntrigger Player FinishLine");
		// Runs of about 3, 1 and 2 s. The local slots S0S..S2S must hold them from fastest to
		// slowest.
		string output = player.Run(LEVEL_1_RACE + "press StartButton\nwait 3\ntrigger Player FinishLine\nclick v3_btn_restart\npress StartButton\nwait 1\ntrigger Player FinishLine\nclick v3_btn_restart\npress StartButton\nwait 2\ntrigger Player FinishLine");
		int[] times = new int[3];
		MatchCollection milli = Regex.Matches(output, "milli=(\\d+)");
		for (int i = 0; i < 3; i++)
		{
			times[i] = int.Parse(Prefs(player, "level_1RaceS" + i + "S"));
		}
		// The message lists the three stored times, for when the order check fails.
		Assert.True(times[0] < times[1] && times[1] < times[2], string.Join(",", times));
		Assert.Equal(3, milli.Count);
	}
}
