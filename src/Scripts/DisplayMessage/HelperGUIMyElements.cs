using UnityEngine;

public static class HelperGUIMyElements
{
	/**
	 * Returns the rect grown by up to p_animationAmount, pulsing with time.
	 */
	public static Rect AnimateRect(Rect p_rect, float p_animationAmount)
	{
		// A triangle wave 1 -> 0 -> 1 with period 2 / 1.5 ≈ 1.33 s in real time. Each edge moves
		// out by up to half the amount, so the size grows by up to the full amount.
		float pulse = Mathf.Abs(Time.realtimeSinceStartup * 1.5f % 2f - 1f);
		float offset = 0.5f * p_animationAmount * pulse;

		p_rect.xMin -= offset;
		p_rect.yMin -= offset;
		p_rect.xMax += offset;
		p_rect.yMax += offset;

		return p_rect;
	}
}
