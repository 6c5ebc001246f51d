/*
 * Builds the settings screen: a graphics box with three exclusive quality buttons and a shadow
 * toggle, a volume box with two labelled sliders, purchase buttons and a home button. Rebuild lays
 * the elements out from top to bottom, deriving most rects from earlier ones. Quality and shadow
 * clicks store the new value in GUIMySettings and reload the "Menu" scene only when it changed.
 * Slider callbacks just store the value.
 */
using UnityEngine;

/// <summary>
/// Settings menus
/// </summary>
public class GUIWindowSettings : GUIMyWindowBase
{
    /// <summary>
    /// Used by the purchase popups and by LoadScene, so the constructor stores it before calling
    /// Rebuild.
    /// </summary>
    private GUIBase m_parent;
    /// <summary>
    /// Kept so ShadowsCheckButtonClick can read the button's current checked state.
    /// </summary>
    private GUIMyCheckButton m_shadowsCheck;

    public GUIWindowSettings(GUIBase parent)
        : base(parent)
    {
        m_parent = parent;
        Rebuild();
    }

    public override void Rebuild()
    {
        base.Rebuild();
        // Clears earlier elements so a repeated Rebuild does not stack duplicates.
        ClearElements();

        Rect boxRect = new Rect(20, MyConst.SCREEN_HEIGHT - 60 - 70 - 10 - 78 - 159 - 148, 350 + 1, 218);
        GUIMyBoxWithHeading box = new GUIMyBoxWithHeading(boxRect, "Graphics", GUIMyBoxWithHeading.Size.BIG);
        AddElement(box);
        Rect rect = new Rect(boxRect.xMin + 10, boxRect.yMin + MyConst.BOX_HEADING_OFFSET + 10, boxRect.width - 20, MyConst.CHECK_SIZE);
        box.rect = boxRect;

        GUIMyRadioButtonContainer container = new GUIMyRadioButtonContainer();

        // Low qulity mode
        container.Add(new GUIMyCheckButton(rect,"Low",
            () => { QualityCheckButtonClick(0); }, GUIMySettings.Quality == 0));
        // Each quality row sits 53 units below the previous one.
        rect.y += 53;

        // Medium Quality mode
        container.Add(new GUIMyCheckButton(rect, "Medium",
            () => { QualityCheckButtonClick(1); }, GUIMySettings.Quality == 1));
        rect.y += 53;

        // High Quality mode
        rect.width *= 0.45f;
        // High shares its row with Shadow: with the 351-wide box, rect is 331 wide, so High gets
        // 331 * 0.45 ≈ 149.
        container.Add(new GUIMyCheckButton(rect,"High",
            () => { QualityCheckButtonClick(2); }, GUIMySettings.Quality == 2));
        AddElement(container);
        rect.x += rect.width;
        // Shadow starts where High ends and gets about 149 * 1.333 ≈ 199, roughly the remaining
        // 60% of the row.
        rect.width *= 1.333333f;

        // Shadow
        m_shadowsCheck = new GUIMyCheckButton(rect,"Shadow",
            ShadowsCheckButtonClick, GUIMySettings.IsShadowsEnabled);
        // Shadow can only be toggled while quality is High (2).
        m_shadowsCheck.isActive = GUIMySettings.Quality == 2;
        AddElement(m_shadowsCheck);
        
        // Volume settings
        Rect volumeBoxRect = new Rect(boxRect);
        // The volume box starts 35 below the graphics box and reaches 57.5 above the screen
        // bottom.
        volumeBoxRect.yMin = volumeBoxRect.yMax + 30 + 5;
        volumeBoxRect.yMax = MyConst.SCREEN_HEIGHT - 47.5f - 10;
        AddElement(new GUIMyBoxWithHeading(volumeBoxRect, "Volume", GUIMyBoxWithHeading.Size.BIG));

        Rect sliderRect = new Rect(volumeBoxRect.xMin + 10, volumeBoxRect.yMin + MyConst.BOX_HEADING_OFFSET, volumeBoxRect.width - 20, MyConst.SLIDER_SIZE);
        Rect labelRect = new Rect(sliderRect);
        // The label takes the left 30% of the row and the slider the right 70%.
        sliderRect.xMin += (sliderRect.width * 0.3f);
        labelRect.xMax = sliderRect.xMin;

        AddElement(new GUIMySlider(sliderRect, "global volume", SFXSoundSliderClick, GUIMySettings.Volume));
        AddElement(new GUIMyText(labelRect, "global", "label"));

        // The music row sits 10 below the global row, using yMax taken before the move.
        sliderRect.y = sliderRect.yMax + 10;
        labelRect.y = labelRect.yMax + 10;
        AddElement(new GUIMySlider(sliderRect, "music volume", MusicSoundSliderClick, GUIMySettings.VolumeMusic));
        AddElement(new GUIMyText(labelRect, "music", "label"));

        // Remove ads
        bool isUnlockAllPossible = DatabaseHelper.IsUnlockAllPossible();
        if (MyConst.IsAds)
        {
            Rect b = new Rect(MyConst.Rects.BACK_BUTTON);
            GUIMyButton removeAdsButton = new GUIMyButton(b, "Remove Ads", 
                () => { DatabaseHelper.OnRemoveAdsButtonClick(UtilityGUI.ShowLoadingPopup(m_parent, this)); }
                , true, "v3_btn_highlighted_small_text");

            // If unlock-all is offered, Remove Ads is shown plain; otherwise it carries the star
            // icon.
            if (isUnlockAllPossible)
                AddElement(removeAdsButton);
            else
                this.AddElementWithIcon(removeAdsButton, MyConst.Textures.MF_ICON_STAR, 10f);
        }

        Rect unlockButtonRect = new Rect(MyConst.Rects.BACK_BUTTON);
        unlockButtonRect.width = unlockButtonRect.width * 2.5f;
        // The unlock button is 2.5 times the back button's width, ends 10 left of it and is 5
        // taller at top and bottom. This rect is computed even when the button is not shown,
        // because Restore Purchases is positioned from it.
        unlockButtonRect.x = unlockButtonRect.x - 10f - unlockButtonRect.width;
        unlockButtonRect.yMin = unlockButtonRect.yMin - 5;
        unlockButtonRect.yMax = unlockButtonRect.yMax + 5;
        // Unlock all
        if (isUnlockAllPossible)
        {
            this.AddElementWithIcon(new GUIMyButton(unlockButtonRect, "<size=21>" + MyConst.ButtonNames.UNLOCK_ALL_LONG + "</size>",
                () => { DatabaseHelper.OnUnlockAllButtonClick(UtilityGUI.ShowLoadingPopup(m_parent, this)); }
                , true, "v3_btn_highlighted_small_text"), MyConst.Textures.MF_ICON_STAR, 10f);

        }

        Rect restorePurchasesRect = new Rect(unlockButtonRect);
        // Restore Purchases fills the gap between the volume box and the unlock button's rect,
        // with 10 on each side.
        restorePurchasesRect.xMin = volumeBoxRect.xMax + 10;
        restorePurchasesRect.xMax = unlockButtonRect.xMin - 10;

        AddElement(new GUIMyButton(restorePurchasesRect, "<size=21>Restore\nPurchases</size>",
            () =>
            {
                GUIMyWindowPopupBase popup = UtilityGUI.ShowLoadingPopup(m_parent ,this);
                UtilityPlatformIAP.RestoreInAppPurchases(delegate(string p_id, bool p_isError, string p_error)
                {
                    // The loading popup is closed before the result popup is shown.
                    popup.Close();
                    if (p_isError)
                    {
                        UtilityGUI.ShowErrorPopupBig(this, "Restoring purchases failed", p_error);
                    }
                    else
                    {
                        UtilityGUI.ShowInfoPopupBig(this, "Purchases Restored", p_id);
                    }
                });
            }
            , true, "v3_btn_highlighted_small_text"));

        // Home Button
        Rect btnRect = new Rect(volumeBoxRect.xMin + 20, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        AddElement(new GUIMyButton(btnRect, "",
            () => { GUIMainMenu.Instance.SetNextWindow(GUIWindowType.MAIN); }
            , true, "v3_btn_home"));

        // The slider callback only stores the value, so the stored global volume is applied to the
        // listener here.
        AudioListener.volume = GUIMySettings.Volume;
    }

    public void QualityCheckButtonClick(int qualityLevel)
    {
        // Reloading the scene is skipped when the chosen level is already active.
        if (GUIMySettings.Quality != qualityLevel)
        {
            GUIMySettings.Quality = qualityLevel;
            m_parent.LoadScene("Menu");
        }
    }

    public void ShadowsCheckButtonClick()
    {
        // The scene reloads only when the stored flag differs from the button's current state.
        if (GUIMySettings.IsShadowsEnabled != m_shadowsCheck.IsChecked)
        {
            GUIMySettings.IsShadowsEnabled = m_shadowsCheck.IsChecked;
            m_parent.LoadScene("Menu");
        }
    }

    public void SFXSoundSliderClick(float nextValue)
    {
        GUIMySettings.Volume = nextValue;
    }

    public void MusicSoundSliderClick(float nextValue)
    {
        GUIMySettings.VolumeMusic = nextValue;
    }

}
