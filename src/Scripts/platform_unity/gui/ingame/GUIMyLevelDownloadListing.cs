/*
 * Draws one row of a downloadable-level list: a preview icon, the level name, download and play
 * counts, and buttons to download, play, delete or show an error popup. The constructor lays out
 * every rect from the row rect and checks the local level folder to see whether the level is
 * already there. While a download runs, DrawActive polls that folder on frames divisible by 25.
 * Once the level is local, DrawActive loads it a single time to compare its hashes against stored
 * values and sets a warning text when they differ. The actions are callbacks supplied by the
 * owner, and Delete resets the per-level state so these checks run again.
 */
using System;
using UnityEngine;

public class GUIMyLevelDownloadListing : GUIMyElement
{
    /// <summary>
    /// While true, clicks on the main button are ignored and it shows WebDatabase.Progress as a
    /// percentage; DrawActive clears it when polling finds the local file.
    /// </summary>
    public bool m_isDownloading = false;

    private Action m_onDownloadFunction;
    private Action m_onPlayFunction;
    private Action m_onDeleteFunction;
    private Action<string, string> m_onShowErrorPopup;

    private Texture2D m_icon = null;
    private Rect m_levelIconBGRect;
    private Rect m_levelIconRect;

    private string m_textLevelName;
    private string m_textError;
    private string m_textDownloads;
    private string m_textPlays;
    private Rect m_textNameRect;
    private Rect m_iconDownloadsRect;
    private Rect m_textDownloadsRect;
    private Rect m_iconPlaysRect;
    private Rect m_textPlaysRect;

    private Rect m_downloadBtnRect;
    private Rect m_deleteBtnRect;
    private Rect m_errorBtnRect;

    private bool m_isMetaModified = false;
    /// <summary>
    /// Makes the hash check run once; Delete clears it so that a redownloaded level is checked
    /// again.
    /// </summary>
    private bool m_isModifiedChecked = false;
    private bool m_isAlreadyDownloaded = false;

    /// <summary>
    /// Shared by all listings, so at most one hash-check load starts per frame.
    /// </summary>
    private static int s_lastModifiedCheckedFrame = -1;

    public Texture2D Icon
    {
        get
        {
            return m_icon;
        }
        // Setting a new icon re-lays the icon, background and text rects to the texture's aspect
        // ratio.
        set
        {
            m_icon = value;
            UpdateIconAspectRatio();
        }
    }

    public bool IsMetaModified
    {
        get
        {
            return m_isMetaModified;
        }
    }

    /// <summary>
    /// Drawn in the placeholder box while m_icon is null.
    /// </summary>
    public string m_previewImageReplacementString = "loading...";

