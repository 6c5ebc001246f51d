using UnityEngine;

public class GUIMySlider : GUIMyElement
{
	public delegate void SliderFunction(float p_value);

	private SliderFunction m_onValueChanged;
	private float m_value;

	public GUIMySlider(Rect p_rect, string p_text, SliderFunction p_onValueChanged, float p_value)
		: base(p_rect, p_text, true)
	{
		m_onValueChanged = p_onValueChanged;
		m_value = p_value;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		// The range is fixed to 0..1. The callback fires only when the value changes, not every
		// frame.
		float value = GUI.HorizontalSlider(rect, m_value, 0f, 1f);

		if (value != m_value)
		{
			m_value = value;

			if (m_onValueChanged != null)
			{
				m_onValueChanged(m_value);
			}
		}
	}
}
