/*
 * Builds popups and on-screen messages, maps mouse positions into GUI space, lays out button rects
 * and formats ranks, numbers and times. Each popup helper builds its content, hands the popup to
 * the parent window through SetPopup and returns it. ShowFriendsPopup first shows a loading popup
 * and replaces it with the friends popup when WebDatabase.GetFriends answers. The string helpers
 * only transform their input.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using UnityEngine;

/**
 * Contains GUI related things.
 */

public class UtilityGUI
{
	private const int MAX_LENGTH = 75;


	public static void ShowFriendsPopup(GUIBase parent, GUIMyWindowBase window, string tableName, bool isNewRecord, int score)
	{
		GUIMyWindowPopupBase waitPopup = ShowLoadingPopup(parent, window);
		WebDatabase.GetFriends(parent, (serverAnswer) =>
		{
			// Closes the loading popup before the friends popup opens.
			waitPopup.Close();

			new GUIWindowFriendsPopup(parent, window, serverAnswer, tableName, isNewRecord, score);
		});
	}


	public static GUIWindowPopupCircleButtons ShowInputPopup(GUIBase parent, GUIMyWindowBase parentWindow, string inputLabel, string headText, string bottomText, GUIWindowPopupCircleButtons.ButtonType[] buttons, out GUIMyInputBox inputBox)
	{
		GUIMyContainer container = new GUIMyContainer();

		// input box

		Rect inputBoxRect = new Rect(MyConst.MF_POPUP_BIG_RECT);

		// The input box sits 49 units below the popup's top edge, is 60 units tall and is inset 10
		// units from each side.
		inputBoxRect.yMin += 49;
		inputBoxRect.height = 60;

		inputBoxRect.x += 10;
		inputBoxRect.width -= 20;

		inputBox = new GUIMyInputBox(inputBoxRect, inputLabel, "v3_input_box_label");
		container.Add(inputBox);


		//

		Rect bottomTextRect = new Rect(inputBoxRect);

		bottomTextRect.y = bottomTextRect.yMax;
		// The bottom text fills the space from the input box down to 47.5 units above the popup's
		// bottom edge.
		bottomTextRect.yMax = MyConst.MF_POPUP_BIG_RECT.yMax - 47.5f;

		container.Add(new GUIMyText(bottomTextRect, bottomText, "label"));


		//

		GUIWindowPopupCircleButtons popup = new GUIWindowPopupCircleButtons(parent, MyConst.MF_POPUP_BIG_RECT, headText, container, buttons, GUIMyBoxWithHeading.Size.BIG);
		parentWindow.SetPopup(popup);
		return popup;
	}
	
	
	public static GUIWindowPopupLoading ShowLoadingPopup(GUIMyISoundHandler sound, GUIMyWindowBase parentWindow)
	{
		GUIWindowPopupLoading popup = new GUIWindowPopupLoading(sound);
		parentWindow.SetPopup(popup);
		return popup;
	}


	public static GUIWindowPopupCircleButtons ShowInfoPopupBig( GUIMyWindowBase p_parentWindow, string p_head, string p_text )
	{
		GUIMyText textElement = new GUIMyText(MyConst.MF_POPUP_BIG_RECT, p_text, "v3_popup_text_big");
		GUIWindowPopupCircleButtons popup = new GUIWindowPopupCircleButtons( p_parentWindow.SoundHandler, MyConst.MF_POPUP_BIG_RECT, p_head, textElement, new GUIWindowPopupCircleButtons.ButtonType[]{ GetInfoAndErrorButtonType() } );
		
		p_parentWindow.SetPopup( popup );
		
		return popup;
	}
	
	
	public static GUIWindowPopupCircleButtons ShowErrorPopupBig( GUIMyWindowBase p_parentWindow, string p_head, string p_text )
	{
		// The heading is wrapped in a rich-text colour tag, and the body uses the failure text
		// style.
		p_head = "<color=#d03c01ff>"+p_head+"</color>";
		GUIMyText textElement = new GUIMyText(MyConst.MF_POPUP_BIG_RECT, p_text, "v3_popup_text_big_fail");
		GUIWindowPopupCircleButtons popup = new GUIWindowPopupCircleButtons( p_parentWindow.SoundHandler, MyConst.MF_POPUP_BIG_RECT, p_head, textElement, new GUIWindowPopupCircleButtons.ButtonType[]{ GetInfoAndErrorButtonType() } );
		
		p_parentWindow.SetPopup( popup );
		
		return popup;
	}
	

	public static GUIWindowPopupCircleButtons.ButtonType GetInfoAndErrorButtonType()
	{
		return GUIWindowPopupCircleButtons.ButtonType.ACCEPT;
	}


