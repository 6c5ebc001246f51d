/*
 * An exit confirmation popup drawn every GUI frame over a full-screen dark box. The constructor
 * lays out every button relative to the popup rect and picks at most one purchase button:
 * unlock-all or remove-ads. DrawActive handles Rate, quit, back and that purchase button; Rate and
 * back set IsClosed and raise OnClose. A purchase click switches the dialog into a loading state,
 * where only the loading popup is drawn until it reports closed.
 */
using System;
using UnityEngine;

public class GUIMyExitDialog : GUIMyElement {

    public bool IsClosed = false;
    public EventHandler OnClose;
    private GUIMyBoxWithHeading m_bg;
    private Rect m_screenRect;
    private Rect m_rateBtnRect;
    private Rect m_exitBtnRect;
    private Rect m_backBtnRect;
    private Rect m_removeAdsOrUnlockAllRect;

    private bool m_isRemoveAdsBtn = false;
    private bool m_isUnlockAllBtn = false;

    private bool m_isLoading = false;

    private GUIWindowPopupLoading m_loadingPopup;


    public GUIMyExitDialog(GUIMyISoundHandler p_sound) : base(MyConst.MF_POPUP_BIG_RECT, string.Empty, true) {

        m_loadingPopup = new GUIWindowPopupLoading(p_sound);

        // Enforces a minimum width while keeping the default center, e.g. a 400-wide rect grows to
        // 495 around the same midpoint.
        if (rect.width < 495) {
            rect.width = 495;
            rect.center = MyConst.MF_POPUP_BIG_RECT.center;
        }

        m_screenRect = MyConst.Rects.FULL_SCREEN_OVERSIZED;
        // The rating message and the Rate button drawn later both appear only when
        // GUILevelBase.WasAnyLevelEnded is true.
        m_bg = new GUIMyBoxWithHeading(rect, "Exit Game?", GUILevelBase.WasAnyLevelEnded ? "If you like the game please rate it =)\n\n\n\n\n\n" : string.Empty, GUIMyBoxWithHeading.Size.BIG);

        m_backBtnRect = new Rect(0, 0, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        // The back and exit circles straddle the popup's bottom edge, 105 apart, at center x -
        // 52.5 and center x + 52.5.
        m_backBtnRect.center = new Vector2(rect.center.x - 52.5f, rect.yMax);

        m_exitBtnRect = new Rect(m_backBtnRect);
        m_exitBtnRect.x += 105;

        m_rateBtnRect = new Rect(rect.center.x - 95, rect.yMax - 60f - 47.5f - 5, MyConst.BTN_WIDTH, MyConst.BTN_HEIGHT);

        m_removeAdsOrUnlockAllRect = new Rect(rect.xMin + 10, m_rateBtnRect.yMin - 60f - 20f - 5, rect.width - 20, 80);

        // Unlock-all is chosen when it is possible and either ads are off or a 50% random roll
        // passes. Otherwise, with ads on, remove-ads is shown, narrowed to BTN_WIDTH and
        // recentred. If neither applies, no purchase button is drawn.
        if (DatabaseHelper.IsUnlockAllPossible() && (!MyConst.IsAds || UnityEngine.Random.value > 0.5f)) {
            m_isUnlockAllBtn = true;
        } else if (MyConst.IsAds) {
            m_removeAdsOrUnlockAllRect.width = MyConst.BTN_WIDTH;
            m_removeAdsOrUnlockAllRect.center = new Vector2(rect.center.x, m_removeAdsOrUnlockAllRect.center.y);
            m_isRemoveAdsBtn = true;
        }
    }


    #region GUIElement implementation

    public override void DrawActive(GUIMyISoundHandler pSound) {

        GUISkin oldGUISkin = null;
        // In the LevelEditor scene the matrix and skin are replaced. A non-null oldGUISkin is the
        // only signal that they must be restored at the end.
        if (UnityEngine.Application.loadedLevelName == "LevelEditor") {
            GUI.matrix = MyConst.GUI_MATRIX;
            oldGUISkin = GUI.skin;
            GUI.skin = MyConst.FBGUISkin;
        }

        // Leaves the loading state once the purchase flow has closed the popup, calling
        // CancelClose on the same instance before the dialog buttons return.
        if (m_isLoading && m_loadingPopup.IsClosed) {
            m_loadingPopup.CancelClose();
            m_isLoading = false;
        }

        GUI.Box(m_screenRect, string.Empty, "v3_black_screen");

        if (m_isLoading) {

            m_loadingPopup.Update();
            m_loadingPopup.Draw();

        } else {

            m_bg.Draw(pSound);

            // Rate opens the platform rating and also closes the dialog.
            if (GUILevelBase.WasAnyLevelEnded && GUI.Button(m_rateBtnRect, "Rate")) {
                UtilityPlatform.RateBtn();

                if (OnClose != null) {
                    OnClose(this, EventArgs.Empty);
                }

                IsClosed = true;
            }

            if (GUI.Button(m_exitBtnRect, string.Empty, "v3_btn_accept")) {
                var worker = UtilityWorkerBehaviour.GetWorker();
                // Quit is started as a coroutine on the worker from GetWorker; the dialog does not
                // set IsClosed here.
                worker.StartCoroutine(UtilityPlatform.Quit());
            }

            if (GUI.Button(m_backBtnRect, string.Empty, "v3_btn_close")) {

                if (OnClose != null) {
                    OnClose(this, EventArgs.Empty);
                }

                IsClosed = true;
            }

            if (m_isUnlockAllBtn) {

                if (GUI.Button(m_removeAdsOrUnlockAllRect, "<size=21>" + MyConst.ButtonNames.UNLOCK_ALL_LONG + "</size>", "v3_btn_highlighted_small_text")) {
                    // Setting m_isLoading hands the frame to the loading popup from the next draw
                    // on. That popup is passed to the purchase handler.
                    m_isLoading = true;
                    DatabaseHelper.OnUnlockAllButtonClick(m_loadingPopup);
                }

            } else if (m_isRemoveAdsBtn && GUI.Button(m_removeAdsOrUnlockAllRect, "Remove Ads", "v3_btn_highlighted_small_text")) {

                m_isLoading = true;
                DatabaseHelper.OnRemoveAdsButtonClick(m_loadingPopup);
            }
        }

        // Restores the identity matrix and the saved skin only if the LevelEditor branch swapped
        // them.
        if (oldGUISkin != null) {
            GUI.matrix = Matrix4x4.identity;
            GUI.skin = oldGUISkin;
        }
    }

    #endregion
}
