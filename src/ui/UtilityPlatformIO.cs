using System.IO;
using UnityEngine;

/**
 * Access to the file system of the device.
 */

public static class UtilityPlatformIO
{
	/**
	 * Names of the files in p_folder that match p_searchPattern, with p_extensionToRemove cut off their end.
	 */
	public static string[] GetFileNames(string p_folder, string p_searchPattern, string p_extensionToRemove)
	{
		if (!Directory.Exists(p_folder))
		{
			return new string[0];
		}

		string[] files = Directory.GetFiles(p_folder, p_searchPattern);
		for (int i = 0; i < files.Length; i++)
		{
			files[i] = Path.GetFileName(files[i]);
			if (files[i].EndsWith(p_extensionToRemove))
			{
				files[i] = files[i].Substring(0, files[i].Length - p_extensionToRemove.Length);
			}
		}
		return files;
	}


	public static void SaveToFile(string p_filePath, string p_content)
	{
		string folder = Path.GetDirectoryName(p_filePath);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		File.WriteAllText(p_filePath, p_content);
	}


	public static void Delete(string p_filePath)
	{
		if (File.Exists(p_filePath))
		{
			File.Delete(p_filePath);
		}
		else
		{
			Debug.LogError("UtilityPlatformIO: Delete: file '" + p_filePath + "' not found!");
		}
	}
}
