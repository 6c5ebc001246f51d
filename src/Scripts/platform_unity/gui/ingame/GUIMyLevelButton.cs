/*
 * Draws one level tile in a level selection grid: a preview image with a shadow and an overlay,
 * then a lock icon, an animated star or two columns of trick and race medals, depending on unlock
 * and finish state, plus a buy icon when a purchase is required. The constructor reads the two
 * medal counts once from DB. LerpRect moves m_rect toward a target and rebuilds every dependent
 * rect from it, scaled by the ratio of current to initial width. Draw starts the preview load on
 * its first call through a coroutine on a worker object, and a loaded texture narrows the image
 * rect to its aspect ratio. A click starts an in-app purchase, runs the level action or shows an
 * unlock message.
 */
using System;
using System.Collections;
using UnityEngine;
using GUIType = LevelLoader.GUIType;

public class GUIMyLevelButton : GUIMyLevelButtonBase
{
    private GUIMyISoundHandler mSound = null;
    private GUIMyWindowBase mParentWindow = null;
    private string m_levelName = null;
    /// <summary>
    /// Width at construction; LerpRect divides the current width by it to get the scale for the
    /// lock icon and the medals, so a zero width here gives an infinite or NaN scale.
    /// </summary>
    private float m_initWidth = 0f;
    private bool mIsBuiltIn = false;
    private bool mIsFinished = false;
    private bool mIsUnlocked = false;
    /// <summary>
    /// Set only by LockWithPurchase and cleared after a successful purchase; while it is true and
    /// the level is unlocked, a click goes to the purchase flow instead of mFunction.
    /// </summary>
    private bool mIsPurchaseNeeded = false;
    private Action mFunction = null;
    private Rect mBtnRect;
    private Rect mIconLockRect;
    private Rect mIconStarRect;
    private Rect mIconPurchaseRect;
    private Rect mPreviewImageBGRect;
    private Rect mPreviewImageRect;
    private Rect m_bronzeTrick;
    private Rect m_silverTrick;
    private Rect m_goldTrick;
    private Rect m_bronzeRace;
    private Rect m_silverRace;
    private Rect m_goldRace;
    private int m_medalsTrick;
    private int m_medalsRace;
    private bool mIsImageLoadingStarted = false;
    private Texture2D mPreviewImage = null;
    /// <summary>
    /// Drawn in the black placeholder box until a texture arrives; replaced by the level name and a
    /// not-found message if the loader returns null.
    /// </summary>
    private string mPreviewImageReplacementString = "loading...";

    public GUIMyLevelButton(GUIMyISoundHandler pSound, GUIMyWindowBase pParentWindow, Rect pRect, string pLevelName,
                            bool pIsBuiltIn, bool pIsFinished, bool pIsUnlocked, Action pFunction)
    {
        this.mSound = pSound;
        this.mParentWindow = pParentWindow;
        this.m_levelName = pLevelName;
        this.mIsBuiltIn = pIsBuiltIn;
        this.mIsFinished = pIsFinished;
        this.mIsUnlocked = pIsUnlocked;
        this.mFunction = pFunction;
        this.m_initWidth = pRect.width;

        this.ForceRect(pRect);

        // Draw compares these counts against 0, 1 and 2, so a stored value of 3 or more lights all
        // three medals of a column and 0 lights none.
        this.m_medalsTrick = DB.GetInt(DBVars.Medals(DatabaseHelper.GetHighscoreTableName(pLevelName, GUIType.TRICK)));
        this.m_medalsRace = DB.GetInt(DBVars.Medals(DatabaseHelper.GetHighscoreTableName(pLevelName, GUIType.RACE)));
    }

    /// <summary>
    /// Shared by all buttons: the frame in which the last preview load started, so that at most one
    /// load begins per frame across every button.
    /// </summary>
    private static int sLastImgLoadFrame = -1;

