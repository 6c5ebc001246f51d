using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Saved settings: HARD_DRIVE variables live in a text file and support strings only; all others go
/// to PlayerPrefsCached.
/// </summary>
public static class DB
{
	public static Action<DBVarType> OnSave { get; set; } //If value != null then it is called after any success save

	private static string databaseFileName {
		get { return Application.persistentDataPath + "/localDatabase.txt"; }
	}

	private static string databaseFileURL {
		get { return "file://" + databaseFileName; }
	}

	/// <summary>
	/// The file's entries in memory, filled by LoadLocalFile and written back whole by
	/// saveLocalFile.
	/// </summary>
	public static Dictionary<string, string> m_localFile = new Dictionary<string, string>();

	public static IEnumerator LoadLocalFile() {
		WWW wwwLocalFile = new WWW(databaseFileURL);

		yield return wwwLocalFile;

		// The shortest valid entry, "k;v", has 3 characters; anything shorter counts as a failed
		// load.
		if(string.IsNullOrEmpty(wwwLocalFile.error) && wwwLocalFile.text.Length >= 3) {
			string[] entries = wwwLocalFile.text.Split('#');
			for(int i = 0; i < entries.Length; ++i) {
				// Values are URI-escaped on save, so they may hold '#' and ';'; keys are not
				// escaped and must not.
				string[] keyValue = entries[i].Split(';');
				if(keyValue.Length == 2) {
					// Add throws on a key already present, so the file is loaded once into an
					// empty map.
					m_localFile.Add(keyValue[0], Uri.UnescapeDataString(keyValue[1]));
				} else {
					Debug.LogError("DB: LoadLocalFile: syntax error while parsing local database file at '..." + entries[i] + "...'!");
				}
			}
		} else {
			Debug.LogError("DB: LoadLocalFile: could not load local database file at '" + wwwLocalFile.url + "'.\n" + wwwLocalFile.error);
		}
	}

	public static bool GetBool(DBVar<bool> pVar) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: GetBool: DBVarType.HARD_DRIVE is supported for string type only!");
			return pVar.DefaultValue;
		} else if(PlayerPrefsCached.HasIntKey(pVar.ID)) {
			// Bools are stored as the ints 1 and 0; any non-zero value reads as true.
			return PlayerPrefsCached.GetInt(pVar.ID) != 0;
		}

		return pVar.DefaultValue;
	}

	public static int GetInt(DBVar<int> pVar) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: GetInt: DBVarType.HARD_DRIVE is supported for string type only!");
			return pVar.DefaultValue;
		}
		return PlayerPrefsCached.GetInt(pVar.ID, pVar.DefaultValue);
	}

	public static float GetFloat(DBVar<float> pVar) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: GetFloat: DBVarType.HARD_DRIVE is supported for string type only!");
			return pVar.DefaultValue;
		}
		return PlayerPrefsCached.GetFloat(pVar.ID, pVar.DefaultValue);
	}

	public static string GetString(DBVar<string> pVar) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			string result;
			if(!m_localFile.TryGetValue(pVar.ID, out result)) {
				result = pVar.DefaultValue;
			}
			return result;
		}
		return PlayerPrefsCached.GetString(pVar.ID, pVar.DefaultValue);
	}

	/*****************
	 * 	OPERATORS
	 *****************/

	public static void SetBool(DBVar<bool> pVar, bool pNewValue) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: SetBool: DBVarType.HARD_DRIVE is supported for string type only!");
		} else {
			int newValue = pNewValue ? 1 : 0;

			// An unchanged value is neither written nor reported to OnSave.
			if(PlayerPrefsCached.HasIntKey(pVar.ID) && PlayerPrefsCached.GetInt(pVar.ID) == newValue) {
				return;
			}

			PlayerPrefsCached.SetInt(pVar.ID, newValue);
			save(pVar.Type);
		}
	}

	public static void SetInt(DBVar<int> pVar, int pNewValue) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: SetInt: DBVarType.HARD_DRIVE is supported for string type only!");
		} else {
			if(PlayerPrefsCached.HasIntKey(pVar.ID) && PlayerPrefsCached.GetInt(pVar.ID) == pNewValue) {
				return;
			}

			PlayerPrefsCached.SetInt(pVar.ID, pNewValue);
			save(pVar.Type);
		}
	}
	
	public static void SetFloat(DBVar<float> pVar, float pNewValue) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: SetFloat: DBVarType.HARD_DRIVE is supported for string type only!");
		} else {
			if(PlayerPrefsCached.HasFloatKey(pVar.ID) && PlayerPrefsCached.GetFloat(pVar.ID) == pNewValue) {
				return;
			}
			
			PlayerPrefsCached.SetFloat(pVar.ID, pNewValue);
			save(pVar.Type);
		}
	}
	
	public static void SetString(DBVar<string> pVar, string pNewValue) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			// The whole file is rewritten on every call, changed or not.
			m_localFile[pVar.ID] = pNewValue;
			saveLocalFile();
		} else {
			if(PlayerPrefsCached.HasStringKey(pVar.ID) && PlayerPrefsCached.GetString(pVar.ID) == pNewValue) {
				return;
			}

			PlayerPrefsCached.SetString(pVar.ID, pNewValue);
		}

		// Runs for both branches, so OnSave also fires for HARD_DRIVE strings.
		save(pVar.Type);
	}

	public static void Reset<T>(DBVar<T> pVar) {
		if(pVar.Type == DBVarType.HARD_DRIVE) {
			Debug.LogError("DB: Reset: is not supported for DBVarType.HARD_DRIVE yet!");
		} else if(PlayerPrefsCached.HasKey(pVar.ID)) {
			// Nothing is saved when the key did not exist.
			PlayerPrefsCached.DeleteKey(pVar.ID);
			save(pVar.Type);
		}
	}

	private static void save(DBVarType pType) {
		PlayerPrefsCached.Save();
		if(OnSave != null) {
			OnSave(pType);
		}
	}

	private static void saveLocalFile() {
		Debug.LogError("//TODO: if this is needed search for DB_HARD_DRIVE");
		StringBuilder sb = new StringBuilder();
		foreach(KeyValuePair<string,string> entry in m_localFile) {
			// '#' goes between entries only, as LoadLocalFile splits on it.
			if(sb.Length > 0) {
				sb.Append("#");
			}
			sb.Append(entry.Key);
			sb.Append(";");
			sb.Append(Uri.EscapeDataString(entry.Value));
		}
		
		UtilityPlatformIO.SaveToFile(databaseFileName, sb.ToString());
	}
}
