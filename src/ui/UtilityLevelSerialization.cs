/*
 * Loads level data and metadata files through LevelLogicLoadSave and turns metadata bytes into
 * LevelMetaData, reusing cached preview icons. File paths come from the level name and whether the
 * level is built in or local. LoadAllMetaData starts one asynchronous metadata load per name and
 * reports once every load has answered. ParseLevelDataMetaValues reads the level time and gold
 * targets, with defaults.
 */
using System;
using UnityEngine;

public static class UtilityLevelSerialization
{
	/// <summary>
	/// Keys into the metadata dictionary. ParseLevelDataMetaValues reads three of them, and their
	/// string values are parsed as integers.
	/// </summary>
	public const string LEVEL_META_DATA_KEY_IS_PLAYABLE = "0";
	public const string LEVEL_META_DATA_KEY_WIDTH = "1";
	public const string LEVEL_META_DATA_KEY_LENGTH = "2";
	public const string LEVEL_META_DATA_KEY_TRICK_MODE_TIME = "3"; // int // seconds for trick mode
	public const string LEVEL_META_DATA_KEY_GOLD_SCORE = "4"; // int

	public const string LEVEL_META_DATA_KEY_GOLD_TIME = "5"; // int // optional: seconds for gold medal in time levels
	
	
	public static void LoadLevel(string p_levelName, bool p_isBuiltInLevel, bool p_isLoadLevelData, bool p_isLoadLevelMeta, Action<LevelLogicLoadSave.LoadedData> p_onLoaded)
	{
		LoadLevel(p_levelName, p_isBuiltInLevel, p_isLoadLevelData, p_isLoadLevelMeta, false, false, p_onLoaded);
	}


	public static void LoadLevel(string p_levelName, bool p_isBuiltInLevel, bool p_isLoadLevelData, bool p_isLoadLevelMeta, bool p_isComputeFileHash, bool p_isSuppressNotFoundWarning, Action<LevelLogicLoadSave.LoadedData> p_onLoaded)
	{
		// A null name reports null to the callback at once instead of loading.
		if (p_levelName == null)
		{
			Debug.LogError("UtilityLevelSerialization: p_levelName is null!");
			p_onLoaded(null);
			return;
		}

		// Loading always uses the read path (p_isWriteAccess false), and the warning messages
		// build their paths the same way.
		LevelLogicLoadSave.Load(GetFilePathWithoutExtension(p_levelName, p_isBuiltInLevel, false), p_isLoadLevelData, p_isLoadLevelMeta, p_isComputeFileHash, delegate(LevelLogicLoadSave.LoadedData p_data)
		{
			if (p_isLoadLevelData && p_data.Data == null && !p_isSuppressNotFoundWarning)
			{
				Debug.LogError("UtilityLevelSerialization: Level '"+p_levelName+"' not found at '"+GetFilePathData(p_levelName, p_isBuiltInLevel, false)+"'!");
			}

			if (p_isLoadLevelMeta && p_data.Meta == null && !p_isSuppressNotFoundWarning)
			{
				Debug.LogError("UtilityLevelSerialization: Level '" + p_levelName + "' not found at '" + GetFilePathMeta(p_levelName, p_isBuiltInLevel, false) + "'!");
			}
			
			p_onLoaded(p_data);
		});
	}
	
	
	public static void LoadLevelMetaOnly(string p_levelName, bool p_isBuiltInLevel, bool p_isSuppressNotFoundWarning, bool p_isLevelIconLoaded, Action<LE_SaveLoad.LevelMetaData> p_onLoaded)
	{		
		LoadLevel(p_levelName, p_isBuiltInLevel, false, true, false, p_isSuppressNotFoundWarning, delegate(LevelLogicLoadSave.LoadedData p_data)
		{
			// A missing or undecodable meta file gives the callback null.
			if (p_data != null && p_data.Meta != null)
			{
				p_onLoaded(LoadLevelMetaOnly(p_levelName, p_data.Meta, p_isLevelIconLoaded));
			}
			else
			{
				p_onLoaded( null );
			}
		});
	}


	public static LE_SaveLoad.LevelMetaData LoadLevelMetaOnly(string p_levelName, byte[] p_data, bool p_isLevelIconLoaded)
	{
		bool loadIconFromData = p_isLevelIconLoaded;
		// An icon that is already cached is not decoded again from the bytes.
		if (p_isLevelIconLoaded && GUIMyLevelPreviewTextures.GetCached(p_levelName) != null)
		{
			loadIconFromData = false;
		}

		try
		{
			LE_SaveLoad.LevelMetaData metaData = LE_SaveLoad.LoadLevelMetaFromByteArray(p_data, loadIconFromData);

			if (p_isLevelIconLoaded && !loadIconFromData)
			{
				// Rebuilds the metadata with the cached icon in place of the one that was skipped
				// during decoding.
				metaData = new LE_SaveLoad.LevelMetaData(metaData.Version, GUIMyLevelPreviewTextures.GetCached(p_levelName), metaData.GetMetaDataArray());
			}
			else if (p_isLevelIconLoaded && loadIconFromData)
			{
				GUIMyLevelPreviewTextures.AddToCache(p_levelName, metaData.Icon);
			}

			return metaData;
		}
		catch (Exception e)
		{
			Debug.LogError("UtilityLevelSerialization: LoadLevelMetaOnly: level '" + p_levelName + "' has a stream error!\n" + e.Message);
			return null;
		}
	}