    protected override void LerpRect(Rect p_rect)
    {
        // Each edge moves Time.deltaTime * RECT_LERP_SPEED of the remaining distance toward
        // p_rect; since Mathf.Lerp clamps that fraction to 1, a long frame snaps the edge onto the
        // target.
        m_rect.xMin = Mathf.Lerp(m_rect.xMin, p_rect.xMin, Time.deltaTime * RECT_LERP_SPEED);
        m_rect.yMin = Mathf.Lerp(m_rect.yMin, p_rect.yMin, Time.deltaTime * RECT_LERP_SPEED);
        m_rect.xMax = Mathf.Lerp(m_rect.xMax, p_rect.xMax, Time.deltaTime * RECT_LERP_SPEED);
        m_rect.yMax = Mathf.Lerp(m_rect.yMax, p_rect.yMax, Time.deltaTime * RECT_LERP_SPEED);

        // Scale relative to the constructed width: an initial width of 200 and a current width of
        // 100 give 0.5, so the lock icon becomes 27.5 pixels.
        float ar = this.m_rect.width / this.m_initWidth;
        mBtnRect = new Rect(m_rect);
        // The click area is trimmed by 47.5 pixels on each side, so it is narrower than the tile.
        mBtnRect.xMin += 47.5f;
        mBtnRect.xMax -= 47.5f;

        float iconSize = 55f * ar;
        // The lock icon is centred on the top-right corner of the tile, pulled 4 pixels inward on
        // both axes.
        mIconLockRect = new Rect(m_rect.xMax - iconSize * 0.5f - 4f, m_rect.yMin - iconSize * 0.5f + 4f, iconSize, iconSize);

        mIconStarRect = new Rect(m_rect);
        // The star is a square with a side of 15% of the tile height in the top-right corner,
        // inset 4 pixels: a tile 100 high gets a 15 by 15 star.
        mIconStarRect.height *= 0.15f;
        mIconStarRect.xMin = m_rect.xMax - mIconStarRect.height;
        mIconStarRect.width = mIconStarRect.height;
        mIconStarRect.x -= 4f;
        mIconStarRect.y += 4f;

        mPreviewImageBGRect = new Rect(m_rect);

        mPreviewImageRect = new Rect(m_rect);
        mPreviewImageRect.xMin += 8f;
        mPreviewImageRect.yMin += 8f;
        // Together with the xMin and yMin shifts this insets the image 8 pixels on every side of
        // the tile.
        mPreviewImageRect.width -= 8f;
        mPreviewImageRect.height -= 8f;

        // The buy icon keeps a fixed 95 by 95 size, not scaled by ar, centred on the tile.
        mIconPurchaseRect = new Rect(0f, 0f, 95f, 95f);
        mIconPurchaseRect.center = m_rect.center;

        GetAchievementRects(m_rect, ar, out m_bronzeTrick, out m_silverTrick, out m_goldTrick, out m_bronzeRace, out m_silverRace, out m_goldRace);

        // Must come last: the rects built above drop any earlier narrowing, and re-applying it
        // keeps a loaded image, its background and the medals fitted to the texture.
        UpdateIconAspectRatio();
    }