    public GUIMyLevelDownloadListing(Rect p_rect, Texture2D p_icon, string p_levelName, float p_trickLevelTime, float p_sizeInMB, int p_width, int p_length, int p_downloadsCount, int p_playsCount,
        Action p_onDownloadFunction, Action p_onPlayFunction, Action p_onDeleteFunction, Action<string, string> p_onShowErrorPopup)
        : base(p_rect, p_levelName, true)
    {
        this.m_icon = p_icon;
        this.m_onDownloadFunction = p_onDownloadFunction;
        this.m_onPlayFunction = p_onPlayFunction;
        this.m_onDeleteFunction = p_onDeleteFunction;
        this.m_onShowErrorPopup = p_onShowErrorPopup;

        // The icon is inset 8 pixels at the top, bottom and left; UpdateIconAspectRatio sets its
        // width.
        m_levelIconRect = new Rect(p_rect);
        m_levelIconRect.yMin += 8f;
        m_levelIconRect.yMax -= 8f;
        m_levelIconRect.xMin += 8f;

        // The icon width must be known before the rects below are built, because the text rects
        // are placed from the icon's right edge.
        UpdateIconAspectRatio();

        m_levelIconBGRect = new Rect(m_levelIconRect);
        m_levelIconBGRect.xMin = m_levelIconBGRect.xMin - 8f;
        m_levelIconBGRect.yMin = m_levelIconBGRect.yMin - 8f;
        m_levelIconBGRect.xMax = m_levelIconBGRect.xMax + 8f;
        m_levelIconBGRect.yMax = m_levelIconBGRect.yMax + 8f;

        m_textNameRect = new Rect(m_levelIconRect);
        // The name sits 10 pixels right of the icon and is 30 pixels tall.
        m_textNameRect.x += m_textNameRect.width + 10f;
        m_textNameRect.y += 2f;
        m_textNameRect.height = 30f;

        m_textDownloadsRect = new Rect(m_textNameRect);
        // The downloads text fills the bottom 30 pixels of the icon's height and is 190 wide; its
        // icon is a 33 pixel square directly above it.
        m_textDownloadsRect.yMin = m_levelIconRect.yMax - 30f;
        m_textDownloadsRect.yMax = m_levelIconRect.yMax;
        m_textDownloadsRect.width = 190f;

        m_iconDownloadsRect = new Rect(m_textDownloadsRect);
        m_iconDownloadsRect.yMin -= 33f;
        m_iconDownloadsRect.width = 33f;
        m_iconDownloadsRect.height = 33f;

        m_textPlaysRect = new Rect(m_textDownloadsRect);
        // The plays text starts 40 pixels after the downloads text ends.
        m_textPlaysRect.x += m_textPlaysRect.width + 40f;

        m_iconPlaysRect = new Rect(m_textPlaysRect);
        m_iconPlaysRect.yMin -= 33f;
        m_iconPlaysRect.width = 33f;
        m_iconPlaysRect.height = 33f;

        m_textLevelName = p_levelName;
        m_textError = string.Empty;
        m_textDownloads = UtilityGUI.FormatBigNumber(p_downloadsCount);
        m_textPlays = UtilityGUI.FormatBigNumber(p_playsCount);

        // Rich-text size tags: a 3.456 MB level shows "(3.46Mb)" at size 19 after the count at
        // size 25.
        m_textDownloads = "<size=25>" + m_textDownloads + "</size><size=19>  (" + p_sizeInMB.ToString("0.00") + "Mb)</size>";
        m_textPlays = "<size=25>" + m_textPlays + "</size><size=19></size>";

        m_downloadBtnRect = new Rect(m_levelIconRect);
        // The main button is a BTN_SIZE_CIRCLE square, 10 pixels in from the row's right edge and
        // centred vertically on the icon.
        m_downloadBtnRect.x = rect.xMax - MyConst.BTN_SIZE_CIRCLE - 10f;
        m_downloadBtnRect.width = MyConst.BTN_SIZE_CIRCLE;
        m_downloadBtnRect.height = MyConst.BTN_SIZE_CIRCLE;
        m_downloadBtnRect.center = new Vector2(m_downloadBtnRect.center.x, m_levelIconRect.center.y);

        m_deleteBtnRect = new Rect(m_downloadBtnRect);
        // The delete button is 60% of the main button's size, 20 pixels to its left and aligned to
        // its bottom; the error button has the same size, 20 pixels further left and aligned to
        // the main button's top.
        m_deleteBtnRect.height *= 0.6f;
        m_deleteBtnRect.width = m_deleteBtnRect.height;
        m_deleteBtnRect.x -= m_deleteBtnRect.width + 20f;
        m_deleteBtnRect.y += m_downloadBtnRect.height - m_deleteBtnRect.height;

        m_errorBtnRect = new Rect(m_deleteBtnRect);
        m_errorBtnRect.y = m_downloadBtnRect.yMin;
        m_errorBtnRect.x -= m_errorBtnRect.width + 20f;

        UpdateIsDownloadedState();
    }

    public void UpdateIconAspectRatio()
    {
        if (m_icon != null)
        {
            // Width follows the texture's aspect at a fixed height: an icon 60 high with a 400 by
            // 300 texture gets a width of 80; with no icon it is square.
            m_levelIconRect.width = m_levelIconRect.height * (m_icon.width / (float)m_icon.height);
        }
        else
        {
            m_levelIconRect.width = m_levelIconRect.height;
        }

        // The background reaches 8 pixels beyond the icon on every side.
        m_levelIconBGRect = new Rect(m_levelIconRect);
        m_levelIconBGRect.xMin = m_levelIconBGRect.xMin - 8f;
        m_levelIconBGRect.yMin = m_levelIconBGRect.yMin - 8f;
        m_levelIconBGRect.xMax = m_levelIconBGRect.xMax + 8f;
        m_levelIconBGRect.yMax = m_levelIconBGRect.yMax + 8f;

        // The text rects follow the icon's new right edge, keeping the 10 and 40 pixel gaps.
        m_textNameRect.x = m_levelIconRect.xMax + 10f;

        m_textDownloadsRect.x = m_textNameRect.xMin;
        m_iconDownloadsRect.x = m_textDownloadsRect.xMin;

        m_textPlaysRect.x = m_textDownloadsRect.xMax + 40f;
        m_iconPlaysRect.x = m_textPlaysRect.xMin;
    }


    public void UpdateIsDownloadedState()
    {
        // Looks for a local .lvl1 file whose name equals text; this only ever sets the flag, and
        // Delete is what clears it.
        string[] localLevels = UtilityPlatformIO.GetFileNames(Urls.LOCAL_LEVEL_ROOT_FILEPATH, "*.lvl1", ".lvl1");
        for (int i = 0; i < localLevels.Length; i++)
        {
            if (localLevels[i] == text)
            {
                m_isAlreadyDownloaded = true;
                break;
            }
        }
    }

