using System;
using System.Collections;
using UnityEngine;


#region GUI BASE CLASS

/// <summary>
/// Base class for all game level GUIs.
/// </summary>
public abstract class GUILevelBase : GUIBase
{

	#region CONSTANTS

	/*
	 * How long will the mouse icon stay visible after the mouse last moved (in seconds).
	 */
	private const float HIDE_CURSOR_AFTER_TIME = 1.5f;

	/*
	 * if there are less than the given amount of frames each second for 5 seconds, remove the light on the camera.
	 */
	private const int MIN_FPS = 23;

	/*
	 * If the game performance is bad for 5 seconds, turn off the game performance specific features.
	 */
	private const float MIN_FPS_TIME_BEFORE_MESSAGE = 5f;

	#endregion
	#region VARIABLES
	
	protected bool m_forcePause = true;

	/// <summary>
	/// The cached main camera component from this GameObject.
	/// </summary>
	protected Camera m_cachedCamera;
	
	/// <summary>
	/// Cached velocity factor for vignette effect.
	/// </summary>
	private float m_vignetteVFactor;

	/// <summary>
	/// Last position of the mouse.
	/// </summary>
	protected Vector3 m_lastMousePosition = Vector3.zero;
	
	private bool m_isPaused;
	protected bool m_forceContinueAfterFinish;
	protected float m_cursorInactiveTime;
	
	private int m_cameraLightDestroyCounter = 10;
	private float m_minFPSTime;
	private int m_FPSCounter;
	private float m_timePassed;
	private float m_timeSinceLevelStart;


	/// <summary>
	/// GUI to use for a level.
	/// </summary>
	protected GUIWindowLevel m_levelWindow;
	/// <summary>
	/// GUI to use for a replay.
	/// </summary>
	protected GUIWindowReplay m_replayWindow;
	
	//GHOST: 
	protected bool m_isGhostCreated;
	protected PlayerReplayWorker m_ghost;
	protected GUIMyElementBase m_ghostText;

	/// <summary>
	/// Is enabled if the user opens the login window.
	/// </summary>
	protected GUIWindowLogin m_loginWindow;
	protected bool m_isLoginWindowOpen;
	
	protected bool m_isLevelFileHashValid;
	protected bool m_isNewRecord;
	
	public float LevelTime=60f;
	
	public float GoldTime=45f;
	public int GoldScore=150000;
	private int m_submitScore=-1;
	
	protected static bool s_isLevelFinished;
	private static bool s_isLevelFailed;
	private static string s_gameOverMessage;
	 
	/// <summary>
	/// Provide all level achievements data if this is course mode. Should be static until all levels in the LevelLoader array can be loaded at the same time (for ex. if it is a course).
	/// </summary>
	protected static GUILevelAchievements s_levelAchievements;

	/// <summary>
	/// Handlers called when the current level ends.
	/// </summary>
	public static Action s_onLevelEnd;
	private static bool s_wasAnyLevelEnded;

	#endregion


	#region CONSTRUCTORS

	/// <summary>
	/// Initializes a new instance of the <see cref="GUILevelBase"/> class.
	/// </summary>
	protected GUILevelBase() : base(){}

	#endregion
	#region PROPERTIES
	
	/*Fill out for all trickdetector levels*/
	protected static bool s_isTrickDetectedLevel = true; 

	#endregion

	protected abstract bool isTrickLevel
	{get;}

	/// <summary>
	/// Called when the current level ends.
	/// </summary>
	protected abstract void OnLevelEnd();

	#region GUIBase members

	/// <summary>
	/// Destroy GUI data after a level is finished and before a new level is loaded.
	/// </summary>
	protected override void BeforeSceneLoad()
	{
		//service 14722
		Cardboard.SDK.EnableSettingsButton = false;
		
		if(m_levelWindow != null) 
        { 
            m_levelWindow.Destroy(); 
        }
		if(m_replayWindow != null) 
        { 
            m_replayWindow.Destroy(); 
        }
	}
	#endregion
	
	/// <summary>
	/// Gets the level window GUI.
	/// </summary>
	/// <value>The level window.</value>
	public GUIWindowLevel LevelWindow { get { return this.m_levelWindow; } }

	#region LEVEL BASE PROPERTIES

	public bool IsLevelFileHashValid { 
		get{return m_isLevelFileHashValid;}
		set{m_isLevelFileHashValid=value;}
	}
	
	/// <summary>
	/// Determines whether the current level is finished (or game over).
	/// </summary>
	/// <value><c>true</c> if this instance is level finished; otherwise, <c>false</c>.</value>
	public static bool IsLevelFinished { get { return s_isLevelFinished; } }

	/// <summary>
	/// Sets the level as failed and will show the game over popup.
	/// </summary>
	/// <param name="gameOverMessage">An additional short message to show before giving the user the option to retry the level.</param>
	public static void SetLevelFailed(string gameOverMessage) 
	{ 
		s_isLevelFailed = true; 
		s_gameOverMessage = gameOverMessage;
	}

