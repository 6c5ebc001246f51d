// Stand-in for Unity's PlayerPrefs (the engine is not available here): the file PlayerPrefs.txt in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	// one key a line: key <tab> type (i, f or s) <tab> value, with \ tab and line breaks escaped
	public sealed class PlayerPrefs
	{
		private static Dictionary<string, KeyValuePair<char, string>> s_values;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		private static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, KeyValuePair<char, string>>();
					if (File.Exists(FilePath))
					{
						foreach (string[] parts in File.ReadAllLines(FilePath).Select(line => line.Split('\t')).Where(parts => parts.Length == 3 && parts[1].Length == 1))
						{
							s_values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
						}
					}
				}
				return s_values;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + p.Value.Key + "\t" + Escape(p.Value.Value)));
		}

		public static bool HasKey(string p_key) => Values.ContainsKey(p_key);

		public static void DeleteKey(string p_key)
		{
			if (Values.Remove(p_key)) { Save(); }
		}

		public static int GetInt(string p_key) => GetInt(p_key, 0);

		public static int GetInt(string p_key, int p_defaultValue) => TryGet(p_key, 'i', out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : p_defaultValue;

		public static float GetFloat(string p_key) => GetFloat(p_key, 0f);

		public static float GetFloat(string p_key, float p_defaultValue) => TryGet(p_key, 'f', out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : p_defaultValue;

		public static string GetString(string p_key) => GetString(p_key, "");

		public static string GetString(string p_key, string p_defaultValue) => TryGet(p_key, 's', out string value) ? value : p_defaultValue;

		public static void SetInt(string p_key, int p_value) => Set(p_key, 'i', p_value.ToString(CultureInfo.InvariantCulture));

		public static void SetFloat(string p_key, float p_value) => Set(p_key, 'f', p_value.ToString("R", CultureInfo.InvariantCulture));

		public static void SetString(string p_key, string p_value) => Set(p_key, 's', p_value);

		// a value stored with another type reads as the default, as in Unity
		private static bool TryGet(string p_key, char p_type, out string p_value)
		{
			bool isFound = Values.TryGetValue(p_key, out KeyValuePair<char, string> entry) && entry.Key == p_type;
			p_value = entry.Value;
			return isFound;
		}

		private static void Set(string p_key, char p_type, string p_value)
		{
			KeyValuePair<char, string> entry = new KeyValuePair<char, string>(p_type, p_value);
			if (Values.TryGetValue(p_key, out KeyValuePair<char, string> old) && old.Equals(entry)) { return; }
			Values[p_key] = entry;
			// Every change is written to the file at once here, and so is each deleted key, while
			// Unity keeps changes in memory until Save or quit.
			Save();
		}

		private static string Escape(string p_text) => p_text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		private static string Unescape(string p_text)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < p_text.Length; i++)
			{
				char c = p_text[i];
				if (c == '\\' && i + 1 < p_text.Length)
				{
					c = p_text[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				text.Append(c);
			}
			return text.ToString();
		}
	}
}
