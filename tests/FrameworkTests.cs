using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// The GUIMy framework through the main menu, its popups, the exit dialog and the loading screen; then the framework's rules.
public class FrameworkTests
{
	[Fact]
	public void MainMenuShowsItsButtonsSwitchesWindowsAndOpensMoreGames()
	{
		// Shows splits the output per "show" command in order, so shows[0..2] are the menu,
		// Settings and Credits.
		string output = new PlayerRun().Run("show\nclick Settings\nshow\nclick v3_btn_home\nclick Credits\nshow\nclick v3_btn_home\nclick More Games");
		string[] shows = PlayerRun.Shows(output);
		foreach (string button in new[] { "\"Play\" style=v3_btn_play", "\"Settings\" style=v3_btn_settings", "\"Credits\" style=button", "\"More Games\"" })
		{
			Assert.Contains("Button " + button, shows[0]);
		}
		Assert.Contains("texture=mad_snowboarding_logo_angled", shows[0]);
		Assert.Contains("\"Graphics\" style=v3_box_head", shows[1]);
		Assert.DoesNotContain("\"Play\"", shows[1]);
		Assert.Contains("\"Credits\" style=v3_box_head", shows[2]);
		Assert.DoesNotContain("\"Play\"", shows[2]);
		Assert.Contains("> click More Games\nApplication.OpenURL: market://search?q=pub:Melrerel Syneren", output);
	}

	[Fact]
	public void PlayOpensStandUpPopupWhoseButtonClosesItAndStartsTheFirstMission()
	{
		string output = new PlayerRun().Run("click Play\nshow\nclick v3_btn_accept\nshow");
		string[] shows = PlayerRun.Shows(output);
		Assert.Contains("\"Stand Up To Play\"", shows[0]);
		// The main menu's Play button is disabled while the popup covers it.
		Assert.Contains("Button (disabled) \"Play\"", shows[0]);
		Assert.Contains("texture=InjuryWaiver", shows[0]);
		Assert.Contains("scene loaded: _LoadingScene", output);
		Assert.StartsWith("scene Game", shows[1]);
	}

	[Fact]
	public void StandUpPopupGoesToThePlayWindowWhenTheFirstMissionIsFinished()
	{
		// With level_1 finished, accepting the popup opens the Play window instead of loading the
		// Game scene.
		string output = PlayerRun.WithPrefs("level_1F\ti\t1").Run("click Play\nkey Return\nshow");
		string shown = PlayerRun.Shows(output)[0];
		Assert.StartsWith("scene Menu", shown);
		Assert.DoesNotContain("Stand Up To Play", shown);
		Assert.DoesNotContain("\"Play\"", shown);
		Assert.DoesNotContain("\"Graphics\"", shown);
		Assert.Contains("style=v3_btn_home", shown);
		Assert.DoesNotContain("scene loaded: Game", output);
	}

	[Fact]
	public void EscapeOpensExitDialogThatClosesByButtonOrEscapeAndQuitsOnAccept()
	{
		// Escape then close, Escape twice, then Escape and accept. Accepting quits, so the fourth
		// show never runs: only three shows and no "> quit" line.
		string output = new PlayerRun().Run("key Escape\nshow\nclick v3_btn_close\nshow\nkey Escape\nkey Escape\nshow\nkey Escape\nclick v3_btn_accept\nshow");
		string[] shows = PlayerRun.Shows(output);
		Assert.Equal(3, shows.Length);
		Assert.Contains("\"Exit Game?\"", shows[0]);
		Assert.DoesNotContain("\"Play\"", shows[0]);
		Assert.Contains("Button \"\" style=v3_btn_accept", shows[0]);
		Assert.Contains("Button \"Play\"", shows[1]);
		Assert.DoesNotContain("Exit Game?", shows[1]);
		Assert.Contains("Button \"Play\"", shows[2]);
		Assert.DoesNotContain("Exit Game?", shows[2]);
		Assert.Contains("> click v3_btn_accept\nApplication.Quit", output);
		Assert.DoesNotContain("> quit", output);
	}

