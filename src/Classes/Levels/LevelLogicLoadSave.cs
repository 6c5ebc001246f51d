/*
 * Reads a level as two compressed text files, .lvl1 for level data and .lvl2 for meta data, and
 * passes the decompressed bytes to a callback in a LoadedData object. Load first looks up the data
 * file by bare name in Resources and, on a hit, parses both files at once. Otherwise it runs
 * LoadRoutine on a worker object, which fetches the files from the given path with WWW and calls
 * back later. Both paths share ParseDataString and ParseMetaString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/**
 * The communication between the level editor and the game.
 * Loads levels from the resources of the unity project.
 */
public static class LevelLogicLoadSave
{
	/// <summary>
	/// Result handed to the load callback. A null Data or Meta means that file was not requested,
	/// not found or not decompressed, so callers check both before use. The hashes are set only
	/// when hashing was requested.
	/// </summary>
	public class LoadedData
	{
		private byte[] m_data;
		private byte[] m_meta;

		private string m_dataHash;
		private string m_metaHash;

		public byte[] Data
		{ 
			get { return m_data; } 
			set { m_data = value; }
		}

		public byte[] Meta
		{ 
			get { return m_meta; } 
			set { m_meta = value; }
		}

		public string DataHash
		{ 
			get { return m_dataHash; } 
			set { m_dataHash = value; }
		}

		public string MetaHash
		{ 
			get { return m_metaHash; } 
			set { m_metaHash = value; }
		}
	}

	/// <summary>
	/// On this platform saving only logs an error, and the returned text becomes the message of the
	/// editor's Level Saved popup.
	/// </summary>
	public static string Save(byte[] p_data, byte[] p_meta, string p_fileNameWithoutExtension)
	{
		Debug.LogError("LevelLogicLoadSave: Save: Level saving not supported on this platform!");
		return "Level saving not supported on this platform!";
	}

	public static void SaveMetaOnly(byte[] p_meta, string p_fileNameWithoutExtension)
	{
		Debug.LogError("LevelLogicLoadSave: SaveMetaOnly: Level saving not supported on this platform!");
	}

	public static void Load(string p_fileNameWithoutExtension, bool p_isLevelDataLoaded, bool p_isLevelMetaLoaded, bool p_isComputeFileHash, Action<LoadedData> p_onLoaded)
	{
		// accept paths in base folder and accept raw paths
		string filePathWithoutExtension = p_fileNameWithoutExtension;
		// Keeps only the part after the last slash for the Resources lookup, so 'a/b' gives 'b'.
		// For a name with no slash, LastIndexOf gives -1 and Substring(0) keeps it whole. The full
		// path is kept for the file fetch.
		p_fileNameWithoutExtension = p_fileNameWithoutExtension.Substring(p_fileNameWithoutExtension.LastIndexOf("/") + 1);

		LoadedData result = new LoadedData();

		// try to load 'normal' resources from resources first
		TextAsset existingLevelData = (TextAsset)Resources.Load(p_fileNameWithoutExtension + ".lvl1");
		// A resource hit calls the callback before Load returns, while this fallback calls it from
		// the coroutine in a later frame.
		if(existingLevelData == null) // not a resource: read it from its path
		{
			UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
			worker.StartCoroutine(LoadRoutine(worker, filePathWithoutExtension, p_isLevelDataLoaded, p_isLevelMetaLoaded, p_isComputeFileHash, p_onLoaded));
			return;
		}
		// In this branch both files are parsed whatever the two load flags say.
		if(existingLevelData != null)
		{
			string dataAsString = existingLevelData.text;
			if(!string.IsNullOrEmpty(dataAsString))
			{
				ParseDataString(result, "Resources/" + p_fileNameWithoutExtension + ".lvl1", dataAsString, p_isComputeFileHash);
			}
		}
		else
		{
			Debug.LogError("LevelLogicLoadSave: Load: could not find '" + p_fileNameWithoutExtension + ".lvl1' in resources!");
		}
		
		TextAsset existingLevelMeta = (TextAsset)Resources.Load(p_fileNameWithoutExtension + ".lvl2");
		if(existingLevelMeta != null)
		{			
			string metaAsString = existingLevelMeta.text;
			if(!string.IsNullOrEmpty(metaAsString))
			{
				ParseMetaString(result, "Resources/" + p_fileNameWithoutExtension + ".lvl2", metaAsString, p_isComputeFileHash);
			}
		}
		else
		{
			Debug.LogError("LevelLogicLoadSave: Load: could not find '" + p_fileNameWithoutExtension + ".lvl2' in resources!");
		}

		p_onLoaded(result);
	}

	private static IEnumerator LoadRoutine(UtilityWorkerBehaviour p_worker, string p_fileNameWithoutExtension, bool p_isLevelDataLoaded, bool p_isLevelMetaLoaded, bool p_isComputeFileHash, Action<LoadedData> p_onLoaded)
	{
		LoadedData result = new LoadedData();

		string pathData = p_fileNameWithoutExtension + ".lvl1";
		if(p_isLevelDataLoaded)
		{			
			WWW www = new WWW(pathData);
			// Waits for the download; on error the matching field stays null.
			yield return www;
			if(string.IsNullOrEmpty(www.error))
			{
				string dataAsString = www.text;
				ParseDataString(result, pathData, dataAsString, p_isComputeFileHash);
			}
			www.Dispose();
		}

		string pathMeta = p_fileNameWithoutExtension + ".lvl2";
		if(p_isLevelMetaLoaded)
		{
			WWW www = new WWW(pathMeta);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
			{
				string metaAsString = www.text;
				ParseMetaString(result, pathMeta, metaAsString, p_isComputeFileHash);
			}
			www.Dispose();
		}
		
		p_onLoaded(result);

		if(p_worker != null)
		{
			// The worker's object is destroyed only after the callback has run.
			UnityEngine.Object.Destroy(p_worker.gameObject);
		}
	}

	private static void ParseDataString(LoadedData p_result, string p_pathData, string p_dataAsString, bool p_isComputeFileHash)
	{
		if(p_isComputeFileHash)
		{
			// The hash covers the compressed text as read, before decompression, and LevelLoader
			// compares it with stored level hashes.
			p_result.DataHash = WebDatabase.GetSHA1Hash(p_dataAsString);
		}

		try
		{
			using(Stream dataStream = UtilityCompression.Decompress(p_dataAsString))
			{
				// Sized from the decompressed stream's length. If decompression throws, Data stays
				// unset and the error is only logged.
				p_result.Data = new byte[dataStream.Length];
				dataStream.Read(p_result.Data, 0, p_result.Data.Length);
			}
		}
		catch(Exception e)
		{
			Debug.LogError("LevelLogicLoadSave: ParseDataString: decompression failed for file '" + p_pathData + "'!\n" + e.Message);
		}
	}

	private static void ParseMetaString(LoadedData p_result, string p_pathMeta, string p_metaAsString, bool p_isComputeFileHash)
	{
		if(p_isComputeFileHash)
		{
			p_result.MetaHash = WebDatabase.GetSHA1Hash(p_metaAsString);
		}

		try
		{
			using(Stream metaStream = UtilityCompression.Decompress(p_metaAsString))
			{
				p_result.Meta = new byte[metaStream.Length];
				metaStream.Read(p_result.Meta, 0, p_result.Meta.Length);
			}
		}
		catch(Exception e)
		{
			Debug.LogError("LevelLogicLoadSave: LoadRoutine: decompression failed for file '" + p_pathMeta + "'!\n" + e.Message);
		}
	}
}
