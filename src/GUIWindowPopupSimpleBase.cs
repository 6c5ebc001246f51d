/*
 * Base for simple popups: the constructor registers the popup with its parent window, then adds a
 * headline across the whole rect and optional content, and the base class lays out the named
 * buttons with the shared padding and sizes.
 */
using UnityEngine;


public abstract class GUIWindowPopupSimpleBase : GUIMyWindowPopupBtnActionBase
{
	//-------------------------------------------------------------------------------------------------------------------
	#region constructor

	public GUIWindowPopupSimpleBase(GUIBase parent, GUIMyWindowBase parentWindow, Rect rect, string headLine, GUIMyElementBase content, string[] buttonNames, string headLineStyle)
		: base(parent, rect, buttonNames, MyConst.PADDING, MyConst.BTN_HEIGHT, MyConst.BTN_WIDTH_POPUP)
	{
		parentWindow.SetPopup(this);

		AddElement(new GUIMyText(rect, headLine, headLineStyle));

		// With null content the popup shows only the headline and buttons.
		if (content != null)
		{
			AddElement(content);
		}
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
}
