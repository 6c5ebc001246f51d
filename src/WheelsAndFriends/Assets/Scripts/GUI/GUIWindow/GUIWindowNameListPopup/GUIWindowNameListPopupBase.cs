/*
 * Base class for popups that show a scrollable list of round buttons with text. The constructor
 * registers with the parent window, computes the list box rects and opens a loading popup. A
 * subclass then calls OnLoaded or OnFailedToLoad. Each of these closes that loading popup and sets
 * it to null, so only one should be called, and only once.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GUIWindowNameListPopupBase : GUIWindowPopupCircleButtons
{
	protected GUIMyWindowBase m_parentWindow;
	protected GUIMyWindowPopupBase m_firstLoadingPopup;
	protected Rect m_listBoxRect;
	protected Rect m_listBoxBGRect;

	protected List<GUIMyButton> m_listButtons = new List<GUIMyButton>();
	protected List<GUIMyBox> m_listTextLines = new List<GUIMyBox>();

	protected abstract string ButtonStyle { get; }

	public GUIWindowNameListPopupBase(GUIMyISoundHandler p_sound, GUIMyWindowBase p_parentWindow, string p_headLine, ButtonType[] p_btns)
		: base(p_sound, MyConst.Rects.LIST_POPUP_RECT, p_headLine, null, p_btns, GUIMyBoxWithHeading.Size.BIG)
	{
		m_parentWindow = p_parentWindow;
		m_parentWindow.SetPopup(this);

		// With this set to false, the Enter key does not close this popup.
		m_isClosableWithEnterKey = false;

		// Create list box

		m_listBoxRect = new Rect(MyConst.Rects.LIST_POPUP_RECT);
		m_listBoxRect.yMin += 49f;
		m_listBoxRect.yMax -= 57.5f;
		m_listBoxRect.xMin += 20f;

		m_listBoxBGRect = new Rect(m_listBoxRect);

		GUIStyle s = MyConst.FBGUISkin.verticalScrollbarThumb;
		// The background box is narrower than the list box by the scrollbar thumb width, its left
		// overflow and 10 units. This leaves a strip on the right for the scrollbar.
		m_listBoxBGRect.xMax -= s.fixedWidth + s.overflow.left + 10f;

		AddElement(new GUIMyBox(
			m_listBoxBGRect,
			string.Empty,
			"v3_box_inner"));

		// Create loading progress popup.

		m_firstLoadingPopup = UtilityGUI.ShowLoadingPopup(p_sound, this);
	}

	/// <summary>
	/// An entry with a null function becomes a 60-unit heading. Every other entry becomes a text
	/// and a button on a 100-unit line. Only the buttons go into m_listButtons, in the order they
	/// appear.
	/// </summary>
	protected void OnLoaded(string[] p_btnTexts, GUIMyButton.ButtonFunction[] p_btnFunctions)
	{
		// close and remove loading progress bar.
		m_firstLoadingPopup.Close();
		m_firstLoadingPopup = null;

		// show the list of buttons.

		Rect scrollBounds = new Rect(m_listBoxRect);
		scrollBounds.xMin += 10f;
		scrollBounds.xMax -= 10f;
		scrollBounds.yMin += 3f;
		scrollBounds.yMax -= 3f;

		Rect viewRect = new Rect(scrollBounds);
		// The content is only as wide as the background box, which keeps it clear of the scrollbar
		// strip.
		viewRect.xMax = m_listBoxBGRect.xMax;

		GUIMyContainer container = new GUIMyContainer();

		Rect buttonRect = new Rect(viewRect);
		buttonRect.height = MyConst.BTN_SIZE_CIRCLE;

		Rect textRect = new Rect(buttonRect);

		// The button is a square BTN_SIZE_CIRCLE wide, and its text starts 5 units to its right.
		buttonRect.width = buttonRect.height;
		textRect.xMin = buttonRect.xMax + 5f;

		const float lineHeight = 100f;

		for (int i = 0; i < p_btnTexts.Length; i++)
		{
			if (p_btnFunctions[i] == null)
			{
				// label:
				Rect r = new Rect(buttonRect);
				r.height = 60f;

				container.Add(new GUIMyBox(
					r,
					"<size=35>" + p_btnTexts[i] + "</size>",
					"v3_label_middle_left"));

				textRect.y += r.height;
				buttonRect.y += r.height;
			}
			else
			{
				// button

				GUIMyBox t = new GUIMyBox(
					textRect,
					"<size=21>" + p_btnTexts[i] + "</size>",
					"v3_label_middle_left");
				container.Add(t);
				m_listTextLines.Add(t);

				GUIMyButton b = new GUIMyButton(buttonRect, string.Empty, p_btnFunctions[i], true, ButtonStyle);
				container.Add(b);
				m_listButtons.Add(b);

				textRect.y += lineHeight;
				buttonRect.y += lineHeight;
			}
		}

		// After the loop the rects sit one step past the last entry. If that entry was a button,
		// subtracting lineHeight gives its bottom. For example, two buttons starting at y0 leave
		// yMax at y0+200+h, and the result is y0+100+h.
		viewRect.yMax = textRect.yMax - lineHeight;

		GUIMyScrollView sv = new GUIMyScrollView(
			scrollBounds,
			viewRect
			);
		sv.Add(container);

		AddElement(sv);
	}

	protected void OnFailedToLoad(string p_error)
	{
		// close and remove loading progress bar.
		m_firstLoadingPopup.Close();
		m_firstLoadingPopup = null;

		// Show the error.
		AddElement(new GUIMyBox(m_listBoxBGRect, p_error, "v3_popup_text_big_fail"));
	}
}
