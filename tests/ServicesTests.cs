using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// issue 11: ads, analytics, music, the TV's picture player, the debug codes, the quality handling
public class ServicesTests
{
	private const string INTERSTITIAL = "AndroidJavaClass com.syneren.ads.AdsForUnity.showInterstitialAd()";
	private const string OLD_INSTALL = "lg7\ts\t2020-01-01T00:00:00.0000000+00:00"; // the unlock-all offer has ended
	// touches in the corners in the code's order (screen pixels from the bottom left): top left, top right, bottom right, bottom left
	private static readonly string[] CORNERS = { "touch 50 700", "touch 1230 700", "touch 1230 20", "touch 50 20" };

	private static string Code(int p_d1, int p_d2, int p_d3, int p_d4)
	{
		int[] digits = { p_d1, p_d2, p_d3, p_d4 };
		// Code(1, 2, 0, 3) gives one top left touch, two top right, none bottom right, three
		// bottom left, one per line.
		return string.Join("\n", Enumerable.Range(0, 4).SelectMany(i => Enumerable.Repeat(CORNERS[i], digits[i])));
	}

	[Fact]
	public void AdsShownAfterFiveLevelsAndRemoveAdsFailsUnpaid()
	{
		// The second "click Remove Ads" is in the exit dialog that Escape opens from the menu.
		string output = PlayerRun.WithPrefs("u00\ti\t5", OLD_INSTALL).Run("click Settings\nshow\nclick Remove Ads\nclick v3_btn_home\nkey Escape\nshow\nclick Remove Ads");
		Assert.Contains(INTERSTITIAL, output);
		Assert.Equal(2, Regex.Matches(output, "Button \"Remove Ads\"").Count); // settings and the exit dialog
		// Both Remove Ads clicks fail the same way.
		Assert.Equal(2, Regex.Matches(output, "In app purchase failed!\nThe app store is not available: 'remove_ads' was not bought.").Count);
	}

	[Fact]
	public void AnalyticsEventReachesUnityAnalytics()
	{
		string output = PlayerRun.WithPrefs("g4\ti\t100000").Run("frames 10");
		Assert.Contains("UnityAnalytics.StartSDK YOUR_UNITY_ANALYTICS_PROJECT_ID", output);
		Assert.Contains("UnityAnalytics.CustomEvent char {#=1}", output); // the golem unlocked by XP
	}

	[Fact]
	public void LevelEndAndNextXPLevelEventsReachUnityAnalytics()
	{
		PlayerRun player = PlayerRun.WithPrefs("g3\ti\t200", "g4\ti\t200"); // 50 XP short of level 2
		string output = player.Run("click Play\nclick v3_btn_accept\npress StartButton\nwait 2\ntrigger Player FinishLine\npress HomeButton\nwait 5");
		// the playtime event is sent on a third of the level ends (the code's random pick)
		Assert.Matches("CustomEvent map \\{name=level_1, char=0, milli=\\d+, score=0\\}\n(UnityAnalytics.CustomEvent playtime \\{mins=0\\}\n)?", output);
		Assert.Contains("scene loaded: Menu\nUnityAnalytics.CustomEvent lvl {#=2}", output);
		Assert.Matches("(?m)^lg6\tf\t[1-9]", player.PlayerPrefs); // the playtime summed up
	}

	[Fact]
	public void MenuMusicPlaysAtSettingsVolume()
	{
		// MusicPlayer: music volume 0.5 times the menu's scale 0.3
		Assert.Contains("AudioSource.Play track2 volume 0.15", PlayerRun.WithPrefs("s12\tf\t0.5").Run("frames 10"));
	}

	[Fact]
	public void TvShowsIntroPicturesInTurnAndSkipsUnloadedClips()
	{
		string output = new PlayerRun().Run(string.Join("\n", Enumerable.Repeat("texture TV\nwait 0.5", 8)));
		string[] shown = Regex.Matches(output, "texture TV (\\S+)").Select(m => m.Groups[1].Value).ToArray();
		// Pictures are sampled every half second, so repeats of one picture are collapsed into a
		// single change.
		string[] changes = shown.Where((s, i) => i == 0 || s != shown[i - 1]).ToArray();
		string[] cycle = { "alrotia_cube", "gglogo", "hbfacelogo" };
		// At least four changes, so the cycle wraps round once.
		Assert.True(changes.Length >= 4, string.Join(" ", shown));
		// The first picture seen may be any of the three; the order is checked from there.
		int start = System.Array.IndexOf(cycle, changes[0]);
		for (int i = 0; i < changes.Length; i++)
		{
			Assert.Equal(cycle[(start + i) % 3], changes[i]); // after the intro comes the intro again: the streamed clips have no pictures
		}
		// each of the four streamed clips was tried, though the one before it failed (at most three streams a clip at once)
		Assert.True(Regex.Matches(output, "PictureVideoPlayer: Clip: ").Count >= 4, output);
	}

