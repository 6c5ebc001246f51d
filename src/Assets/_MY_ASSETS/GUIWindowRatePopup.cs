using System;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game, with three buttons in a row: "No, thanks!" stores HasRated and
/// closes, "Remind me later" only closes, and "Rate :)" calls the platform rate action and closes.
/// Below them, an Unlock All button appears whenever unlocking is possible and ads are off, and
/// half the time when ads are on. Otherwise, with ads on, a Remove Ads button is shown instead.
/// </summary>
public class GUIWindowRatePopup : GUIWindowPopupCircleButtons
{
    public GUIWindowRatePopup(GUIMainMenu p_parent)
        : base(p_parent, MyConst.MF_POPUP_WIDE_RECT, "Please rate Mad Snowboarding", null, new GUIWindowPopupCircleButtons.ButtonType[0])
    {
        Rect textRect = MyConst.MF_POPUP_WIDE_RECT;
        AddElement(new GUIMyText(textRect, "You like the game?" + "\n" +
                                           "Why not rate it?" + "\n\n\n\n\n", MyConst.Styles.POPUP_TEXT_BIG));

        Rect noThanksRect = new Rect(0, 0, MyConst.BTN_WIDTH, MyConst.BTN_HEIGHT);
        // The first button is centred one button width plus 20 left of the popup centre and 40
        // above its bottom.
        noThanksRect.center = new Vector2(textRect.center.x - MyConst.BTN_WIDTH - 20, textRect.yMax - 10 - 30);
        AddElement(new GUIMyButton(noThanksRect, "<size=23>No, thanks!</size>", delegate()
        {
            DB.SetBool(DBVars.HasRated, true);
            Close();
        }));

        // Each next button starts 10 after the previous one; the middle button is 20 wider, and
        // the last one returns to the original width.
        noThanksRect.x += (noThanksRect.width + 10);
        noThanksRect.width += 20;
        AddElement(new GUIMyButton(noThanksRect, "<size=21>Remind me later</size>", delegate()
        {
            Close();
        }));
        
        noThanksRect.x += (noThanksRect.width + 10);
        noThanksRect.width -= 20;
        AddElement(new GUIMyButton(noThanksRect, "Rate :)", delegate()
        {
            UtilityPlatform.RateBtn();
            Close();
        }));

        Rect buyBtnRect = new Rect(textRect);
        // A strip 140 above the bottom, inset 30 on each side, 60 high and then grown 5 above and
        // below, so 70 high.
        buyBtnRect.yMin = buyBtnRect.yMax - 140;
        buyBtnRect.height = 60;
        buyBtnRect.xMin += 30;
        buyBtnRect.xMax -= 30;
        buyBtnRect.yMin -= 5;
        buyBtnRect.yMax += 5;
        bool unlockPossible = DatabaseHelper.IsUnlockAllPossible();
        // When unlocking is possible, ads are on and the random draw fails, control falls to the
        // Remove Ads branch.
        if(unlockPossible && (!MyConst.IsAds || UnityEngine.Random.value > 0.5f))
        {
            AddElement(new GUIMyButton(buyBtnRect, "<size=21>" + MyConst.ButtonNames.UNLOCK_ALL_LONG + "</size>", delegate()
            {
                DatabaseHelper.OnUnlockAllButtonClick(UtilityGUI.ShowLoadingPopup(p_parent, this));
            }, true, MyConst.Styles.BUTTON_HIGHLIGHTED_SMALL_TEXT));
        }
        else if(MyConst.IsAds)
        {
            // Narrowed to 190 and re-centred horizontally on the popup.
            buyBtnRect.width = 190;
            buyBtnRect.center = new Vector2(textRect.center.x, buyBtnRect.center.y);
            AddElement(new GUIMyButton(buyBtnRect, "Remove Ads", delegate()
            {
                DatabaseHelper.OnRemoveAdsButtonClick(UtilityGUI.ShowLoadingPopup(p_parent, this));
            }, true, MyConst.Styles.BUTTON_HIGHLIGHTED_SMALL_TEXT));
        }
    }
}
