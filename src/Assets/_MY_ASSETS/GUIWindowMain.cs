/*
 * Builds the main menu: Play and Settings buttons centred at the bottom, Credits, Controls and
 * More Games buttons at the bottom corners, and a logo on the right. On first show Draw slides the
 * whole menu up from below. Play opens a "Stand Up To Play" popup whose close handler either opens
 * the level list or, if the first level is unfinished, loads that level at once.
 */
using UnityEngine;

public class GUIWindowMain : GUIMyWindowBase
{
	#region private variables
    private GUIBase m_parent;
	#endregion private variables

	#region life cycle
    public GUIWindowMain(GUIBase parent)
        : base(parent)
	{
		m_parent = parent;

		Rebuild();
    }
	#endregion life cycle

	#region creating UI
    /// <summary>
    /// Static, so the slide-in runs once per application run rather than on each rebuild or new
    /// window; it rises from 0 to 1 and then stops.
    /// </summary>
    static float s_fadeInAnim = 0;
    public override void Rebuild()
    {
        base.Rebuild();
        ClearElements();

        float X = 10;
        float Y = MyConst.SCREEN_HEIGHT - MyConst.BTN_HEIGHT - 5;

        float newW = 166.25f;
        // Settings is a circle centred at the bottom edge, 10 above it, and the square Play button
        // sits 5 above Settings.
        Rect setR = new Rect((MyConst.SCREEN_WIDTH - MyConst.BTN_SIZE_CIRCLE) * 0.5f, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        Rect playR = new Rect((MyConst.SCREEN_WIDTH - newW) * 0.5f, setR.yMin - newW - 5f, newW, newW);

        AddElement(new GUIMyButton(playR, "Play", OnPlayButtonClick, true, MyConst.Styles.BUTTON_PLAY));
        AddElement(new GUIMyButton(setR, "Settings", OnSettingsButtonClick, true, MyConst.Styles.BUTTON_SETTINGS));
        AddElement(new GUIMyButton(UtilityGUI.GetButtonRect(0, X, Y), "Credits", OnCreditsButtonClick));
        AddElement(new GUIMyButton(UtilityGUI.GetButtonRect(-1, X, Y), "Controls", OnControlsButtonClick));

        float creditsX = MyConst.SCREEN_WIDTH - MyConst.BTN_WIDTH - 10;
        AddElement(new GUIMyButton(UtilityGUI.GetButtonRect(0, creditsX, Y), "More Games", UtilityPlatform.MoreGamesBtn, true, MyConst.Styles.BUTTON_HIGHLIGHTED_SMALL_TEXT));

        // The logo starts one button width left of the More Games column and runs to the right
        // screen edge; its height is half its width, and it is aligned to the bottom.
        Rect logoRect = new Rect(creditsX - MyConst.BTN_WIDTH, 1, 1, 1);
        logoRect.width = MyConst.SCREEN_WIDTH - logoRect.xMax;
        logoRect.height = logoRect.width * 0.5f;
        logoRect.y = MyConst.SCREEN_HEIGHT - logoRect.height;

        AddElement(new GUIMyIcon(logoRect, MyConst.Textures.TEXT_LOGO));

    }
    public override void Draw()
    {
        if (s_fadeInAnim < 1)
        {
            // Shifts everything down by 90% of the screen height times the part of the animation
            // still left. Example: at 0.5 the offset is 0.45 of the screen height.
            Matrix4x4 m = Matrix4x4.TRS(Vector3.up * MyConst.SCREEN_HEIGHT * (1f - s_fadeInAnim) * 0.9f, Quaternion.identity, Vector3.one);
            GUI.matrix *= m;
            // Advances only on Repaint, because OnGUI runs several events per frame; at 0.9 per
            // second the slide takes about 1.1 s.
            if (Event.current.type == EventType.Repaint)
            {
                s_fadeInAnim += Time.deltaTime * 0.9f;
            }
        }
        base.Draw();
    }
	#endregion creating UI

	#region reacting to events
    private void OnPlayButtonClick()
    {
        // The icon becomes a square sized from the popup height less the heading and 47.5; the
        // popup is then narrowed to that square plus 40 and centred on it.
        Rect r = MyConst.MF_POPUP_HUGE_RECT;
        r.yMin = 30;
        // button
        Rect infoBtnRect = new Rect(r);
        infoBtnRect.yMin += MyConst.BOX_HEADING_OFFSET;
        infoBtnRect.height -= 37.5f + 10;
        infoBtnRect.width = infoBtnRect.height;
        infoBtnRect.center = new Vector2(r.center.x, infoBtnRect.center.y);

        // popup
        r.width = infoBtnRect.width + 40;
        r.center = new Vector2(infoBtnRect.center.x, r.center.y);

        GUIMyIcon target = new GUIMyIcon(infoBtnRect, MyConst.Textures.INJURY_WAIVER_VR);

        // A one-element ButtonType array holding the enum's default value.
        SetPopup(new GUIWindowPopupCircleButtons(m_parent, r, "Stand Up To Play", target, new GUIWindowPopupCircleButtons.ButtonType[1], GUIMyBoxWithHeading.Size.BIG));
        // only for play (mission 1)
        OnPopupClose += () => {
            // If the first level is already finished the player goes to the level list; otherwise
            // the first mission starts straight away.
            if (DB.GetBool(DBVars.IsLevelFinished(GUILevelDatabase.Instance.GetLevelName(0))))
            {
                GUIMainMenu.Instance.SetNextWindow(GUIWindowType.PLAY);
            }
            else
            {
                StartFirstMission();
            }
        };
    }
    private void OnSettingsButtonClick()
    {
        GUIMainMenu.Instance.SetNextWindow(GUIWindowType.SETTINGS);
    }
    private void OnControlsButtonClick()
    {
        GUIMainMenu.Instance.SetNextWindow(GUIWindowType.CONTROLS);
    }
    private void OnCreditsButtonClick()
    {
        GUIMainMenu.Instance.SetNextWindow(GUIWindowType.CREDITS);
    }
	#endregion reacting to events

	#region helpers
    void StartFirstMission()
    {
        if(OnPopupClose != null)
        {
            OnPopupClose -= StartFirstMission;
        }
        // Makes leaving the game return to the Play window.
        GUIMainMenu.Instance.SetComeBackWindowType(GUIWindowType.PLAY);

        // Index 0 is the first level; it is prepared and registered before the Game scene loads.
        GUILevelAchievements la = GUILevelDatabase.Instance.GetLevels()[0];
        la.BeforeLoadLevel(LevelLoader.GUIType.TRICK);
        GUILevelBase.LevelAchievements = la;
        LevelLoader.SetLevelToLoad(la.LevelName, LevelLoader.GUIType.TRICK);
        m_parent.LoadScene("Game");
    }
	#endregion helpers
}
