// Stand-in for Unity's IMGUI event loop and renderer: runs the OnGUI passes and records what they draw.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUIRecorder
	{
		public sealed class Control
		{
			public string Kind;
			public string Text;
			public string Style;
			public string Texture;
			public Rect ScreenRect;
			public bool Clickable;
		}

		static List<Event> s_queue = new List<Event>();
		static Vector2 s_mousePos;

		// what the last Repaint drew, in order (filled while the Repaint pass runs)
		public static List<Control> LastRepaint { get; private set; } = new List<Control>();

		// a Layout pass, one pass per queued event, then a Repaint pass
		public static void RunOnGUI(Action p_invokeAllOnGUI)
		{
			List<Event> queued = s_queue;
			s_queue = new List<Event>();
			RunPass(new Event(EventType.Layout, s_mousePos), p_invokeAllOnGUI);
			foreach (Event e in queued)
			{
				// a press drops the text focus unless it falls on a field; a release ends any press
				bool isMouseDown = e.type == EventType.MouseDown;
				if (isMouseDown)
					GUI.s_focusedField = -1;
				RunPass(e, p_invokeAllOnGUI);
				if (!isMouseDown)
					GUI.s_hotControl = -1;
			}
			LastRepaint = new List<Control>();
			RunPass(new Event(EventType.Repaint, s_mousePos), p_invokeAllOnGUI);
			Event.current = null;
		}

		static void RunPass(Event p_event, Action p_invokeAllOnGUI)
		{
			Event.current = p_event;
			GUI.BeginPass();
			p_invokeAllOnGUI();
		}

		public static void QueueMouseClick(Vector2 p_screenPos)
		{
			s_mousePos = p_screenPos;
			s_queue.Add(new Event(EventType.MouseDown, p_screenPos));
			s_queue.Add(new Event(EventType.MouseUp, p_screenPos));
		}

		public static void QueueScrollWheel(Vector2 p_screenPos, float p_lines)
		{
			s_mousePos = p_screenPos;
			s_queue.Add(new Event(EventType.ScrollWheel, p_screenPos) { delta = new Vector2(0, p_lines) });
		}

		public static void QueueKey(KeyCode p_key)
		{
			s_queue.Add(new Event(EventType.KeyDown, s_mousePos) { keyCode = p_key });
		}

		public static void QueueText(string p_text)
		{
			s_queue.Add(new Event(EventType.KeyDown, s_mousePos) { character = p_text.Length > 0 ? p_text[0] : '\0', m_text = p_text });
		}
	}
}
