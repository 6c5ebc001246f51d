using System;
using UnityEngine;

public class GUIMyLevelSelection : GUIMySelectionBase
{
	private const int RECT_MIDDLE_INDEX = 2;

	private GUIMyLevelButtonBase[] m_buttons;

	private Rect[] m_rects;
	private Rect m_hiddenRect;

	/// <summary>
	/// Builds one button per level, followed by the Level Editor and Community Levels buttons. All
	/// arrays must be as long as p_levelNames. InitRects must run before any button is created,
	/// because every button starts at the middle rect. InitLevelButtons runs after
	/// InitSelectedButtons, so the first unfinished level overrides the initial index.
	/// </summary>
	public GUIMyLevelSelection(GUIMyISoundHandler pSound, GUIMyWindowBase pParentWindow, string[] p_levelNames, bool[] p_isBuiltIn, bool[] p_isFinished, bool[] p_isUnlocked, System.Action[] p_functions, System.Action p_onLevelEditorButton, System.Action p_onCommunityLevelsButton)
	{
		if (p_levelNames.Length != p_isBuiltIn.Length || p_levelNames.Length != p_isFinished.Length || p_levelNames.Length != p_isUnlocked.Length || p_levelNames.Length != p_functions.Length)
		{
			Debug.LogError("GUIMyLevelSelection: wrong parameter array length!");
			return;
		}

		// init rects
		InitRects();

		// set initial selected index
		InitSelectedButtons();

		// create buttons
		m_buttons = new GUIMyLevelButtonBase[p_levelNames.Length + 2];

		// init buttons
		InitLevelButtons(pSound, pParentWindow, p_levelNames, p_isBuiltIn, p_isFinished, p_isUnlocked, p_functions);
		// The two extra buttons take the last two indices, so they come after the last level and
		// MaxIndex covers them.
		m_buttons[p_levelNames.Length] = new GUIMyLevelButtonSimple(m_rects[RECT_MIDDLE_INDEX], "Level Editor", p_onLevelEditorButton);
		m_buttons[p_levelNames.Length + 1] = new GUIMyLevelButtonSimple(m_rects[RECT_MIDDLE_INDEX], "Community Levels", p_onCommunityLevelsButton);

		// init scrolling
		UpdateSelectedButtons();
	}

	#region Base Class Methods: GUIMySelectionBase

	protected override int MaxIndex { get { return m_buttons.Length - 1; } }
	protected override Rect SelectionRect { get { return m_rects[RECT_MIDDLE_INDEX]; } }
	protected override Rect SwipeRect { get { return MyConst.Rects.LEVEL_BOX_RECT; } }
	protected override float SwipeSpeed { get { return 7.0f; } }
	
	/// <summary>
	/// Buttons are drawn from the outside in. The middle button is drawn last so it lies on top of
	/// its neighbours, which overlap it.
	/// </summary>
	public override void Draw(GUIMyISoundHandler pSound)
	{
		// draw buttons
		DrawButton(-2, pSound);
		DrawButton(2, pSound);
		DrawButton(-1, pSound);
		DrawButton(1, pSound);
		DrawButton(0, pSound);

		base.Draw(pSound);
	}

	#endregion
	
	#region Private Methods: LevelSelection

	/// <summary>
	/// p_indexOffset runs from -2 to 2 and picks slot p_indexOffset + 2 of m_rects. Indices outside
	/// the buttons, such as -1 next to the first level, are skipped.
	/// </summary>
	private void DrawButton(int p_indexOffset, GUIMyISoundHandler pSound)
	{
		// index out of bounds?
		int levelIndex = m_selectedIndex + p_indexOffset;
		if (levelIndex < 0 || levelIndex >= m_buttons.Length) { return; }

		// While a swipe is still buffered, the middle button slides toward the neighbour slot on
		// the side of the swipe's sign, by the swipe's size. For example, -0.3 moves it 30 percent
		// of the way to slot 1.
		Rect rect = m_rects[p_indexOffset + RECT_MIDDLE_INDEX];

		// back scrolling, swipe is still in progress
		if (p_indexOffset == 0 && m_bufferedSwipeDelta != 0) { rect = UtilityGUI.LerpRect(rect, m_rects[(int)Mathf.Sign(m_bufferedSwipeDelta) + RECT_MIDDLE_INDEX], Mathf.Abs(m_bufferedSwipeDelta)); }
		
		// draw button
		m_buttons[levelIndex].rect = rect;
		// Only the middle button can be clicked, and only once the base class's
		// m_bufferedSwipeDeltaFrameCounter is above 15.
		m_buttons[levelIndex].IsClickable = (p_indexOffset == 0 && m_bufferedSwipeDeltaFrameCounter > 15);
		m_buttons[levelIndex].Draw(pSound);
	}

	/// <summary>
	/// Parks the button at p_indexOffset on the zero-size rect at the middle's centre. Offsets
	/// outside the buttons are ignored.
	/// </summary>
	private void HideButton(int p_indexOffset)
	{
		int levelIndex = m_selectedIndex + p_indexOffset;
		if (levelIndex >= 0 && levelIndex < m_buttons.Length)
		{
			m_buttons[levelIndex].ForceRect(m_hiddenRect);
		}
	}

