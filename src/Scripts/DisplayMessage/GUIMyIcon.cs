using UnityEngine;

public class GUIMyIcon : GUIMyElement
{
	public bool isAnimated;

	private Texture2D m_texture;
	private float m_animationAmount;

	public GUIMyIcon(Rect p_rect, Texture2D p_texture)
		: this(p_rect, p_texture, 0f)
	{
	}

	public GUIMyIcon(Rect p_rect, Texture2D p_texture, float p_animationAmount)
		: base(p_rect, string.Empty, true)
	{
		m_texture = p_texture;
		// A zero or negative amount means not animated. The default offset is still stored, so
		// isAnimated can be switched on later.
		isAnimated = p_animationAmount > 0f;
		m_animationAmount = isAnimated ? p_animationAmount : MyConst.ANIM_ICON_OFFSET;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		GUI.DrawTexture(isAnimated ? HelperGUIMyElements.AnimateRect(rect, m_animationAmount) : rect, m_texture);
	}
}
