using UnityEngine;

/**
 * Tells that data could not be sent to the server (WebRequestRetryHandler keeps retrying) and can be closed.
 */
public class GUIWindowPopupOutOfSync : GUIWindowPopupCircleButtons
{
	private GUIMyText m_text;

	public GUIWindowPopupOutOfSync(GUIMyISoundHandler p_sound)
		: this(p_sound, new GUIMyText(MyConst.MF_POPUP_BIG_RECT, WebRequestRetryHandler.Instance.ErrorMessage, MyConst.Styles.POPUP_TEXT_BIG))
	{
	}

	private GUIWindowPopupOutOfSync(GUIMyISoundHandler p_sound, GUIMyText p_text)
		: base(p_sound, MyConst.MF_POPUP_BIG_RECT, "<color=" + MyConst.RED_COLOR_STRING + ">Out Of Sync</color>", p_text, new ButtonType[] { ButtonType.CLOSE })
	{
		m_text = p_text;
	}

	public override void Draw()
	{
		// the message counts down to the next attempt
		m_text.text = WebRequestRetryHandler.Instance.ErrorMessage;
		base.Draw();
	}
}
