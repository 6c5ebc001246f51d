using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// in-process tests keep their PlayerPrefs in a folder of their own
	public SettingsTests()
	{
		// Only the first instance picks a temporary folder; later ones keep it, so all in-process
		// tests share one set of PlayerPrefs.
		if (Application.persistentDataPath == "") { Application.SetPersistentDataPathForPlayer(Directory.CreateTempSubdirectory("msvr").FullName); }
	}

	/// what each `show` printed, in order
	/// the "#N" of the control whose line contains p_text
	private static string At(string p_show, string p_text)
	{
		// "#11 Button ..." gives "#11"; no match gives an empty string.
		return Regex.Match(p_show, "(?m)^(#\\d+) .*" + Regex.Escape(p_text)).Groups[1].Value;
	}

	[Fact]
	public void SettingsAreStoredReloadTheMenuAnswerRestoreAndComeBack()
	{
		PlayerRun player = new PlayerRun();
		string output = player.Run("click Settings\nshow\nclick High\nclick Shadow\nclick 0.75\nclick 0.6\nclick <size=21>Restore\\nPurchases</size>\nshow\n"
			+ "click v3_btn_accept\nclick v3_btn_home\nshow");
		string[] shows = PlayerRun.Shows(output);
		Assert.Matches("Toggle \"Low\"[\\s\\S]*Toggle \"Medium\"[\\s\\S]*Toggle \"High\"[\\s\\S]*Toggle \\(disabled\\) \"Shadow\"[\\s\\S]*Slider \"0.75\"[\\s\\S]*Slider \"0.6\"[\\s\\S]*Restore[\\s\\S]*v3_btn_home", shows[0]);
		Assert.Equal(3, Regex.Matches(output, "scene loaded: Menu").Count);
		Assert.Contains("\"Purchases Restored\"", shows[1]);
		Assert.Contains("\"No purchases found.\"", shows[1]);
		Assert.Contains("\"Play\"", shows[2]);
		string prefs = player.PlayerPrefs;
		// High is quality 2; the default is 1.
		Assert.Matches("(?m)^s1\ti\t2$", prefs);
		// Shadows were on by default, so the Shadow click turns them off.
		Assert.Matches("(?m)^s3\ti\t0$", prefs);
		// Stored just under 0.5, which the reopened settings show as "0.5".
		Assert.Matches("(?m)^s11\tf\t0\\.49", prefs);
		Assert.Matches("(?m)^s12\tf\t0\\.49", prefs);

		// A second run of the same player reads the stored prefs.
		Assert.Matches("Toggle \"Shadow\"[\\s\\S]*Slider \"0.5\"[\\s\\S]*Slider \"0.5\"", player.Run("click Settings\nshow"));
	}

	[Fact]
	public void ControlsStepThroughAnimationsAndStoreTheControlMode()
	{
		PlayerRun player = new PlayerRun();
		// The "#11" and "#12" clicks rely on the positions checked below.
		string output = player.Run("click Controls\nshow\nclick v3_btn_right\nshow\nclick v3_btn_right\nshow\nclick v3_btn_left\nshow\n"
			+ "click #12\nshow\nclick #11\nshow\nclick v3_btn_home\nshow");
		string[] shows = PlayerRun.Shows(output);
		Assert.Matches("\"(go left|go right|speed up|slow down)\"[\\s\\S]*Button \"\" style=v3_btn_right[\\s\\S]*Button \\(disabled\\) \"\" style=v3_btn_left", shows[0]);
		Assert.Matches("\"(touch jump button|move left \\(or right, ...\\))\"[\\s\\S]*Button \"\" style=v3_btn_right[\\s\\S]*Button \"\" style=v3_btn_left", shows[1]);
		Assert.Matches("\"(grab while in air|grabs increase score|release before landing)\"[\\s\\S]*Button \\(disabled\\) \"\" style=v3_btn_right", shows[2]);
		Assert.Matches("\"(touch jump button|move left \\(or right, ...\\))\"", shows[3]);
		// The selected mode's button is disabled.
		Assert.Equal(("#11", "#12"), (At(shows[3], "<size=41>Arcade"), At(shows[3], "<size=41>Realistic")));
		Assert.Contains("Button (disabled) \"<size=41>Arcade", shows[3]);
		Assert.Contains("Button (disabled) \"<size=41>Realistic", shows[4]);
		Assert.Contains("Button \"<size=41>Arcade", shows[4]);
		Assert.Contains("Button (disabled) \"<size=41>Arcade", shows[5]);
		Assert.Contains("Button \"<size=41>Realistic", shows[5]);
		Assert.Matches("(?m)^s4\ti\t0$", player.PlayerPrefs);
		Assert.Matches("\"Play\"[\\s\\S]*\"Controls\"", shows[6]);
	}

	[Fact]
	public void CreditsShowTheListAndOpenTheWebPage()
	{
		string output = new PlayerRun().Run("click Credits\nshow\nclick Mad Snowboarding Webpage\nclick v3_btn_home\nshow");
		string[] shows = PlayerRun.Shows(output);
		Assert.Contains("\"Credits\"", shows[0]);
		Assert.Contains("Alex Norden", shows[0]);
		Assert.Contains("GAME BY", shows[0]);
		Assert.Contains("Application.OpenURL: http://www.snowboard-game.example/index.php/mad-snowboarding", output);
		Assert.Contains("\"Play\"", shows[1]);
	}

	[Theory]
	[InlineData("Rate :)", true, true)]
	[InlineData("<size=23>No, thanks!</size>", true, false)]
	[InlineData("<size=21>Remind me later</size>", false, false)]
	public void RatePopupOpensOnceAfterFourFinishedLevels(string p_answer, bool p_isRated, bool p_isStoreOpened)
	{
		// Three finished levels stored, so the one played here makes the fourth.
		PlayerRun player = PlayerRun.WithPrefs("u00\ti\t3\n");
		string output = player.Run($"click Play\nclick v3_btn_accept\npress StartButton\ntrigger Player FinishLine\npress HomeButton\nwait 5\nshow\nclick {p_answer}\nshow\nclick v3_btn_home\nshow");
		string[] shows = PlayerRun.Shows(output);
		Assert.Contains("\"Rate :)\"", shows[0]);
		// The popup opens once, whatever the answer.
		Assert.DoesNotContain("\"Rate :)\"", shows[1] + shows[2]);
		Assert.Equal(p_isStoreOpened, output.Contains("Application.OpenURL: market://details?id=com.MelrerelSyneren.MadSnowboardingVR"));
		Assert.Equal(p_isRated, Regex.IsMatch(player.PlayerPrefs, "(?m)^lg1\ti\t1$"));
	}

	[Fact]
	public void TiltOpensTheCalibratePopupAndClosingItLetsTheLevelGoOn()
	{
		string[] shows = PlayerRun.Shows(PlayerRun.WithPrefs("s4\ti\t2\n").Run("click Play\nclick v3_btn_accept\npress StartButton\nwait 2\nshow\nclick v3_btn_accept\nwait 3\nshow"));
		Assert.Contains("\"Calibrate Tilt\"", shows[0]);
		Assert.Contains("text TimerText \"00:59\"", shows[0]); // paused while the popup is open
		Assert.DoesNotContain("Calibrate Tilt", shows[1]);
		Assert.Contains("Button \">\"", shows[1]); // the tilt buttons of PlayerInput
		// The timer ran on for about three seconds once the popup closed.
		Assert.Matches("text TimerText \"00:5[5-7]\"", shows[1]);
	}

	[Fact]
	public void SettingsDefaults()
	{
		Assert.Equal(1, GUIMySettings.Quality);
		Assert.True(GUIMySettings.IsShadowsEnabled);
		Assert.Equal(0.75f, GUIMySettings.Volume);
		Assert.Equal(0.6f, GUIMySettings.VolumeMusic);
		Assert.Equal(ControlModeType.VR_ARCADE, GUIMySettings.ControlMode);
	}

	[Fact]
	public void VolumeSettingsAreAppliedToTheListenerAndTheMusic()
	{
		// Settings are static and shared by the in-process tests, so the defaults are put back
		// even when an assertion fails.
		try
		{
			GUIMySettings.Volume = 0.3f;
			GUIMySettings.VolumeMusic = 0.4f;
			Assert.Equal(0.3f, AudioListener.volume);
			Assert.Equal(0.4f, MusicPlayer.Instance.Volume);
		}
		finally
		{
			DB.Reset(DBVars.VolumeGeneral);
			DB.Reset(DBVars.VolumeMusic);
		}
	}

	[Fact]
	public void RateConditionsNeedFourFinishedLevelsAndRatingStoresIt()
	{
		// Reset in finally so other tests see the defaults.
		try
		{
			DB.SetInt(DBVars.FinishedLevelCount, 3);
			Assert.False(DatabaseHelper.IsReadyToRate);
			DB.SetInt(DBVars.FinishedLevelCount, 4);
			Assert.True(DatabaseHelper.IsReadyToRate);
			Assert.False(DB.GetBool(DBVars.HasRated));
			UtilityPlatform.RateBtn();
			Assert.True(DB.GetBool(DBVars.HasRated));
		}
		finally
		{
			DB.Reset(DBVars.FinishedLevelCount);
			DB.Reset(DBVars.HasRated);
		}
	}
}
