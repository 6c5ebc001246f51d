/*
 * Base behaviour for GUI screens: it plays button sounds, toggles an exit dialog on Escape, draws
 * the screen-frame and vignette effects, and runs scene changes with a fading loading screen.
 * LoadScene only records the target scene; OnGUI then fades the loading screen in each frame. Once
 * the startup window and fade time have passed and the level can be streamed, OnGUI calls the
 * subclass's BeforeSceneLoad and then ApplicationLoadLevel. The static restart flag and tip index
 * outlive the scene change, so the next scene's GUI can skip the full frame effect or show the
 * chosen tip.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public abstract class GUIBase : MonoBehaviour, GUIMyISoundHandler
{
	//-------------------------------------------------------------------------------------------------------------------
	#region members

	protected GUIMyExitDialog	m_exitDialog;

	/// <summary>
	/// Real seconds between LoadScene and the actual load; the fade-in is elapsed divided by this,
	/// so 0.1 s gives 0.5.
	/// </summary>
	private const float			LOAD_SCENE_FADE_TIME	= 0.2f;

	/// <summary>
	/// Set only by the first LoadScene while no load is pending, so repeated calls do not restart
	/// the fade.
	/// </summary>
	private float								m_sceneLoadStartTime;
	/// <summary>
	/// Empty means no load is pending, which is what IsLoadingScene tests.
	/// </summary>
	private string								m_sceneToLoad			= string.Empty;
	/// <summary>
	/// Frame of Awake; IsStarting stays true for 20 frames after it.
	/// </summary>
	private int									m_startFrame;

	/// <summary>
	/// Static so it survives the scene load: LoadScene sets it, and the next scene's Awake and
	/// Start read it.
	/// </summary>
	protected static bool						s_isRestartingAScene;

	private GUIMyLoadingBar						m_loadingBar;
	private GUIMyScreenFrameFX					m_screenFrameFX;
	/// <summary>
	/// Stays null on low quality, so every use checks for null.
	/// </summary>
	protected GUIMyVignetteFX					m_vignetteFX;

	private AudioSource							m_audioSource;
	/// <summary>
	/// Mirrors the last cursor state set through ShowCursor/HideCursor, so Cursor.visible is
	/// written only on a change.
	/// </summary>
	protected bool								m_isCursorShown			= true;

	/// <summary>
	/// Non-null while the out-of-sync popup is open; IsExitDialog counts it as a dialog.
	/// </summary>
	private GUIWindowPopupOutOfSync				m_outOfSyncPopup;

	/// <summary>
	/// LoadScene picks a random index into this table, and the black loading screen shows that tip.
	/// </summary>
	private readonly string[] GAME_TIPS =
	{
		"  In 'Trick' mode the remaining time will be\n  converted to a multiplier and increase score.",
		"  Keep an eye on shortcuts in 'Race' mode!\n  The obvious track is never the fastest!",
		"  Grabbing in air gives more points\n  for your tricks.",
		"  Don't forget to speed up! (Up arrow,\n  forward with joystick or tilt)",
		"  Use the multiplayer button in the level menu\n  to select ghosts of friends or other players.",
		"  Set a player name to submit highscores, ghost\n  and replays.",
		"  Toasted bread always lands buttered-side-down!\n    Murphy's law",
		"  Do not eat yellow snow!\n    Snowboarder's first rule"
	};

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region abstract methods

	protected abstract void BeforeSceneLoad();

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region properties

	private static int s_gameTipIndex = -1;


	void GUIMyISoundHandler.PlayButtonClickSound()
	{
		// The audio source is found or created lazily, so each sound path resolves it first.
		InitAudioSource();
		m_audioSource.PlayOneShot(MyConst.Sounds.BTN_CLICK, 0.5f);
	}


	void GUIMyISoundHandler.PlayButtonOverSound()
	{
		InitAudioSource();
		m_audioSource.PlayOneShot(MyConst.Sounds.BTN_OVER, 0.05f);
	}


	void GUIMyISoundHandler.PlayCustomSound(AudioClip p_clip)
	{
		// A null clip plays nothing and leaves the audio source untouched.
		if (p_clip != null)
		{
			InitAudioSource();
			m_audioSource.PlayOneShot(p_clip, 0.5f);
		}
	}


	protected virtual bool IsStarting
	{
		// True only while a loading message is set and fewer than 20 frames have passed since
		// Awake; with Awake on frame 100 it holds through frame 119.
		get { return !string.IsNullOrEmpty(UtilityQuality.s_currentLoadingMessage) && m_startFrame + 20 > Time.frameCount; }
	}


	public bool IsExitDialog
	{
		// The out-of-sync popup counts as an exit dialog too.
		get { return m_exitDialog != null || m_outOfSyncPopup != null; }
	}

	public bool IsHidden
	{
		get { return false; }
	}


	public bool IsLoadingScene
	{
		get { return !string.IsNullOrEmpty(m_sceneToLoad); }
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region methods

	public void LoadScene(string pSceneName)
	{
		if (string.IsNullOrEmpty(m_sceneToLoad))
		{
			// The start time is captured only when no load is pending, which keeps the fade timing
			// of a load already under way.
			m_sceneLoadStartTime = Time.realtimeSinceStartup;
		}

		m_sceneToLoad = pSceneName;
		// Reloading the current scene counts as a restart, but a load of "Menu" never does.
		s_isRestartingAScene = m_sceneToLoad != "Menu" && Application.loadedLevelName == m_sceneToLoad;

		// The tip is not rolled again from within the loading scene, so the tip picked earlier
		// stays on screen.
		if (Application.loadedLevelName != "_LoadingScene")
		{
			s_gameTipIndex = Random.Range(0, GAME_TIPS.Length);
		}
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region methods

	private void InitAudioSource()
	{
		if (m_audioSource == null)
		{
			// The child search also finds a component on this object; only if none exists is one
			// added here.
			m_audioSource = GetComponentInChildren<AudioSource>();
		}

		if (m_audioSource == null)
		{
			m_audioSource = gameObject.AddComponent<AudioSource>();
		}
	}


	protected virtual void Awake()
	{
		// Starts the IsStarting window of 20 frames.
		m_startFrame = Time.frameCount;

		m_loadingBar = new GUIMyLoadingBar();
		m_screenFrameFX = new GUIMyScreenFrameFX();
		// On a restart the frame effect starts at zero instead of flashing at full intensity.
		m_screenFrameFX.Intensity = s_isRestartingAScene ? 0.0f : 1.0f;

		if (GUIMySettings.Quality != GameQualityType.LOW)
		{
			m_vignetteFX = new GUIMyVignetteFX();
		}

		// Turns off the layout pass of OnGUI; all drawing here uses fixed rects.
		useGUILayout = false;
	}


	protected virtual void Start()
	{
		// Quality handling gets true only on a fresh load of a scene other than "Game".
		StartCoroutine(UtilityQuality.HandleQuality(!s_isRestartingAScene && Application.loadedLevelName != "Game"));
	}


	protected virtual void Update()
	{
		// Escape toggles the dialog: it closes an open one and opens a new one otherwise.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (m_exitDialog != null)
			{
				m_exitDialog = null;
			}
			else
			{
				m_exitDialog = new GUIMyExitDialog(this);
			}
		}
	}


	protected virtual void ApplicationLoadLevel(string p_levelName)
	{
		// "Menu" or a different scene goes through "_LoadingScene", with the target handed over in
		// GUIStart.s_sceneToLoad; reloading the current non-Menu scene loads it directly.
		if (p_levelName == "Menu" ||
			p_levelName != Application.loadedLevelName)
		{
			GUIStart.s_sceneToLoad = p_levelName;

			StopAllCoroutines();
			Application.LoadLevel("_LoadingScene");
		}
		else
		{
			StopAllCoroutines();
			Application.LoadLevel(p_levelName);
		}
	}


	protected virtual string LoadingMessage
	{
		get
		{
			// The restart message takes precedence, then the load-in-progress text, then the
			// quality handler's current message.
			if (s_isRestartingAScene)
			{
				return "\nLOADING...";
			}

			return IsLoadingScene ? "\n\nLOADING...\nclearing memory\n" : UtilityQuality.s_currentLoadingMessage;
		}
	}


	protected virtual void OnGUI()
	{
		// Skin and matrix are set on every call because OnGUI runs several times per frame and
		// other code may change them.
		GUI.skin = MyConst.FBGUISkin;
		GUI.matrix = MyConst.GUI_MATRIX;

		// Level GUIs skip the effects, the loading screen and the out-of-sync button.
		bool isShowFX = !(this is GUILevelBase);

		// loading, screen frame and vignette

		if (m_screenFrameFX != null &&
			m_loadingBar != null)
		{
			// Set when the white full-screen image is drawn, which then suppresses the loading bar
			// below.
			bool isLoadScreenShown = false;

			if (isShowFX)
			{
				m_screenFrameFX.Draw(this);
				
				if (m_vignetteFX != null)
				{
					m_vignetteFX.Draw(this);
				}
			}

			// Both the startup window and a pending scene load count as loading.
			bool stillLoading = IsStarting || IsLoadingScene;

			// show loading message

			float fadeIn = 1.0f;

			if (stillLoading)
			{
				// load new scene

				if (IsLoadingScene)
				{
					// The load starts only after the startup window, after the fade time, and once
					// the level's stream is loadable; until then it is checked again on every
					// call.
					if (!IsStarting &&
						m_sceneLoadStartTime + LOAD_SCENE_FADE_TIME <= Time.realtimeSinceStartup &&
						Application.CanStreamedLevelBeLoaded(m_sceneToLoad))
					{
						BeforeSceneLoad();
						ApplicationLoadLevel(m_sceneToLoad);
					}

					// Inside "_LoadingScene" fadeIn stays 1, so that scene shows the loading
					// screen at full opacity at once.
					if (Application.loadedLevelName != "_LoadingScene")
					{
						fadeIn = Mathf.Clamp01(((Time.realtimeSinceStartup - m_sceneLoadStartTime) / LOAD_SCENE_FADE_TIME));
					}
				}

				// show loading message
				
				if (isShowFX)
				{
					// Fades the loading screen from clear to white; 0.1 s after LoadScene it draws
					// at half opacity.
					GUI.color = Color.Lerp(Color.clear, Color.white, fadeIn);

					if (!s_isRestartingAScene)
					{
						// The white image shows for a load into any scene but "Menu" and
						// "LevelEditor", or at startup in any scene but "Menu"; otherwise the
						// black screen with logo and tip is drawn.
						isLoadScreenShown =
							(!string.IsNullOrEmpty(m_sceneToLoad) && m_sceneToLoad != "Menu" && m_sceneToLoad != "LevelEditor") ||
							(string.IsNullOrEmpty(m_sceneToLoad) && Application.loadedLevelName != "Menu");
						
						if (isLoadScreenShown)
						{
							GUI.Box(MyConst.Rects.FULL_SCREEN_OVERSIZED, string.Empty, "v3_white_screen");
							GUI.DrawTexture(MyConst.Rects.FULL_SCREEN, MyConst.Textures.ENTER_VR_MODE, ScaleMode.ScaleToFit);
						}
						else
						{
							GUI.Box(MyConst.Rects.FULL_SCREEN_OVERSIZED, string.Empty, "v3_black_screen");
							
							Rect logoRect = new Rect();
							// The logo takes the loading bar's width less 40 and half that as its
							// height, centred on the screen and placed above the bar; a 440-wide
							// bar gives 400x200, with its top 164 above the bar.
							logoRect.width = m_loadingBar.BackgroundRect.width - 40;
							logoRect.height = 0.5f * logoRect.width;
							logoRect.x = (MyConst.SCREEN_WIDTH - logoRect.width) * 0.5f;
							logoRect.y = m_loadingBar.BackgroundRect.yMin - logoRect.height * 0.82f;

							// Rotates the logo 19.5 degrees about its own centre by moving to the
							// centre, rotating and moving back; the saved matrix is restored after
							// drawing.
							Matrix4x4 matrix = GUI.matrix;
							GUI.matrix *=
								Matrix4x4.TRS(new Vector3(logoRect.center.x, logoRect.center.y), Quaternion.identity, Vector3.one) *
								Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 19.5f), Vector3.one) *
								Matrix4x4.TRS(-new Vector3(logoRect.center.x, logoRect.center.y), Quaternion.identity, Vector3.one);

							GUI.DrawTexture(logoRect, MyConst.Textures.TEXT_LOGO);

							GUI.matrix = matrix;

							// show game tip

							if (s_gameTipIndex != -1)
							{
								// The index is -1 until the first LoadScene picks a tip.
								GUI.Label(MyConst.Rects.GAME_TIP, "Game tip:\n" + GAME_TIPS[s_gameTipIndex], "v3_label_middle_left");
							}
						}
					}

					if (!s_isRestartingAScene)
					{
						if (IsStarting)
						{
							// During startup the frame effect is held at full intensity.
							m_screenFrameFX.Intensity = 1.0f;
						}
						else
						{
							// Ramps up with elapsed time over the fade time and never lowers the
							// current value.
							m_screenFrameFX.Intensity = Mathf.Max(m_screenFrameFX.Intensity, ((Time.realtimeSinceStartup - m_sceneLoadStartTime) / LOAD_SCENE_FADE_TIME));
						}
					}
				}
			}
			else if (Application.loadedLevelName == "Menu")
			{
				// In the menu the effect decays toward its default by at most 0.045 per frame and
				// is clamped there.
				if (m_screenFrameFX.Intensity > GUIMyScreenFrameFX.DEFAULT_INTENSITY)
				{
					m_screenFrameFX.Intensity -= Mathf.Min(Time.unscaledDeltaTime, 0.045f);

					if (m_screenFrameFX.Intensity < GUIMyScreenFrameFX.DEFAULT_INTENSITY)
					{
						m_screenFrameFX.Intensity = GUIMyScreenFrameFX.DEFAULT_INTENSITY;
					}
				}
			}
			else
			{
				// In other scenes the effect fades out by the unscaled frame time.
				m_screenFrameFX.Intensity -= Time.unscaledDeltaTime;
			}

			if (isShowFX &&
				stillLoading &&
				!isLoadScreenShown)
			{
				// show loading

				if (IsStarting &&
					Application.loadedLevelName != "_Start" &&
					Application.loadedLevelName != "_LoadingScene" &&
					!(this is LevelLoader))
				{
					// During startup in a normal scene the bar shows the quality handler's
					// progress.
					m_loadingBar.Progress = UtilityQuality.s_currentLoadingProgress;
				}
				else if (!string.IsNullOrEmpty(m_sceneToLoad) && !Application.CanStreamedLevelBeLoaded(m_sceneToLoad))
				{
					// While the target level is still streaming, its stream progress fills only
					// the first 15% of the bar.
					m_loadingBar.Progress = Application.GetStreamProgressForLevel(m_sceneToLoad) * 0.15f;
				}
				else
				{
					// Otherwise the bar shows a fixed 2%.
					m_loadingBar.Progress = 0.02f;
				}

				m_loadingBar.Draw(this);
			
				// Inverse of the earlier fade colour, so the colour returns toward white by the
				// time fadeIn reaches 1.
				GUI.color = Color.Lerp(Color.white, Color.clear, fadeIn);
			}
		}

		if (IsHidden)
		{
			// IsHidden always returns false here, so this path never returns early.
			return;
		}

		// retry handler: out of sync

		if (isShowFX)
		{
			if (m_outOfSyncPopup == null)
			{
				// A failed web request shows a help button that opens the out-of-sync popup.
				if (WebRequestRetryHandler.Instance.IsError)
				{
					if (GUI.Button(MyConst.Rects.WEB_REQUEST_RETRY_HANDLER_ERROR_BUTTON, string.Empty, "v3_btn_help_red"))
					{
						m_outOfSyncPopup = new GUIWindowPopupOutOfSync(this);
					}
				}
			}

			if (m_outOfSyncPopup != null)
			{
				if (m_outOfSyncPopup.IsClosed)
				{
					// A closed popup is dropped so the error button can appear again.
					m_outOfSyncPopup = null;
				}
				else
				{
					m_outOfSyncPopup.Draw();
				}
			}
		}

		// show exit dialog

		if (m_exitDialog != null)
		{
			// Drawn before the close check, so the dialog still draws on the call that closes it.
			m_exitDialog.Draw(this);

			if (m_exitDialog.IsClosed)
			{
				m_exitDialog = null;
			}
		}
	}


	protected void ShowCursor()
	{
		// Cursor.visible is written only when the tracked state changes.
		if (!m_isCursorShown)
		{
			Cursor.visible = true;
		}

		m_isCursorShown = true;
	}


	protected void HideCursor()
	{
		// Cursor.visible is written only when the tracked state changes.
		if (m_isCursorShown)
		{
			Cursor.visible = false;
		}

		m_isCursorShown = false;
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
}
