using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/**
 * The logic for the level editor.
 */
public class LevelEditorLogic : MonoBehaviour
{
	/// <summary>
	/// Set by the game scene before it returns to the editor. Start reads it and then clears it, so
	/// it applies to one editor visit only.
	/// </summary>
	public static GUILevelAchievements s_lastLevel; // the level we played before coming back to the editor
	public static bool s_isComingBackFromGame = false;
	private string m_levelToPlay; // the level to play
	private bool m_isUpload = false; // if true, the level loaded just gets uploaded -> start upload popup or handling after load
	
	private LE_Config m_conf;
	private LE_GUILevelEditor m_editor;
	private LE_GUIWindowRight m_rightWindow;
	private LE_GUIWindowMenu m_menuWindow;
	
	/// <summary>
	/// Starts below any Time.frameCount, so play and upload are refused until a save or load
	/// records a frame.
	/// </summary>
	private int m_lastSaveFrame = -100; // frame of the last save or load

	/// <summary>
	/// -1 means "not set". The value is written into the level meta data on save and reset on every
	/// load.
	/// </summary>
	private int m_trickModeLevelTime = -1; // temporary variable for serialization
	private int m_goldScore = -1; // temporary variable for serialization
	private int m_goldTime = -1; // temporary variable for serialization

	// Use this for initialization
	private void Awake()
	{
		m_editor = (LE_GUILevelEditor)FindObjectOfType(typeof(LE_GUILevelEditor));
	}

	private IEnumerator Start()
	{
		Time.timeScale = 1f;

		// need to wait one frame for found level editor to initialize before accessing it
		yield return new WaitForEndOfFrame();

		m_conf = (LE_Config)FindObjectOfType(typeof(LE_Config));
		if(m_editor != null)
		{
			m_rightWindow = m_editor.RightWindow;
			m_menuWindow = m_editor.MenuWindow;
		}
		if(m_conf == null || m_editor == null || m_rightWindow == null || m_menuWindow == null)
		{
			Debug.LogError("LevelEditorLogic: could not find level editor!");
		}

		// there are 3 cases which can lead us here:
		// 1) we came from main menu
		// 2) we come back from custom level trick mode
		// 3) we come back from win dialog editor
		GUIMyWindowPopupBase loadingPopup = ShowLoadingPopup();
		if(s_isComingBackFromGame)
		{
			m_levelToPlay = LevelLoader.LevelToLoad;
			// Taken before the load starts, because the load callback may run frames later.
			LE_LoadEvent loadEvent = m_rightWindow.GetLoadEvent();
			// Local copy, because s_lastLevel is nulled further down before an asynchronous load
			// callback runs.
			GUILevelAchievements lastLevelCopy = s_lastLevel;

			LevelLogicLoadSave.Load(Urls.LOCAL_LEVEL_ROOT_URL + LevelLoader.LevelToLoad, true, true, false, delegate (LevelLogicLoadSave.LoadedData p_data) 
			{
				if(lastLevelCopy != null && lastLevelCopy.Tag == "upload")
				{
					// The flag survives until LateLoad, which then presses the Upload button by
					// itself.
					m_isUpload = true;
				}

				m_rightWindow.SelectedTab = LE_EGUIWindowRightTabs.LEVEL;

				if(p_data.Data != null && p_data.Meta != null)
				{
					StartCoroutine(LateLoad(loadEvent, p_data, loadingPopup));
				}
				else
				{
					ShowPopup(m_conf.PopupRectNormal, "No saved level found!", "You first need to save a level!\nNo saved level was found!\nIn the webplayer the level must be in the clipboard!");
				}
			});			
		}
		else
		{
			StartCoroutine(UtilityQuality.HandleQuality(false));
			loadingPopup.Close();
		}

		s_lastLevel = null;
		s_isComingBackFromGame = false;

		// register all events of the level editor
		LE_EventInterface.OnCollectMetaDataBeforeSave += OnCollectMetaDataBeforeSave;
		LE_EventInterface.OnSave += OnSave;
		LE_EventInterface.OnLoad += OnLoad;
		LE_EventInterface.OnChangeLevelData += OnChangeLevelData;
		LE_EventInterface.OnTerrainCreated += OnTerrainCreated;
		LE_EventInterface.AddAdditionalLeftMenuButtonHandler("Exit Game", OnExitGame);
		LE_EventInterface.AddAdditionalLeftMenuButtonHandler("Back To Menu", OnBackToMenu);
		LE_EventInterface.AddAdditionalLevelTabButtonHandler("Play", OnPlay);
		LE_EventInterface.AddAdditionalLevelTabButtonHandler("Upload", OnUpload);
	}

