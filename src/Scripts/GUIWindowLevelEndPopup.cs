/*
 * Builds the level-completion popup. The base class receives the "Completed" title, XP, score
 * texts and the circle buttons, which include Replay only for replayable levels. The constructor
 * then adds bronze, silver and gold medals from the achievements, each showing whether it is held.
 * A newly earned medal also gets an XP label.
 */
using UnityEngine;

/*
 * Its recommended to use a parent 
*/
public class GUIWindowLevelEndPopup : GUIWindowLevelEndPopupBase
{
    public GUIWindowLevelEndPopup(GUILevelBase p_parent, int p_levelXP, GUILevelAchievements p_levelAchievements,
        string p_score, string p_scoreSmallText, string p_levelSummary, bool p_isNewRecord, bool p_isReplayable)
        : base(p_parent, p_levelAchievements, "Completed", p_levelXP, p_score, p_scoreSmallText, p_levelSummary, p_isNewRecord, 
        p_isReplayable ? new GUIWindowPopupCircleButtons.ButtonType[3] { GUIWindowPopupCircleButtons.ButtonType.REPLAY, GUIWindowPopupCircleButtons.ButtonType.RESTART, GUIWindowPopupCircleButtons.ButtonType.PLAY } 
        : new GUIWindowPopupCircleButtons.ButtonType[2] { GUIWindowPopupCircleButtons.ButtonType.RESTART, GUIWindowPopupCircleButtons.ButtonType.PLAY })
    {
        if(p_levelAchievements != null)
        {
            // Three medals
            Rect bronzeMedalRect, silverMedalRect, bigMedalRect;

            // Big medal
            bigMedalRect = new Rect(MyConst.Rects.LEVEL_END);
            // The big medal is a square 25% of the level-end height, 49 units below its top and
            // centered horizontally.
            bigMedalRect.yMin += 49f;
            bigMedalRect.height = 0.25f * MyConst.Rects.LEVEL_END.height;
            bigMedalRect.width = bigMedalRect.height;
            bigMedalRect.x = MyConst.Rects.LEVEL_END.center.x - 0.5f * bigMedalRect.width;
            
            // Silver medal
            silverMedalRect = new Rect(bigMedalRect);
            silverMedalRect.width *= 0.75f;
            silverMedalRect.height *= 0.75f;

            // Side medals are 75% size and shifted sideways so they touch the big medal, then
            // lowered by a third of their height; silver goes right and bronze goes left.
            Vector2 offsetFromBig = new Vector2(bigMedalRect.width * 0.5f + silverMedalRect.width * 0.5f, 0.33f * silverMedalRect.height);

            silverMedalRect.center = bigMedalRect.center + offsetFromBig;

            // Bronze medal
            bronzeMedalRect = new Rect(bigMedalRect);
            bronzeMedalRect.width *= 0.75f;
            bronzeMedalRect.height *= 0.75f;
            bronzeMedalRect.center = bigMedalRect.center + new Vector2(-offsetFromBig.x, offsetFromBig.y);
            
            // Add
            AddElement(new GUIMyMedal(bronzeMedalRect, -15f, p_levelAchievements.GuiType, p_levelAchievements.IsBronzeMedal, 0f, false));
            // XP labels appear only for medals newly earned this run.
            if (p_levelAchievements.IsNewBronzeMedal) AddElement(new GUIMyText(bronzeMedalRect, "+" + UtilityRPG.XPforBronze + "XP", "v3_medal_xp"));

            AddElement(new GUIMyMedal(silverMedalRect, 15f, p_levelAchievements.GuiType, p_levelAchievements.IsSilverMedal, 0.5f, false));
            if (p_levelAchievements.IsNewSilverMedal) AddElement(new GUIMyText(silverMedalRect, "+" + UtilityRPG.XPforSilver + "XP", "v3_medal_xp"));

            AddElement(new GUIMyMedal(bigMedalRect, 0f, p_levelAchievements.GuiType, p_levelAchievements.IsGoldMedal, 1.35f, p_levelAchievements.IsGoldMedal));
            if (p_levelAchievements.IsNewGoldMedal) AddElement(new GUIMyText(bigMedalRect, "+" + UtilityRPG.XPforGold + "XP", "v3_medal_xp"));
            
        }
        else
        {
            // With null achievements no medals are added and the popup keeps only the base
            // content.
            Debug.LogError("GUIWindowLevelEndPopup: level achievements are null!");
        }
    }
}
