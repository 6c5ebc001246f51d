// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (the engine is not available here: the player feeds keys and touches).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		private static HashSet<KeyCode> s_queuedKeys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		private static readonly List<Vector2> s_queuedTouches = new List<Vector2>();
		private static Touch[] s_touches = new Touch[0];

		// screen pixels, origin at the bottom left: where the last touch began
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])s_touches.Clone();
		public static int touchCount => s_touches.Length;

		public static Touch GetTouch(int p_index) => s_touches[p_index];

		// a simulated key is pressed and released within one frame
		public static bool GetKey(KeyCode p_key) => s_keys.Contains(p_key);

		public static bool GetKeyDown(KeyCode p_key) => s_keys.Contains(p_key);

		public static bool GetKeyUp(KeyCode p_key) => s_keys.Contains(p_key);

		// the key is down and up during the next frame only
		public static void SimulateKey(KeyCode p_key)
		{
			s_queuedKeys.Add(p_key);
		}

		// a touch (screen pixels, origin at the bottom left) begins in the next frame and ends in the frame after
		public static void SimulateTouch(Vector2 p_screenPos)
		{
			s_queuedTouches.Add(p_screenPos);
		}

		internal static void NextFrame()
		{
			s_keys = s_queuedKeys;
			s_queuedKeys = new HashSet<KeyCode>();
			List<Touch> touches = s_touches.Where(t => t.phase == TouchPhase.Began).Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended }).ToList();
			foreach (Vector2 position in s_queuedTouches)
			{
				touches.Add(new Touch { fingerId = touches.Count, position = position, phase = TouchPhase.Began });
				mousePosition = position;
			}
			s_queuedTouches.Clear();
			s_touches = touches.ToArray();
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}
}
