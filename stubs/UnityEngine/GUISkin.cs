// Stand-in for Unity's GUISkin (the engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject
	{
		readonly Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUIStyle verticalScrollbarThumb { get { return GetStyle("verticalscrollbarthumb"); } }

		// a name the skin lacks gets a plain style of that name, kept for the next calls
		public GUIStyle GetStyle(string p_styleName)
		{
			GUIStyle style;
			if (!m_styles.TryGetValue(p_styleName, out style))
				m_styles[p_styleName] = style = new GUIStyle { name = p_styleName };
			return style;
		}

		// a .guiskin file: one style a line, "name" or "name fontSize"
		public static GUISkin FromText(string p_fileText)
		{
			GUISkin skin = new GUISkin();
			foreach (string line in p_fileText.Split('\n'))
			{
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length > 0)
					skin.GetStyle(parts[0]).fontSize = parts.Length > 1 ? int.Parse(parts[1]) : 0;
			}
			return skin;
		}
	}
}