    public override void DrawActive(GUIMyISoundHandler pSound)
    {
        GUISkin oldGUISkin = null;
        // In the LevelEditor scene the row draws with MyConst.FBGUISkin, and the previous skin is
        // put back at the end of the method.
        if (Application.loadedLevelName == "LevelEditor")
        {
            oldGUISkin = GUI.skin;
            GUI.skin = MyConst.FBGUISkin;
        }

        // Once polling finds the file, the row is made active and the download state ends.
        if (m_isDownloading && Time.frameCount % 25 == 0)
        {
            UpdateIsDownloadedState();
            if (m_isAlreadyDownloaded)
            {
                isActive = true;
                m_isDownloading = false;
            }
        }

        // The hash check runs only for local levels, once per listing, and only if no other
        // listing started one this frame.
        if (!m_isModifiedChecked && m_isAlreadyDownloaded && s_lastModifiedCheckedFrame != Time.frameCount)
        {
            m_isModifiedChecked = true;
            s_lastModifiedCheckedFrame = Time.frameCount;
            UtilityLevelSerialization.LoadLevel(this.text, false, true, true, true, true, delegate(LevelLogicLoadSave.LoadedData p_data)
            {
                // The meta counts as modified when its loaded hash is missing or differs from the
                // stored one; the data hash must also be present and match its stored value. Any
                // failure sets the warning text, which in turn shows the error button.
                m_isMetaModified = p_data.MetaHash == null || p_data.MetaHash != DB.GetString(DBVars.LevelHash(this.text, true));
                bool correctHash = p_data.DataHash != null && p_data.MetaHash != null;
                correctHash &= p_data.DataHash == DB.GetString(DBVars.LevelHash(this.text, false));
                correctHash &= !m_isMetaModified;
                if (!correctHash)
                {
                    m_textError = "<color=#f9e484ff><size=19>No score submitted" +
                                  "\nno XP received." +
                                  "\nTo view and submit highscores" +
                                  "\nupload your new level or" +
                                  "\nredownload modified level.</size></color>";
                }
            });
        }

        GUI.Box(this.rect, string.Empty);
        GUI.Box(m_levelIconBGRect, string.Empty, "v3_image_overlay");

        if (m_icon == null)
        {
            GUI.Box(m_levelIconRect, m_previewImageReplacementString, "v3_black_screen");
        }
        else
        {
            GUI.DrawTexture(m_levelIconRect, m_icon);
        }

        GUI.Label(m_textNameRect, m_textLevelName, "v3_label_middle_left");
        GUI.Label(m_textDownloadsRect, m_textDownloads, "v3_label_middle_left");
        GUI.Label(m_textPlaysRect, m_textPlays, "v3_label_middle_left");
        GUI.Label(m_iconDownloadsRect, string.Empty, "v3_btn_download");
        GUI.Label(m_iconPlaysRect, string.Empty, "v3_btn_play");

        // The error button appears only when a popup callback exists and a warning text was set.
        if (this.m_onShowErrorPopup != null && !String.IsNullOrEmpty(this.m_textError) && GUI.Button(m_errorBtnRect, string.Empty, "v3_btn_help_red"))
        {
            this.m_onShowErrorPopup("Modified Level?", this.m_textError);
        }

        if (m_isAlreadyDownloaded)
        {
            if (GUIMySound.GUISoundButton(m_downloadBtnRect, string.Empty, pSound, "v3_btn_play"))
            {
                // Clicks are ignored while a download runs.
                if (m_isDownloading)
                {
                    // block
                }
                else if (this.m_onPlayFunction != null)
                {
                    this.m_onPlayFunction();
                }
            }
        }
        else
        {
            string style;
            string downloadText;
            if (m_isDownloading)
            {
                style = "v3_btn_toggle_empty";
                // The percentage is truncated: a progress of 0.456 shows 45%.
                downloadText = "<size=19>" + (int)(WebDatabase.Progress * 100f) + "%</size>";
            }
            else
            {
                style = "v3_btn_download";
                downloadText = string.Empty;
            }

            if (GUIMySound.GUISoundButton(m_downloadBtnRect, downloadText, pSound, style))
            {
                if (m_isDownloading)
                {
                    // block
                }
                else if (this.m_onDownloadFunction != null)
                {
                    this.m_onDownloadFunction();
                }
            }
        }

        // The delete button is offered only for levels that are local.
        if (this.m_onDeleteFunction != null && m_isAlreadyDownloaded && GUIMySound.GUISoundButton(m_deleteBtnRect, string.Empty, pSound, "v3_btn_delete"))
        {
            this.m_onDeleteFunction();
        }

        if (oldGUISkin != null)
        {
            GUI.skin = oldGUISkin;
        }
    }

    public void Delete()
    {
        if (m_isMetaModified)
        {
            // A modified level drops its icon, so the placeholder box is drawn until a new icon is
            // set.
            this.m_icon = null; // Force new load
        }

        // Clearing these lets a later download repeat the file poll and the single hash check.
        this.m_isAlreadyDownloaded = false;
        this.m_isModifiedChecked = false;
        this.m_isMetaModified = false;
        this.m_textError = string.Empty;
    }
}
