using UnityEngine;

/**
 * A popup with a row of text buttons at its bottom. Return clicks the first button, Escape closes the popup.
 */
public abstract class GUIMyWindowPopupBtnActionBase : GUIMyWindowPopupBase
{
	// frame in which a key press was already handled by a popup (one key press must not close two popups)
	public static int s_keyPressedFrameNum = -1;

	public GUIMyWindowPopupBtnActionBase(GUIMyISoundHandler p_sound, Rect p_rect, string[] p_buttonNames, float p_padding, float p_buttonHeight, float p_buttonWidth)
		: base(p_sound)
	{
		AddElement(new GUIMyBox(p_rect, string.Empty));

		// For example, 2 buttons of 100 with padding 10 give a 210 wide row, centered, with
		// padding below it.
		float rowWidth = p_buttonNames.Length * p_buttonWidth + (p_buttonNames.Length - 1) * p_padding;
		Rect btnRect = new Rect(p_rect.center.x - rowWidth * 0.5f, p_rect.yMax - p_padding - p_buttonHeight, p_buttonWidth, p_buttonHeight);
		for (int i = 0; i < p_buttonNames.Length; i++)
		{
			int btnIndex = i;
			AddElement(new GUIMyButton(btnRect, p_buttonNames[i], delegate()
			{
				OnBtnAction(btnIndex);
			}));
			btnRect.x += p_buttonWidth + p_padding;
		}
	}

	public override void Update()
	{
		// Base first, so a closed child popup is dropped before IsPopupDrawn is read.
		base.Update();

		// Keys are ignored while disabled, while a child popup is open, or once another popup has
		// used a key this frame.
		if (IsEnabled && !IsPopupDrawn && s_keyPressedFrameNum != Time.frameCount)
		{
			if (Input.GetKeyUp(KeyCode.Return))
			{
				s_keyPressedFrameNum = Time.frameCount;
				// Return acts like clicking the first button, with its sound. Escape closes
				// without a sound.
				OnBtnAction(0);
				if (m_sound != null)
				{
					m_sound.PlayButtonClickSound();
				}
			}
			else if (Input.GetKeyUp(KeyCode.Escape))
			{
				s_keyPressedFrameNum = Time.frameCount;
				Close();
			}
		}
	}

	// called when the button with the given index is clicked
	protected virtual void OnBtnAction(int p_btnIndex)
	{
		// The default closes on any button; override it to branch on the index.
		Close();
	}
}
