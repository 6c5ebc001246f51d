// Stand-in for the Multiplatform Runtime Level Editor asset's LE_GUIWindowMenu (the asset is not available here).
using System.Collections.Generic;
using UnityEngine;

/**
 * The menu window on the left: Save, Load and the buttons added through LE_EventInterface.AddAdditionalLeftMenuButtonHandler.
 */
public class LE_GUIWindowMenu : GUIMyWindowBase
{
	private const float WIDTH = 160f;
	private const float PADDING = 10f;

	private LE_GUILevelEditor m_editor;
	private LE_Config m_conf;
	private List<GUIMyElementBase> m_menuElements = new List<GUIMyElementBase>();
	private int m_additionalButtonCount = -1;

	public LE_GUIWindowMenu(LE_GUILevelEditor p_editor, LE_Config p_conf) : base(p_editor)
	{
		m_editor = p_editor;
		m_conf = p_conf;
	}

	public override void Update()
	{
		base.Update();
		if (m_additionalButtonCount != LE_EventInterface.AdditionalLeftMenuButtonNames.Count)
		{
			BuildMenu();
		}
	}

	// the game adds its own elements (exit dialog) to this window: only the menu's elements are replaced
	private void BuildMenu()
	{
		for (int i = 0; i < m_menuElements.Count; i++)
		{
			RemoveElement(m_menuElements[i]);
		}
		m_menuElements.Clear();

		List<string> buttonNames = new List<string>(LE_EventInterface.AdditionalLeftMenuButtonNames);
		m_additionalButtonCount = buttonNames.Count;
		float step = m_conf.ButtonHeight + PADDING;
		m_menuElements.Add(new GUIMyBox(new Rect(PADDING, PADDING, WIDTH, PADDING + step * (buttonNames.Count + 2)), string.Empty, "box"));
		Rect buttonRect = new Rect(2f * PADDING, 2f * PADDING, WIDTH - 2f * PADDING, m_conf.ButtonHeight);
		m_menuElements.Add(new GUIMyButton(buttonRect, "Save", m_editor.Save));
		buttonRect.y += step;
		m_menuElements.Add(new GUIMyButton(buttonRect, "Load", m_editor.Load));
		for (int i = 0; i < buttonNames.Count; i++)
		{
			string buttonName = buttonNames[i];
			buttonRect.y += step;
			m_menuElements.Add(new GUIMyButton(buttonRect, buttonName, delegate
			{
				LE_EventInterface.OnAdditionalLeftMenuButtonClick(buttonName, m_editor);
			}));
		}
		for (int i = 0; i < m_menuElements.Count; i++)
		{
			AddElement(m_menuElements[i]);
		}
	}
}
