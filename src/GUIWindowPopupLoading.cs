using UnityEngine;

/**
 * Shown while waiting for something (e.g. a server answer), closed by the code that waited.
 */
public class GUIWindowPopupLoading : GUIMyWindowPopupBase
{
	public GUIWindowPopupLoading(GUIMyISoundHandler p_sound)
		: base(p_sound)
	{
		Rect rect = MyConst.Rects.POPUP_LOADING_RECT;
		AddElement(new GUIMyBoxWithHeading(rect, "Loading", GUIMyBoxWithHeading.Size.SMALL));

		Rect iconRect = new Rect(0f, 0f, MyConst.ICON_SIZE_CIRCLE, MyConst.ICON_SIZE_CIRCLE);
		iconRect.center = new Vector2(rect.center.x, rect.center.y + MyConst.BOX_HEADING_OFFSET_SMALL * 0.5f);
		AddElement(new GUIMyIcon(iconRect, MyConst.Textures.LOADING, MyConst.ANIM_ICON_OFFSET));
	}
}
