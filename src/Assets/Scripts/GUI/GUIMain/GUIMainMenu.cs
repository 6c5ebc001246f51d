/*
 * Runs the main menu scene: it keeps one window object per GUIWindowType, and each frame it
 * forwards Update and Draw to whichever window is current. Start registers the static Instance,
 * builds the windows and picks the current one from the static s_currentWindowType, so the menu
 * reopens on the window that was chosen before the scene was left. It also loads the first
 * database level as a backdrop and tries an automatic login. Update plays a random replay once,
 * applies queued window rebuilds, shows unlock and rate pop-ups, and loads the global rank once.
 * OnGUI applies the menu camera settings once, then draws the ranking button and the current
 * window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityStandardAssets.ImageEffects;

public class GUIMainMenu : GUIBase
{
	/// <summary>
	/// Seconds between character-unlock checks; Update moves m_nextUnlockCheckTime forward by this
	/// amount once it has passed.
	/// </summary>
	private const float UNLOCK_CHECK_PERIOD = 1.5f;
	private static GUIMainMenu m_instance = null;

	[SerializeField] private LE_TerrainTextureConfig TERRAIN_TEXTURE_CONFIG = null;

	/// <summary>
	/// Static, so it survives scene reloads; Start resets it to null.
	/// </summary>
	private static GUILevelAchievements s_lastLevel = null;
	/// <summary>
	/// Filled only by initWindows; GetWindow and SetNextWindow index it directly, so a type that
	/// was never added throws KeyNotFoundException.
	/// </summary>
	private Dictionary<GUIWindowType, GUIMyWindowBase> m_windows = new Dictionary<GUIWindowType, GUIMyWindowBase>();
	/// <summary>
	/// Pending rebuilds, flushed and cleared at the start of the next Update.
	/// </summary>
	private List<GUIWindowType> m_rebuildWindows = new List<GUIWindowType>();

	private PlayerReplayWorker m_menuReplay = null;
	private bool m_isFirstCharLoading = true;
	private GUIMyWindowBase m_currentWindow = null;
	/// <summary>
	/// Static, so the chosen window outlives the scene and Start restores it.
	/// </summary>
	private static GUIWindowType s_currentWindowType = GUIWindowType.MAIN;
	private bool m_isMainMenuCameraSettingsApplied = false;

	private GUIMyContainer m_rankingGUI = new GUIMyContainer();
	/// <summary>
	/// Static, so the rate pop-up is offered at most once per application run, even across menu
	/// reloads.
	/// </summary>
	private static bool m_isRatePopupShown = false;
	private bool m_isGlobalRankingLoaded = false;
	/// <summary>
	/// Starts at 0, so the first Update already passes the realtime check.
	/// </summary>
	private float m_nextUnlockCheckTime = 0f;

	public static GUIMainMenu Instance
	{
		get { return m_instance; }
	}

	public GUILevelAchievements LastLevelAchievements
	{
		get { return s_lastLevel; }
		set { s_lastLevel = value; }
	}

	public GUIMyWindowBase GetWindow(GUIWindowType type)
	{
		return m_windows[type];
	}

	public static GUIWindowType CurrentWindowType
	{
		get { return s_currentWindowType; }
	}

	/// <summary>
	/// Changes only the remembered type, not m_currentWindow, so it takes effect the next time
	/// Start runs.
	/// </summary>
	public void SetComeBackWindowType(GUIWindowType type)
	{
		s_currentWindowType = type;
	}

	/// <summary>
	/// Switches the drawn window at once and also records the type for later scene loads.
	/// </summary>
	public void SetNextWindow(GUIWindowType type)
	{
		m_currentWindow = m_windows[type];
		s_currentWindowType = type;
	}

	protected override void BeforeSceneLoad()
	{
		if (m_windows != null)
		{
			foreach (var window in m_windows.Values)
			{
				if (window != null)
				{
					window.Destroy();
				}
			}
		}
	}

	/// <summary>
	/// Defers the rebuild to the next Update; repeated requests for the same type in one frame
	/// result in a single Rebuild.
	/// </summary>
	public void RebuildWindow(GUIWindowType type)
	{
		if (!m_rebuildWindows.Contains(type))
		{
			m_rebuildWindows.Add(type);
		}
	}

	/// <summary>
	/// Queues rebuilds for the three windows whose content is rebuilt after a login.
	/// </summary>
	private void OnLoggedIn()
	{
		RebuildWindow(GUIWindowType.LOGIN);
		RebuildWindow(GUIWindowType.MAIN);
		RebuildWindow(GUIWindowType.PLAY);
	}

	protected override void Start()
	{
		base.Start();

		if (m_vignetteFX != null)
		{
			m_vignetteFX.Intensity = 2f;
		}
		m_isCursorShown = false;
		ShowCursor();

		UtilityGhost.OnMainMenuLoaded();
		PlayerController.GameOverMessage = null;

		useGUILayout = true;

		MainMenuCamera.Instance.SetState(MainMenuCamera.State.STATE_DEFAULT);
		Time.timeScale = 1f;

		// A second live menu only logs an error; the newer object still replaces the instance.
		if (m_instance != null)
		{
			Debug.LogError("GUIMainMenu: Instance already set!");
		}
		m_instance = this;

		initWindows();

		// Must come after initWindows, because the dictionary is empty before it.
		m_currentWindow = m_windows[s_currentWindowType];

		if (s_lastLevel != null)
		{
			s_lastLevel = null;
		}

		MusicPlayer.Instance.Play();

		// Loads database level 0 as the menu background; the callback parses the bytes with the
		// serialized terrain texture config, cleans the level and removes its player start object.
		UtilityLevelSerialization.LoadLevel(GUILevelDatabase.Instance.GetLevelName(0), true, true, false,
			(p_data) =>
			{
				LE_SaveLoad.LoadedLevel loadedLevel = LE_SaveLoad.LoadLevelDataFromByteArray(p_data.Data, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_SIZES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_OFFSETS);

				LevelLoader.CleanLevel(loadedLevel);

				Destroy(GameObject.Find("Objects/GameLogic/PlayerStartPosition"));
			});

		tryAutoLogin();
	}

	/// <summary>
	/// Runs at most once per session through the static IsAutoLoginExecuted flag, and only when
	/// both stored name and password are non-empty; the flag is set before the login call is made.
	/// </summary>
	private void tryAutoLogin()
	{
		if (!GUIWindowLogin.IsAutoLoginExecuted)
		{
			string name = DB.GetString(DBVars.AccountName);
			string pass = DB.GetString(DBVars.AccountPass);

			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(pass))
			{
				GUIWindowLogin.IsAutoLoginExecuted = true;
				((GUIWindowLogin)GetWindow(GUIWindowType.LOGIN)).OnLoginBtn(name, pass, false);
			}
		}
	}

	private void checkAutoLogin()
	{
	}

	/// <summary>
	/// The first login callback switches the current window to PLAY, and the second queues rebuilds
	/// through OnLoggedIn. Calling this twice on one instance would throw, because Dictionary.Add
	/// rejects duplicate keys.
	/// </summary>
	private void initWindows()
	{
		m_windows.Add(GUIWindowType.MAIN, new GUIWindowMain(this));
		m_windows.Add(GUIWindowType.PLAY, new GUIWindowPlay(this));

		m_windows.Add(GUIWindowType.LOGIN, new GUIWindowLogin(this,
			() =>
			{
				SetNextWindow(GUIWindowType.PLAY);
			},
			() =>
		    {
				OnLoggedIn();
			}));

		m_windows.Add(GUIWindowType.SETTINGS, new GUIWindowSettings(this));
		m_windows.Add(GUIWindowType.CONTROLS, new GUIWindowControls(this));
		m_windows.Add(GUIWindowType.CREDITS, new GUIWindowCredits(this));
		m_windows.Add(GUIWindowType.COMMUNITY_LEVELS, new GUIWindowCommunityLevels(this));
	}

	private void removeWindows()
	{
		m_windows.Clear();
	}

	private void OnHighscoresCloseBtn()
	{
		if (m_currentWindow.Popup != null)
		{
			m_currentWindow.Popup.Close();
		}
	}

	protected override void Update()
	{
		base.Update();

		// Happens once per menu instance: a random entry of REPLAYS is chosen (the int
		// Random.Range excludes its upper bound, so every index is valid), and the model is
		// parented to the replay object and played.
		if (m_menuReplay == null)
		{
			m_menuReplay = new GameObject("MenuReplay").AddComponent<PlayerReplayWorker>();
			m_menuReplay.Init(GUIMainMenuReplays.REPLAYS[UnityEngine.Random.Range(0, GUIMainMenuReplays.REPLAYS.Length)]);
			var player = UtilityPlayer.InstantiatePlayerModel( DatabaseHelper.GetModelResourcePath(m_menuReplay.ModelID), GUIMySettings.Quality);
			player.transform.parent = m_menuReplay.transform;
			m_menuReplay.Play(player);

			// Trail saving is hooked up only above LOW quality.
			if (GUIMySettings.Quality != GameQualityType.LOW)
			{
				m_menuReplay.OnFinish += OnReplayFinish_SaveTrail;
			}
		}

		if (m_rebuildWindows.Count > 0)
		{
			foreach (GUIWindowType type in m_rebuildWindows)
			{
				m_windows[type].Rebuild();
			}

			m_rebuildWindows.Clear();
		}

		// The first time a window other than MAIN is current, the camera is reset to its default
		// state once.
		if (s_currentWindowType != GUIWindowType.MAIN && m_isFirstCharLoading)
		{
			MainMenuCamera.Instance.SetState(MainMenuCamera.State.STATE_DEFAULT);
			m_isFirstCharLoading = false;
		}

		m_currentWindow.Update();

		// Unlock pop-ups wait until no pop-up is showing. The else-if chain shows at most one
		// unlock per check, in the order Golem, SchoolGirl, UChar, and the stored notified flag
		// keeps each from showing again. Between checks, a pending level-up is logged once and
		// then cleared.
		if (!m_currentWindow.IsPopupDrawn)
		{
			if (m_nextUnlockCheckTime <= Time.realtimeSinceStartup)
			{
				if (DatabaseHelper.IsGolemUnlockedLocal && !DB.GetBool(DBVars.IsGolemUnlockNotified))
				{
					showCharacterUnlockedPopup(MyConst.Textures.GOLEM);
					DB.SetBool(DBVars.IsGolemUnlockNotified, true);
				}
				else if (DatabaseHelper.IsSchoolGirlUnlockedLocal && !DB.GetBool(DBVars.IsSchoolGirlUnlockNotified))
				{
					showCharacterUnlockedPopup(MyConst.Textures.SCHOOL_GIRL);
					DB.SetBool(DBVars.IsSchoolGirlUnlockNotified, true);
				}
				else if (DatabaseHelper.IsUCharUnlockedLocal && !DB.GetBool(DBVars.IsUCharUnlockNotified))
				{
					showCharacterUnlockedPopup(MyConst.Textures.U_CHAR);
					DB.SetBool(DBVars.IsUCharUnlockNotified, true);
				}
			}
			else if (PlayerLevel.IsNextLevel)
			{
				A_Analytics.Instance.LogEvent("lvl", "#", DB.GetInt(DBVars.Level));
				PlayerLevel.IsNextLevel = false;
			}
		}

		checkAutoLogin();

		// Rate pop-up:
		if (AdsManager.Instance == null || !AdsManager.Instance.WasInterstitialAdShown)
		{
			// Also requires that no interstitial ad was shown and that the current window is MAIN
			// or PLAY.
			if(GUILevelBase.WasAnyLevelEnded && !DB.GetBool(DBVars.HasRated) && DatabaseHelper.IsReadyToRate && !m_isRatePopupShown && !m_currentWindow.IsPopupDrawn)
			{
				if(s_currentWindowType == GUIWindowType.MAIN || s_currentWindowType == GUIWindowType.PLAY)
				{
					// Wait for a number [0, 1] of frames. Otherwise sometimes the pop-up is shown but
					// it never gets closed and it stucks the screen:
					if(Time.frameCount % 2 == 0)
					{
						m_isRatePopupShown = true; // We set it here to prevent recurring shows on skipped frames.
						m_currentWindow.SetPopup(new GUIWindowRatePopup(this));
					}
				}
			}
		}

		if(!m_isGlobalRankingLoaded && isGlobalRankingUnlocked)
		{
			// Set before the request, so a slow server reply does not trigger a second load.
			m_isGlobalRankingLoaded = true;

			PlayerGlobalRank.LoadFromServer(this, (p_globalRank, p_globalXPSum) =>
			{
				// The button is 132 high and 132 × 3.05 = 402.6 wide. Clicking it opens the
				// highscores pop-up, and int.Parse throws if the returned XP sum is not an
				// integer.
				Rect highscoreButtonRect = new Rect(0f, 0f, 0f, 132f);
				highscoreButtonRect.width = highscoreButtonRect.height * 3.05f;
				m_rankingGUI.Add(new GUIMyButton(highscoreButtonRect, "Global Ranking:\n" + "<size=26>" + p_globalRank + " with " + p_globalXPSum + "XP</size>",
						() =>
						{
							// NOTE: When it is called within the GUILevelBase, it should come back to GUILevelBase and open the popup, not to main menu.
							m_currentWindow.SetPopup(new GUIWindowHighscoresPopup(this, m_currentWindow, WebDatabase.GlobalRankTableName, false, int.Parse(p_globalXPSum)));

						}, true, "v3_btn_ranking"));
			});
		}

		// Advanced only after this frame's checks; for example, a check at 10.2 s schedules the
		// next one for 11.7 s.
		if(m_nextUnlockCheckTime <= Time.realtimeSinceStartup)
		{
			m_nextUnlockCheckTime = Time.realtimeSinceStartup + UNLOCK_CHECK_PERIOD;
		}
	}

	/// <summary>
	/// Nothing is drawn while the menu is hidden, starting up or showing the exit dialog.
	/// </summary>
	protected override void OnGUI()
	{
		base.OnGUI();

		if (IsHidden)
		{
			return;
		}

		if (IsStarting)
		{
			return;
		}

		if (IsExitDialog)
		{
			return;
		}

		// If we are in the main menu, the Main Camera clear flag should be Depth only
		// and farClipPlane = 675. When we play level, the farClipPlane = 1000f and
		// fog = RenderSettings.fog.

		if(!m_isMainMenuCameraSettingsApplied)
		{
			m_isMainMenuCameraSettingsApplied = true;
			if(GUIMySettings.Quality != 2) // Not high settings
			{
				Camera.main.clearFlags = CameraClearFlags.Depth;
				Camera.main.farClipPlane = 675f;
				RenderSettings.fog = false;
			}
		}

		// Ranking only shows on MAIN. While a pop-up is open, the button is drawn disabled, and
		// the previous GUI.enabled is restored so the window's own drawing is unaffected.
		if(isGlobalRanking)
		{
			bool guiEnabled = GUI.enabled;

			if(m_currentWindow.IsPopupDrawn)
			{
				GUI.enabled = false;
			}

			m_rankingGUI.Draw(this);

			GUI.enabled = guiEnabled;
		}

		m_currentWindow.Draw();
	}

	/// <summary>
	/// Unsubscribes so it fires once, then detaches the trail from the model so it stays in the
	/// scene for Quality × 35 seconds (for example, 2 gives 70 s).
	/// </summary>
	private void OnReplayFinish_SaveTrail()
	{
		if (m_menuReplay != null)
		{
			m_menuReplay.OnFinish -= OnReplayFinish_SaveTrail;
			if (this != null && gameObject != null && m_menuReplay.Model != null)
			{
				var trail = m_menuReplay.Model.GetComponentInChildren<MT_MeshTrail.MT_MeshTrailRenderer>();
				if (trail != null)
				{
					trail.transform.parent = null;
					Destroy(trail.gameObject, GUIMySettings.Quality * 35);
				}
			}
		}
		else
		{
			Debug.LogError("GUIMainMenu: m_menuReplay cannot be null here!");
		}
	}

	private bool isGlobalRankingUnlocked
	{
		// Needs a name/password or Facebook login, plus the unlock stored in the database.
		get { return (WebDatabase.IsNamePassLogin || WebDatabase.IsFacebookLogin) &&  DatabaseHelper.IsGlobalRankingUnlocked; }
	}

	private bool isGlobalRanking
	{
		get { return isGlobalRankingUnlocked && s_currentWindowType == GUIWindowType.MAIN; }
	}

	private void showCharacterUnlockedPopup(Texture2D p_characterImage)
	{
		GUIMyContainer characterImageGUI = new GUIMyContainer();

		// The image takes the big pop-up rect minus 49 at the top and 57.5 at the bottom, is made
		// square (width = height), and is recentred horizontally. The overlay box is 8 larger on
		// every side.
		Rect characterRect = new Rect(MyConst.MF_POPUP_BIG_RECT);
		characterRect.yMin += 49f;
		characterRect.yMax -= 57.5f;
		characterRect.width = characterRect.height;
		characterRect.center = new Vector2(MyConst.MF_POPUP_BIG_RECT.center.x, characterRect.center.y);
		characterImageGUI.Add(new GUIMyIcon(characterRect, p_characterImage));

		characterRect.xMin -= 8f;
		characterRect.yMin -= 8f;
		characterRect.xMax += 8f;
		characterRect.yMax += 8f;
		characterImageGUI.Add(new GUIMyBox(characterRect, string.Empty, "v3_image_overlay"));

		// An array of one default ButtonType gives the pop-up a single button.
		m_currentWindow.SetPopup(new GUIWindowPopupCircleButtons(this, MyConst.MF_POPUP_BIG_RECT, "Character Unlocked!", characterImageGUI, new GUIWindowPopupCircleButtons.ButtonType[1]));
	}
}
