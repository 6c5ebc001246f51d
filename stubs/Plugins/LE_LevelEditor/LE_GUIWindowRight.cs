// Stand-in for the Multiplatform Runtime Level Editor asset's LE_GUIWindowRight (the asset is not available here).
using UnityEngine;

/**
 * The window on the right with the tabs Level (the game's buttons, Render Level Icon), Terrain (Create Terrain)
 * and Objects (the game logic objects, placed in the level on click).
 */
public class LE_GUIWindowRight : GUIMyWindowBase
{
	private const float WIDTH = 300f;
	private const float PADDING = 10f;

	private LE_GUILevelEditor m_editor;
	private LE_Config m_conf;
	private int m_additionalButtonCount = -1;
	private bool m_isRebuildNeeded = true;

	private LE_EGUIWindowRightTabs m_selectedTab = LE_EGUIWindowRightTabs.LEVEL;
	public LE_EGUIWindowRightTabs SelectedTab
	{
		get { return m_selectedTab; }
		set
		{
			m_selectedTab = value;
			m_isRebuildNeeded = true;
		}
	}

	public LE_GUIWindowRight(LE_GUILevelEditor p_editor, LE_Config p_conf) : base(p_editor)
	{
		m_editor = p_editor;
		m_conf = p_conf;
	}

	public LE_LoadEvent GetLoadEvent()
	{
		return new LE_LoadEvent(m_editor.LoadLevelData, m_editor.LoadLevelMeta);
	}

	public override void Update()
	{
		base.Update();
		if (m_isRebuildNeeded || m_additionalButtonCount != LE_EventInterface.AdditionalLevelTabButtonNames.Count)
		{
			BuildTab();
		}
	}

	// built in Update: the buttons' functions run while the elements are drawn
	private void BuildTab()
	{
		m_isRebuildNeeded = false;
		ClearElements();
		m_additionalButtonCount = LE_EventInterface.AdditionalLevelTabButtonNames.Count;
		Rect windowRect = new Rect(Screen.width - WIDTH - PADDING, PADDING, WIDTH, Screen.height - 2f * PADDING);
		AddElement(new GUIMyBox(windowRect, string.Empty, "box"));

		// tabs
		string[] tabNames = { "Level", "Terrain", "Objects" };
		float tabWidth = (WIDTH - PADDING * (tabNames.Length + 1)) / tabNames.Length;
		for (int i = 0; i < tabNames.Length; i++)
		{
			LE_EGUIWindowRightTabs tab = (LE_EGUIWindowRightTabs)i;
			Rect tabRect = new Rect(windowRect.x + PADDING + i * (tabWidth + PADDING), windowRect.y + PADDING, tabWidth, m_conf.ButtonHeight);
			AddElement(new GUIMyButton(tabRect, tabNames[i], delegate { SelectedTab = tab; }, tab != m_selectedTab, "button"));
		}

		Rect rect = new Rect(windowRect.x + PADDING, windowRect.y + 2f * PADDING + m_conf.ButtonHeight, WIDTH - 2f * PADDING, m_conf.ButtonHeight);
		float step = m_conf.ButtonHeight + PADDING;
		switch (m_selectedTab)
		{
			case LE_EGUIWindowRightTabs.LEVEL:
				for (int i = 0; i < LE_EventInterface.AdditionalLevelTabButtonNames.Count; i++)
				{
					string buttonName = LE_EventInterface.AdditionalLevelTabButtonNames[i];
					AddElement(new GUIMyButton(rect, buttonName, delegate
					{
						LE_EventInterface.OnAdditionalLevelTabButtonClick(buttonName, m_editor);
					}));
					rect.y += step;
				}
				AddElement(new GUIMyButton(rect, "Render Level Icon", m_editor.RenderLevelIcon));
				break;
			case LE_EGUIWindowRightTabs.TERRAIN:
				if (Terrain.activeTerrain != null && Terrain.activeTerrain.terrainData != null)
				{
					Vector3 size = Terrain.activeTerrain.terrainData.size;
					AddElement(new GUIMyText(rect, "Terrain: " + size.x + " x " + size.z, m_conf.PopupTextStyle));
					rect.y += step;
				}
				AddElement(new GUIMyButton(rect, "Create Terrain", delegate
				{
					m_editor.CreateTerrain();
					m_isRebuildNeeded = true;
				}));
				break;
			case LE_EGUIWindowRightTabs.OBJECTS:
				AddElement(new GUIMyText(rect, "GameLogic", m_conf.PopupTextStyle));
				for (int i = 0; i < LE_GUILevelEditor.GAME_LOGIC_OBJECTS.Length; i++)
				{
					string resourcePath = LE_GUILevelEditor.GAME_LOGIC_OBJECTS[i];
					rect.y += step;
					AddElement(new GUIMyButton(rect, resourcePath.Substring(resourcePath.LastIndexOf('/') + 1), delegate
					{
						m_editor.PlaceObject(resourcePath);
					}));
				}
				break;
		}
	}
}
