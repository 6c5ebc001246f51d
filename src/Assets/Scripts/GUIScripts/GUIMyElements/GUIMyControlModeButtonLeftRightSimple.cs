/*
 * Adds a "simple layout" check button under the slider of a left/right control-mode button. The
 * constructor moves the inherited left check, right check and slider up 12 units. It places the
 * new check across the slider's width, directly below it, and then stretches the slider box to
 * cover it. The check is shown and clickable only while the button is selected.
 */
using UnityEngine;

public class GUIMyControlModeButtonLeftRightSimple : GUIMyControlModeButtonLeftRight
{
	protected GUIMyCheckButton m_isSimple = null;
	
	public GUIMyControlModeButtonLeftRightSimple(Rect p_rect, string p_sliderName, string p_style,
		bool p_isSelected, float p_sliderValue, GUIMyButton.ButtonFunction p_onClick, GUIMySlider.SliderFunction p_onSliderClick,
		bool p_isOnRight, bool p_isSimple, GUIMyButton.ButtonFunction p_onLeftClick, GUIMyButton.ButtonFunction p_onRightClick, GUIMyButton.ButtonFunction p_onSimpleClick)
		:base(p_rect, p_sliderName, p_style, p_isSelected, p_sliderValue, p_onClick, p_onSliderClick, p_isOnRight, p_onLeftClick, p_onRightClick)
	{
		m_leftCheck.rect.y -= 12;
		m_rightCheck.rect.y -= 12;
		m_slider.rect.y -= 12;
		
		Rect isSimpleCheckRect = new Rect(m_rightCheck.rect);
		isSimpleCheckRect.xMin = m_slider.rect.xMin;
		isSimpleCheckRect.xMax = m_slider.rect.xMax;
		isSimpleCheckRect.y = m_slider.rect.yMax;
		m_isSimple = new GUIMyCheckButton(isSimpleCheckRect, "simple layout", p_onSimpleClick);
		m_isSimple.IsChecked = p_isSimple;
		
		// Called again once m_isSimple exists, so the new check takes the initial state; the null
		// check in SetIsSelected covers any call made before it is set.
		SetIsSelected(p_isSelected);
		
		Rect sliderBoxRect = m_sliderBox.rect;
		sliderBoxRect.yMin -= 12;
		// Keeps at least 10 units below the check, e.g. check yMax 100 and box yMax 95 give 110.
		sliderBoxRect.yMax = Mathf.Max(sliderBoxRect.yMax, isSimpleCheckRect.yMax + 10);
		m_sliderBox.rect = sliderBoxRect;
	}
	
	public override void SetIsSelected(bool p_isSelected)
	{
		base.SetIsSelected(p_isSelected);
		
		if (m_isSimple != null) {
			m_isSimple.color = p_isSelected ? Color.white : Color.clear;
			m_isSimple.isActive = p_isSelected;
		}
	}
	
	public override void DrawActive(GUIMyISoundHandler p_sound)
	{
		base.DrawActive(p_sound);
		
		m_isSimple.Draw(p_sound);
	}
}
