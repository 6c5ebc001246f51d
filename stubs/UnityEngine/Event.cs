// Stand-in for Unity's IMGUI Event and EventType (the engine is not available here).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Used = 12
	}

	public sealed class Event
	{
		internal Vector2 m_screenPos;
		internal string m_text;

		internal Event(EventType p_type, Vector2 p_screenPos)
		{
			type = p_type;
			m_screenPos = p_screenPos;
		}

		public static Event current { get; internal set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; internal set; }
		public char character { get; internal set; }
		public Vector2 delta { get; internal set; }
		// the screen point in GUI space: the inverse of GUI.matrix, then the open scroll views
		public Vector2 mousePosition { get { return GUI.ToGUIPoint(m_screenPos); } }

		public void Use()
		{
			type = EventType.Used;
		}
	}
}
