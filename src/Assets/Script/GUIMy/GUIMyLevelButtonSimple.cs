/*
 * Draws a level button whose rect eases toward targets set through the base class. It has a drop
 * shadow, a label that hides when the button gets too narrow, and a click area inset from both
 * sides. Clicks go through GUIMySound with the supplied sound handler, and the stored action runs
 * only while IsClickable is true.
 */
using System;
using UnityEngine;

public class GUIMyLevelButtonSimple : GUIMyLevelButtonBase {

    private float m_initWidth;
    private float m_minWidth;
    private string m_text;
    private Action m_function;
    private Rect m_btnRect;

    
    public GUIMyLevelButtonSimple(Rect p_rect, string p_text, Action p_function) {

        m_initWidth = p_rect.width;

        ForceRect(p_rect);
        m_text = p_text;
        m_function = p_function;

        // This is the narrowest width at which the label still fits: the text width in v3_btn_box
        // plus 40 px. Below it, Draw paints the box without text.
        m_minWidth = MyConst.FBGUISkin.GetStyle("v3_btn_box").CalcSize(new GUIContent(m_text)).x + 40;
    }


    #region GUIMyLevelButtonBase implementation

    protected override void LerpRect(Rect p_rect) {
        // Each call covers deltaTime * 8 of the remaining distance, about 0.13 at 60 fps.
        // Mathf.Lerp clamps t at 1, so a frame longer than 0.125 s snaps straight to the target.
        m_rect.xMin = Mathf.Lerp(m_rect.xMin, p_rect.xMin, Time.deltaTime * RECT_LERP_SPEED);
        m_rect.yMin = Mathf.Lerp(m_rect.yMin, p_rect.yMin, Time.deltaTime * RECT_LERP_SPEED);
        m_rect.xMax = Mathf.Lerp(m_rect.xMax, p_rect.xMax, Time.deltaTime * RECT_LERP_SPEED);
        m_rect.yMax = Mathf.Lerp(m_rect.yMax, p_rect.yMax, Time.deltaTime * RECT_LERP_SPEED);

        // The clickable area is 95 px narrower than the drawn box, 47.5 px in from each side.
        m_btnRect = new Rect(m_rect);
        m_btnRect.xMin += 47.5f;
        m_btnRect.xMax -= 47.5f;
    }

    #endregion

    #region GUIElement implementation

    public override void Draw(GUIMyISoundHandler pSound) {

        if (IsClickable) {
            GUI.Box(m_rect, string.Empty, "v3_shadow_strong");

        } else if (m_initWidth < m_rect.width * 2) {
            GUI.Box(m_rect, string.Empty, "v3_shadow_light");
        }

        if (m_minWidth <= m_rect.width) {
            GUI.Box(m_rect, m_text, "v3_btn_box");
        } else {
            GUI.Box(m_rect, string.Empty, "v3_btn_box");
        }

        if (IsClickable && GUIMySound.GUISoundButton(m_btnRect, string.Empty, pSound, GUIStyle.none) && m_function != null) {
            m_function();
        }
    }

    #endregion
}