	[Fact]
	public void LoadingScreenShowsGameTipAndLoadingBarWhileASceneLoads()
	{
		// Choosing Low reloads the Menu through _LoadingScene. The show after 2 frames is still in
		// Menu and the one after 12 more is in _LoadingScene, and both must show the loading
		// overlay.
		string output = new PlayerRun().Run("click Settings\nidle 0\nclick Low\nframes 2\nshow\nframes 12\nshow\nidle 30\nframes 1");
		string[] shows = PlayerRun.Shows(output);
		foreach (string shown in shows)
		{
			Assert.Contains("Box (disabled) \"\" style=v3_black_screen", shown);
			Assert.Contains("Label (disabled) \"Game tip:\\n", shown);
			Assert.Contains("\"Loading...\" style=v3_loading_bar_bg", shown);
			Assert.Contains("style=v3_loading_bar_fill", shown);
		}
		Assert.StartsWith("scene Menu", shows[0]);
		Assert.StartsWith("scene _LoadingScene", shows[1]);
		// Only output after "idle 0" counts: the loading scene must load before Menu does.
		Assert.Matches("scene loaded: _LoadingScene\n(.|\n)*scene loaded: Menu", output.Split("> idle 0")[1]);
		Assert.DoesNotContain("Exception", output);
	}

	#region framework rules (in-process: IMGUI passes, no frame loop)

	/// <summary>
	/// Counts click sounds so a test can tell whether a blocked click played one.
	/// </summary>
	private sealed class Sound : GUIMyISoundHandler
	{
		public int m_clicks;
		public void PlayButtonClickSound() { m_clicks++; }
		public void PlayButtonOverSound() { }
		public void PlayCustomSound(AudioClip p_clip) { }
	}

	[Fact]
	public void PopupBlocksTheWindowBelowUntilItCloses()
	{
		Sound sound = new Sound();
		int clicks = 0;
		GUIMyWindowPopupBase window = new GUIMyWindowPopupBase(sound);
		window.AddElement(new GUIMyButton(new Rect(0f, 0f, 100f, 100f), "below", () => clicks++));
		GUIMyWindowPopupBase popup = new GUIMyWindowPopupBase(sound);
		window.SetPopup(popup);

		// One IMGUI pass with a click on the button. The open popup must swallow it.
		GUIRecorder.QueueMouseClick(new Vector2(50f, 50f));
		GUIRecorder.RunOnGUI(window.Draw);
		Assert.Equal(0, clicks);
		Assert.False(GUIRecorder.LastRepaint.Single(c => c.Text == "below").Clickable);

		popup.Close();
		GUIRecorder.QueueMouseClick(new Vector2(50f, 50f));
		GUIRecorder.RunOnGUI(window.Draw);
		Assert.Equal(1, clicks);
		// One click sound in total: the blocked click played none.
		Assert.Equal(1, sound.m_clicks);
		Assert.Null(window.Popup);
	}

	[Fact]
	public void OnPopupCloseFiresOnceWhenThePopupCloses()
	{
		GUIMyWindowPopupBase window = new GUIMyWindowPopupBase(null);
		GUIMyWindowPopupBase popup = new GUIMyWindowPopupBase(null);
		int calls = 0;
		window.SetPopup(popup);
		// Subscribed after SetPopup. An Update while the popup is still open must not fire the
		// event.
		window.OnPopupClose += () => calls++;
		window.Update();
		Assert.Equal(0, calls);
		Assert.True(window.IsPopupDrawn);

		popup.Close();
		// Reported false as soon as Close is called, before any Update.
		Assert.False(window.IsPopupDrawn);
		window.Update();
		window.Update();
		// Two Updates and a Draw after Close still give exactly one call.
		GUIRecorder.RunOnGUI(window.Draw);
		Assert.Equal(1, calls);
		Assert.Null(window.Popup);
	}

	[Fact]
	public void InputBoxKeepsTypedTextWithinItsMaxLength()
	{
		GUIMyInputBox box = new GUIMyInputBox(new Rect(0f, 0f, 200f, 40f), string.Empty, "label");
		box.mMaxLength = 5;
		GUIRecorder.QueueMouseClick(new Vector2(100f, 20f));
		// Eight characters typed into a box limited to 5: only the first five are kept.
		GUIRecorder.QueueText("abcdefgh");
		GUIRecorder.RunOnGUI(() => box.Draw(null));
		Assert.Equal("abcde", box.mInputText);
	}

	#endregion
}
