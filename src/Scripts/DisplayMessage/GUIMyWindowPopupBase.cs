using UnityEngine;

/**
 * A popup is a window that is shown on top of its parent window until it is closed.
 */
public class GUIMyWindowPopupBase : GUIMyWindowBase
{
	protected bool m_isClosed = false;

	public GUIMyWindowPopupBase(GUIMyISoundHandler p_sound)
		: base(p_sound)
	{
	}

	public bool IsClosed
	{
		get { return m_isClosed; }
	}

	/// <summary>
	/// Only marks the popup. The parent window drops it at its next Update or Draw.
	/// </summary>
	public virtual void Close()
	{
		m_isClosed = true;
	}

	/// <summary>
	/// Has an effect only until the parent has seen IsClosed and dropped the popup.
	/// </summary>
	public void CancelClose()
	{
		m_isClosed = false;
	}

	// the inner box of a top 10 list in the right box, its name and score columns and the replay button on its bottom edge
	protected void GetTop10Rects(Rect p_rightBoxRect, out Rect o_top10BoxRect, out Rect o_top10BoxRectTextArea, out Rect o_top10BoxRectScoreArea, out Rect o_replayBtnRect)
	{
		o_top10BoxRect = new Rect(p_rightBoxRect);
		o_top10BoxRect.xMin += 20f;
		o_top10BoxRect.xMax -= 20f;
		o_top10BoxRect.yMin += 49f;
		o_top10BoxRect.yMax -= 57.5f;

		o_top10BoxRectTextArea = new Rect(o_top10BoxRect);
		o_top10BoxRectTextArea.xMin += 10f;
		o_top10BoxRectTextArea.yMin += 5f;
		// The name column takes 60% of the inner width minus the 10 margins on each side. The
		// score column fills the rest, up to 10 from the right edge.
		o_top10BoxRectTextArea.width = (o_top10BoxRect.width - 20f) * 0.6f;

		o_top10BoxRectScoreArea = new Rect(o_top10BoxRectTextArea);
		o_top10BoxRectScoreArea.xMin = o_top10BoxRectTextArea.xMax;
		o_top10BoxRectScoreArea.xMax = o_top10BoxRect.xMax - 10f;

		o_replayBtnRect = new Rect(0f, 0f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
		// The replay button is centered on the bottom edge, 67.5 in from the right.
		o_replayBtnRect.center = new Vector2(p_rightBoxRect.xMax - 20f - 47.5f, p_rightBoxRect.yMax);
	}
}
