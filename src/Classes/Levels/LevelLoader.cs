using System;
using System.Text;
using UnityEngine;

/**
 * This script loads runtime level data and changes loading screen according to this data.
 * It is needed in scenes where level data is only known at runtime.
 */
public class LevelLoader : GUIBase
{
	private static Vector3 s_lastCamStartPos = Vector3.zero;
	private static Vector3 s_lastPlayerStartPos = Vector3.zero;

	private static string s_levelLoadedFromScene = null; // name of the scene the level was loaded from
	private static string s_levelName = null;
	private static bool s_isBuiltIn = true;

	private static GUIType s_GUIType = GUIType.TRICK;

	public enum GUIType
	{
		TRICK,
		RACE
	}

	/**
	 * Name of the scene the level was loaded from.
	 * It is needed so that the game can return there on restart.
	 */
	public static string LevelLoadedFromScene
	{
		get { return s_levelLoadedFromScene; }
	}

	/*
	 * Name of level to load or loaded.
	 **/
	public static string LevelToLoad
	{
		get { return s_levelName; }
	}

	/**
	 * Gui to load for level.
	 */
	public static GUIType GUIToLoad
	{
		get { return s_GUIType; }
	}

	/*
	 * True if level is built in, false if it is custom.
	 **/
	public static bool IsBuiltIn
	{
		get { return s_isBuiltIn; }
	}

	/**
	 * Prepares level loading for LevelLoader.
	 * Remembers the current scene, the level name and the gui type.
	 **/
	public static void SetLevelToLoad(string p_levelName, GUIType p_GUIType)
	{
		s_levelLoadedFromScene = Application.loadedLevelName;
		s_levelName = p_levelName;
		s_GUIType = p_GUIType;

		s_isBuiltIn = GUILevelDatabase.Instance.IsBuiltInLevel(s_levelName);
	}
	
	// PUBLIC OVERRIDE METHODS

	protected override bool IsStarting
	{
		get { return true; }
	}

	/**
	 * Progress message while loading.
	 */
	protected override string LoadingMessage
	{
		get 
		{ 
			if(s_isRestartingAScene)
			{
				return "\nLOADING...";
			}
			else
			{
				return "\n\nLOADING...\n0%\n";
			}
		} 
	}

	/**
	 * Nothing to do here.
	 */
	protected override void BeforeSceneLoad()
	{
	}

	/**
	 * Nothing to do here.
	 */
	protected override void Update()
	{
	}

	/**
	 * Load the level and create the level gui.
	 */
	protected override void Start()
	{
		if(s_isRestartingAScene)
		{
			PLAYER.transform.rotation = Quaternion.identity; // flipping problem?
			PLAYER.transform.position = s_lastPlayerStartPos;
			Camera.main.transform.position = s_lastCamStartPos;
			CameraFollow cameraFollow = Camera.main.GetComponent<CameraFollow>();
			if(cameraFollow != null)
			{
				cameraFollow.SetPosition(s_lastCamStartPos);
			}
		}
		Time.timeScale = 1e-08f;

		UtilityLevelSerialization.LoadLevel(s_levelName, s_isBuiltIn, true, true, true, false, delegate (LevelLogicLoadSave.LoadedData p_data)
			{
				if(p_data != null && p_data.Data != null && p_data.Meta != null)
				{
					Time.timeScale = 1f;

					LE_SaveLoad.LoadedLevel level = LE_SaveLoad.LoadLevelDataFromByteArray(p_data.Data, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_SIZES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_OFFSETS);
				
					CleanLevel(level);
					PrepareLevel(level);
					CreateGUI(p_data);

					Destroy(this.gameObject);
				}
				else
				{
					Debug.LogError("LevelLoader: No level found with the name '" + s_levelName + "'!");
					Camera.main.gameObject.AddComponent<GUITrickLevel>().OnLevelWasLoaded(Application.loadedLevel);
					Destroy(this.gameObject);
				}
			});
	}

	// PLAIN PRIVATE METHODS

	public static void CleanLevel(LE_SaveLoad.LoadedLevel p_loadedLevel)
	{
		if(p_loadedLevel.TerrainObject != null)
		{
			p_loadedLevel.TerrainObject.isStatic = false;
			Terrain terrain = p_loadedLevel.TerrainObject.GetComponent<Terrain>();
			if(terrain != null)
			{
				terrain.castShadows = false;
			}
		}

		for(int i = 0; i < p_loadedLevel.LevelObjects.Length; i++)
		{
			Destroy(p_loadedLevel.LevelObjects[i]);
		}
	}

	private void PrepareLevel(LE_SaveLoad.LoadedLevel p_loadedLevel)
	{
		// rotate game object to start position and destroy start game object
		GameObject start = GameObject.Find("Objects/GameLogic/PlayerStartPosition");
		PLAYER.transform.rotation = Quaternion.identity; // flipping problem?
		if(start != null)
		{
			Collider[] colliders = start.GetComponentsInChildren<Collider>();
			for(int i = 0; i < colliders.Length; i++)
			{
				colliders[i].enabled = false;
			}
			Destroy(start);
			s_lastPlayerStartPos = start.transform.position + start.transform.up; // stored in a static variable for the level restart
			PLAYER.transform.position = s_lastPlayerStartPos;
			CameraFollow cameraFollow = Camera.main.GetComponent<CameraFollow>();
			if(cameraFollow != null)
			{
				RaycastHit hitInfoCam;
				if(Physics.Raycast(new Ray(PLAYER.transform.position + (PLAYER.transform.position.normalized * 5f) + (Vector3.up * 100f), Vector3.down), out hitInfoCam))
				{
					s_lastCamStartPos = hitInfoCam.point + (Vector3.up * 4f);
					Camera.main.transform.position = s_lastCamStartPos;
					cameraFollow.SetPosition(s_lastCamStartPos);
				}
			}
		}
		else
		{
			Debug.LogError("ExampleGame_Game: could not find a PlayerStartPosition GameObject!");    
		}
	}

	private void CreateGUI(LevelLogicLoadSave.LoadedData p_data)
	{
		LE_SaveLoad.LevelMetaData info = UtilityLevelSerialization.LoadLevelMetaOnly(s_levelName, p_data.Meta, false);

		int levelTime, goldTime, goldScore;
		UtilityLevelSerialization.ParseLevelDataMetaValues(info, out levelTime, out goldTime, out goldScore);

		bool isLevelFileHashValid = p_data.DataHash != null && p_data.MetaHash != null;
		isLevelFileHashValid &= p_data.DataHash == DB.GetString(DBVars.LevelHash(s_levelName, false));
		isLevelFileHashValid &= p_data.MetaHash == DB.GetString(DBVars.LevelHash(s_levelName, true));

		GUILevelBase levelGUI;
		if(s_GUIType == GUIType.TRICK)
		{
			levelGUI = Camera.main.gameObject.AddComponent<GUITrickLevel>();
		}
		else
		{
			levelGUI = Camera.main.gameObject.AddComponent<GUIRaceLevel>();
		}

		levelGUI.LevelTime = levelTime;
		levelGUI.GoldTime = goldTime;
		levelGUI.GoldScore = goldScore;
		levelGUI.IsLevelFileHashValid = isLevelFileHashValid;

		levelGUI.OnLevelWasLoaded(Application.loadedLevel);
	}

	[SerializeField]
	private LE_TerrainTextureConfig TERRAIN_TEXTURE_CONFIG; // need access to texture with which is created

	[SerializeField]
	private GameObject PLAYER;
}
