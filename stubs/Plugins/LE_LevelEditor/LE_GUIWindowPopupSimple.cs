// Stand-in for the Multiplatform Runtime Level Editor asset's LE_GUIWindowPopupSimple (the asset is not available here).
using UnityEngine;

/**
 * A popup with a headline, a content and, if a button name is given, a button that closes it.
 */
public class LE_GUIWindowPopupSimple : GUIMyWindowPopupBase
{
	private const float BUTTON_WIDTH = 120f;
	private const float PADDING = 10f;

	public LE_GUIWindowPopupSimple(LE_GUILevelEditor p_editor, LE_Config p_conf, Rect p_rect, string p_headLine, GUIMyElementBase p_content)
		: this(p_editor, p_conf, p_rect, p_headLine, p_content, null)
	{
	}

	public LE_GUIWindowPopupSimple(LE_GUILevelEditor p_editor, LE_Config p_conf, Rect p_rect, string p_headLine, GUIMyElementBase p_content, string p_buttonName)
		: base(p_editor)
	{
		AddElement(new GUIMyBox(p_rect, p_headLine, "box"));
		AddElement(p_content);
		if (p_buttonName != null)
		{
			Rect buttonRect = new Rect(p_rect.center.x - BUTTON_WIDTH * 0.5f, p_rect.yMax - p_conf.ButtonHeight - PADDING, BUTTON_WIDTH, p_conf.ButtonHeight);
			AddElement(new GUIMyButton(buttonRect, p_buttonName, Close));
		}
	}
}
