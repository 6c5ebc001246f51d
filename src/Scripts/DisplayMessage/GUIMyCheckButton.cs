using UnityEngine;

public class GUIMyCheckButton : GUIMyElement
{
	internal GUIMyRadioButtonContainer m_radioContainer = null;

	private GUIMyButton.ButtonFunction m_onClick;
	private bool m_isChecked;

	public GUIMyCheckButton(Rect p_rect, string p_text, GUIMyButton.ButtonFunction p_onClick)
		: this(p_rect, p_text, p_onClick, false)
	{
	}

	public GUIMyCheckButton(Rect p_rect, string p_text, GUIMyButton.ButtonFunction p_onClick, bool p_isChecked)
		: base(p_rect, p_text, true)
	{
		m_onClick = p_onClick;
		m_isChecked = p_isChecked;
	}

	public bool IsChecked
	{
		get { return m_isChecked; }
		set { m_isChecked = value; }
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		// GUI.Toggle returns a changed value only on a click. The new state comes from the radio
		// container or the flip below, never from the return value.
		if (GUI.Toggle(rect, m_isChecked, text) != m_isChecked)
		{
			// a radio button stays checked when clicked again
			if (m_radioContainer != null)
			{
				m_radioContainer.Check(this);
			}
			else
			{
				m_isChecked = !m_isChecked;
			}

			// The sound and callback come after the state change, so the callback sees the new
			// IsChecked.
			if (pSound != null)
			{
				pSound.PlayButtonClickSound();
			}

			if (m_onClick != null)
			{
				m_onClick();
			}
		}
	}
}
