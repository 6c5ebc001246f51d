// Stand-in for Unity's player loop (the engine is not available here): scenes, the frame loop, script messages, coroutines and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		private static readonly List<string> s_sceneOrder = new List<string>();
		private static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string, Type), MethodInfo> s_messages = new Dictionary<(Type, string, Type), MethodInfo>();
		internal static string s_pendingLevel;

		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; private set; }

		// the player registers one builder per scene; the registration order gives the level index
		public static void RegisterScene(string p_name, Action p_builder)
		{
			if (!s_scenes.ContainsKey(p_name)) { s_sceneOrder.Add(p_name); }
			s_scenes[p_name] = p_builder;
		}

		public static void Start(string p_firstScene)
		{
			Application.LoadLevel(p_firstScene);
			LoadPendingLevel();
		}

		public static void RunFrame()
		{
			FrameCount++;
			Time.Advance();
			Input.NextFrame();
			foreach (MonoBehaviour script in s_scripts.ToArray())
			{
				if (!script.m_isStarted && IsRunning(script))
				{
					script.m_isStarted = true;
					Send(script, "Start", null, null);
				}
			}
			// Unity runs FixedUpdate zero or more times a frame on its own fixed timestep, while
			// this stub sends it exactly once a frame, before Update.
			SendToStarted("FixedUpdate");
			SendToStarted("Update");
			RunCoroutines(false);
			SendToStarted("LateUpdate");
			GUIRecorder.RunOnGUI(InvokeAllOnGUI);
			RunCoroutines(true);
			DestroyPending();
			LoadPendingLevel();
		}

		private static bool IsRunning(MonoBehaviour p_script) => !p_script.m_isDestroyed && p_script.m_isAwake && p_script.enabled && p_script.gameObject.activeInHierarchy;

		private static void SendToStarted(string p_message)
		{
			foreach (MonoBehaviour script in s_scripts.ToArray())
			{
				if (script.m_isStarted && IsRunning(script)) { Send(script, p_message, null, null); }
			}
		}

		// higher GUI.depth is drawn first; input events go to the front-most script first
		private static void InvokeAllOnGUI()
		{
			List<MonoBehaviour> scripts = s_scripts.Where(s => s.m_isStarted && IsRunning(s) && FindMessage(s.GetType(), "OnGUI", null) != null).OrderByDescending(s => s.m_guiDepth).ToList();
			if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout) { scripts.Reverse(); }
			foreach (MonoBehaviour script in scripts)
			{
				if (!IsRunning(script)) { continue; }
				GUI.depth = script.m_guiDepth;
				GUI.ResetState();
				Send(script, "OnGUI", null, null);
				script.m_guiDepth = GUI.depth;
			}
		}

		#region scripts

		internal static void Register(MonoBehaviour p_script)
		{
			s_scripts.Add(p_script);
			if (p_script.gameObject.activeInHierarchy) { Awake(p_script); }
		}

		// Awake for the scripts that became active
		internal static void AwakeAll(GameObject p_go)
		{
			if (p_go.m_isAsset) { return; }
			foreach (MonoBehaviour script in p_go.GetComponentsInChildren<MonoBehaviour>())
			{
				if (!script.m_isAwake) { Awake(script); }
			}
		}

		private static void Awake(MonoBehaviour p_script)
		{
			p_script.m_isAwake = true;
			Send(p_script, "Awake", null, null);
		}

		// the message method declared by the script's class or a base class (public or not), or null
		private static MethodInfo FindMessage(Type p_type, string p_name, Type p_argType)
		{
			if (!s_messages.TryGetValue((p_type, p_name, p_argType), out MethodInfo method))
			{
				Type[] args = p_argType == null ? Type.EmptyTypes : new[] { p_argType };
				for (Type type = p_type; method == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
				{
					method = type.GetMethod(p_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
				}
				s_messages[(p_type, p_name, p_argType)] = method;
			}
			return method;
		}

		// calls the message if the script has it; an exception is printed and the loop goes on
		private static bool Send(MonoBehaviour p_script, string p_name, Type p_argType, object p_arg)
		{
			MethodInfo method = FindMessage(p_script.GetType(), p_name, p_argType);
			if (method == null) { return false; }
			try
			{
				// a message that returns IEnumerator (e.g. IEnumerator Start) runs as a coroutine, as in Unity
				if (method.Invoke(p_script, p_argType == null ? null : new[] { p_arg }) is IEnumerator routine) { p_script.StartCoroutine(routine); }
			}
			catch (Exception e)
			{
				PrintException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
			return true;
		}

		// to every script of an active GameObject, enabled or not; true if one has the method
		internal static bool SendToScripts(GameObject p_go, string p_name, Type p_argType, object p_arg)
		{
			bool isReceived = false;
			if (!p_go.activeInHierarchy) { return false; }
			foreach (MonoBehaviour script in p_go.m_components.OfType<MonoBehaviour>().ToArray())
			{
				isReceived |= Send(script, p_name, p_argType, p_arg);
			}
			return isReceived;
		}

		private static void SendToAll(string p_name, Type p_argType, object p_arg)
		{
			foreach (MonoBehaviour script in s_scripts.ToArray())
			{
				if (!script.m_isDestroyed && script.m_isAwake && script.gameObject.activeInHierarchy) { Send(script, p_name, p_argType, p_arg); }
			}
		}

		internal static void PrintException(Exception p_exception)
		{
			string stack = p_exception.StackTrace ?? "";
			Debug.Write(LogType.Exception, p_exception.GetType().Name + ": " + p_exception.Message + " " + stack.Split('\n')[0].Trim(), stack);
		}

		#endregion

		#region coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour p_owner, IEnumerator p_routine)
		{
			Coroutine coroutine = new Coroutine(p_owner, p_routine);
			s_coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour p_owner)
		{
			foreach (Coroutine coroutine in s_coroutines.Where(c => ReferenceEquals(c.m_owner, p_owner))) { coroutine.m_isDone = true; }
		}

		// a coroutine ends with its script or when its GameObject is inactive
		private static void RunCoroutines(bool p_isEndOfFrame)
		{
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (coroutine.m_isDone) { continue; }
				if (coroutine.m_owner.m_isDestroyed || !coroutine.m_owner.gameObject.activeInHierarchy) { coroutine.m_isDone = true; }
				else if (coroutine.IsReady(p_isEndOfFrame)) { coroutine.Step(); }
			}
			s_coroutines.RemoveAll(c => c.m_isDone);
		}

		#endregion

		#region destroy and levels

		internal static void Destroy(Object p_obj, float p_delay)
		{
			if (!(p_obj is null)) { s_toDestroy.Add(new KeyValuePair<Object, float>(p_obj, Time.time + p_delay)); }
		}

		private static void DestroyPending()
		{
			List<KeyValuePair<Object, float>> due = s_toDestroy.FindAll(d => d.Value <= Time.time);
			s_toDestroy.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due) { DestroyNow(d.Key); }
		}

		// children first; scripts that had Awake get OnDestroy
		internal static void DestroyNow(Object p_obj)
		{
			// Unity logs an error when asked to destroy a Transform, while this stub just returns
			// and does nothing.
			if (p_obj is null || p_obj.m_isDestroyed || p_obj is Transform) { return; }
			if (p_obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_children.ToArray()) { DestroyNow(child.gameObject); }
				foreach (Component c in go.m_components.ToArray()) { DestroyNow(c); }
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_isDestroyed = true;
				GameObject.s_sceneObjects.Remove(go);
			}
			else if (p_obj is Component component)
			{
				component.gameObject.m_components.Remove(component);
				if (component is MonoBehaviour script)
				{
					StopCoroutines(script);
					s_scripts.Remove(script);
					if (script.m_isAwake) { Send(script, "OnDestroy", null, null); }
				}
			}
			p_obj.m_isDestroyed = true;
		}

		// destroys all but DontDestroyOnLoad, builds the scene, then OnLevelWasLoaded(index) to all scripts
		private static void LoadPendingLevel()
		{
			string level = s_pendingLevel;
			s_pendingLevel = null;
			if (level == null) { return; }
			if (!s_scenes.TryGetValue(level, out Action builder))
			{
				Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in GameObject.s_sceneObjects.ToArray())
			{
				if (go.transform.m_parent == null && !go.m_isDontDestroyOnLoad) { DestroyNow(go); }
			}
			Application.loadedLevelName = level;
			Application.loadedLevel = s_sceneOrder.IndexOf(level);
			Time.OnLevelLoaded();
			try
			{
				builder();
			}
			catch (Exception e)
			{
				PrintException(e);
			}
			SendToAll("OnLevelWasLoaded", typeof(int), Application.loadedLevel);
		}

		internal static void Quit()
		{
			SendToAll("OnApplicationQuit", null, null);
			QuitRequested = true;
		}

		#endregion
	}

	// simulated time: each frame advances a fixed step of 1/60 s, scaled by timeScale
	public static class Time
	{
		private const double STEP = 1.0 / 60.0;

		private static double s_time;
		private static double s_realtime;
		private static double s_levelLoadTime;

		public static float time => (float)s_time;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// In Unity this is wall-clock time, while here it grows by the unscaled 1/60 s step each
		/// frame, so after 120 frames it reads 2 whatever timeScale is.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_realtime;
		public static float timeSinceLevelLoad => (float)(s_time - s_levelLoadTime);
		public static int frameCount => PlayerLoop.FrameCount;
		/// <summary>
		/// This stub returns a fixed value, while in Unity maximumDeltaTime can be set and caps
		/// deltaTime; here deltaTime is always the fixed step times timeScale.
		/// </summary>
		public static float maximumDeltaTime => 1f / 3f;
		public static float timeScale { get; set; } = 1f;

		internal static void Advance()
		{
			unscaledDeltaTime = (float)STEP;
			deltaTime = (float)(STEP * timeScale);
			s_time += STEP * timeScale;
			s_realtime += STEP;
		}

		internal static void OnLevelLoaded()
		{
			s_levelLoadTime = s_time;
		}
	}
}
