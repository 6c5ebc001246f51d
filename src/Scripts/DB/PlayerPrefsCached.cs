using UnityEngine;
using System.Collections.Generic;

/*************************
 *		PlayerPrefsCached
 *************************/

public static class PlayerPrefsCached
{
	/// <summary>
	/// Values stay cached after the first read, so changes made directly through PlayerPrefs are
	/// not seen afterwards.
	/// </summary>
	private static Dictionary<string, int> m_intCache = new Dictionary<string, int>();
	private static Dictionary<string, float> m_floatCache = new Dictionary<string, float>();
	private static Dictionary<string, string> m_stringCache = new Dictionary<string, string>();
	
	/********************
	 *     Public
	 ********************/
	public static bool HasKey(string p_key) {
		if(m_intCache.ContainsKey(p_key)) {
			return true;
		} else if(m_floatCache.ContainsKey(p_key)) {
			return true;
		} else if(m_stringCache.ContainsKey(p_key)) {
			return true;
		} else {
			// Caches are checked first so known keys skip the PlayerPrefs lookup.
			return PlayerPrefs.HasKey(p_key);
		}
	}
	
	public static void DeleteKey(string p_key) {
		if(!m_intCache.Remove(p_key) && !m_floatCache.Remove(p_key)) {
			m_stringCache.Remove(p_key);
		}
		PlayerPrefs.DeleteKey(p_key);
	}
	
	public static void Save() {
		PlayerPrefs.Save ();
	}
	/********************
	 *     INT
	 ********************/
	public static bool HasIntKey(string p_key) {
		// This sees only the int cache, then falls back to any PlayerPrefs key of any type.
		if(m_intCache.ContainsKey(p_key)) {
			return true;
		} else {
			return PlayerPrefs.HasKey(p_key);
		}
	}
	public static int GetInt(string p_key) {
		int result;
		if(!m_intCache.TryGetValue(p_key, out result)) {
			// A missing key reads as 0, and that 0 is cached.
			result = PlayerPrefs.GetInt(p_key);
			m_intCache.Add(p_key, result);
		}
		return result;
	}
	
	public static int GetInt(string p_key, int p_default) {
		int result;
		if(!m_intCache.TryGetValue(p_key, out result)) {
			// The default only matters on the first read; a missing key caches the default and
			// later defaults are ignored.
			result = PlayerPrefs.GetInt(p_key, p_default);
			m_intCache.Add(p_key, result);
		}
		return result;
	}
	
	public static void SetInt(string p_key, int p_value) {
		PlayerPrefs.SetInt(p_key, p_value);
		// PlayerPrefs is written before the cache; nothing reaches disk until Save.
		m_intCache[p_key] = p_value;
	}
	/********************
	 *     FLOAT
	 ********************/
	public static bool HasFloatKey(string p_key) {
		if(m_floatCache.ContainsKey(p_key)) {
			return true;
		} else {
			return PlayerPrefs.HasKey(p_key);
		}
	}
	public static float GetFloat(string p_key) {
		float result;
		if(!m_floatCache.TryGetValue(p_key, out result)) {
			result = PlayerPrefs.GetFloat(p_key);
			m_floatCache.Add(p_key, result);
		}
		return result;
	}
	public static float GetFloat(string p_key, float p_default) {
		float result;
		if(!m_floatCache.TryGetValue(p_key, out result)) {
			result = PlayerPrefs.GetFloat(p_key, p_default);
			m_floatCache.Add(p_key, result);
		}
		return result;
	}
	public static void SetFloat(string p_key, float p_value) {
		PlayerPrefs.SetFloat(p_key, p_value);
		m_floatCache[p_key] = p_value;
	}
	/********************
	 *     String
	 ********************/
	public static bool HasStringKey(string p_key) {
		if(m_stringCache.ContainsKey(p_key)) {
			return true;
		} else {
			return PlayerPrefs.HasKey(p_key);
		}
	}
	public static string GetString(string p_key) {
		string result;
		if(!m_stringCache.TryGetValue(p_key, out result)) {
			result = PlayerPrefs.GetString(p_key);
			m_stringCache.Add(p_key, result);
		}
		return result;
	}
	public static string GetString(string p_key, string p_default) {
		string result;
		if(!m_stringCache.TryGetValue(p_key, out result)) {
			result = PlayerPrefs.GetString(p_key, p_default);
			m_stringCache.Add(p_key, result);
		}
		return result;
	}
	public static void SetString(string p_key, string p_value) {
		PlayerPrefs.SetString(p_key, p_value);
		m_stringCache[p_key] = p_value;
	}
}
