/*
 * Builds the level-selection window on the base class's container: a home button, a Player Account
 * button, the character selector and a level list built from GUILevelDatabase. Update keeps the
 * character renderer's static flag and the container's visibility in step with the level preview
 * popup, scene loading and m_lvlPreviewTimer. Each level button calls OnLevelButtonClick with its
 * own level and finished state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIWindowPlay : GUIWindowWithLevelPreviewBase
{
    #region private variables
    private GUIMyLevelSelection m_levelSelection;
	#endregion private variables

	#region life cycle
    public GUIWindowPlay(GUIBase parent)
        : base(parent)
    {
    }
	#endregion life cycle

    #region creating UI
    public override void Rebuild()
    {
        base.Rebuild();

        Rect backRect = new Rect(MyConst.Rects.CHARACTER_IMAGE_RECT.xMin - MyConst.BTN_SIZE_CIRCLE * 0.5f, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        m_uiContainer.Add(new GUIMyButton(backRect, string.Empty, delegate()
        {
            GUIMainMenu.Instance.SetNextWindow(GUIWindowType.MAIN);
        }, true, MyConst.Styles.BUTTON_HOME));
        m_uiContainer.Add(new GUIMyButton(UtilityGUI.GetButtonRect(0, MyConst.SCREEN_WIDTH - MyConst.BTN_WIDTH - 10, MyConst.SCREEN_HEIGHT - MyConst.BTN_HEIGHT - 5), MyConst.ButtonNames.PLAYER_ACCOUNT, delegate() { GUIMainMenu.Instance.SetNextWindow(GUIWindowType.LOGIN); }));
        m_uiContainer.Add(new GUIMyCharacterSelection(m_parent, this));
        RebuildLevelSelection();
        // Turned on by each rebuild; Update then turns it off while a preview popup is open or a
        // scene is loading.
        GUIMainMenuPlayerCharacterRenderer.s_isDrawing = true;
    }
    /// <summary>
    /// Recreates GUIMyLevelSelection (useful when we need to change level selection UI like favourites)
    /// </summary>
    public void RebuildLevelSelection()
    {
        // Removes the old list first, so repeated calls replace it instead of adding another.
        if(m_levelSelection != null)
        {
            m_uiContainer.Remove(m_levelSelection);
        }
        var levelNames = new List<string>();
        var isBuiltIn = new List<bool>();
        var isFinished = new List<bool>();
        var isUnlocked = new List<bool>();
        var functions = new List<Action>();
        // GetLevels fills the lists and then calls this delegate synchronously, so
        // m_levelSelection is set before RebuildLevelSelection returns.
        GetLevels(levelNames, isBuiltIn, isFinished, isUnlocked, functions, delegate()
        {
            m_levelSelection = new GUIMyLevelSelection(m_sound, this, levelNames.ToArray(), isBuiltIn.ToArray(), isFinished.ToArray(), isUnlocked.ToArray(),
                functions.ToArray(), OnLevelEditorButtonClick, delegate()
                {
                    GUIMainMenu.Instance.SetNextWindow(GUIWindowType.COMMUNITY_LEVELS);
                });
            m_uiContainer.Add(m_levelSelection);
        });
    }
    public override void Update()
    {
        base.Update();

        if(m_uiContainer != null)
        {
            // By && before || precedence: a level-preview popup is showing, or the parent is
            // loading a scene.
            bool dontDrawCharacterImage = IsPopupDrawn && Popup is GUIWindowLevelPreviewPopup || m_parent.IsLoadingScene;
            if (m_uiContainer.isDrawn || dontDrawCharacterImage || m_lvlPreviewTimer != 0)
            {
                GUIMainMenuPlayerCharacterRenderer.s_isDrawing = !dontDrawCharacterImage;
            }
            // The container is shown again only once no preview popup is open, no scene is loading
            // and the preview timer is back at zero.
            if (!dontDrawCharacterImage && m_lvlPreviewTimer == 0)
            {
                m_uiContainer.isDrawn = true;
            }
        }
    }
    #endregion creating UI
    
    #region reacting to events
	private void OnLevelEditorButtonClick()
	{
        m_parent.LoadScene("LevelEditor");
	}

	private void OnBackButtonClick()
	{
        GUIMainMenu.Instance.SetNextWindow(GUIWindowType.MAIN);
	}
	#endregion reacting to events

	#region helpers
	private void GetLevels(List<string> levelNames, List<bool> isBuiltIn, List<bool> isFinished, List<bool> isUnlocked, List<Action> functions, Action p_whenLoaded)
	{
		GUILevelAchievements[] levelDb = GUILevelDatabase.Instance.GetLevels();
		// Indexed in step with levelDb, so it must have at least as many entries.
		bool[] isFinishedStates = GUILevelDatabase.Instance.GetLevelIsFinishedStates();

		for (int i = 0; i < levelDb.Length; ++i)
		{
			// Per-iteration copies, so each delegate captures its own level and state; capturing
			// the for-loop variable i would give every delegate the same final value.
			GUILevelAchievements levelCopy = levelDb[i];
			bool isFinishedCopy = isFinishedStates[i];

			levelNames.Add(levelCopy.LevelName);
			// Every database level is listed as built-in and unlocked.
			isBuiltIn.Add(true);
			isFinished.Add(isFinishedCopy);
			isUnlocked.Add(true);
			functions.Add(delegate()
			{
				OnLevelButtonClick(levelCopy, isFinishedCopy, 1);
			});
		}

		p_whenLoaded();
	}
    #endregion helpers
}
