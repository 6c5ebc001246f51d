// Stand-in for Unity's GUIStyle, GUIStyleState and RectOffset (the engine is not available here).
using System;

namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class RectOffset
	{
		public int left { get; set; }
	}

	// sizes come from the text: a char is fontSize * 0.6 wide, a line fontSize * 1.3 high
	public sealed class GUIStyle
	{
		public static GUIStyle none { get; } = new GUIStyle { name = "none" };

		public string name { get; set; } = string.Empty;
		public GUIStyleState normal { get; } = new GUIStyleState();
		public RectOffset overflow { get; } = new RectOffset();
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public float fixedWidth { get; set; }

		public static implicit operator GUIStyle(string p_name)
		{
			return GUI.skin.GetStyle(p_name);
		}

		float CharWidth { get { return (fontSize == 0 ? 14 : fontSize) * 0.6f; } }
		float LineHeight { get { return (fontSize == 0 ? 14 : fontSize) * 1.3f; } }

		static string[] Lines(GUIContent p_content)
		{
			return (p_content.text ?? string.Empty).Split('\n');
		}

		/// <summary>
		/// Unity adds the style's padding to this size, while this stub counts only the text:
		/// "ab\ncd e" at fontSize 0 comes out 4 * 8.4 wide and 2 * 18.2 high.
		/// </summary>
		public Vector2 CalcSize(GUIContent p_content)
		{
			string[] lines = Lines(p_content);
			int longest = 0;
			foreach (string line in lines)
				longest = Math.Max(longest, line.Length);
			return new Vector2(longest * CharWidth, lines.Length * LineHeight);
		}

		public Vector2 CalcScreenSize(Vector2 p_contentSize)
		{
			return new Vector2(fixedWidth != 0 ? fixedWidth : p_contentSize.x, p_contentSize.y);
		}

		/// <summary>
		/// Unlike Unity, this stub ignores padding and wraps by counting characters rather than
		/// glyph widths.
		/// </summary>
		public float CalcHeight(GUIContent p_content, float p_width)
		{
			if (!wordWrap)
				return CalcSize(p_content).y;
			int perLine = Math.Max(1, (int)(p_width / CharWidth));
			int count = 0;
			foreach (string line in Lines(p_content))
			{
				count++;
				int length = 0;
				foreach (string word in line.Split(' '))
				{
					if (length > 0 && length + 1 + word.Length <= perLine)
					{
						length += 1 + word.Length;
						continue;
					}
					if (length > 0)
						count++;
					for (length = word.Length; length > perLine; length -= perLine)
						count++;
				}
			}
			return count * LineHeight;
		}

		public void CalcMinMaxWidth(GUIContent p_content, out float p_minWidth, out float p_maxWidth)
		{
			p_maxWidth = CalcSize(p_content).x;
			int longestWord = 0;
			foreach (string word in (p_content.text ?? string.Empty).Split(' ', '\n'))
				longestWord = Math.Max(longestWord, word.Length);
			p_minWidth = wordWrap ? longestWord * CharWidth : p_maxWidth;
		}
	}
}
