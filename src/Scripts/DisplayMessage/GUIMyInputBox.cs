using UnityEngine;

/**
 * A text field with a label on its left (the label takes the given part of the width).
 */
public class GUIMyInputBox : GUIMyElement
{
	public string mInputText = string.Empty;
	/// <summary>
	/// -1 leaves the length unlimited.
	/// </summary>
	public int mMaxLength = -1;

	private string m_labelStyle;
	private float m_labelWidthFactor;

	/// <summary>
	/// With no label text, the field takes the whole width. Otherwise the label takes 30% of it.
	/// </summary>
	public GUIMyInputBox(Rect p_rect, string p_label, string p_labelStyle)
		: this(p_rect, p_label, p_labelStyle, string.IsNullOrEmpty(p_label) ? 0f : 0.3f)
	{
	}

	public GUIMyInputBox(Rect p_rect, string p_label, string p_labelStyle, float p_labelWidthFactor)
		: base(p_rect, p_label, true)
	{
		m_labelStyle = p_labelStyle;
		m_labelWidthFactor = p_labelWidthFactor;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		Rect labelRect = new Rect(rect);
		labelRect.width *= m_labelWidthFactor;
		Rect inputRect = new Rect(rect);
		// The field starts where the label ends. For example, width 200 with factor 0.3 gives a 60
		// wide label and a 140 wide field.
		inputRect.xMin = labelRect.xMax;

		GUI.Label(labelRect, text, m_labelStyle);
		mInputText = GUI.TextField(inputRect, mInputText, mMaxLength);
	}
}
