// Stand-in for Unity's Application, Debug, Screen, Cursor and SleepTimeout (the engine is not available here: no device, everything goes to the console).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static string persistentDataPath { get; private set; } = "";
		public static string dataPath { get; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		// not a web player: no page URL and no src attribute
		public static string absoluteURL => "";
		public static string srcValue => "";

		// the player sets the folder of the saved data
		public static void SetPersistentDataPathForPlayer(string p_path)
		{
			Directory.CreateDirectory(p_path);
			persistentDataPath = p_path;
		}

		// loaded at the end of the frame
		public static void LoadLevel(string p_name)
		{
			PlayerLoop.s_pendingLevel = p_name;
		}

		/// <summary>
		/// Any name gives true in this stub, unlike Unity, which gives false for a scene that is
		/// not in the build.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(string p_levelName) => true;

		public static float GetStreamProgressForLevel(string p_levelName) => 1f;

		public static void OpenURL(string p_url)
		{
			// Only printed in this stub, whereas Unity opens the URL in the device's browser.
			Console.WriteLine("Application.OpenURL: " + p_url);
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			PlayerLoop.Quit();
		}

		internal static void RaiseLog(string p_condition, string p_stackTrace, LogType p_type)
		{
			logMessageReceived?.Invoke(p_condition, p_stackTrace, p_type);
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public sealed class Debug
	{
		public static void Log(object p_message) => Write(LogType.Log, p_message, null);

		public static void LogError(object p_message) => Write(LogType.Error, p_message, null);

		public static void LogWarning(object p_message) => Write(LogType.Warning, p_message, null);

		// printed as "<type>: <message>" and passed to Application.logMessageReceived
		internal static void Write(LogType p_type, object p_message, string p_stackTrace)
		{
			string text = p_message == null ? "Null" : p_message.ToString();
			Console.WriteLine(p_type + ": " + text);
			Application.RaiseLog(text, p_stackTrace ?? new System.Diagnostics.StackTrace(2).ToString(), p_type);
		}
	}

	public sealed class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// Fixed at 160 in this stub, whereas Unity reports the device's DPI.
		/// </summary>
		public static float dpi => 160f;
		public static bool fullScreen { get; set; } = true;
		// -2 is SleepTimeout.SystemSetting
		public static int sleepTimeout { get; set; } = -2;
		public static Resolution[] resolutions => new[] { new Resolution { width = width, height = height } };

		public static void SetResolution(int p_width, int p_height, bool p_fullscreen)
		{
			width = p_width;
			height = p_height;
			fullScreen = p_fullscreen;
		}

		public static void SetResolution(int p_width, int p_height, bool p_fullscreen, int p_preferredRefreshRate) => SetResolution(p_width, p_height, p_fullscreen);

		// the player's --screen setting
		public static void SetResolutionForPlayer(int p_width, int p_height)
		{
			width = p_width;
			height = p_height;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