	// Update is called once per frame
	private void Update()
	{
		// Escape is ignored while either window shows a popup, so closing a popup does not also
		// open the exit dialog.
		if(Input.GetKeyUp(KeyCode.Escape) && m_rightWindow.IsPopupDrawn == false && m_menuWindow.IsPopupDrawn == false)
		{
			OnExitGame(this, EventArgs.Empty);
		}
	}

	private void OnDestroy()
	{
		// The event interface is static, so handlers registered in Start must be removed here or
		// they would outlive this object.
		LE_EventInterface.UnregisterAll();
	}

	private void OnCollectMetaDataBeforeSave(object p_sender, LE_CollectMetaDataEvent p_args)
	{
		string errorMessage;
		bool isLevelPlayable = IsLevelPlayable(out errorMessage);

		int terrainX = 0;
		int terrainZ = 0;
		if(Terrain.activeTerrain != null && Terrain.activeTerrain.terrainData != null)
		{
			terrainX = (int)Terrain.activeTerrain.terrainData.size.x;
			terrainZ = (int)Terrain.activeTerrain.terrainData.size.z;
		}

		// Meta data values are strings, so playability is stored as "1" or "0".
		p_args.LevelMetaData.Add(UtilityLevelSerialization.LEVEL_META_DATA_KEY_IS_PLAYABLE, isLevelPlayable ? "1" : "0"); // is playable
		p_args.LevelMetaData.Add(UtilityLevelSerialization.LEVEL_META_DATA_KEY_WIDTH, terrainX.ToString()); // terrain size x
		p_args.LevelMetaData.Add(UtilityLevelSerialization.LEVEL_META_DATA_KEY_LENGTH, terrainZ.ToString()); // terrain size z
		p_args.LevelMetaData.Add(UtilityLevelSerialization.LEVEL_META_DATA_KEY_TRICK_MODE_TIME, m_trickModeLevelTime.ToString()); // trick level time
		p_args.LevelMetaData.Add(UtilityLevelSerialization.LEVEL_META_DATA_KEY_GOLD_SCORE, m_goldScore.ToString()); // trick level gold score
		p_args.LevelMetaData.Add(UtilityLevelSerialization.LEVEL_META_DATA_KEY_GOLD_TIME, m_goldTime.ToString()); // trick level gold time
	}

	/**
	 * Save current level.
	 */
	private void OnSave(object p_sender, LE_SaveEvent p_args)
	{
		if(Terrain.activeTerrain == null)
		{
			ShowPopup(m_conf.PopupRectNormal, "Terrain missing!", "You must add a\n<b>terrain</b>!\n1. Go to Terrain tab in the right window.\n2. Click on 'Create Terrain'.");
			return;
		}

		m_rightWindow.SetPopup(new LE_GUIWindowPopupFileSelection(m_editor, m_conf, m_editor.Skin, ".lvl1", "Replace", Urls.LOCAL_LEVEL_ROOT_FILEPATH, true, delegate (string p_fileNameWithoutExtension)
		{
			// check for name collisions with built-in levels
			// built-in levels should not be overwritten to prevent user confusion between built-in and edited level
			for(int i = 0; i < GUILevelDatabase.Instance.LevelCount; i++)
			{
				// The name check ignores case, so saving as "level1" is refused when a built-in
				// "Level1" exists.
				if(GUILevelDatabase.Instance.GetLevelName(i).ToLower() == p_fileNameWithoutExtension.ToLower())
				{
					ShowPopup(m_conf.PopupRectConfirm, "File Already Exists!", "There is a built-in level with this name, please select another file name!");
					// Once the warning is closed, the handler clears every OnPopupClose subscriber
					// and reopens the file dialog.
					m_rightWindow.OnPopupClose += delegate
					{
						m_rightWindow.OnPopupClose = null;
						OnSave(p_sender, p_args);
					};
					return;
				}
			}

			// remember last save frame (prevents gui reset after save)
			m_lastSaveFrame = Time.frameCount;    

			m_levelToPlay = p_fileNameWithoutExtension;

			LE_GUIWindowPopupSimple pleaseWaitPopup = new LE_GUIWindowPopupSimple(m_editor, m_conf, m_conf.PopupRectMessage, "Saving", new GUIMyText(m_conf.PopupRectMessage, "\n\nThis can take a few minutes\nplease be patient...", m_conf.PopupTextStyle));
			m_rightWindow.SetPopup(pleaseWaitPopup);
			StartCoroutine(LateSave(pleaseWaitPopup, p_args, p_fileNameWithoutExtension));
		}));
	}

