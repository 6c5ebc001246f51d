/*
 * Builds a tilt-calibration popup with a sensitivity slider, and on closing it records the current
 * device pose as the calibration.
 */
using UnityEngine;

public class GUIWindowCalibratePopup : GUIWindowPopupCircleButtons
{
	public GUIWindowCalibratePopup(GUILevelBase parent)
		: base(parent, MyConst.MF_POPUP_WIDE_RECT, "Calibrate Tilt", null, new GUIWindowPopupCircleButtons.ButtonType[1])
	{
		// The box spans the middle 60% of the popup width and sits 57.5 units above its bottom
		// edge; the instruction text fills the space above it.
		Rect popupRect = MyConst.MF_POPUP_WIDE_RECT;
		Rect boxRect = new Rect(popupRect);
		boxRect.xMin += 0.2f * popupRect.width;
		boxRect.xMax -= 0.2f * popupRect.width;
		boxRect.height = 123f;
		boxRect.y = popupRect.yMax - 10f - 47.5f - boxRect.height;
		AddElement(new GUIMyBoxWithHeading(boxRect, "tilt sensitivity", GUIMyBoxWithHeading.Size.SMALL));
		Rect sliderRect = new Rect(boxRect.xMin + 10f, boxRect.yMin + MyConst.BOX_HEADING_OFFSET_SMALL, boxRect.width - 20f, MyConst.SLIDER_SIZE);
		AddElement(new GUIMySlider(sliderRect, "Sensitivity", TiltSensitivitySliderClick, GUIMySettings.TiltSensitivity));
		Rect textRect = new Rect(popupRect);
		textRect.yMax = boxRect.yMin;
		AddElement(new GUIMyText(textRect, "Hold your device in a comfortable position.", "label"));
	}

	public override void Close()
	{
		base.Close();
		PlayerInput.Create();
		PlayerInput.SaveCurrentAsCalibration();
	}

	private void TiltSensitivitySliderClick(float nextValue)
	{
		// The value is clamped to 0..1. The input object is destroyed here and recreated in Close
		// before the calibration is saved.
		GUIMySettings.TiltSensitivity = Mathf.Clamp01(nextValue);
		PlayerInput.Destroy();
	}
}
