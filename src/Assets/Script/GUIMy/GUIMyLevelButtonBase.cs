/*
 * Base for level buttons whose rect eases toward a target instead of jumping there. Subclasses
 * implement LerpRect, and both the rect setter and ForceRect go through it.
 */
using UnityEngine;

public abstract class GUIMyLevelButtonBase : GUIMyElementBase {

    protected const float RECT_LERP_SPEED = 8;
    protected Rect m_rect;
    private bool m_isClickable = true;


    protected GUIMyLevelButtonBase() {

    }


    #region Public

    abstract protected void LerpRect(Rect p_rect);

    public bool IsClickable {
        get { return m_isClickable; }
        set { m_isClickable = value; }
    }

    public Rect rect {
        get {
            return m_rect;
        }
        set {
            // The target is not stored. LerpRect only moves m_rect part of the way, so callers
            // must keep setting the target each frame for the rect to arrive.
            if (m_rect != value) {
                LerpRect(value);
            }
        }
    }

    public void ForceRect(Rect p_rect) {
        // m_rect is set first, so the lerp that follows changes nothing about the position but
        // still lets the subclass rebuild any state it derives from the rect.
        m_rect = p_rect;
        LerpRect(m_rect);
    }
    #endregion
}