    public override void Draw(GUIMyISoundHandler pSound)
    {
        // A clickable tile gets the strong shadow; a non-clickable one gets the light shadow only
        // while its width is more than half the initial width.
        if (IsClickable)
        {
            GUI.Box(mPreviewImageBGRect, string.Empty, "v3_shadow_strong");
        }
        else if (m_initWidth < m_rect.width * 2)
        {
            GUI.Box(mPreviewImageBGRect, string.Empty, "v3_shadow_light");
        }

        if (mPreviewImage == null)
        {
            // The flag makes the load start once; if the loader returns null the image stays null
            // and Draw does not retry.
            if (!mIsImageLoadingStarted)
            {
                mIsImageLoadingStarted = true;
                StartLoadingPreviewImage();
            }

            GUI.Box(mPreviewImageRect, mPreviewImageReplacementString, "v3_black_screen");
        }
        else
        {
            GUI.DrawTexture(mPreviewImageRect, mPreviewImage, ScaleMode.ScaleToFit);
        }

        GUI.Box(mPreviewImageBGRect, string.Empty, mIsUnlocked ? "v3_image_overlay" : "v3_image_overlay_grey");

        // Only one badge kind is drawn: the lock while locked, the animated star while unlocked
        // but unfinished, and the medals only once finished.
        if (!mIsUnlocked)
        {
            GUI.DrawTexture(mIconLockRect, MyConst.Textures.MF_ICON_LOCK);
        }
        else if (!mIsFinished)
        {
            GUI.DrawTexture(HelperGUIMyElements.AnimateRect(mIconStarRect, MyConst.ANIM_ICON_OFFSET), MyConst.Textures.MF_ICON_STAR);
        }
        else
        {
            // Gold needs at least 3 medals, silver 2 and bronze 1; unearned medals are drawn grey.
            GUI.DrawTexture(m_goldTrick, m_medalsTrick > 2 ? MyConst.Textures.STAR_GOLD : MyConst.Textures.STAR_GREY);
            GUI.DrawTexture(m_silverTrick, m_medalsTrick > 1 ? MyConst.Textures.STAR_GOLD : MyConst.Textures.STAR_GREY);
            GUI.DrawTexture(m_bronzeTrick, m_medalsTrick > 0 ? MyConst.Textures.STAR_GOLD : MyConst.Textures.STAR_GREY);

            GUI.DrawTexture(m_goldRace, m_medalsRace > 2 ? MyConst.Textures.CLOCK_GOLD : MyConst.Textures.CLOCK_GREY);
            GUI.DrawTexture(m_silverRace, m_medalsRace > 1 ? MyConst.Textures.CLOCK_GOLD : MyConst.Textures.CLOCK_GREY);
            GUI.DrawTexture(m_bronzeRace, m_medalsRace > 0 ? MyConst.Textures.CLOCK_GOLD : MyConst.Textures.CLOCK_GREY);
        }

        if (mIsUnlocked && mIsPurchaseNeeded)
        {
            GUI.DrawTexture(mIconPurchaseRect, MyConst.Textures.BUY_BTN);
        }

        // IsClickable is checked first, so a tile that is not clickable never draws the invisible
        // button or takes its click.
        if (IsClickable && GUIMySound.GUISoundButton(mBtnRect, string.Empty, pSound, GUIStyle.none))
        {
            if (mIsUnlocked)
            {
                int idx = -1;

                if (mIsPurchaseNeeded)
                {
                    // If the level is not found in the level database, the purchase is skipped and
                    // the click falls through to mFunction.
                    if ((idx = GUILevelDatabase.Instance.GetLevelIndex(m_levelName)) != -1)
                    {
                        OnPurchaseBtnClick(idx);
                        return;
                    }
                }

                if (this.mFunction != null)
                {
                    this.mFunction();
                }
            }
            else
            {
                UtilityGUI.ShowMessage("Finish all preceding levels to unlock!");
            }
        }
    }

    public void LockWithPurchase()
    {
        mIsPurchaseNeeded = true;
    }

    private void OnPurchaseBtnClick(int p_levelIndex)
    {
        GUIMyWindowPopupBase popup = UtilityGUI.ShowLoadingPopup(mSound, mParentWindow);
        // The product id is built from the level's index: index 4 gives "level_4". The callback
        // closes the loading popup on both error and success.
        UtilityPlatformIAP.BuyInAppPurchase("level_" + p_levelIndex, delegate(string p_id, bool p_isError, string p_error)
        {
            popup.Close();
            if (p_isError)
            {
                UtilityGUI.ShowErrorMessage("In app purchase failed!\n" + p_error);
            }
            else
            {
                // On success the level is unlocked in the database and the flag is cleared, so the
                // next click runs mFunction.
                DatabaseHelper.UnlockLevel(p_levelIndex);
                mIsPurchaseNeeded = false;
            }
        });
    }

