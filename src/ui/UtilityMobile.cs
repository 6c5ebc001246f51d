using UnityEngine;

/**
 * Contains touch screen related things.
 */

public static class UtilityMobile
{
	/**
	 * True if any touch of this frame is inside the given screen rect (GUI coordinates: y from the top).
	 */
	public static bool IsTouchInArea(Rect p_screenRect)
	{
		foreach (Touch touch in Input.touches)
		{
			if (p_screenRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
			{
				return true;
			}
		}
		return false;
	}
}