	/*
	 * Load a level from level files directory.
	 **/
	private void OnLoad(object p_sender, LE_LoadEvent p_args)
	{
		m_rightWindow.SetPopup(new LE_GUIWindowPopupFileSelection(m_editor, m_conf, m_editor.Skin, ".lvl1", "Load", Urls.LOCAL_LEVEL_ROOT_FILEPATH, false, delegate (string p_fileNameWithoutExtension)
		{
			GUIMyWindowPopupBase loadingPopup = ShowLoadingPopup();    

			m_levelToPlay = p_fileNameWithoutExtension;

			LevelLogicLoadSave.Load(Urls.LOCAL_LEVEL_ROOT_URL + p_fileNameWithoutExtension, true, true, false, delegate (LevelLogicLoadSave.LoadedData p_data) 
			{
				if(p_data.Data != null && p_data.Meta != null)
				{
					StartCoroutine(LateLoad(p_args, p_data, loadingPopup));
				}
				else
				{
					ShowPopup(m_conf.PopupRectNormal, "No saved level found!", "You first need to save a level!\nNo saved level was found!\nIn the webplayer the level must be in the clipboard!");
				}

				// we want to remember that the level was loaded for it to be saveable/playable
				m_lastSaveFrame = Time.frameCount;
			});
		}));
	}

	/*
	 * Save current level.
	 * 
	 * 2 frame wait needed, since otherwise browser resizing would cause problems.
	 * 1 frame wait would not be enough.
	 */
	private IEnumerator LateSave(LE_GUIWindowPopupSimple p_pleaseWaitPopup, LE_SaveEvent p_args, string p_fileNameWithoutExtension)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		///////////////////////////////////////
		// start actual saving of level
		Rect popupRect = m_conf.PopupRectNormal;
		string message = LevelLogicLoadSave.Save(p_args.SavedLevelData, p_args.SavedLevelMeta, p_fileNameWithoutExtension);    

		// The cached preview is dropped and then requested again, so the cache holds the icon of
		// the level just saved.
		GUIMyLevelPreviewTextures.RemoveFromCache(m_levelToPlay);
		GUIMyLevelPreviewTextures.Get(m_levelToPlay, false, null); // loads texture

		p_pleaseWaitPopup.Close();

		if(p_args.RemovedDuplicatesCount > 0)
		{
			// The popup grows by one button height to fit the extra duplicate line.
			popupRect.height += m_conf.ButtonHeight;
			message += "'" + p_args.RemovedDuplicatesCount + "' duplicate object(s) removed before saving\n(duplicate = same: object, position, rotation, scale).";
		}

