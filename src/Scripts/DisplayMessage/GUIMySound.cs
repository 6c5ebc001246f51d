using UnityEngine;

/**
 * Buttons with click and mouse over sounds.
 */
public static class GUIMySound
{
	/// <summary>
	/// Inverse of the GUI matrix, set by callers, used to map screen points into GUI coordinates.
	/// </summary>
	private static Matrix4x4 s_guiMatrixInv = Matrix4x4.identity;
	private static Rect s_overRect;
	private static int s_overFrame = -1;

	public static Matrix4x4 GUIMatrixInv
	{
		get { return s_guiMatrixInv; }
		set { s_guiMatrixInv = value; }
	}

	public static bool GUISoundButton(Rect p_rect, string p_text, GUIMyISoundHandler p_sound, GUIStyle p_style)
	{
		bool isClicked = GUI.Button(p_rect, p_text, p_style);

		if (p_sound != null)
		{
			if (isClicked)
			{
				p_sound.PlayButtonClickSound();
			}
			else if (GUI.enabled && Event.current.type == EventType.Repaint && p_rect.Contains(Event.current.mousePosition))
			{
				// play the over sound when the mouse comes over a button
				if (s_overRect != p_rect || s_overFrame < Time.frameCount - 1)
				{
					p_sound.PlayButtonOverSound();
				}
				s_overRect = p_rect;
				s_overFrame = Time.frameCount;
			}
		}

		return isClicked;
	}

	/// <summary>
	/// Resets hover tracking so a button at the same place in a new level plays its over sound
	/// again.
	/// </summary>
	public static void GUISoundButtonOnLevelWasLoaded()
	{
		s_overRect = new Rect();
		s_overFrame = -1;
	}

	public static bool IsTouchOverRect(Rect p_rect, Vector2 p_touchPosition)
	{
		// Touch y counts from the bottom and GUI y from the top, so y is flipped before the GUI
		// matrix is undone.
		Vector3 guiPosition = new Vector3(p_touchPosition.x, Screen.height - p_touchPosition.y, 0f);
		guiPosition = s_guiMatrixInv.MultiplyPoint(guiPosition);

		return p_rect.Contains(guiPosition);
	}
}