	/// <summary>
	/// Builds five slots, from outer left to outer right, with the middle one at RECT_MIDDLE_INDEX.
	/// For a middle rect 100 high, the side slots are 75 high and 12.5 lower, and the outer slots
	/// are 42.6 high and centred on the side slots.
	/// </summary>
	private void InitRects()
	{
		float levelHeight = MyConst.Rects.LEVEL_BOX_RECT.height - MyConst.BOX_HEADING_OFFSET - MyConst.BTN_SIZE_CIRCLE - 5 - MyConst.Rects.COIN_INDICATOR_SIZE;
		// this ratio is dependent on the actual size of the image and will NOT change when changing letter image sizes as long as they keep the ratio
		float levelWidth = 1.328125f * levelHeight;

		// account for star separation
		levelHeight += MyConst.Rects.COIN_INDICATOR_SIZE;
		levelWidth += MyConst.Rects.COIN_INDICATOR_SIZE;

		// create rects
		m_rects = new Rect[5];

		// set the middle one first (needed for further calculation)
		// !! Do not use "MyConst.Rects.LEVEL_RECT" here. But "LEVEL_BOX_RECT" !!
		m_rects[RECT_MIDDLE_INDEX] = new Rect(MyConst.Rects.LEVEL_BOX_RECT.center.x - levelWidth * 0.5f, MyConst.Rects.LEVEL_BOX_RECT.yMin + MyConst.BOX_HEADING_OFFSET + 5, levelWidth, levelHeight);

		// hidden version of it
		m_hiddenRect = new Rect(m_rects[RECT_MIDDLE_INDEX].center.x, m_rects[RECT_MIDDLE_INDEX].center.y, 0, 0);

		// scale down middle one for the other buttons
		for (int i = 1; i < 4; i += 2)
		{
			m_rects[i] = new Rect(m_rects[RECT_MIDDLE_INDEX]);
			m_rects[i].width *= 0.75f;
			m_rects[i].height *= 0.75f;
			// 0.5 * 0.25 is half the height lost by the 0.75 scaling, which keeps the side slots
			// vertically centred on the middle one.
			m_rects[i].y += m_rects[RECT_MIDDLE_INDEX].height * 0.5f * 0.25f;
		}

		// align y rects left & right
		m_rects[1].x = m_rects[RECT_MIDDLE_INDEX].xMin - 0.184f * m_rects[1].width;
		m_rects[3].x = m_rects[RECT_MIDDLE_INDEX].xMax - (m_rects[3].width - 0.184f * m_rects[3].width);

		// apply ratio and down-scale y middle rects to get outer ones
		m_rects[0] = new Rect(m_rects[1]);
		m_rects[4] = new Rect(m_rects[3]);
		
		// layout down-scaling
		m_rects[0].width *= 0.568f;
		m_rects[0].height *= 0.568f;
		m_rects[4].width *= 0.568f;
		m_rects[4].height *= 0.568f;
		
		// re-center y
		m_rects[0].y += m_rects[1].height * 0.5f * 0.432f;
		m_rects[4].y += m_rects[3].height * 0.5f * 0.432f;
		
		// re-align x
		m_rects[0].x = m_rects[1].xMin - 0.136f * m_rects[0].width;
		m_rects[4].x = m_rects[3].xMax - (m_rects[4].width - 0.136f * m_rects[4].width);
	}

	/// <summary>
	/// Slots 0 to p_levelNames.Length - 1 hold GUIMyLevelButton, which is what the cast below
	/// relies on. If every level is finished, m_selectedIndex keeps the value set by
	/// InitSelectedButtons.
	/// </summary>
	private void InitLevelButtons(GUIMyISoundHandler pSound, GUIMyWindowBase pParentWindow, string[] p_levelNames, bool[] p_isBuiltIn, bool[] p_isFinished, bool[] p_isUnlocked, System.Action[] p_functions)
	{
		// init
		int indexToSelect = -1;
		for (int i = 0; i < p_levelNames.Length; ++i)
		{
			int ii = i;
			
			// create button
			m_buttons[ii] = new GUIMyLevelButton(pSound, pParentWindow, m_rects[RECT_MIDDLE_INDEX], p_levelNames[i], p_isBuiltIn[i], p_isFinished[i], p_isUnlocked[i], p_functions[i]);
			
			// find first level that isn't finished
			if (indexToSelect == -1 && !p_isFinished[i])
			{
				indexToSelect = ii;
			}

			// activate purchase?
			if (!DatabaseHelper.IsLevelUnlocked(i))
			{
				((GUIMyLevelButton)m_buttons[ii]).LockWithPurchase();
			}
		}
		
		// set start index to first unfinished level
		if (indexToSelect != -1) { m_selectedIndex = indexToSelect; }
	}


	/// <summary>
	/// Draw covers offsets -2 to 2 only, so after each selection update the buttons one past either
	/// edge are parked at the hidden rect.
	/// </summary>
	protected override void UpdateSelectedButtons()
	{
		base.UpdateSelectedButtons();
		HideButton(-3);
		HideButton(3);
	}

	#endregion
}
