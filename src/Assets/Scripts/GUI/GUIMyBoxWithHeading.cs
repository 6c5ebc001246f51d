/*
 * Draws a tinted box with body text and a separate heading box centred along its top edge. The
 * heading's width is fitted to its text, and its height and style are chosen by Size. Assigning
 * rect recomputes the heading rect from the new background rect.
 */
using UnityEngine;

public class GUIMyBoxWithHeading : GUIMyElementBase
{
    private Rect m_bgRect;
    private Rect m_headRect;
    private Size m_size;
    private string m_headText;
    public string m_bodyText;
    private Color m_color = Color.white;
    private GUIStyle m_headStyle;

    public GUIMyBoxWithHeading(Rect p_rect, string p_headText, Size p_size)
        : this(p_rect, p_headText, string.Empty, p_size)
    {

    }

    public GUIMyBoxWithHeading(Rect p_rect, string p_headText, string p_bodyText, Size p_size)
    {
        this.m_size = p_size;
        this.m_headText = p_headText;
        this.m_bodyText = p_bodyText;

        // Must be set before rect is assigned, because the rect setter measures the heading with
        // this style and uses m_size.
        this.m_headStyle = MyConst.FBGUISkin.GetStyle(this.m_size == Size.SMALL ? "v3_box_head_small" : "v3_box_head");

        this.rect = p_rect;
    }

    public Color color
    {
        get
        {
            return this.m_color;
        }
        set
        {
            this.m_color = value;
        }
    }

    public Rect rect
    {
        get
        {
            return this.m_bgRect;
        }
        set
        {
            this.m_bgRect = value;
            m_headRect = new Rect(this.m_bgRect);
            m_headRect.height = this.m_size == Size.SMALL ? MyConst.BOX_HEADING_SIZE_SMALL : MyConst.BOX_HEADING_SIZE;

            // Size the heading style needs to draw m_headText.
            Vector2 headSize = m_headStyle.CalcScreenSize(m_headStyle.CalcSize(new GUIContent(m_headText)));
            // For example, a background at x=100 with width 400 and a heading measured at 120 wide
            // gives heading x=100+(400-120)*0.5=240 and width 120.
            m_headRect.x += (m_headRect.width - headSize.x) * 0.5f;
            m_headRect.width = headSize.x;
        }
    }

    public override void Draw(GUIMyISoundHandler pSound)
    {
        Color old = GUI.color;
        // The tint multiplies the current GUI colour and is restored afterwards, so later elements
        // are unaffected.
        GUI.color = color * old;

        // The body uses the current skin's default box style.
        GUI.Box(this.m_bgRect, this.m_bodyText);

        GUI.Box(m_headRect, this.m_headText, m_headStyle);

        GUI.color = old;
    }

    public enum Size: int
    {
        SMALL = 0,
        BIG = 1,
    }
}
