using UnityEngine;

public class GUIMyText : GUIMyElement
{
	public string m_style;

	public GUIMyText(Rect p_rect, string p_text, string p_style)
		: base(p_rect, p_text, true)
	{
		m_style = p_style;
	}

	/// <summary>
	/// The style name is looked up in the current GUI skin on every draw.
	/// </summary>
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		GUI.Label(rect, text, m_style);
	}
}