	public static void LoadAllMetaData(string[] p_levelNames, bool p_isSuppressNotFoundWarning, bool p_isLevelIconLoaded, Action<LE_SaveLoad.LevelMetaData[]> p_onMetaAllLevelsLoaded)
	{
		if (p_levelNames.Length == 0)
		{
			// An empty list answers at once with an empty array, and the loop below then does
			// nothing.
			p_onMetaAllLevelsLoaded(new LE_SaveLoad.LevelMetaData[0]);
		}

		LE_SaveLoad.LevelMetaData[] metaAllLevels = new LE_SaveLoad.LevelMetaData[p_levelNames.Length];

		int loadedLevelCount = 0;

		for (int i = 0; i < p_levelNames.Length; i++)
		{
			// The copy is needed because the for variable is shared across iterations, and the
			// callbacks can run after the loop ends. Every name is loaded as a non-built-in level.
			int indexCopy = i;

			LoadLevelMetaOnly(p_levelNames[i], false, p_isSuppressNotFoundWarning, p_isLevelIconLoaded, delegate(LE_SaveLoad.LevelMetaData p_metaData)
			{
				// Results are stored by index, so the array keeps the order of p_levelNames
				// whatever order the loads finish in. The callback fires once, when the count
				// reaches the array length, and failed entries stay null.
				loadedLevelCount++;
				metaAllLevels[indexCopy] = p_metaData;
			
				if (loadedLevelCount == metaAllLevels.Length)
				{
					p_onMetaAllLevelsLoaded(metaAllLevels);
				}
			});
		}
	}
	
	
	/// <summary>
	/// Built-in levels come from the built-in root URL. Other levels use the local file path when
	/// writing and the local URL when reading.
	/// </summary>
	public static string GetFilePathWithoutExtension(string p_levelName, bool p_isBuiltInLevel, bool p_isWriteAccess)
	{
		if (p_isBuiltInLevel)
		{
			return Urls.BUILT_IN_LEVEL_ROOT_URL + p_levelName;
		}
		if (p_isWriteAccess)
		{
			return Urls.LOCAL_LEVEL_ROOT_FILEPATH + p_levelName;
		}
		return Urls.LOCAL_LEVEL_ROOT_URL + p_levelName;
	}


	public static string GetFilePathData(string p_levelName, bool p_isBuiltInLevel = false, bool p_isWriteAccess = true)
	{
		return GetFilePathWithoutExtension(p_levelName, p_isBuiltInLevel, p_isWriteAccess) + ".lvl1";
	}


	public static string GetFilePathMeta(string p_levelName, bool p_isBuiltInLevel = false, bool p_isWriteAccess = true)
	{
		return GetFilePathWithoutExtension(p_levelName, p_isBuiltInLevel, p_isWriteAccess) + ".lvl2";
	}


	public static void ParseLevelDataMetaValues(LE_SaveLoad.LevelMetaData p_meta, out int o_levelTime, out int o_goldTime, out int o_goldScore)
	{
		o_levelTime = 300;
		// This 150 is always replaced below: the gold time ends up as the metadata value or half
		// the level time.
		o_goldTime = 150;
		
		o_goldScore = 150000;
		
		int tempInt;

		// A missing key, non-numeric text or -1 keeps the default.
		if (p_meta.MetaData.ContainsKey(LEVEL_META_DATA_KEY_TRICK_MODE_TIME) && int.TryParse(p_meta.MetaData[LEVEL_META_DATA_KEY_TRICK_MODE_TIME], out tempInt) && tempInt != -1)
		{
			o_levelTime = tempInt;
		}

		if (p_meta.MetaData.ContainsKey(LEVEL_META_DATA_KEY_GOLD_TIME))
		{
			if (int.TryParse(p_meta.MetaData[LEVEL_META_DATA_KEY_GOLD_TIME], out tempInt) && tempInt != -1)
			{
				o_goldTime = tempInt;
			}
			else
			{
				// For example, a level time of 240 with no valid gold time gives 120, and integer
				// division turns 301 into 150.
				o_goldTime = o_levelTime / 2;
			}
		}
		else
		{
			o_goldTime = o_levelTime / 2;
		}

		if (p_meta.MetaData.ContainsKey(LEVEL_META_DATA_KEY_GOLD_SCORE) && int.TryParse(p_meta.MetaData[LEVEL_META_DATA_KEY_GOLD_SCORE], out tempInt) && tempInt != -1)
		{
			o_goldScore = tempInt;
		}
	}
}