	public static bool IsMouseOverRect(Rect pRect)
	{
		Vector3 mousePos = Input.mousePosition;
		// Input.mousePosition counts y from the bottom of the screen while GUI rects count from
		// the top, so y is flipped first. The inverse GUI matrix then maps the point into GUI
		// coordinates.
		mousePos.y = Screen.height - mousePos.y;
		mousePos = MyConst.GUI_MATRIX_INV * mousePos;
	
		return pRect.Contains(mousePos);
	}


	public static Rect LerpRect(Rect p_start, Rect p_end, float p_fade)
	{
		// Each edge is interpolated on its own. Mathf.Lerp clamps p_fade to 0..1, so 0 gives
		// p_start and 1 gives p_end.
		return new Rect()
		{
			xMin = Mathf.Lerp(p_start.xMin, p_end.xMin, p_fade),
			yMin = Mathf.Lerp(p_start.yMin, p_end.yMin, p_fade),
			xMax = Mathf.Lerp(p_start.xMax, p_end.xMax, p_fade),
			yMax = Mathf.Lerp(p_start.yMax, p_end.yMax, p_fade)
		};
	}


	public static float ButtonLeft { get { return MyConst.SCREEN_WIDTH - MyConst.BTN_WIDTH - 20; } }


    public static Rect GetButtonRect(int buttonIndex)
    {
		return GetButtonRect(buttonIndex, ButtonLeft);
    }


    public static Rect GetButtonRect(int buttonIndex, float left)
    {
		return GetButtonRect(buttonIndex, left, 10);
    }


    public static Rect GetButtonRect(int buttonIndex, float left, float top)
    {
		// Buttons stack downward 65 units apart: index 2 with the default top of 10 gives y = 140.
		return new Rect(left, top + buttonIndex * 65, MyConst.BTN_WIDTH, MyConst.BTN_HEIGHT);
    }


	public static string CleanUpString(string str)
	{
		return CleanUpString(str, MAX_LENGTH);
	}


	public static string CleanUpString(string str, int max_length)
	{
		// Removes every character except word characters, '.', '@', '_', '*', '+', '$', '<', '>',
		// '-' and space, then cuts the result to max_length; "a/b!c" becomes "abc".
		string s = Regex.Replace(str, @"[^\w\.@_*+$<>\- ]", string.Empty);

		return s.Substring(0, Mathf.Min(max_length, s.Length));
	}


	public static GUIMessage ShowMessage(string p_text)
	{
		GameObject go = new GameObject("MsgGO");
		// Each call creates a new GameObject that carries the message component.
		GUIMessage message = go.AddComponent<GUIMessage>();
		message.mText = p_text;
		return message;
	}


	public static GUIMessage ShowErrorMessage(string p_error)
	{
		Debug.LogError("ShowErrorMessage: "+p_error);

		GUIMessage message = ShowMessage(p_error);
		message.mStyle = "v3_error_message_box";

		return message;
	}


	public static string FormatRank(string playerRank)
	{
		// playerRank arrives zero-based, so one is added before the suffix is chosen.
		playerRank = (int.Parse(playerRank) + 1).ToString();

		// A tens digit of 1 forces "th": an input of 10 becomes "11th", 21 becomes "22nd" and 111
		// becomes "112th".
		switch (playerRank.Length > 1 && playerRank[playerRank.Length - 2] == '1' ? "0" : playerRank.Substring(playerRank.Length - 1))
		{
			case "1":
				playerRank += "st";
				break;

			case "2":
				playerRank += "nd";
				break;

			case "3":
				playerRank += "rd";
				break;

			default:
				playerRank += "th";
				break;
		}
		return playerRank;
	}


	public static string FormatBigNumber(int p_number)
	{
		NumberFormatInfo ni = new CultureInfo("en-US").NumberFormat;

		// Uses en-US grouping with '.' as the separator and no decimals, so 1234567 becomes
		// "1.234.567".
		ni.NumberGroupSeparator = ".";
		ni.NumberDecimalDigits = 0;

		return p_number.ToString("N", ni);
	}


	public static string FormatTimeString(float pTime)
	{
		int m = (int)(pTime / 60);
		// Seconds are truncated to whole values, so 125.7 gives "02:05"; more than 99 minutes
		// gives three minute digits.
		int s = (int)pTime % 60;

		string ms = m.ToString();
		if (ms.Length == 1) ms = "0" + ms;

		string ss = s.ToString();
		if (ss.Length == 1) ss = "0" + ss;

		return ms+":"+ss;
	}


	public static string FormatTimeStringPrecise(float p_score)
	{
		// Treats p_score as milliseconds: 12345 becomes "12,345", with the decimal point replaced
		// by a comma.
		return (p_score / 1000).ToString("0.000").Replace(".", ",");
	}
}
