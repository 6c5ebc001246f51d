/*
 * Shows the community levels window on top of the level-preview base window, adding its list tab
 * and home button on the first Draw after each Rebuild. Deleting a level goes through a
 * confirmation popup. On accept, the local data file is removed. If the meta was modified, the
 * meta file is also removed and downloaded again. The play window's level selection is then
 * rebuilt so it reflects the change.
 */
using UnityEngine;

public class GUIWindowCommunityLevels : GUIWindowWithLevelPreviewBase
{
    /// <summary>
    /// Set by the first Draw and cleared by Rebuild, so LoadCommunityLevels adds its elements once
    /// per rebuild.
    /// </summary>
    private bool m_isDrawn = false;

    public GUIWindowCommunityLevels(GUIBase parent)
        : base(parent)
    { }

    public override void Rebuild()
    {
        base.Rebuild();
        // Clearing the flag makes the next Draw add the tab and home button again.
        m_isDrawn = false;
    }

    public override void Draw()
    {
        base.Draw();

        if (!m_isDrawn)
        {
            m_isDrawn = true;
            LoadCommunityLevels();
        }
    }

    private void LoadCommunityLevels()
    {
        //create list
        Rect communityTabRect = new Rect(20, MyConst.AD_CLEARANCE_TOP, MyConst.SCREEN_WIDTH - 40, MyConst.SCREEN_HEIGHT - MyConst.AD_CLEARANCE_TOP - 47.5f - 10f);
        // The tab spans the width minus 20 on each side, from the ad clearance down to 57.5 above
        // the bottom edge, and calls back into this window for clicks, deletes and finished
        // downloads.
        m_uiContainer.Add(new GUIMyCommunityTab(m_parent, this, communityTabRect, OnLevelButtonClick, OnLevelDeleteButtonClick, OnLevelDataDownloaded));

        //create home button
        Rect backBtnRect = new Rect(40, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        m_uiContainer.Add(new GUIMyButton(backBtnRect, string.Empty, () => GUIMainMenu.Instance.SetNextWindow(GUIWindowType.PLAY), true, "v3_btn_home"));
    }

    private void OnLevelDeleteButtonClick(GUIMyLevelDownloadListing p_levelToDelete)
    {
        GUIMyText text = new GUIMyText(MyConst.MF_POPUP_BIG_RECT, "Do you really want to delete\n'" + p_levelToDelete.text + "'?\nIf you have modified this level\nALL CHANGES WILL BE LOST!", "v3_popup_text_big");
        GUIWindowPopupCircleButtons popup = new GUIWindowPopupCircleButtons(m_parent, MyConst.MF_POPUP_BIG_RECT, "Delete?", text, new GUIWindowPopupCircleButtons.ButtonType[] { GUIWindowPopupCircleButtons.ButtonType.CLOSE, GUIWindowPopupCircleButtons.ButtonType.ACCEPT });
        popup.AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.ACCEPT, () =>
        {
            //delete data and meta (if meta is dirty)
            bool redownloadMeta = p_levelToDelete.IsMetaModified;
            p_levelToDelete.Delete();
            UtilityPlatformIO.Delete(UtilityLevelSerialization.GetFilePathData(p_levelToDelete.text, false, true));
            if (redownloadMeta)
            {
                UtilityPlatformIO.Delete(UtilityLevelSerialization.GetFilePathMeta(p_levelToDelete.text, false, true));
                GUIMyCommunityTab.DownloadMeta(p_levelToDelete, p_levelToDelete.text);
            }
            // Runs whether or not a meta download was started, so the play window always refreshes
            // after a delete.
            OnLevelDataDownloaded();
        });
        SetPopup(popup);
    }

    /// <summary>
    /// Used as the tab's download callback and after a delete; it casts the PLAY window to
    /// GUIWindowPlay.
    /// </summary>
    private void OnLevelDataDownloaded()
    {
        ((GUIWindowPlay)GUIMainMenu.Instance.GetWindow(GUIWindowType.PLAY)).RebuildLevelSelection();
    }
}
