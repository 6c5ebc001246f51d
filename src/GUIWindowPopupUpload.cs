using UnityEngine;

/**
 * The level editor's popup for uploading the saved level to the community levels.
 */
public class GUIWindowPopupUpload : GUIMyWindowPopupBtnActionBase
{
	public GUIWindowPopupUpload(LE_GUILevelEditor p_editor, LE_Config p_conf, string p_levelName)
		: base(p_editor.RightWindow.SoundHandler, p_conf.PopupRectNormal, new string[] { MyConst.ButtonNames.OK }, MyConst.PADDING, p_conf.ButtonHeight, MyConst.BTN_WIDTH_POPUP)
	{
		// WebDatabase has no upload request: the popup only tells so
		AddElement(new GUIMyText(p_conf.PopupRectNormal, "<b>" + MyConst.ButtonNames.UPLOAD + "</b>\n\n'" + p_levelName + "'\n\nUploading levels to the community\nis not available in this version.", p_conf.PopupTextStyle));
	}
}
