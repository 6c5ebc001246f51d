using UnityEngine;

public class GUIMyBox : GUIMyElement
{
	public string style;

	/// <summary>
	/// The "box" style is looked up by name in the current GUI skin.
	/// </summary>
	public GUIMyBox(Rect p_rect, string p_text)
		: this(p_rect, p_text, "box")
	{
	}

	public GUIMyBox(Rect p_rect, string p_text, string p_style)
		: base(p_rect, p_text, true)
	{
		style = p_style;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		GUI.Box(rect, text, style);
	}
}
