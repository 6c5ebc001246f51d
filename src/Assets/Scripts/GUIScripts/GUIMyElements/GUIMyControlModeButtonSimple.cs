/*
 * Wraps one styled button that fills the element's rect: selecting turns it green and inactive,
 * deselecting makes it white and active again.
 */
using UnityEngine;

public class GUIMyControlModeButtonSimple : GUIMyElement
{
	protected GUIMyButton m_ctrlModeBtn = null;
	
	public GUIMyControlModeButtonSimple(Rect p_rect, string p_text, string p_style, bool p_isSelected, GUIMyButton.ButtonFunction p_onClick)
		:base(p_rect, p_text, true)
	{
		// The button gets an empty label; p_text goes only to the base element.
		m_ctrlModeBtn = new GUIMyButton(rect, string.Empty, p_onClick, true, p_style);
		SetIsSelected(p_isSelected);
	}
	
	public virtual void SetIsSelected(bool p_isSelected)
	{
		m_ctrlModeBtn.color = p_isSelected ? new Color(0, 1, 0, 2) : Color.white;
		m_ctrlModeBtn.isActive = !p_isSelected;
	}
	
	public override void DrawActive(GUIMyISoundHandler p_sound)
	{
		m_ctrlModeBtn.Draw(p_sound);
	}
}
