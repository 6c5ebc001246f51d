using UnityEngine;

/**
 * Moves a rect along a cubic bezier curve: x and y of the points are the rect's center, z is its scale
 * relative to the end rect's size.
 */
public class BezierRects
{
	private Rect m_endRect;
	private Vector3 m_p1;
	private Vector3 m_p2;
	private Vector3 m_p3;
	private Vector3 m_p4;

	public BezierRects(Rect p_endRect, Vector3 p_p1, Vector3 p_p2, Vector3 p_p3, Vector3 p_p4)
	{
		m_endRect = p_endRect;
		m_p1 = p_p1;
		m_p2 = p_p2;
		m_p3 = p_p3;
		m_p4 = p_p4;
	}

	public Rect GetRectAtTime(float p_time)
	{
		float u = 1f - p_time;
		Vector3 p = u * u * u * m_p1 + 3f * u * u * p_time * m_p2 + 3f * u * p_time * p_time * m_p3 + p_time * p_time * p_time * m_p4;

		Rect rect = new Rect(0f, 0f, m_endRect.width * p.z, m_endRect.height * p.z);
		rect.center = new Vector2(p.x, p.y);
		return rect;
	}
}
