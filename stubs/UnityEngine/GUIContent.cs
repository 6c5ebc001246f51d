// Stand-in for Unity's GUIContent (the engine is not available here).
namespace UnityEngine
{
	public class GUIContent
	{
		public string text { get; set; }
		public string tooltip { get; set; }

		public GUIContent(string p_text) : this(p_text, string.Empty) { }

		public GUIContent(string p_text, string p_tooltip)
		{
			text = p_text;
			tooltip = p_tooltip;
		}
	}
}
