using UnityEngine;


public abstract class GUIWindowPopupSimpleBase : GUIMyWindowPopupBtnActionBase
{
	//-------------------------------------------------------------------------------------------------------------------
	#region constructor

	public GUIWindowPopupSimpleBase(GUIBase parent, GUIMyWindowBase parentWindow, Rect rect, string headLine, GUIMyElementBase content, string[] buttonNames, string headLineStyle)
		: base(parent, rect, buttonNames, 10.0f, 60.0f, 135.0f)
	{
		parentWindow.SetPopup(this);

		AddElement(new GUIMyText(rect, headLine, headLineStyle));

		if (content != null)
		{
			AddElement(content);
		}
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
}