	/// <summary>
	/// Gets the game over message.
	/// </summary>
	/// <value>The game over message.</value>
	public static string GameOverMessage { get { return (s_isLevelFailed ? s_gameOverMessage : null); } }

	/// <summary>
	/// Determines whether the current level is failed (and game over).
	/// </summary>
	/// <value><c>true</c> if this instance is level failed; otherwise, <c>false</c>.</value>
	public static bool IsLevelFailed { get { return s_isLevelFailed; } }

	/// <summary>
	/// Determines whether this instance is a level where you can trick. A level is trickable if the player
	/// can jump while playing a level. This is independent from the fact that the player must have TrickDetector
	/// skill (separate check). Do not check at each update if TrickDetector is null, use this method on level
	/// start to determine if the level can be tricked.
	/// </summary>
	/// <value><c>true</c> if this instance is trick detected level; otherwise, <c>false</c>.</value>
	public static bool IsTrickDetectedLevel { get { return GUILevelBase.s_isTrickDetectedLevel; } }

	/// <summary>
	/// Aggregates level achievements saving and loading.
	/// </summary>
	public static GUILevelAchievements LevelAchievements
	{
		get { return s_levelAchievements; }
		set
		{
			// Overwriting an existing value is allowed but logged. Callers are expected to null it
			// first.
			if(s_levelAchievements != null)
				Debug.LogWarning("GUILevelBase: Set LevelAchievements: s_levelAchievements was not null!");

			s_levelAchievements = value;
		}
	}
	/// <summary>
	/// Determines is LevelAchievements is set.
	/// </summary>
	/// <value><c>true</c> if this instance is level achievements set; otherwise, <c>false</c>.</value>
	public static bool IsLevelAchievementsSet { get { return (GUILevelBase.s_levelAchievements != null); } }

	/// <summary>
	/// Determines wether any level was ended in the progress of the game.
	/// </summary>
	/// <value><c>true</c> if this instance was any level ended; otherwise, <c>false</c>.</value>
	public static bool WasAnyLevelEnded { get { return s_wasAnyLevelEnded; } }

	/// <summary>
	/// Ends the level.
	/// <remarks>
	/// Handles awarding the user with XP, showing end-level highscore (if enabled). Call it only once (for ex. at the moment the level ended).
	/// </remarks>
	/// </summary>
	public static void EndLevel()
	{
		// This is read before the flag is set, so playtime is added only by the first EndLevel
		// call of a level.
		bool wasFinished = GUILevelBase.s_isLevelFinished;
		s_wasAnyLevelEnded = true;
		s_isLevelFinished = true;
		
		s_onLevelEnd.Invoke();
		
		if(GUILevelBase.s_levelAchievements!=null) {
			GUILevelBase.s_levelAchievements.IsLevelFinished=true;
			GUILevelBase.s_levelAchievements.EndLevel();
		}

		//playtime
		if(!wasFinished && s_levelAchievements != null)
		{
			float playtime = DB.GetFloat(DBVars.OverallPlaytime) + s_levelAchievements.Time;
			DB.SetFloat(DBVars.OverallPlaytime,playtime);
			// Logs on about one call in three. The value is in whole minutes, e.g. 150 s gives 2.
			if(UnityEngine.Random.value<0.3333f) A_Analytics.Instance.LogEvent("playtime", "mins", (int)(playtime/60f));
		}

		if(vrUI.Instance != null)
			vrUI.Instance.ShowFinishUI();
		else
			Debug.LogError("GUILevelBase: 'CanvasGameOver' not found!");
		
	}

	#endregion

	#region HIGHSCORE

	/// <summary>
	/// Compares the newScore with the score at 0-th index for the specified tableName and returns if that score is better.
	/// </summary>
	/// <returns><c>true</c> if this instance is better score the specified highscoresTableName newScore; otherwise, <c>false</c>.</returns>
	/// <param name="highscoresTableName">Highscores table name.</param>
	/// <param name="newScore">New score.</param>
	public bool isBetterLocalScore(string pHighscoresTableName, int pNewScore)
	{
		int localScore = DB.GetInt(DBVars.LocalScore(pHighscoresTableName,0));
		return isBetterScore(localScore,pNewScore);
	}

	/// <summary>
	/// Determines whether the specified newScore is better than oldScore.
	/// </summary>
	/// <returns><c>true</c> if this instance is better score the specified oldScore newScore; otherwise, <c>false</c>.</returns>
	/// <param name="oldScore">Old score.</param>
	/// <param name="newScore">New score.</param>
	public bool isBetterScore(int pOldScore, int pNewScore)
	{
		// -1 marks an empty slot, so any score beats it. Race levels rank lower values (times) as
		// better, and all other levels rank higher values as better. Example: old 52, new 48 is
		// better in a race and worse elsewhere.
		if(this is GUIRaceLevel)
			return (pOldScore == -1 || pOldScore > pNewScore);
		else
			return (pOldScore == -1 || pOldScore < pNewScore);

	}
	#endregion
	
