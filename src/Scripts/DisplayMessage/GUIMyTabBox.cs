using UnityEngine;

/**
 * Tab buttons and the content of the selected tab.
 */
public class GUIMyTabBox : GUIMyElementBase
{
	public int mSelectedTab = 0;

	private GUIMyButton[] m_tabButtons;
	private GUIMyContainer[] m_tabs;
	private Color m_selectedColor;
	private float m_notSelectedColorFactor;

	public GUIMyTabBox(Rect p_rect, float p_tabWidth, string[] p_tabNames, GUIMyContainer[] p_tabs, Color p_selectedColor, float p_notSelectedColorFactor)
	{
		m_tabs = p_tabs;
		m_selectedColor = p_selectedColor;
		m_notSelectedColorFactor = p_notSelectedColorFactor;

		m_tabButtons = new GUIMyButton[p_tabNames.Length];
		for (int i = 0; i < p_tabNames.Length; i++)
		{
			// Copy of the loop index, so each delegate captures its own tab number.
			int tabIndex = i;
			// Tab buttons sit left to right along the top of p_rect, p_tabWidth apart.
			Rect tabRect = new Rect(p_rect.xMin + i * p_tabWidth, p_rect.yMin, p_tabWidth, MyConst.BTN_HEIGHT);
			m_tabButtons[i] = new GUIMyButton(tabRect, p_tabNames[i], delegate()
			{
				mSelectedTab = tabIndex;
			});
		}
	}

	public void SetTabButtonRect(int p_tabIndex, Rect p_rect)
	{
		m_tabButtons[p_tabIndex].rect = p_rect;
	}

	public void SetTabButtonStyle(int p_tabIndex, string p_style)
	{
		m_tabButtons[p_tabIndex].style = p_style;
	}

	public override void Draw(GUIMyISoundHandler pSound)
	{
		// Content is drawn before the buttons so they stay on top. mSelectedTab must be a valid
		// index into both arrays.
		m_tabs[mSelectedTab].Draw(pSound);

		for (int i = 0; i < m_tabButtons.Length; i++)
		{
			// Color times float scales all channels, including alpha. For example, 0.5 halves
			// every channel for unselected tabs.
			m_tabButtons[i].color = i == mSelectedTab ? m_selectedColor : m_selectedColor * m_notSelectedColorFactor;
			m_tabButtons[i].Draw(pSound);
		}
	}
}
