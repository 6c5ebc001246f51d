/*
 * Popup that holds an optional content element and closes itself when Return is released, playing
 * a click sound if a sound handler is set.
 */
using UnityEngine;

public class GUIWindowPopupControls : GUIMyWindowPopupBase
{
	public GUIWindowPopupControls(GUIMyISoundHandler p_sound, GUIMyElementBase p_content)
		: base(p_sound)
	{
		if (p_content != null)
		{
			AddElement(p_content);
		}
	}

	public override void Update()
	{
		base.Update();

		if (IsEnabled)
		{
			bool closePopup = Input.GetKeyUp(KeyCode.Return)
				&& GUIMyWindowPopupBtnActionBase.s_keyPressedFrameNum != Time.frameCount; // only if we didn't close popup with enter key yet.

			if (closePopup)
			{
				// Stamping the shared static frame number makes any popup that checks it skip this
				// same Return release.
				GUIMyWindowPopupBtnActionBase.s_keyPressedFrameNum = Time.frameCount;

				Close();

				// Click sound
				if (m_sound != null)
				{
					m_sound.PlayButtonClickSound();
				}
			}
		}
	}
}
