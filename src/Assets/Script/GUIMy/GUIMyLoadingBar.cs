/*
 * Draws a loading bar spanning 30% to 70% of screen width, with a fill box whose right edge
 * follows Progress. The Progress setter clamps its input and recomputes the fill only when the
 * value changes, so Draw just paints the two precomputed rects.
 */
using UnityEngine;

public class GUIMyLoadingBar : GUIMyElementBase {

    private const string LOADING_TEXT = "Loading...";

    private float m_progress;
    private Rect m_bgRect;
    private Rect m_fillRect;
    private float m_fillXMax;

    public GUIMyLoadingBar() {
        //---Setup
        m_bgRect = new Rect(MyConst.SCREEN_WIDTH * 0.3f, MyConst.SCREEN_HEIGHT * 0.5f, MyConst.SCREEN_WIDTH * 0.4f, 0);
        m_fillRect = new Rect(m_bgRect);
        // The fill sits 13 px in from the left and 14 px in from the right. m_fillXMax keeps that
        // full right edge as the 100% position.
        m_fillRect.xMin += 13;
        m_fillRect.xMax -= 14;
        m_fillXMax = m_fillRect.xMax;
        // Progress is still 0 here, so the fill starts with zero width.
        UpdateRects();
    }

    public float Progress {
        get { return m_progress; }
        set {
            var progress = Mathf.Clamp01(value);
            // Comparing after clamping means that repeated or out-of-range values which clamp to
            // the current progress cause no recompute.
            if (m_progress != progress) {
                m_progress = progress;
                UpdateRects();
            }
        }
    }

    public Rect BackgroundRect {
        get { return m_bgRect; }
    }

    #region GUIMyElementBase implementation

    public override void Draw(GUIMyISoundHandler pSound) {
        GUI.Box(m_bgRect, LOADING_TEXT, "v3_loading_bar_bg");
        GUI.Box(m_fillRect, string.Empty, "v3_loading_bar_fill");
    }

    #endregion

    #region Private

    private void UpdateRects() {
        // The right edge is placed at progress of the way from xMin to the full edge. For example,
        // xMin 400, full edge 900 and progress 0.25 give 525.
        m_fillRect.xMax = Mathf.Lerp(m_fillRect.xMin, m_fillXMax, m_progress);
    }

    #endregion
}