	[Fact]
	public void DebugCodeTurnsDebugViewOnThenRunsPrintUrls()
	{
		string output = new PlayerRun().Run(Code(1, 1, 1, 1) + "\nshow\n" + Code(2, 2, 2, 2));
		Assert.Contains("Label (disabled) \"DEBUG: ", output);
		Assert.Contains("Log: exec: printUrls", output);
	}

	[Fact]
	public void LowQualityFromSettingsIsApplied()
	{
		PlayerRun player = new PlayerRun();
		string output = player.Run("click Settings\nclick Low");
		Assert.Contains("QualitySettings.SetQualityLevel 1", output);
		// Only the output after the click is searched, since level 1 is set earlier.
		Assert.Contains("QualitySettings.SetQualityLevel 0", output.Substring(output.IndexOf("> click Low")));
		Assert.Matches("(?m)^s1\ti\t0$", player.PlayerPrefs);
	}

	[Fact]
	public void DebugCodeWrongCornerAndCenterTouchReset()
	{
		// a wrong corner starts the entry code over; in the debug view a touch in the middle resets the codes
		string output = new PlayerRun().Run(string.Join("\n", CORNERS[0], CORNERS[1], CORNERS[3], CORNERS[2], CORNERS[3], "show",
			Code(1, 1, 1, 1), CORNERS[0], CORNERS[0], "touch 640 360", CORNERS[1], CORNERS[1], CORNERS[2], CORNERS[2], CORNERS[3], CORNERS[3], "show"));
		// The first five touches put a corner out of order, so no code is taken before the first
		// show.
		string beforeEntry = output.Substring(0, output.IndexOf("> show"));
		Assert.DoesNotContain("1*1*1*1 2", beforeEntry);
		Assert.DoesNotContain("DEBUG: ", beforeEntry);
		Assert.Contains("Log: reset", output);
		Assert.Contains("Label (disabled) \"DEBUG: ", output);
		// The middle touch drops the two top left touches before it, so the 2, 2, 2, 2 code is
		// never complete.
		Assert.DoesNotContain("exec: printUrls", output);
	}

	[Fact]
	public void DebugCodeIgnoredAfterNinetySeconds()
	{
		// One second past the ninety in which codes are read.
		string output = new PlayerRun().Run("wait 91\n" + Code(1, 1, 1, 1) + "\nshow");
		Assert.DoesNotContain("1*1*1*1", output);
		Assert.DoesNotContain("DEBUG: ", output);
	}

	[Fact]
	public void ForcedAdsOnlyOnTheNextRunAndNotBeforeFiveLevels()
	{
		PlayerRun player = PlayerRun.WithPrefs("u00\ti\t4");
		// Four finished levels are under the five ads need, so the forced ad waits for the next
		// run.
		string first = player.Run(Code(1, 1, 1, 1) + "\n" + Code(4, 4, 4, 4));
		Assert.DoesNotContain(INTERSTITIAL, first);
		Assert.Contains("exec: forceAds", first);
		Assert.Contains(INTERSTITIAL, player.Run("frames 10"));
		// The forced ad applies to one run only.
		Assert.DoesNotContain(INTERSTITIAL, player.Run("frames 10"));
	}

	[Fact]
	public void NoAdsNorRemoveAdsOnceRemoved()
	{
		// the saved state of a bought "remove ads": its check sum, as DatabaseHelper.SetUnlockCheckSum stores it
		string[] c = ((StringHolder)UnityEngine.Resources.Load("Missions/MissionInfo")).content;
		string sum = WebDatabase.GetSHA1Hash("u0" + c[2] + c[int.Parse(c[11])] + c[int.Parse(c[13]) - int.Parse(c[15])] + "f" + "Main Camera"[8] + "e");
		string output = PlayerRun.WithPrefs("u00\ti\t5", "u0\ts\t" + sum, OLD_INSTALL).Run("click Settings\nshow\nclick v3_btn_home\nkey Escape\nshow");
		Assert.DoesNotContain("AdsForUnity", output);
		Assert.DoesNotContain("Remove Ads", output);
		Assert.Contains("Exit Game?", output);
	}
}