    private void StartLoadingPreviewImage()
    {
        UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
        worker.StartCoroutine(StartLoadingPreviewImageRoutine(worker));
    }

    private IEnumerator StartLoadingPreviewImageRoutine(UtilityWorkerBehaviour p_worker)
    {
        // Waits while a load was already started in the current frame, so that at most one preview
        // load begins per frame across all buttons.
        while (sLastImgLoadFrame == Time.frameCount)
        {
            yield return new WaitForEndOfFrame();
        }

        sLastImgLoadFrame = Time.frameCount;

        // With a null texture the placeholder text is replaced; otherwise the image rect and the
        // items around it are fitted to the texture.
        GUIMyLevelPreviewTextures.Get(m_levelName, mIsBuiltIn, delegate(Texture2D p_levelPreviewTex)
        {
            mPreviewImage = p_levelPreviewTex;
            if (mPreviewImage == null)
            {
                mPreviewImageReplacementString = m_levelName + ",\nIcon not found!";
            }
            else
            {
                UpdateIconAspectRatio();
            }
        });

        // The worker is destroyed right after Get returns, without waiting for the callback.
        GameObject.Destroy(p_worker.gameObject);
    }

    private void UpdateIconAspectRatio()
    {
        if (mPreviewImage != null)
        {
            // Only the width changes: the image keeps its height and is centred horizontally. A
            // 200 by 100 rect (ratio 2) with a 4:3 texture gets a width of 200*(1.333/2)=133.3 and
            // an xOffset of 33.3.
            float containerAR = mPreviewImageRect.width / mPreviewImageRect.height;
            float textureAR = mPreviewImage.width / (float)mPreviewImage.height;
            // Ratio differences of 0.01 or less are ignored.
            if (Mathf.Abs(containerAR - textureAR) > 0.01f)
            {
                float newWidth = mPreviewImageRect.width * (textureAR / containerAR);
                float xOffset = (mPreviewImageRect.width - newWidth) * 0.5f;
                mPreviewImageRect.width = newWidth;
                mPreviewImageRect.x += xOffset;

                // The background shrinks by xOffset on both sides, and the star and medals move
                // inward by it to stay on the narrowed image; a texture wider than the rect gives
                // a negative offset, which widens the rect and moves them outward.
                mPreviewImageBGRect.xMin += xOffset;
                mPreviewImageBGRect.xMax -= xOffset;

                mIconStarRect.x -= xOffset;

                m_goldTrick.x -= xOffset;
                m_goldRace.x += xOffset;
                m_silverTrick.x -= xOffset;
                m_silverRace.x += xOffset;
                m_bronzeTrick.x -= xOffset;
                m_bronzeRace.x += xOffset;
            }
        }
    }

    // medals in two columns of three (gold on top), vertically centered in the area, beside the round buttons on its edges: race at the left, trick at the right
    public static void GetAchievementRects(Rect p_area, float p_scale, out Rect o_bronzeTrick, out Rect o_silverTrick, out Rect o_goldTrick, out Rect o_bronzeRace, out Rect o_silverRace, out Rect o_goldRace)
    {
        // With a tile centred at y 100, gold starts at 100 - 1.5*size, so the three stacked medals
        // span 3*size centred on 100.
        float size = MyConst.Rects.COIN_INDICATOR_SIZE * p_scale;
        o_goldRace = new Rect(p_area.xMin + 52.5f * p_scale, p_area.center.y - 1.5f * size, size, size);
        o_silverRace = new Rect(o_goldRace.x, o_goldRace.y + size, size, size);
        o_bronzeRace = new Rect(o_goldRace.x, o_goldRace.y + 2f * size, size, size);
        float trickX = p_area.xMax - 52.5f * p_scale - size;
        o_goldTrick = new Rect(trickX, o_goldRace.y, size, size);
        o_silverTrick = new Rect(trickX, o_silverRace.y, size, size);
        o_bronzeTrick = new Rect(trickX, o_bronzeRace.y, size, size);
    }
}