		ShowPopup(popupRect, "Level Saved", message);
	}

	/*
	 * Load a level from the loaded level data and meta data.
	 * 
	 * 2 frame wait needed, since otherwise browser resizing would cause problems.
	 * 1 frame wait would not be enough.
	 **/
	private IEnumerator LateLoad(LE_LoadEvent p_args, LevelLogicLoadSave.LoadedData p_data, GUIMyWindowPopupBase p_popup)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		///////////////////////////////////////
		// start actual loading of level
		LE_SaveLoad.LevelMetaData metaData = LE_SaveLoad.LoadLevelMetaFromByteArray(p_data.Meta, false);
		// An unsupported version is rejected before any data is applied, so the current level
		// stays as it was.
		if(!LE_SaveLoad.IsSerializationVersionSupported(metaData.Version))
		{
			p_popup.Close();
			ShowPopup(m_conf.PopupRectNormal, "Level Version Not Supported", "Please update your game\nto edit or play this level!");
		}
		else
		{
			m_lastSaveFrame = Time.frameCount;

			p_args.LoadLevelDataFromBytesCallback(p_data.Data);
			p_args.LoadLevelMetaFromBytesCallback(p_data.Meta);

			// level mode specific vars
			m_trickModeLevelTime = -1;
			m_goldScore = -1;
			m_goldTime = -1;

			// load trick mode values
			if(metaData.MetaData.ContainsKey(UtilityLevelSerialization.LEVEL_META_DATA_KEY_TRICK_MODE_TIME))
			{
				m_trickModeLevelTime = int.Parse(metaData.MetaData[UtilityLevelSerialization.LEVEL_META_DATA_KEY_TRICK_MODE_TIME]);
			}
			if(metaData.MetaData.ContainsKey(UtilityLevelSerialization.LEVEL_META_DATA_KEY_GOLD_SCORE))
			{
				m_goldScore = int.Parse(metaData.MetaData[UtilityLevelSerialization.LEVEL_META_DATA_KEY_GOLD_SCORE]);
			}
			if(metaData.MetaData.ContainsKey(UtilityLevelSerialization.LEVEL_META_DATA_KEY_GOLD_TIME))
			{
				m_goldTime = int.Parse(metaData.MetaData[UtilityLevelSerialization.LEVEL_META_DATA_KEY_GOLD_TIME]);
			}

			// move cammera near player
			GameObject playerStartPosition = GameObject.Find("Objects/GameLogic/PlayerStartPosition");
			if(playerStartPosition != null)
			{
				RaycastHit hitInfo;
				// The ray starts 1000 units above the start position and points down, so it hits
				// the highest collider below. A hit at y=12 puts the camera at y=62.
				if (Physics.Raycast(new Ray(playerStartPosition.transform.position + Vector3.up * 1000f, Vector3.down), out hitInfo))
				{
					Camera.main.transform.position = hitInfo.point + Vector3.up * 50f;
				}
				// The camera aims at the start position even when the ray hits nothing.
				Camera.main.transform.LookAt(playerStartPosition.transform.position, Vector3.up);
			}

			StartCoroutine(UtilityQuality.HandleQuality(false));

			p_popup.Close();

			if(m_isUpload)
			{
				m_isUpload = false;
				// Going through the button handler makes the upload run the same playability and
				// icon checks as a manual click.
				LE_EventInterface.OnAdditionalLevelTabButtonClick("Upload", this);
			}
		}
	}

	/*
	 * A texture or a terrain was changed.
	 */
	private void OnChangeLevelData(object p_sender, EventArgs p_args)
	{
		// Only a Texture2D sender drops the cached preview; terrain changes leave it alone.
		if(p_sender is Texture2D) // Texture2D = level icon was changed
		{
			GUIMyLevelPreviewTextures.RemoveFromCache(m_levelToPlay);
		}
	}

	private void OnTerrainCreated(object p_sender, LE_TerrainCreatedEvent p_args)
	{
		UtilityQuality.HandleQualityForGameObject(p_args.TerrainGameObject);
	}

	/**
	 * Play a level.
	 */
	private void OnPlay(object p_sender, EventArgs p_args)
	{
		if(CheckIfLevelIsPlayableAndShowMessages())
		{
			ShowLoadingPopup();
			StartCoroutine(LatePlay());			
		}
	}

	private void OnUpload(object p_sender, EventArgs p_args)
	{
		if(CheckIfLevelIsPlayableAndShowMessages())
		{
			// make sure that the level icon is rendered before upload is started
			CheckIfLevelIconWasRenderedAndShowMessages(delegate (bool p_isLevelIconRendered)
			{
				if(p_isLevelIconRendered)
				{
					m_rightWindow.SetPopup(new GUIWindowPopupUpload(m_editor, m_conf, m_levelToPlay));
				}
			});
		}
	}

	/*
	 * Exit game/close level editor.
	 */
	private void OnExitGame(object p_sender, EventArgs p_args)
	{
		// At most one exit dialog can be open at a time.
		if(m_menuWindow.FindElementOfType<GUIMyExitDialog>() == null)
		{
			GUIMyExitDialog exitDialog = new GUIMyExitDialog(m_menuWindow.SoundHandler);
			exitDialog.OnClose += delegate (object p_object, EventArgs p_CloseArgs)
			{
				StartCoroutine(LateRemoveElement(exitDialog));
			};
			StartCoroutine(LateAddElement(exitDialog));
		}
	}

	// we need a 1 frame delay
	private IEnumerator LateAddElement(GUIMyElementBase p_element)
	{
		yield return new WaitForEndOfFrame();
		m_menuWindow.AddElement(p_element);
	}

	// we need a 1 frame delay
	private IEnumerator LateRemoveElement(GUIMyElementBase p_element)
	{
		yield return new WaitForEndOfFrame();
		m_menuWindow.RemoveElement(p_element);
	}

	/*
	 * Go back to the main menu.
	 */
	private void OnBackToMenu(object p_sender, EventArgs p_args)
	{
		GUIStart.s_sceneToLoad = "Menu";
		// The menu is reached through the loading scene, which reads GUIStart.s_sceneToLoad.
		Application.LoadLevel("_LoadingScene");
	}

	/**
	 * Play a level. Name of the level to play is given to the loading screen.
	 */
	private IEnumerator LatePlay()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame(); // need 3 frame wait, otherwise showing cursor in game would not work, since browser frames causes jumps in time

		// Race mode is used only when the previous level's achievements say race; everything else
		// plays as trick mode.
		bool isRace = GUILevelBase.IsLevelAchievementsSet && GUILevelBase.LevelAchievements != null && GUILevelBase.LevelAchievements.GuiType == LevelLoader.GUIType.RACE;

		LevelLoader.SetLevelToLoad(m_levelToPlay, isRace ? LevelLoader.GUIType.RACE : LevelLoader.GUIType.TRICK);
		Application.LoadLevel("Game");

		// These lines still run after LoadLevel returns, because the scene switch is not
		// immediate.
		if(!GUILevelBase.IsLevelAchievementsSet)
		{
			GUILevelAchievements achievement = GUILevelDatabase.Instance.GetCustomLevel(m_levelToPlay);
			achievement.BeforeLoadLevel(LevelLoader.GUIType.TRICK);
			GUILevelBase.LevelAchievements = achievement;
		}
	}

	private bool CheckIfLevelIsPlayableAndShowMessages()
	{
		// check if level is playable - show a message if not
		if(m_lastSaveFrame > UnityEngine.Object.FindObjectOfType<LE_GUILevelEditor>().LastChangeFrame)
		{
			string errorMessage;
			if(IsLevelPlayable(out errorMessage))
			{
				return true;
			}
			else
			{
				ShowPopup(m_conf.PopupRectNormal, "Game logic objects missing!", errorMessage);
			}
		}
		else
		{
			ShowPopup(m_conf.PopupRectNormal, "Unsaved Changes!", "There are unsaved changes. You need to save the level before you can play/upload it!");
		}
		return false;
	}

	private void CheckIfLevelIconWasRenderedAndShowMessages(Action<bool> p_onChecked)
	{
		bool isLevelIconRendered = false;
		GUIMyLevelPreviewTextures.Get(m_levelToPlay, false, delegate (Texture2D iconTex) 
		{
			// A null texture counts as not rendered.
			if(iconTex != null)
			{
				Color blackColor = Color.black;
				Color[] colors = iconTex.GetPixels();
				for(int i = 0; i < colors.Length; i++)
				{
					// Any pixel that differs from opaque black counts as rendered, so an all-black
					// icon is treated as missing.
					if(colors[i] != blackColor)
					{
						isLevelIconRendered = true;
						break;
					}
				}
			}

			if(isLevelIconRendered == false)
			{
				ShowPopup(m_conf.PopupRectNormal, "Level icon missing!", "You must render a\n<b>level icon</b>!\n1. Go to Level tab in the right window.\n2. Bring camera into the right position.\n3. Click on 'Render Level Icon'.");
				p_onChecked(false);
			}
			else
			{
				p_onChecked(true);
			}
		});
	}

	/*
	 * Checks if the game logic objects exist.
	 * These objects are needed or the level is not playable.
	 **/
	private bool IsLevelPlayable(out string o_errorMessage)
	{
		// The path form of GameObject.Find only matches objects placed under Objects/GameLogic.
		if(GameObject.Find("Objects/GameLogic/PlayerStartPosition") == null)
		{
			o_errorMessage = "You must define the\n<b>player start position</b>\nfor this level!\n1. Go to Objects->GameLogic in the right window.\n2. Drag and drop the player capsule into the level.";
			return false;
		}

		if(GameObject.Find("Objects/GameLogic/FinishLine") == null)
		{
			o_errorMessage = "You must place at least\n<b>one finish object</b>\nfor this level!\n1. Go to Objects->GameLogic in the right window.\n2. Drag and drop the finish line into the level.";
			return false;
		}

		o_errorMessage = string.Empty;
		return true;
	}

	private void ShowPopup(Rect p_rect, string p_header, string p_text)
	{
		m_rightWindow.SetPopup(new LE_GUIWindowPopupSimple(m_editor, m_conf, p_rect, p_header, new GUIMyText(p_rect, p_text, m_conf.PopupTextStyle), "OK"));
	}

	/// <summary>
	/// The popup is returned so the caller can close it once loading is done.
	/// </summary>
	private LE_GUIWindowPopupSimple ShowLoadingPopup()
	{
		LE_GUIWindowPopupSimple popup = new LE_GUIWindowPopupSimple(m_editor, m_conf, m_conf.PopupRectMessage, "LOADING", new GUIMyText(m_conf.PopupRectMessage, "\nPlease wait...", m_conf.PopupTextStyle));
		m_rightWindow.SetPopup(popup);
		return popup;
	}
}
