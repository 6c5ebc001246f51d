using UnityEngine;

/// <summary>
/// Base class for all windows with level buttons
/// </summary>
public class GUIWindowWithLevelPreviewBase : GUIMyWindowBase
{
    /// <summary>
    /// GUI who drawed the window
    /// </summary>
    protected GUIBase m_parent;

    /// <summary>
    /// How much GUI renders the window
    /// </summary>
    protected int m_lvlPreviewTimer;

    /// <summary>
    /// Container, who draws and switches main menu sceen elements
    /// </summary>
    protected GUIMyContainerAdvanced m_uiContainer;

    /// <summary>
    /// Window constructor
    /// </summary>
    public GUIWindowWithLevelPreviewBase(GUIBase parent)
        : base(parent)
    {
        m_parent = parent;
        Rebuild();
    }

    public override void Rebuild()
    {
        base.Rebuild();
        // A new container replaces the old reference on every rebuild.
        ClearElements();

        m_uiContainer = new GUIMyContainerAdvanced();
        AddElement(m_uiContainer);
    }

    public override void Update()
    {
        base.Update();
        if (m_uiContainer != null)
        {
            // The UI is hidden while a level preview popup is open or a scene is loading.
            bool isNeedHide = (IsPopupDrawn && Popup is GUIWindowLevelPreviewPopup)
                || m_parent.IsLoadingScene;
            // When the hidden UI should reappear, the first Update only sets the timer so the
            // scene renders first. The next Update takes the else branch, shows the UI and resets
            // the timer.
            if (!m_uiContainer.isDrawn && !isNeedHide && m_lvlPreviewTimer == 0)
            {
                // render scene, then draw ui and background
                m_lvlPreviewTimer++;
            }
            else
            {
                m_uiContainer.isDrawn = !isNeedHide;
                GUIMainMenuPlayerCharacterRenderer.s_isDrawing = !isNeedHide;
                m_lvlPreviewTimer = 0;
            }
            if (!isNeedHide && m_lvlPreviewTimer == 0) { m_uiContainer.isDrawn = true; }
        }
    }

    protected void OnLevelButtonClick(
        GUILevelAchievements p_levelAchievements,  bool p_isFinished, byte p_serialVersion)
    {
        GUIWindowLevelPreviewPopup popup = new GUIWindowLevelPreviewPopup(
                m_parent, p_levelAchievements.LevelName,
                GUILevelDatabase.Instance.IsBuiltInLevel(p_levelAchievements.LevelName), p_serialVersion,
                (LevelLoader.GUIType p_guiType) =>
                {
                    // Runs before the level loads, then hands the achievements to the level GUI
                    // through a static.
                    p_levelAchievements.BeforeLoadLevel(p_guiType);
                    // pass achievements info
                    GUILevelBase.LevelAchievements = p_levelAchievements;
                });
        SetPopup(popup);
    }

}
