using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * A window draws its elements and, when it has one, its popup on top of them.
 * While a popup is shown the elements below it are drawn disabled.
 */
public abstract class GUIMyWindowBase
{
	//-------------------------------------------------------------------------------------------------------------------
	#region members

	// called once when the popup of this window closes
	public Action OnPopupClose;

	protected GUIMyISoundHandler m_sound;

	private List<GUIMyElementBase> m_elements = new List<GUIMyElementBase>();
	/// <summary>
	/// At most one popup at a time. While it is set, this window's elements are drawn disabled.
	/// </summary>
	private GUIMyWindowPopupBase m_popup = null;
	private bool m_isEnabled = true;

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region constructor

	public GUIMyWindowBase(GUIMyISoundHandler p_sound)
	{
		m_sound = p_sound;
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region properties

	public bool IsEnabled
	{
		get { return m_isEnabled; }
		set { m_isEnabled = value; }
	}

	public bool IsPopupDrawn
	{
		get { return m_popup != null && !m_popup.IsClosed; }
	}

	public GUIMyWindowPopupBase Popup
	{
		get { return m_popup; }
	}

	public GUIMyISoundHandler SoundHandler
	{
		get { return m_sound; }
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region methods

	public void SetPopup(GUIMyWindowPopupBase p_popup)
	{
		m_popup = p_popup;
	}

	public void AddElement(GUIMyElementBase p_element)
	{
		m_elements.Add(p_element);
	}

	public void RemoveElement(GUIMyElementBase p_element)
	{
		m_elements.Remove(p_element);
	}

	public void ClearElements()
	{
		m_elements.Clear();
	}

	/// <summary>
	/// Returns the first matching element in the order added, or null.
	/// </summary>
	public T FindElementOfType<T>() where T : GUIMyElementBase
	{
		foreach (GUIMyElementBase element in m_elements)
		{
			if (element is T)
			{
				return (T)element;
			}
		}
		return null;
	}

	public virtual void Rebuild()
	{
	}

	public virtual void Update()
	{
		// A closed popup is dropped and OnPopupClose fires before anything else runs this frame.
		CheckPopupClosed();

		// the popup first: it may handle a key press before this window
		if (m_popup != null)
		{
			m_popup.Update();
		}
	}

	public virtual void Draw()
	{
		// Checked again here, so a popup closed since Update is neither drawn nor keeps the
		// elements disabled.
		CheckPopupClosed();

		bool wasEnabled = GUI.enabled;
		// The outer GUI.enabled is combined and then restored, so nested windows only ever disable
		// further.
		GUI.enabled = wasEnabled && m_isEnabled && m_popup == null;

		// elements may be added or removed by a click while drawing
		for (int i = 0; i < m_elements.Count; i++)
		{
			m_elements[i].Draw(m_sound);
		}

		GUI.enabled = wasEnabled;

		// The popup is drawn last so it is on top, and it gets the outer enabled state, not this
		// window's disabled one.
		if (m_popup != null)
		{
			m_popup.Draw();
		}
	}

	/// <summary>
	/// Destroying does not invoke OnPopupClose; the handler is just dropped.
	/// </summary>
	public void Destroy()
	{
		if (m_popup != null)
		{
			m_popup.Destroy();
			m_popup = null;
		}
		OnPopupClose = null;
		ClearElements();
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region protected helpers

	protected void AddElementWithIcon(GUIMyElement p_element, Texture2D p_icon, float p_animationAmount)
	{
		AddElement(p_element);
		// The icon is added after the element, so it is drawn over it.
		AddElement(GetIcon(p_element.rect, true, p_icon, p_animationAmount));
	}

	// an icon in the top right (or top left) corner of the rect, half as high as the rect
	protected GUIMyIcon GetIcon(Rect p_rect, bool p_isTopRight, Texture2D p_icon, float p_animationAmount)
	{
		Rect iconRect = new Rect(p_rect);
		// A square half the rect's height. For example, a 40 high rect gives a 20x20 icon. The
		// left edge is kept when p_isTopRight is false.
		iconRect.height *= 0.5f;
		iconRect.width = iconRect.height;
		if (p_isTopRight)
		{
			iconRect.x = p_rect.xMax - iconRect.width;
		}
		return new GUIMyIcon(iconRect, p_icon, p_animationAmount);
	}

	// two round buttons side by side, centered on the bottom edge of the box
	protected void GetBackAndAcceptButtonRects(Rect p_boxRect, out Rect o_backBtnRect, out Rect o_acceptBtnRect)
	{
		o_backBtnRect = new Rect(0f, 0f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
		// There is a gap of 10 between the buttons. For size 80, the button centers sit at box
		// center x - 45 and + 45.
		o_backBtnRect.center = new Vector2(p_boxRect.center.x - (MyConst.BTN_SIZE_CIRCLE + 10f) * 0.5f, p_boxRect.yMax);

		o_acceptBtnRect = new Rect(o_backBtnRect);
		o_acceptBtnRect.x += MyConst.BTN_SIZE_CIRCLE + 10f;
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region private methods

	private void CheckPopupClosed()
	{
		if (m_popup != null && m_popup.IsClosed)
		{
			m_popup = null;

			// Cleared before the call, so the handler can set a new OnPopupClose for a next popup
			// without it being wiped.
			Action onPopupClose = OnPopupClose;
			OnPopupClose = null;
			if (onPopupClose != null)
			{
				onPopupClose();
			}
		}
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
}
