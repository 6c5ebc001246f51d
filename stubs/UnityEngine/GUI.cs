// Stand-in for Unity's IMGUI class GUI and enum ScaleMode (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	// Controls are drawn into GUIRecorder in the Repaint pass and react to the input passes' events.
	// A control's screen rect is its rect moved by the open scroll views, put through GUI.matrix
	// (bounding box) and cut to the scroll views' screen rects.
	public static class GUI
	{
		static readonly GUISkin s_defaultSkin = new GUISkin();
		static GUISkin s_skin = s_defaultSkin;
		static Vector2 s_offset;
		static Rect? s_clip;
		static readonly Stack<(Vector2, Rect?)> s_scrollViews = new Stack<(Vector2, Rect?)>();
		static int s_controlCount;
		static int s_fieldCount;
		internal static int s_hotControl = -1;
		internal static int s_focusedField = -1;

		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin
		{
			get { return s_skin; }
			set { s_skin = value ?? s_defaultSkin; }
		}

		// what Unity resets before each OnGUI call
		internal static void ResetState()
		{
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			s_skin = s_defaultSkin;
		}

		internal static void BeginPass()
		{
			ResetState();
			s_offset = Vector2.zero;
			s_clip = null;
			s_scrollViews.Clear();
			s_controlCount = 0;
			s_fieldCount = 0;
		}

		internal static Vector2 ToGUIPoint(Vector2 p_screenPos)
		{
			Vector4 p = matrix.inverse * new Vector4(p_screenPos.x, p_screenPos.y, 0, 1);
			return new Vector2(p.x - s_offset.x, p.y - s_offset.y);
		}

		static Rect ToScreen(Rect p_rect)
		{
			float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector4 p = matrix * new Vector4(p_rect.x + s_offset.x + (i % 2) * p_rect.width,
					p_rect.y + s_offset.y + (i / 2) * p_rect.height, 0, 1);
				xMin = Math.Min(xMin, p.x);
				yMin = Math.Min(yMin, p.y);
				xMax = Math.Max(xMax, p.x);
				yMax = Math.Max(yMax, p.y);
			}
			if (s_clip.HasValue)
			{
				Rect c = s_clip.Value;
				xMin = Math.Max(xMin, c.x);
				yMin = Math.Max(yMin, c.y);
				xMax = Math.Min(xMax, c.x + c.width);
				yMax = Math.Min(yMax, c.y + c.height);
			}
			return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
		}

		// records the control in the Repaint pass; returns its screen rect
		static Rect Draw(string p_kind, Rect p_position, string p_text, GUIStyle p_style, Texture p_image, bool p_clickable)
		{
			Rect screen = ToScreen(p_position);
			if (Event.current.type == EventType.Repaint && screen.width >= 0 && screen.height >= 0)
			{
				GUIRecorder.LastRepaint.Add(new GUIRecorder.Control { Kind = p_kind, Text = p_text, Style = p_style?.name,
					Texture = p_image?.name, ScreenRect = screen, Clickable = p_clickable && enabled });
			}
			return screen;
		}

		static bool Hit(Rect p_screen)
		{
			return enabled && p_screen.Contains(Event.current.m_screenPos);
		}

		// a button-like control: true when a press and its release both fall inside it
		static bool Pressed(string p_kind, Rect p_position, string p_text, GUIStyle p_style)
		{
			int id = s_controlCount++;
			Rect screen = Draw(p_kind, p_position, p_text, p_style, null, true);
			Event e = Event.current;
			if (e.type == EventType.MouseDown && Hit(screen))
			{
				s_hotControl = id;
				e.Use();
			}
			else if (e.type == EventType.MouseUp && s_hotControl == id)
			{
				s_hotControl = -1;
				e.Use();
				return Hit(screen);
			}
			return false;
		}

		public static void Box(Rect p_position, string p_text)
		{
			Box(p_position, p_text, skin.GetStyle("box"));
		}

		public static void Box(Rect p_position, string p_text, GUIStyle p_style)
		{
			Draw("Box", p_position, p_text, p_style, null, false);
		}

		public static void Label(Rect p_position, GUIContent p_content)
		{
			Draw("Label", p_position, p_content.text, skin.GetStyle("label"), null, false);
		}

		public static void Label(Rect p_position, string p_text, GUIStyle p_style)
		{
			Draw("Label", p_position, p_text, p_style, null, false);
		}

		public static bool Button(Rect p_position, string p_text)
		{
			return Pressed("Button", p_position, p_text, skin.GetStyle("button"));
		}

		public static bool Button(Rect p_position, string p_text, GUIStyle p_style)
		{
			return Pressed("Button", p_position, p_text, p_style);
		}

		public static bool Toggle(Rect p_position, bool p_value, string p_text)
		{
			return Pressed("Toggle", p_position, p_text, skin.GetStyle("toggle")) ? !p_value : p_value;
		}

		public static void DrawTexture(Rect p_position, Texture p_image)
		{
			DrawTexture(p_position, p_image, ScaleMode.StretchToFill);
		}

		// ScaleToFit keeps the texture's aspect inside the rect; a null texture draws nothing, as in Unity
		public static void DrawTexture(Rect p_position, Texture p_image, ScaleMode p_scaleMode)
		{
			if (p_image == null)
				return;
			if (p_scaleMode == ScaleMode.ScaleToFit && p_image.width > 0 && p_image.height > 0)
			{
				float aspect = (float)p_image.width / p_image.height;
				if (aspect > p_position.width / p_position.height)
					p_position = new Rect(p_position.x, p_position.y + (p_position.height - p_position.width / aspect) / 2, p_position.width, p_position.width / aspect);
				else
					p_position = new Rect(p_position.x + (p_position.width - p_position.height * aspect) / 2, p_position.y, p_position.height * aspect, p_position.height);
			}
			Draw("Texture", p_position, null, null, p_image, false);
		}

		// a click focuses the field (fields are told apart by their order in the pass); typed text and
		// Backspace go to the focused one
		public static string TextField(Rect p_position, string p_text, int p_maxLength)
		{
			string text = p_text ?? string.Empty;
			int field = s_fieldCount++;
			s_controlCount++;
			Rect screen = Draw("TextField", p_position, text, skin.GetStyle("textfield"), null, true);
			Event e = Event.current;
			if (e.type == EventType.MouseDown && Hit(screen))
			{
				s_focusedField = field;
				e.Use();
			}
			else if (e.type == EventType.KeyDown && s_focusedField == field && enabled)
			{
				if (e.keyCode == KeyCode.Backspace && text.Length > 0)
					text = text.Substring(0, text.Length - 1);
				else if (e.m_text != null)
					text += e.m_text;
				else
					return text;
				if (p_maxLength >= 0 && text.Length > p_maxLength)
					text = text.Substring(0, p_maxLength);
				e.Use();
			}
			return text;
		}

		// a press sets the value from the point's x within the rect
		public static float HorizontalSlider(Rect p_position, float p_value, float p_leftValue, float p_rightValue)
		{
			int id = s_controlCount++;
			Rect screen = Draw("Slider", p_position, p_value.ToString("0.###", CultureInfo.InvariantCulture), skin.GetStyle("horizontalslider"), null, true);
			Event e = Event.current;
			if ((e.type == EventType.MouseDown && Hit(screen)) || (e.type == EventType.MouseUp && s_hotControl == id))
			{
				s_hotControl = e.type == EventType.MouseDown ? id : -1;
				float t = (e.mousePosition.x - p_position.x) / p_position.width;
				p_value = p_leftValue + (p_rightValue - p_leftValue) * Math.Clamp(t, 0f, 1f);
				e.Use();
			}
			return p_value;
		}

		public static Vector2 BeginScrollView(Rect p_position, Vector2 p_scrollPosition, Rect p_viewRect)
		{
			Rect screen = ToScreen(p_position);
			if (Event.current.type == EventType.ScrollWheel && Hit(screen)) // the wheel over the view scrolls it, 20 a line
			{
				p_scrollPosition.y = Math.Clamp(p_scrollPosition.y + Event.current.delta.y * 20f, 0f, Math.Max(0f, p_viewRect.height - p_position.height));
				Event.current.Use();
			}
			s_scrollViews.Push((s_offset, s_clip));
			s_offset = new Vector2(s_offset.x + p_position.x - p_scrollPosition.x - p_viewRect.x, s_offset.y + p_position.y - p_scrollPosition.y - p_viewRect.y);
			s_clip = screen;
			return p_scrollPosition;
		}

		public static void EndScrollView()
		{
			(s_offset, s_clip) = s_scrollViews.Pop();
		}
	}
}