	#region MONO

	/// <summary>
	/// This function is called when the script instance is being loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Copies this instance's value into the static, so it always reflects the most recently
		// awoken level.
		s_isTrickDetectedLevel = this.isTrickLevel;
		
		this.m_cachedCamera = GetComponent<Camera>();
		// 0.5/40 means a camera speed of 40 adds 0.5 to the vignette intensity.
		this.m_vignetteVFactor = 0.5f/40f;

		//Instantiate and apply ghost data
		if(this.IsReplayable())
		{
			UtilityGhost.OnReplayableLevelLoaded();
			UtilityGhost.RequestGhostData(this, null);
		}

		//HACK: s_levelAchievements != null && s_levelAchievements.IsSpecificGhostSet
		bool isSpecificGhostSet = (s_levelAchievements != null && s_levelAchievements.IsSpecificGhostSet);
		this.m_levelWindow = new GUIWindowLevel(this, isSpecificGhostSet);
		this.m_replayWindow = new GUIWindowReplay(this);

		// With no popup shown, the calibrate step is opened right away. When a popup is shown, the
		// game is paused behind it.
		if(!this.m_levelWindow.IsPopupDrawn)
			this.OnHowToPopupCloseOpenCalibrate();

		if(this.m_levelWindow.IsPopupDrawn)
			this.PauseGame();

