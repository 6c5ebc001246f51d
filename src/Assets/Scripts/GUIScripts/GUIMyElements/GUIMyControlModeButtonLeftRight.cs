/*
 * Extends the slider control-mode button with a pair of left/right radio checks placed to the
 * right of the slider. The constructor reshapes the slider box and slider built by the base class,
 * adds the checks, then widens and lengthens the box to enclose them. Selection state shows or
 * hides the checks along with the slider.
 */
using UnityEngine;

public class GUIMyControlModeButtonLeftRight : GUIMyControlModeButtonSlider
{
	protected GUIMyCheckButton m_leftCheck = null;
	protected GUIMyCheckButton m_rightCheck = null;
	protected GUIMyRadioButtonContainer m_leftOrRight = null;
	
	public GUIMyControlModeButtonLeftRight(Rect p_rect, string p_sliderName, string p_style,
		bool p_isSelected, float p_sliderValue, GUIMyButton.ButtonFunction p_onClick, GUIMySlider.SliderFunction p_onSliderClick,
		bool p_isOnRight, GUIMyButton.ButtonFunction p_onLeftClick, GUIMyButton.ButtonFunction p_onRightClick)
		:base(p_rect, p_sliderName, p_style, p_isSelected, p_sliderValue, p_onClick, p_onSliderClick)
	{
		Rect sliderBoxRect = m_sliderBox.rect;
		// Lifts the box by 5% of the button height and narrows it by 10% of the button width on
		// each side.
		sliderBoxRect.y -= 0.05f * p_rect.height;
		sliderBoxRect.xMin += 0.1f * p_rect.width;
		sliderBoxRect.xMax -= 0.1f * p_rect.width;
		m_sliderBox.rect = sliderBoxRect;
		m_slider.rect.y -= 0.05f * p_rect.height;
		m_slider.rect.xMin += 0.1f * p_rect.width;
		m_slider.rect.xMax -= 0.1f * p_rect.width;
		// Moves the slider 72 pixels left to make room for the checks on its right.
		m_slider.rect.x -= 72;
		
		Rect leftCheckRect = new Rect(m_slider.rect.xMax + 10, m_sliderBox.rect.yMin + MyConst.BOX_HEADING_OFFSET_SMALL, 134, MyConst.CHECK_SIZE);
		m_leftCheck = new GUIMyCheckButton(leftCheckRect, "left", p_onLeftClick);
		// Exactly one check starts checked: "right" if p_isOnRight, otherwise "left".
		m_leftCheck.IsChecked = !p_isOnRight;
		Rect rightRect = new Rect(leftCheckRect);
		rightRect.y = rightRect.yMax + 5;
		m_rightCheck = new GUIMyCheckButton(rightRect, "right", p_onRightClick);
		m_rightCheck.IsChecked = p_isOnRight;
		m_leftOrRight = new GUIMyRadioButtonContainer();
		m_leftOrRight.Add(m_leftCheck);
		m_leftOrRight.Add(m_rightCheck);
		
		sliderBoxRect.x -= 72;
		// After shifting the whole box 72 left, its right edge moves out by 144, so the box ends
		// 72 pixels wider on each side than after the narrowing above.
		sliderBoxRect.xMax += 144;
		// Extends the box downward if needed so it ends 10 pixels below the "right" check.
		sliderBoxRect.yMax = Mathf.Max(sliderBoxRect.yMax, rightRect.yMax + 10);
		m_sliderBox.rect = sliderBoxRect;
		
		// Called again because the base constructor's call reached this override while the checks
		// were still null.
		SetIsSelected(p_isSelected);
	}
	
	public override void SetIsSelected(bool p_isSelected)
	{
		base.SetIsSelected(p_isSelected);
		
		// Null during the base constructor's SetIsSelected call, before this constructor has
		// created the checks.
		if (m_rightCheck != null && m_leftCheck != null) {
			m_rightCheck.color = p_isSelected ? Color.white : Color.clear;
			m_rightCheck.isActive = p_isSelected;
			m_leftCheck.color = p_isSelected ? Color.white : Color.clear;
			m_leftCheck.isActive = p_isSelected;
		}
	}
	
	public override void DrawActive(GUIMyISoundHandler p_sound)
	{
		base.DrawActive(p_sound);
		
		m_leftOrRight.Draw(p_sound);
	}
}
