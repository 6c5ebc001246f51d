/*
 * Adds a headed box holding a slider to the simple control-mode button, drawn on top of the base
 * button. The box and slider are hidden and the slider disabled while the button is not selected.
 * Subclasses reshape m_sliderBox and m_slider after this constructor runs.
 */
using UnityEngine;

public class GUIMyControlModeButtonSlider : GUIMyControlModeButtonSimple
{
	protected GUIMyBoxWithHeading m_sliderBox = null;
	protected GUIMySlider m_slider = null;
	
	public GUIMyControlModeButtonSlider(Rect p_rect, string p_sliderName, string p_style,
		bool p_isSelected, float p_sliderValue, GUIMyButton.ButtonFunction p_onClick, GUIMySlider.SliderFunction p_onSliderClick)
		:base(p_rect, p_sliderName, p_style, p_isSelected, p_onClick)
	{
		Rect sliderBoxRect = new Rect(p_rect);
		// Insets the box by 7% of the width on each side, 20% of the height at the top and 22.5%
		// at the bottom; e.g. a 400x200 button gives insets of 28, 40 and 45.
		sliderBoxRect.xMin += 0.07f * p_rect.width;
		sliderBoxRect.xMax -= 0.07f * p_rect.width;
		sliderBoxRect.yMin += 0.2f * p_rect.height;
		sliderBoxRect.yMax -= 0.225f * p_rect.height;
		m_sliderBox = new GUIMyBoxWithHeading(sliderBoxRect, text, GUIMyBoxWithHeading.Size.SMALL);
		Rect sliderRect = new Rect(sliderBoxRect.xMin + 10, sliderBoxRect.yMin + MyConst.BOX_HEADING_OFFSET_SMALL, sliderBoxRect.width - 20, MyConst.SLIDER_SIZE);
		m_slider = new GUIMySlider(sliderRect, text, p_onSliderClick, p_sliderValue);
		
		// Called again because the base constructor's call reached this override before the box
		// and slider existed.
		SetIsSelected(p_isSelected);
	}
	
	public override void SetIsSelected(bool p_isSelected)
	{
		base.SetIsSelected(p_isSelected);
		
		if (m_sliderBox != null && m_slider != null) {
			// Unselected parts are drawn fully transparent instead of being skipped.
			m_sliderBox.color = p_isSelected ? Color.white : Color.clear;
			m_slider.color = p_isSelected ? Color.white : Color.clear;
			m_slider.isActive = p_isSelected;
		}
	}
	
	public override void DrawActive(GUIMyISoundHandler p_sound)
	{
		base.DrawActive(p_sound);
		
		m_sliderBox.Draw(p_sound);
		m_slider.Draw(p_sound);
	}
}