		PlayerReplay.Reset();
	}

	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		Resources.Load("Effects/DeathStarExplosion");
		AudioClip sound;
		
		sound = MyConst.Sounds.SCORE;
		sound = MyConst.Sounds.SCORE_HARD;

		sound = null;
		
		AudioListener.volume = GUIMySettings.Volume;
		
		s_levelAchievements.StartLevel(this.GoldTime,this.GoldScore);
		s_onLevelEnd += this.OnLevelEnd;
	}
	
	/// <summary>
	/// Coroutine to for user to see how to watch not only for some arbitrary time, but also for at least one clock on his wristwatch!
	/// </summary>
	/// <returns>The enable.</returns>
	/// <param name="pHowToPopup">The how-to popup to enable.</param>
	private IEnumerator ForceHowToWatch(GUIMyWindowPopupBase pHowToPopup)
	{
		int fallback=2000;
		float deltaTime = 0f;
		float lastTime = Time.realtimeSinceStartup;
		float startTime = Time.realtimeSinceStartup;
		// The loop ends only after at least 25 frames and 3.25 s of adjusted real time, or after
		// 2000 frames at most. This holds even when Time.timeScale is near zero, because it reads
		// realtimeSinceStartup.
		while((fallback>1975 || Time.realtimeSinceStartup - startTime < 3.25f) && fallback > 0)
		{
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			// A frame gap over 0.3 s counts as only 0.3 s. For example, a 1.0 s stall moves
			// startTime forward by 0.7 s, so a hitch cannot use up the viewing time.
			if(deltaTime > 0.3f) startTime += deltaTime - 0.3f;
			fallback --;
			yield return new WaitForEndOfFrame();
		}
		if(pHowToPopup != null)
		{
			pHowToPopup.IsEnabled = true;
			s_levelAchievements.ControlsToShow.SetBlackScreen(false);
		}
		else
		{
			Debug.LogError("ForceHowToWatch: Popup is null!");
		}
	}

	/// <summary>
	/// This function is called every fixed framerate frame, if the script is enabled.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// The inactivity timer also resets while a level popup or exit dialog is shown, so the
		// cursor stays visible there. It hides after HIDE_CURSOR_AFTER_TIME seconds without
		// movement.
		Vector3 mousePosition = Input.mousePosition;
		
		//update Cursor inactive time:
		//Reset the timer each time you move the mouse, if any GUI is active (level popup) or if any dialog is active:
		if(this.m_lastMousePosition != mousePosition || this.m_levelWindow.IsPopupDrawn || base.IsExitDialog)
		{
			this.m_cursorInactiveTime = 0f;
			this.m_lastMousePosition = mousePosition;
		}
		else
		{
			this.m_cursorInactiveTime += Time.deltaTime;
		}
		
		//Show the cursor until m_cursorInactiveTime hits the max time for inactivity:
		if(this.m_cursorInactiveTime < GUILevelBase.HIDE_CURSOR_AFTER_TIME)
			this.ShowCursor();
		else
			this.HideCursor();

		// Frames are counted against unscaled time, so the FPS check keeps running while the game
		// is paused.
		this.m_FPSCounter ++;
		// This is scaled time, so it barely grows while paused. ReplaceGhost uses it to line the
		// ghost up with the player.
		this.m_timeSinceLevelStart += Time.deltaTime;
		this.m_timePassed += Time.unscaledDeltaTime;
		this.m_minFPSTime += Time.unscaledDeltaTime;
		
		if(this.m_timePassed >= 1.0f)
		{
			// A second with more than MIN_FPS frames resets the slow-time total but not
			// m_cameraLightDestroyCounter. Slow spells therefore add up over the level.
			if(this.m_FPSCounter > GUILevelBase.MIN_FPS)
				this.m_minFPSTime = 0f;
			
			this.m_timePassed = 0;
			this.m_FPSCounter = 0;
			
			//remove drop shadows and lighting on the player and other objects in scene to imrpove quality:
			if(this.m_minFPSTime >= GUILevelBase.MIN_FPS_TIME_BEFORE_MESSAGE
			   && this.m_cameraLightDestroyCounter != -2 && GUIMySettings.Quality != GameQualityType.LOW)
			{
				// Each further slow second takes one from the counter. Starting from 10, the light
				// goes on the 11th slow check, about 15 s into a continuous slow spell.
				this.m_cameraLightDestroyCounter --;
				if(this.m_cameraLightDestroyCounter < 0)
				{
					// -2 is the "already done" marker. It stops any later search for CameraFollow
					// even if no light was found.
					this.m_cameraLightDestroyCounter = -2;
					CameraFollow cf = FindObjectOfType<CameraFollow>();
					if(cf != null)
					{
						Light lightComponent = cf.GetComponentInChildren<Light>();
						if(lightComponent != null)
							Destroy(lightComponent);
					}
				}
			}
		}
		
		//Restart:
		if(this.m_levelWindow.IsEnabled && Input.GetKeyUp(KeyCode.R))
			this.RestartLevel();
		
		//GAME OVER:
		if(IsLevelFailed && !this.m_levelWindow.IsPopupDrawn && !base.IsLoadingScene)
		{
			// This runs on any frame where the level is failed, no popup is drawn and no scene is
			// loading.
			GUIMyText gameOverText = null;
			if(GUILevelBase.s_gameOverMessage != null)
			{ 
				gameOverText = new GUIMyText(MyConst.MF_POPUP_BIG_RECT, s_gameOverMessage, "v3_popup_text_big_fail");
			}
			GUIWindowPopupCircleButtons gameOverPopup = new GUIWindowPopupCircleButtons(this, MyConst.MF_POPUP_BIG_RECT,
				"Game Over",
			                                                                            gameOverText,
			                                                                            new GUIWindowPopupCircleButtons.ButtonType[]
			                                                                            {
																							GUIWindowPopupCircleButtons.ButtonType.HOME ,
																							GUIWindowPopupCircleButtons.ButtonType.RESTART ,
			}
			                                                                            );
			gameOverPopup.AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.HOME,this.LoadMainMenuOrEditor);
			gameOverPopup.AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.RESTART,this.RestartLevel);

			this.m_levelWindow.SetPopup(gameOverPopup);


			if(vrUI.Instance != null)
				vrUI.Instance.ShowGameOverUI();
			else
				Debug.LogError("GUILevelBase: 'CanvasGameOver' not found!");

		}
		
		//GAME OVER/...
		
		//Update GUI (has to be at the end because of clicking):
		if(PlayerReplay.IsPlaying)
		{ 
            this.m_replayWindow.Update(); 
        }
		else
		{ 
            this.m_levelWindow.Update(); 
        }

		if(this.m_cachedCamera != null && this.m_vignetteFX != null)
		{
			// The target intensity is 0.5 plus speed/80, e.g. 1.0 at speed 40. The value eases
			// toward it at a rate of 2× deltaTime, so it freezes while paused.
			m_vignetteFX.Intensity = Mathf.Lerp(m_vignetteFX.Intensity, 0.5f + (m_cachedCamera.velocity.magnitude*m_vignetteVFactor),Time.deltaTime*2f);

		}
		
	}

	#endregion

	#region FUNCTIONS
		
	/// <summary>
	/// Method to be called to continue to next level. Use extended LevelAchievements.
	/// </summary>
	/// <param name="p_nextLevel">P_next level.</param>
	public void Continue(GUILevelAchievements p_nextLevel)
	{
		// Cleared first so the LevelAchievements setter does not log its "was not null" warning.
		GUILevelBase.s_levelAchievements = null;
		PlayerReplay.Reset();
		p_nextLevel.BeforeLoadLevel(LevelLoader.GUIToLoad);
		GUILevelBase.LevelAchievements = p_nextLevel;
		LevelLoader.SetLevelToLoad(p_nextLevel.LevelName,LevelLoader.GUIToLoad);

		this.LoadScene("Game");
	}

	/// <summary>
	/// Call this function to disable the pause on the game play. The time starts moving again.
	/// </summary>
	public void StartLevel()
	{
		this.m_forcePause = false;
	}

	/// <summary>
	/// Draws the pause window. Sets HideCursor to false if an exit dialog is in window.
	/// </summary>
	protected override void OnGUI()
	{
		//draw the usual GUIBase stuff (exit dialog)
		base.OnGUI();

		if(IsExitDialog)
		{
			return;
		}
		
		if(IsLoadingScene || IsStarting)
		{
			return;
		}

		if(this.m_isLoginWindowOpen)
		{
			this.m_loginWindow.Draw();
		}
		else if(PlayerReplay.IsPlaying)
		{
			this.m_replayWindow.Draw();
		}
		else
		{
			this.m_levelWindow.Draw();
			
			// With m_forceContinueAfterFinish set and the level finished, both pause paths are
			// skipped and the game keeps running behind the popup.
			if(!this.m_forceContinueAfterFinish || !GUILevelBase.s_isLevelFinished)
			{
				//User controlled pause:
				if(this.m_forcePause)
				{
					this.PauseGame();
					return;
				}
				else if(this.m_levelWindow.IsPopupDrawn && !IsLevelFailed)
				{
					this.PauseGame();
					return;
				}
			}
			
			this.ContinueGame();
			
			// The ghost is created once, on the first GUI pass that is not paused.
			if(!this.m_isGhostCreated)
			{
				this.m_isGhostCreated = true;
	
				this.CreateGhost();
			}
		}
	}
	
	/// <summary>
	/// Shows the high score table for the currently played level. If submitScore is set to 0, this table is readonly and has just a close button.
	/// </summary>
	protected virtual void ShowHighscoreTable()
	{
		m_levelWindow.SetPopup(new GUIWindowHighscoresPopup(this,m_levelWindow,this.GetHighscoresTableName(),m_isNewRecord, m_submitScore));
	}
	
	/// <summary>
	/// Shows the level end popup with the final score.
	/// </summary>
	/// <param name="score">Score of the player as string.</param>
	/// <param name="scoreSmallText">Score small text as fa, description, "KEVFO STYLE", "STUNTS", or the executed sabotage.</param>
	/// <param name="levelSummary">Level summary as time character, award, minijobs collected.</param>
	/// <param name="submitScore">NOTE: DEPRECATED Submit score can be none, double or triple score oif the final score depending on the sabotages that have been used. If -1 then don't submit score.</param>
	protected virtual void ShowLevelEndPopup(int levelXP, string scoreString, string scoreSmallText, string levelSummary, int submitScore)
	{
		m_submitScore=submitScore;
		string highscoresTableName = this.GetHighscoresTableName();
		// This stays false when the hash is invalid or the user is not logged in. The popup is
		// then shown right away below.
		bool isSubmittedOnline = false;
		if (IsLevelFileHashValid)
		{
			//REPLAY AFTER LEVEL IS FINISHED: 
			if((WebDatabase.IsNamePassLogin || WebDatabase.IsFacebookLogin))
			{
				// The end popup is then shown from inside the async callback, and the local-score
				// block below does not wait for it.
				isSubmittedOnline = true;

				//1. Show some immediate feedback:
				GUIMyWindowPopupBase waitPopup = UtilityGUI.ShowLoadingPopup(this,this.m_levelWindow);

				//2. Submit the score:
				WebDatabase.SubmitScore(this,submitScore,highscoresTableName,delegate(string serverAnswer)
				{

					waitPopup.Close();

					//Check if the score submittion has failed:
					bool returnInUpdate		= false;

					// A null answer (no response) shows an error but still goes on to the replay
					// upload. Only a non-null answer other than "OK" or "NEW RECORD" stops it.
					if(serverAnswer == null)
					{
						UtilityGUI.ShowErrorMessage("Could not submit highscores!\nPlease check your internet connection!");
					}
					else
					{
						if(serverAnswer == "NEW RECORD")
						{
							// A score of 0 never counts as a new record, even when the server
							// reports one.
							if(submitScore!=0) this.m_isNewRecord=true;
						}
						else if(serverAnswer != "OK")
						{
							returnInUpdate = true;
							UtilityGUI.ShowErrorMessage("Could not submit highscores!\nRejected by server...\n" + serverAnswer);
						}
					}

					//Prevent 2x overlapping error messages:
					if(!returnInUpdate)
					{
						//3. Submit the replay:
						UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
						// Kept across scene loads so the replay upload can finish after the player
						// leaves the level. It is destroyed in the callback.
						GameObject.DontDestroyOnLoad(worker.gameObject);

						WebDatabase.SubmitReplay(worker,highscoresTableName,PlayerReplay.SaveToString(),submitScore,delegate(string pServerAnswer)
						{
							GameObject.Destroy(worker.gameObject);

							if(WebDatabase.ResultCodes.IsAnyError(pServerAnswer))
							{
								if(pServerAnswer == null)
									UtilityGUI.ShowErrorMessage("Could not submit replay!\nPlease check your internet connection!");
								else
									UtilityGUI.ShowErrorMessage("Sorry!\nServer error!\n" + pServerAnswer);
							}
							else
							{ 
				                // Only after a successful upload is the downloaded ghost list
				                // cleared.
				                UtilityGhost.ResetDownloadedList(); 
				            }
						});
					}

					//Since we are dealing with REAL client-serverside data at this point (submitScore)
					//then it doesn't matter if the player has manipulated an offline client or not,
					//at the end a proper scoreboard will be displayed:
					this.showLevelEndPopup(levelXP,scoreString,scoreSmallText,levelSummary,m_isNewRecord);
				});
			}
			else
			{
				//REPORT OFFLINE PLAY (no scoresubmit has been performed):
				WebDatabase.ReportPlayOffline(this,highscoresTableName,delegate(string serverAnswer)
				{
					if(serverAnswer != null && serverAnswer != "OK")
						UtilityGUI.ShowErrorMessage("Could not report offline play!\nRejected by server...\n" + serverAnswer);
				});
			}
		}

		// With no online submit the record flag comes from slot 0 of the local table. This holds
		// even when the level hash is invalid.
		if(!isSubmittedOnline)
		{
			//Check if it makes sence to ignore the hash check:
			if(this.isBetterLocalScore(highscoresTableName,submitScore)) 
	        { 
	            m_isNewRecord=true; 
	        }

			//Since no endless server round-trip is required, the player may view the scoreboard of a hacked,
			//but originally legit imported level from forum, immediately after he has played it. ; the player
			//can then (if its score was also better on his local scoreboard) view that scoreboard inside the
			//level select as well as the standard highscores array
			this.showLevelEndPopup(levelXP,scoreString,scoreSmallText,levelSummary,m_isNewRecord);
		}
		

		//Check if this is valid data for our local scoreboard:
		if(IsLevelFileHashValid)
		{
			//New best score:
			if(this.isBetterLocalScore(highscoresTableName,submitScore))
			{ 
				// The local table and replay are written only for a valid level hash. The replay
				// is stored only when the score takes first place.
				this.insertLocalScore(highscoresTableName,submitScore,0);

				//New replay when you have new score only:
				//SERVER 4.3:
				if(this.IsReplayable()) 
					DB.SetString(DBVars.LocalReplay(highscoresTableName),PlayerReplay.SaveToString());
			}
			else
			{

				//Search where to put the local score:
				for(int i = 0; i < 10; i++)
				{
					int localScore = DB.GetInt(DBVars.LocalScore(highscoresTableName,i));

					//already exists in the database:
					if(localScore == submitScore) 
                    { 
                        // An equal score is already listed, so it is not inserted twice.
                        break; 
                    }
					
					// Slots beyond the used ones hold -1, so a score worse than all ten listed is
					// dropped, and one that is not takes the first free slot.
					if(this.isBetterScore(localScore,submitScore))
					{
						this.insertLocalScore(highscoresTableName,submitScore,i);
						break;
					}
				}
			}
		}

		//Update finished level count:
		DB.SetInt(DBVars.FinishedLevelCount,DB.GetInt(DBVars.FinishedLevelCount)+1);
	}
	
	/// <summary>
	/// Inserts a new score as an index of the local highscores list and moves the other scores.
	/// </summary>
	/// <param name="highscoresTableName">Highscores table name.</param>
	/// <param name="score">Score.</param>
	/// <param name="index">Index.</param>
	private void insertLocalScore(string pHighscoresTableName, int pScore, int pIndex)
	{
		//Set the first score and remeber the previous one:
		int previousScore = DB.GetInt(DBVars.LocalScore(pHighscoresTableName,pIndex));
		// Shifts the entries below pIndex down one slot, starting with the old value. It stops
		// after writing into the first -1 (empty) slot, and whatever sat in slot 9 falls off.
		// Example: [500, 400, -1] with 450 inserted at 1 gives [500, 450, 400].
		DB.SetInt(DBVars.LocalScore(pHighscoresTableName,pIndex),pScore);
		
		//Move other scores to the right, or until -1 is hit:
		for(int i = pIndex + 1; i < 10 && previousScore != -1; i ++)
		{
			int currentScore = DB.GetInt(DBVars.LocalScore(pHighscoresTableName,i));
			DB.SetInt(DBVars.LocalScore(pHighscoresTableName,i),previousScore);
			previousScore = currentScore;
		}
	}
	
	/// <summary>
	/// Shows the level end popup.
	/// </summary>
	/// <param name="score">SCore.</param>
	/// <param name="scoreSmallText">Score small text.</param>
	/// <param name="levelSummary">Level summary.</param>
	/// <param name="isNewRecord">If set to <c>true</c> is new record.</param>
	private void showLevelEndPopup(int levelXP, string score, string scoreSmallText, string levelSummary, bool isNewRecord)
	{
			if(this.IsLevelFileHashValid)
			{
				// Disabling the level window also disables the R restart key in Update.
				m_levelWindow.IsEnabled=false;
				m_levelWindow.SetPopup(new GUIWindowLevelEndPopup(this, levelXP, s_levelAchievements,score,scoreSmallText,levelSummary, isNewRecord, this.IsReplayable()));
				// The highscore table follows only the valid-hash end popup. The handler removes
				// itself, so it runs once.
				m_levelWindow.OnPopupClose+=OnLevelEndPopupClose;
			}
			else 
            { 
                m_levelWindow.SetPopup(new GUIWindowLevelEndPopupInvalidHash(this, levelXP, s_levelAchievements,score,scoreSmallText,levelSummary, isNewRecord, this.IsReplayable()));
            }
	}

	/// <summary>
	/// Handler delegate to call OpenCalibratePopup after the HowToPopup has been closed. It will remove itself from the close handler.
	/// </summary>
	private void OnHowToPopupCloseOpenCalibrate()
	{
		// Unsubscribing first makes the handler one-shot even if it was never subscribed.
		m_levelWindow.OnPopupClose-=OnHowToPopupCloseOpenCalibrate;
		
		if(GUIMySettings.ControlMode == ControlModeType.TILT)
			m_levelWindow.SetPopup(new GUIWindowCalibratePopup(this));
	}
	
	/// <summary>
	/// Handler delegate forLevelEndPopupClose . It will remove itself from the close handler.
	/// </summary>
	private void OnLevelEndPopupClose()
	{
		m_levelWindow.OnPopupClose-=OnLevelEndPopupClose;
		
		this.ShowHighscoreTable();
	}
	
	/// <summary>
	/// Gets the highscores table name based on the key of the current level, and the type of the derived class (GUIRaceLevel,...)
	/// </summary>
	/// <returns>The highscores table name.</returns>
	public string GetHighscoresTableName()
	{
		// Replace removes every occurrence of each word. For example, level key "X" with type
		// GUIRaceLevel gives "XRace". Two level types that reduce to the same remainder would
		// share one table.
		return LevelLoader.LevelToLoad + this.GetType().FullName.Replace("GUI","").Replace("Level","");
	}


	#endregion
	
	#region EVENT HANDLERS

	/// <summary>
	/// Sent to all game objects after the scene is loaded.
	/// </summary>
	/// <param name="level">Level.</param>
	public virtual void OnLevelWasLoaded(int level)
	{
		// Drops handlers that earlier level instances added. Start adds this instance again.
		GUILevelBase.s_onLevelEnd = null;

		GUILevelBase.s_isLevelFinished = false;
		GUILevelBase.s_isLevelFailed = false;
		GUILevelBase.s_gameOverMessage = null;

		//Continue:
		if(!this.m_isPaused) 
        { 
            // Time is restored only if this instance has not paused. Awake may already have paused
            // for a popup.
            Time.timeScale = 1f; 
        }
		
		GUIMySound.GUISoundButtonOnLevelWasLoaded();
	}

	/// <summary>
	/// Called on clicking the button "Restart" in high score window.
	/// </summary>
	public void OnHighscoresRestartBtn()
	{
		this.RestartLevel();
	}

	/// <summary>
	/// Called on clicking the button "Close" in high score window.
	/// </summary>
	public void OnHighscoresCloseBtn()
	{
		this.LoadMainMenuOrEditor();
	}

	/// <summary>
	/// Restarts the current level: RESETS CURRENT PLAYER REPLAY data.
	/// </summary>
	public void RestartLevel()
	{
		// If the level has ended, EndLevel has already added its time, so playtime is added here
		// only for an unfinished run.
		if(!GUILevelBase.s_isLevelFinished)
		{
			float playtime = DB.GetFloat(DBVars.OverallPlaytime) + Time.timeSinceLevelLoad;
			DB.SetFloat(DBVars.OverallPlaytime,playtime);
		}

		if(GUILevelBase.s_levelAchievements != null) GUILevelBase.s_levelAchievements.RestartLevel();
		this.LoadScene(Application.loadedLevelName);
	}

	/// <summary>
	/// Loads the main menu or the editor (if previous loaded level was an editor). Set values for going to LevelEditor or the MainMenu. RESETS CURRENT PLAYER REPLAY data
	/// </summary>
	public void LoadMainMenuOrEditor()
	{
		if(!GUILevelBase.s_isLevelFinished)
		{
			float playtime = DB.GetFloat(DBVars.OverallPlaytime) + Time.timeSinceLevelLoad;
			DB.SetFloat(DBVars.OverallPlaytime,playtime);
		}

		bool isEditor = (LevelLoader.LevelLoadedFromScene == "LevelEditor");

		if( isEditor) 
        { 
            LevelEditorLogic.s_isComingBackFromGame = true; 
        }

		if(isEditor) 
        { 
            this.LoadLevelEditor(); 
        }
		else 
        { 
            this.LoadMainMenu(); 
        }
	}

	/// <summary>
	/// Show the login window to login.
	/// </summary>
	public void ShowLoginWindow()
	{
		m_loginWindow = new GUIWindowLogin(this,delegate()
		                                   {
			m_isLoginWindowOpen = false;
			m_loginWindow = null;
		},delegate()
		{
			m_isLoginWindowOpen = false;
			m_loginWindow = null;
			
			// The second handler also closes any open popup and reopens the highscore table. The
			// first one only closes the login window.
			if(m_levelWindow.Popup != null)
				m_levelWindow.Popup.Close();
			ShowHighscoreTable();
		});
		
		m_isLoginWindowOpen = true;
	}

	/// <summary>
	/// Pause the game by setting Time.timeScale to 0.
	/// </summary>
	public void PauseGame()
	{
		if(!this.m_isPaused)
		{
			// This is a tiny value rather than 0. The m_isPaused flag makes repeat calls no-ops,
			// which matters because OnGUI calls this on every GUI event.
			Time.timeScale = 0.00000001f;
			this.m_isPaused = true;
		}
	}
	
	/// <summary>
	/// Continue the game by setting Time.timeScale to 1.
	/// </summary>
	public void ContinueGame()
	{
		if(this.m_isPaused)
		{
			Time.timeScale = 1f;
			this.m_isPaused = false;
		}
	}

	/// <summary>
	/// Replaces the ghost or creates it if there is no ghost selected for this level.
	/// </summary>
	public void ReplaceGhost()
	{
		if(this.m_ghost != null)
		{
			Destroy(this.m_ghost.gameObject);
			this.m_ghost = null;
		}
		
		if(this.m_ghostText != null)
		{
			this.m_levelWindow.RemoveElement(this.m_ghostText);
			this.m_ghostText = null;
		}
		
		this.CreateGhost();

		if(this.m_ghost != null) 
        { 
            // Starts the new ghost at the player's current scaled level time instead of zero.
            this.m_ghost.SetTime(this.m_timeSinceLevelStart); 
        }
	}

	#endregion
	
	#region HELPERS

	/// <summary>
	/// Determines whether this race level type is replayable.
	/// </summary>
	/// <returns><c>true</c> if this instance is replayable race level; otherwise, <c>false</c>.</returns>
	public bool IsReplayable()
	{
		return (this is GUIRaceLevel) || (this is GUITrickLevel);
	}
	
	/// <summary>
	/// Clears the levelAchievements variable and loads the MainMenu.
	/// </summary>
	private void LoadMainMenu()
	{
		// Hands over the achievements before PrepareAndLoadScene clears the static.
		if(GUIMainMenu.Instance != null)
			GUIMainMenu.Instance.LastLevelAchievements = GUILevelBase.s_levelAchievements;
		
		this.PrepareAndLoadScene("Menu");
	}

	/// <summary>
	/// Clears the levelAchievements variable and loads the LevelEdtior.
	/// </summary>
	private void LoadLevelEditor()
	{
		LevelEditorLogic.s_lastLevel = s_levelAchievements;

		this.PrepareAndLoadScene("LevelEditor");
	}

	/// <summary>
	/// Helper to Clears the levelAchievements variable and loads the given Unity scene.
	/// </summary>
	private void PrepareAndLoadScene(string p_scene)
	{
		GUILevelBase.s_levelAchievements = null;
		PlayerReplay.Reset();
		this.LoadScene(p_scene);
		//AdMob calls show interstitial when new scene "Menu" is loaded. Manually call ot here if scene "Menu" should not be loaded.
		if(AdsManager.Instance != null) 
        { 
            AdsManager.Instance.OnBeforeLoadMenuLevel(); 
        }
	}

	/// <summary>
	/// Method to create a ghost. In GUITrickLevel and GUIRaceLevel it should instantiate a PlayerReplay.
	/// </summary>
	private void CreateGhost()
	{
		//Ghost only in replayable levels:
		if(this.IsReplayable())
		{
			string ghostData = UtilityGhost.SelectedGhostData;
			// Without selected ghost data no ghost is made, and m_ghost stays null.
			if(!String.IsNullOrEmpty(ghostData))
			{
				this.m_ghost = new GameObject("GhostReplay").AddComponent<PlayerReplayWorker>();
				// The ghost object stays after its replay ends. ReplaceGhost destroys it
				// explicitly.
				this.m_ghost.DontDestroyAfterFinish = true;
				this.m_ghost.Init(ghostData);
				GameObject model = UtilityPlayer.InstantiatePlayerModel(DatabaseHelper.GetModelResourcePath(this.m_ghost.ModelID), -1);
				model.transform.parent = this.m_ghost.transform;
				this.m_ghost.Play(model);
			}
		}
	}
	#endregion
}
#endregion
