/*
 * Shows a highscores popup with six tabs. The first tab holds local scores read from the device
 * database. The friends, 24 hours, 7 days, 30 days and all time tabs are filled from one
 * asynchronous server request. The constructor lays out a left box (heading, rank, player score)
 * and a right Top 10 box for each tab, and puts placeholder text in every right box. The GetScore
 * callback then replaces that text with an error message, or with the parsed tab contents and the
 * starting tab. Replay buttons store a GhostData in m_ghostToRun, and Update waits for its
 * download, showing a loading popup meanwhile, before starting the ghost replay.
 */
using UnityEngine;
using System;
using System.Linq;

/*
 * Its recommended to use a parent
*/
public class GUIWindowHighscoresPopup : GUIMyWindowPopupBase
{
    /// <summary>
    /// Width handed to the tab box; the tab buttons themselves are repositioned later with
    /// SetTabButtonRect.
    /// </summary>
    private const float TAB_WIDTH = 60f;

    /// <summary>
    /// Receives SendMessage calls for close and restart, and its type decides the level-specific
    /// formatting throughout.
    /// </summary>
    private GUIBase m_parent;
    /// <summary>
    /// Only passed on to the friends popup.
    /// </summary>
    private GUIMyWindowBase m_parentWindow;

    /// <summary>
    /// Ghost chosen by a replay button; Update polls it until its replay data has finished
    /// downloading, then clears it.
    /// </summary>
    private GhostData m_ghostToRun;
    /// <summary>
    /// Loading popup shown while m_ghostToRun downloads; it is null when none is open, which lets
    /// Update open it only once.
    /// </summary>
    private GUIMyWindowPopupBase m_ghostLoadingPopup;

    private string m_tableName;
    /// <summary>
    /// Kept so the friends button can reopen the friends popup with the same score.
    /// </summary>
    private int m_score;

    public GUIWindowHighscoresPopup(GUIBase parent, GUIMyWindowBase parentWindow, string tableName, bool isNewRecord, int score) : base(parent)
    {
        m_parent = parent;
        m_parentWindow = parentWindow;
        m_tableName = tableName;
        m_score = score;

        //
        // Box backgrounds and title
        //

        // Main box
        Rect areaRect = new Rect(MyConst.MF_POPUP_FULLSCREEN_RECT);

        // With banner ads the area moves below the banner. yMin converts the banner's physical
        // pixel height into the reference units used by MyConst: a 90-pixel banner on a
        // 1440-pixel-tall screen with a 720 reference height gives 45.
        if (AD_AdsManager.IsShowingBannerAds)
        {
            float yMin = MyConst.ADS_BANNER_PIXEL_HEIGHT * ((float)MyConst.SCREEN_HEIGHT / Screen.height);

            // How far the area's bottom would pass the reference screen bottom after the move;
            // when that is positive, the top is pulled back up by at most 18 units.
            float yMax = yMin + areaRect.yMax - MyConst.SCREEN_HEIGHT;

            if (yMax > 0f)
            {
                yMin -= Mathf.Min(yMax, 18f);
            }

            areaRect.yMin = yMin;
            // The bottom is shifted by the same offset minus fixed margins, but never ends more
            // than 18 units below the reference screen height.
            areaRect.yMax = Mathf.Min(areaRect.yMax + (yMin - 20f - 23.099998f), MyConst.SCREEN_HEIGHT + 18f);
        }

        // Button rect
        Rect btnRect = new Rect(25f, MyConst.SCREEN_HEIGHT - 20f - 5f - 142.5f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);

        // Left box
        float leftBoxWidth = 345f;

        // Left box outter
        Rect outterBoxRect = new Rect(btnRect);
        // The outer box spans six button heights above the bottom button plus a 5-unit margin,
        // enclosing the column of six tab buttons placed further down.
        outterBoxRect.yMin = btnRect.yMax - 6f * btnRect.height - 5f;
        outterBoxRect.yMax += 5f;
        outterBoxRect.xMin -= 5f;
        outterBoxRect.xMax += 20f;
        AddElement(new GUIMyBox(outterBoxRect, string.Empty, "v3_box_outter"));

        // Left box
        Rect leftBoxRect = new Rect(outterBoxRect);
        // The left box starts just right of the button column and is 10 units taller than the
        // outer box on each side.
        leftBoxRect.xMin = (btnRect.xMax + 5f);
        leftBoxRect.width = leftBoxWidth;
        leftBoxRect.yMin -= 10f;
        leftBoxRect.yMax += 10f;
        AddElement(new GUIMyBoxWithHeading(leftBoxRect, "Highscores", GUIMyBoxWithHeading.Size.BIG));

        // Right box
        float rightBoxHeight = leftBoxRect.height * 0.72f;
        // The right box is 72% of the left box's height with a 1.415 width-to-height ratio, sits
        // 20 units right of the left box, and is aligned toward the screen bottom.
        float rightBoxWidth = rightBoxHeight * 1.415f;
        Rect rightBoxRect = new Rect(btnRect.xMax + leftBoxWidth + 20f, MyConst.SCREEN_HEIGHT - rightBoxHeight - 10f - 47.5f, rightBoxWidth, rightBoxHeight);

        //
        // Tabs
        //

        GUIMyContainer[] tabs = new GUIMyContainer[6];
        // One container and one background box per tab; bgBoxes keeps the references so the server
        // callback can rewrite their body text later.
        GUIMyBoxWithHeading[] bgBoxes = new GUIMyBoxWithHeading[6];

        for (int x = 0; x < 6; x++)
        {
            tabs[x] = new GUIMyContainer();
            bgBoxes[x] = AddRightBoxBackground(tabs[x], rightBoxRect, x);

            // Placeholder that stays until the GetScore callback overwrites it.
            bgBoxes[x].m_bodyText = "Loading highscores please wait...";
        }

        // First tab is local tab
        getLocalTab(tabs[0], leftBoxRect, rightBoxRect, isNewRecord, score, tableName);

        // Create tab box
        GUIMyTabBox tabBox = new GUIMyTabBox(areaRect, TAB_WIDTH, new string[6] { string.Empty, string.Empty, "24h", "7d", "30d", "all" },
            tabs, Color.white, MyConst.NOT_SELECTED_TAB_COLOR_FACTOR);
        // The local and friends tabs use icon buttons; tabs 2-5 use empty toggle buttons that
        // carry the "24h", "7d", "30d" and "all" labels.
        tabBox.SetTabButtonStyle(0, "v3_btn_account");
        tabBox.SetTabButtonStyle(1, "v3_btn_community");

        // Set tab button styles and rects
        for (int x = 2; x < 6; x++)
        {
            tabBox.SetTabButtonStyle(x, "v3_btn_toggle_empty");
        }

        // Stacks the buttons upward from the bottom: tab 5 gets the starting btnRect and tab 0
        // sits five button heights above it, so the column reads top to bottom in tab order.
        for (int x = 5; x >= 0; --x)
        {
            tabBox.SetTabButtonRect(x, btnRect);
            btnRect.y -= btnRect.height;
        }

        AddElement(tabBox);

        //
        // Server scores tabs
        //

        WebDatabase.GetScore(parent, tableName, (string serverAnswer) =>
               {
                   // On the error path all six tabs show the same message: a connection hint for a
                   // null answer, otherwise the raw server answer. The message is wrapped in a
                   // yellow rich-text color tag.
                   if (WebDatabase.ResultCodes.IsAnyError(serverAnswer))
                   {
                       for (int x = 0; x < 6; x++)
                       {
                           if (serverAnswer == null)
                           {
                               bgBoxes[x].m_bodyText = "Could not load highscores!\nPlease check your internet connection!";
                           }
                           else
                           {
                               bgBoxes[x].m_bodyText = "Sorry!\nServer error!\n" + serverAnswer;
                           }

                           bgBoxes[x].m_bodyText = "<color=#f9e484ff>" + bgBoxes[x].m_bodyText + "</color>";
                       }
                   }
                   else
                   {
                       // The success path first clears every placeholder, so a tab that gets no
                       // content keeps an empty background.
                       for (int x = 0; x < 6; x++)
                       {
                           bgBoxes[x].m_bodyText = string.Empty;
                       }

                       // The answer is ';'-separated. Six parts means a details section followed
                       // by the friends, 24h, 7d, 30d and all-time data. Exactly four parts is
                       // treated as offline mode, holding only the four time-range tabs.
                       string[] scoresTabs = serverAnswer.Split(new char[] { ';' });

                       bool isOfflineMode = scoresTabs.Length == 4;

                       // Validate tabs count (tab 0 is server answer status and not actual score tab)
                       if (!isOfflineMode && scoresTabs.Length != 6)
                       {
                           // A wrong part count is only logged; parsing continues with the parts
                           // that exist.
                           Debug.LogError("GUIWindowHighscoresPopup: getTab: Format error in " + serverAnswer);
                       }

                       string[] homescreenDetails = null;

                       if (!isOfflineMode)
                       {
                           // Validate home screen answer
                           homescreenDetails = scoresTabs[0].Split(new char[] { '#' });

                           // Part 0 is '#'-separated and expected to hold ten fields; a wrong
                           // count is logged but the fields are still used.
                           if (homescreenDetails.Length != 10)
                           {
                               Debug.LogError("GUIWindowHighscoresPopup: getTab: Format error in " + scoresTabs[0] + " (" + serverAnswer + ")");
                           }

                           // Update cached account name
                           if (WebDatabase.IsFacebookLogin)
                           {
                               // Field 0 of the details refreshes the cached account name, only
                               // for Facebook logins.
                               WebDatabase.UpdateCachedAccountName(homescreenDetails[0]);
                           }
                       }

                       if (isOfflineMode)
                       {
                           // In offline mode the friends tab shows a prompt to set a player name.
                           // scoresTabs[0..3] fill tabs 2..5, each with the set-name button in its
                           // left box.
                           AddFriendsOfflineTab(tabs[1], leftBoxRect, rightBoxRect, bgBoxes[1]);

                           for (int x = 1; x < 5; x++)
                           {
                               getTabOffline(tabs[x + 1], leftBoxRect, rightBoxRect, scoresTabs[x - 1], x + 1);
                           }
                       }
                       else
                       {
                           // Show PlayerScore and PlayerRank from server answer
                           for (int x = 0; x < 5; x++)
                           {
                               // Tab x+1 takes its rank from detail field x+5 and its list from
                               // part x+1. Its score comes from detail field x+1, except the
                               // all-time tab (x = 4), which reuses field 1. For example, x = 2
                               // fills the 7-day tab with score field 3, rank field 7 and data
                               // part 3.
                               getTab(tabs[x + 1], leftBoxRect, rightBoxRect, x == 4 ? homescreenDetails[1] : homescreenDetails[x + 1],
                                   homescreenDetails[x + 5], scoresTabs[x + 1], isNewRecord, x + 1);
                           }

                           // Create friends tab
                           AddFriendsTabButton(tabs[1], leftBoxRect, scoresTabs[1].Length > 0, tableName, isNewRecord);
                       }

                       // Select correct start tab
                       if (isOfflineMode || scoresTabs[1].Length == 0)
                       {
                           // Starts on the 24-hour tab when offline or when the friends part is
                           // empty, otherwise on the friends tab.
                           tabBox.mSelectedTab = 2;
                       }
                       else
                       {
                           tabBox.mSelectedTab = 1;
                       }
                   }
               });

        // Common buttons (back and restart)

        Rect commonBtnRect = new Rect(0f, 0f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        // The home button is centered on the left box's bottom edge, 67.5 units in from its left
        // side.
        commonBtnRect.center = new Vector2(leftBoxRect.xMin + 20f + 47.5f, leftBoxRect.yMax);

        // The restart button exists only in the "Game" scene and sits one button width plus 10
        // units right of the home button.
        if (Application.loadedLevelName == "Game")
        {
            Rect restartBtnRect = new Rect(commonBtnRect);
            restartBtnRect.x += restartBtnRect.width + 10f;
            AddElement(new GUIMyButton(restartBtnRect, string.Empty, delegate()
            {
                // The action is left to the parent, which receives it as a SendMessage call by
                // method name.
                m_parent.SendMessage("OnHighscoresRestartBtn");
            }, true, "v3_btn_restart"));
        }

        AddElement(new GUIMyButton(commonBtnRect, string.Empty, delegate()
        {
            m_parent.SendMessage("OnHighscoresCloseBtn");
        }, true, "v3_btn_home"));
    }

    public override void Update()
    {
        base.Update();

        // On Enter
        if (Application.loadedLevelName != "Game")
        {
            // Outside the "Game" scene, releasing Enter acts like the home button.
            bool isEnterReleased = Input.GetKeyUp(KeyCode.Return);

            // s_keyPressedFrameNum is shared by popups; recording the frame here stops another
            // popup from handling the same key release in this frame.
            bool isKeyFreeThisFrame = GUIMyWindowPopupBtnActionBase.s_keyPressedFrameNum != Time.frameCount;

            if (isEnterReleased && isKeyFreeThisFrame)
            {
                GUIMyWindowPopupBtnActionBase.s_keyPressedFrameNum = Time.frameCount;

                m_parent.SendMessage("OnHighscoresCloseBtn");

                // The click sound plays only when the parent has an AudioSource.
                if (m_parent.GetComponent<AudioSource>() != null)
                {
                    m_parent.GetComponent<AudioSource>().PlayOneShot(MyConst.Sounds.BTN_CLICK, 0.5f);
                }
            }
        }

        //
        // Ghost replay
        //

        if (m_ghostToRun != null)
        {
            // Replay starts only once the download progress is exactly 1; until then the loading
            // popup stays open.
            if (m_ghostToRun.ReplayDataDownloadProgress == 1f)
            {
                if (m_ghostLoadingPopup != null)
                {
                    m_ghostLoadingPopup.Close();
                    m_ghostLoadingPopup = null;
                }

                // If the download finished without data, the ghost is dropped without a replay.
                if (m_ghostToRun.ReplayData != null)
                {
                    PlayerReplay.ReplayGhost(m_ghostToRun.ReplayData, m_ghostToRun.Name, m_ghostToRun.Score);
                }

                m_ghostToRun = null;
            }
            else if (m_ghostLoadingPopup == null)
            {
                // The null check on the field makes later frames reuse this popup instead of
                // opening another.
                m_ghostLoadingPopup = UtilityGUI.ShowLoadingPopup(m_parent, this);
            }
        }
    }

    public void SetGhostToRun(GhostData p_ghostToRun)
    {
        // Lets other windows queue a ghost; Update then handles the loading popup and the replay.
        m_ghostToRun = p_ghostToRun;
    }

    //
    // Privates
    //

    private void getLocalTab(GUIMyContainer p_container, Rect p_leftBoxRect, Rect p_rightBoxRect, bool p_isNewRecord, int p_score, string p_tableName)
    {
        // Compute rank for display
        string rank = "1st";

        // Rank is computed only for level parents; other parents keep "1st".
        if (m_parent is GUILevelBase)
        {
            GUILevelBase parentLevel = (GUILevelBase)m_parent;

            int rankIndex = 0;

            // Scans the ten stored local slots and stops at the first one whose score equals the
            // given score or satisfies isBetterScore(found, given). If no slot matches, the index
            // ends at 10. FormatRank receives this zero-based index as text.
            for (; rankIndex < 10; rankIndex++)
            {
                int foundScore = DB.GetInt(DBVars.LocalScore(p_tableName, rankIndex));

                if (foundScore == p_score || parentLevel.isBetterScore(foundScore, p_score))
                {
                    break;
                }
            }

            rank = UtilityGUI.FormatRank(rankIndex.ToString());
        }

        // Add left box elements
        AddLeftBoxElements(p_container, p_leftBoxRect, 0, rank, p_isNewRecord, p_score);

        // Get Top10 rects
        Rect top10BoxRect, top10BoxRectTextArea, top10BoxRectScoreArea, replayBtnRect;
        // GetTop10Rects derives the Top 10 box, its name and score columns, and the replay button
        // position from the right box.
        GetTop10Rects(p_rightBoxRect, out top10BoxRect, out top10BoxRectTextArea, out top10BoxRectScoreArea, out replayBtnRect);

        // Create top 10 white background                                
        p_container.Add(new GUIMyBox(top10BoxRect, string.Empty, "v3_box_inner"));

        // Add texts
        p_container.Add(new GUIMyText(top10BoxRectTextArea, "Best local scores", "v3_score_left"));
        
        // Level parents list their local top ten; other parents show only the XP sum.
        string localTopScoreText;

        if (m_parent is GUILevelBase)
        {
            // Scores are divided by 1000 for speed levels; trick levels show whole points.
            bool isSpeedScore = !GUILevelBase.IsTrickDetectedLevel;

            // The table name comes from the parent level here, not from p_tableName.
            string tableName = ((GUILevelBase)m_parent).GetHighscoresTableName();
            localTopScoreText = string.Empty;

            for (int x = 0; x < 10; x++)
            {
                int localScore = DB.GetInt(DBVars.LocalScore(tableName, x));

                // Slots holding -1 are skipped and add no line.
                if (localScore != -1)
                {
                    if (localTopScoreText.Length > 0)
                    {
                        localTopScoreText += "\n";
                    }

                    if (isSpeedScore)
                    {
                        // Shown with three decimals and a comma as separator, so 12345 becomes
                        // "12,345".
                        localTopScoreText += (localScore / 1000f).ToString("0.000").Replace(".", ",");
                    }
                    else
                    {
                        // No decimal points (because it does not make sense for trick games)
                        localTopScoreText += UtilityGUI.FormatBigNumber(localScore);
                    }
                }
            }

            // Add replay button
            string localReplay = DB.GetString(DBVars.LocalReplay(tableName));

            // The replay button appears only when a local replay string is stored and the level is
            // replayable.
            if (!string.IsNullOrEmpty(localReplay) && ((GUILevelBase)m_parent).IsReplayable())
            {
                p_container.Add(new GUIMyButton(replayBtnRect, "Replay", delegate()
                {
                    // Queues the local ghost; Update shows the loading popup until it is ready.
                    m_ghostToRun = new PlayerGhostData(m_tableName);
                }, true, "v3_btn_replay"));
            }
        }
        else
        {
            localTopScoreText = UtilityGUI.FormatBigNumber(DB.GetInt(DBVars.XPSum));
        }

        p_container.Add(new GUIMyText(top10BoxRectScoreArea, localTopScoreText, "v3_score_right"));
    }

    /// <summary>
    /// Online tab: parses this tab's rank and score for the left box, then builds the right box
    /// from the server list; a score that does not parse becomes 0.
    /// </summary>
    private void getTab(GUIMyContainer container, Rect p_leftBoxRect, Rect p_rightBoxRect, string playerScore, string playerRank, string data, bool isNewRecord, int p_index)
    {
        playerRank = UtilityGUI.FormatRank(playerRank);

        int score;

        if (!int.TryParse(playerScore, out score))
        {
            score = 0;
        }

        // Left box
        AddLeftBoxElements(container, p_leftBoxRect, p_index, playerRank, isNewRecord, score);

        // Right box
        getTab(container, p_leftBoxRect, p_rightBoxRect, data, p_index);
    }

    /// <summary>
    /// Offline time-range tab: there is no rank or score, only the set-name button on the left and
    /// the server list on the right.
    /// </summary>
    private void getTabOffline(GUIMyContainer container, Rect p_leftBoxRect, Rect p_rightBoxRect, string data, int p_index)
    {
        AddSetPlayerNameButton(container, p_leftBoxRect);

        // Right box
        getTab(container, p_leftBoxRect, p_rightBoxRect, data, p_index);
    }

    /// <summary>
    /// Builds a right Top 10 box from data, a '#'-separated list of alternating names and scores;
    /// an empty string gives an empty list.
    /// </summary>
    private void getTab(GUIMyContainer container, Rect p_leftBoxRect, Rect p_rightBoxRect, string data, int p_index)
    {
        // Get top 10 from server answer
        string[] scoresDataSplit;

        if (data.Length > 0)
        {
            scoresDataSplit = data.Split(new char[] { '#' });
        }
        else
        {
            scoresDataSplit = new string[0];
        }

        // Get Top10 rects
        Rect top10BoxRect, top10BoxRectTextArea, top10BoxRectScoreArea, replayBtnRect;
        GetTop10Rects(p_rightBoxRect, out top10BoxRect, out top10BoxRectTextArea, out top10BoxRectScoreArea, out replayBtnRect);

        // Create top 10 white background                        
        container.Add(new GUIMyBox(top10BoxRect, string.Empty, "v3_box_inner"));

        // Server answer may include the replay button

        GUIMyElementBase replayButton = null;

        // Add server answer part
        string textStr = string.Empty;
        string scoreStr = string.Empty;

        // Speed formatting applies only to level parents that are not trick levels; all other
        // cases use big-number formatting.
        bool isSpeedScore = m_parent is GUILevelBase && !GUILevelBase.IsTrickDetectedLevel;

        for (int x = 0; x < scoresDataSplit.Length; x += 2)
        {
            // A name containing '?' loses its first two characters. The change is written back
            // into the array, so the replay popup later receives the trimmed names too.
            if (scoresDataSplit[x].Contains("?"))
            {
                scoresDataSplit[x] = scoresDataSplit[x].Substring(2);
            }

            // Names
            string playerName = scoresDataSplit[x];
            string playerScoreStr = scoresDataSplit[x + 1];

            // The current player's row gets the same color in both columns, so the name and the
            // score stay visually paired.
            if (playerName == WebDatabase.CachedName)
            {
                textStr += "<color=#d03c01ff>";
            }

            textStr += playerName;

            if (playerName == WebDatabase.CachedName)
            {
                textStr += "</color>";
            }

            textStr += "\n";

            // Scores
            if (playerName == WebDatabase.CachedName)
            {
                scoreStr += "<color=#d03c01ff>";
            }

            int score;

            // Numeric scores are formatted like local ones (12345 shows as "12,345" on speed
            // levels); a non-numeric score is shown unchanged.
            if (int.TryParse(playerScoreStr, out score))
            {
                if (isSpeedScore)
                {
                    scoreStr += (score / 1000f).ToString("0.000").Replace(".", ",");
                }
                else
                {
                    // No decimal points (because it does not make sense for trick games)
                    scoreStr += UtilityGUI.FormatBigNumber(score);
                }
            }
            else
            {
                // In case score was not a number
                scoreStr += playerScoreStr;
            }

            if (playerName == WebDatabase.CachedName)
            {
                scoreStr += "</color>";
            }

            scoreStr += "\n";

            // Replay button
            if (m_parent is GUILevelBase && ((GUILevelBase)m_parent).IsReplayable() && x == 0 && int.TryParse(playerScoreStr, out score))
            {
                GhostData ghost = UtilityGhost.GetGhost(playerName, score);

                if (ghost != null)
                {
                    replayButton = new GUIMyButton(replayBtnRect, string.Empty, delegate()
                    {
                        // The download starts on click; Update waits for
                        // ReplayDataDownloadProgress to reach 1 before replaying.
                        ghost.Download(m_parent);
                        m_ghostToRun = ghost;
                    }, true, "v3_btn_replay");
                }
            }
        }

        // Level parents also get a button on the right box's bottom edge that opens the replay
        // selection popup with this tab's entries.
        if (m_parent is GUILevelBase)
        {
            // Create add replay button

            Rect addReplayBtnRect = new Rect(0f, 0f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
            addReplayBtnRect.center = new Vector2(p_rightBoxRect.center.x, p_rightBoxRect.yMax);
            container.Add(new GUIMyButton(addReplayBtnRect, string.Empty, delegate()
            {
                new GUIWindowSetReplayPopup((GUILevelBase)m_parent, this, scoresDataSplit);
            }, true, "v3_btn_replay"));
        }

        // Add replay button if necessary

        if (replayButton != null)
        {
            container.Add(replayButton);
        }

        // Add texts
        container.Add(new GUIMyText(top10BoxRectTextArea, textStr, "v3_score_left"));
        container.Add(new GUIMyText(top10BoxRectScoreArea, scoreStr, "v3_score_right"));
    }

    /// <summary>
    /// Fills a tab's left box: a heading with the tab name or a new-record message, the rank text,
    /// and a score box whose icon, label and style depend on the parent type.
    /// </summary>
    private void AddLeftBoxElements(GUIMyContainer p_container, Rect p_leftBoxRect, int p_tabIndex, string p_playerRank, bool p_isNewRecord, int p_score)
    {
        // Heading
        Rect leftBoxHeaderRect = new Rect(p_leftBoxRect);
        leftBoxHeaderRect.yMin += 59f;
        leftBoxHeaderRect.height = 60f;

        // A new record shows "New <tab> record!" at size 29; otherwise the heading is the tab name
        // alone at size 35.
        string newRecordText = p_isNewRecord
            ? "<size=29>New " + GetLeftBoxName(p_tabIndex) + " record!</size>"
            : "<size=35>" + GetLeftBoxName(p_tabIndex) + "</size>";
        p_container.Add(new GUIMyText(leftBoxHeaderRect, newRecordText, "v3_popup_text_big_fail"));

        // Rank
        float rankWidthHeight = 152f;
        Rect playerRankRect = new Rect(0f, 0f, rankWidthHeight, rankWidthHeight);
        // The rank is centered half its size above the left box center, since GUI y grows
        // downward.
        playerRankRect.center = p_leftBoxRect.center - 0.5f * Vector2.up * rankWidthHeight;
        p_container.Add(new GUIMyText(playerRankRect, p_playerRank, "v3_btn_toggle_empty"));

        // Score box
        float scoreXpWidthHeight = 0.215f * MyConst.Rects.LEVEL_END.height;

        Rect scoreBoxRect = new Rect(MyConst.Rects.LEVEL_END);
        scoreBoxRect.yMin = playerRankRect.yMax + 30;
        scoreBoxRect.height = 0.15f * MyConst.Rects.LEVEL_END.height;
        // The score box is 65% of the level-end width and centered under the rank. Its left edge
        // then moves right by half the icon size, and the icon overlaps that edge.
        scoreBoxRect.width *= 0.65f;
        scoreBoxRect.x = playerRankRect.center.x - scoreBoxRect.width * 0.5f;
        scoreBoxRect.xMin += scoreXpWidthHeight * 0.5f;

        // Race levels show the score as a precise time; all other parents show a big number.
        string playerScore = m_parent is GUIRaceLevel ? UtilityGUI.FormatTimeStringPrecise(p_score) : UtilityGUI.FormatBigNumber(p_score);
        string scoreStyle = "v3_score_level_end_box_blue";

        if (m_parent is GUITrickLevel || m_parent is GUIRaceLevel)
        {
            scoreStyle = "v3_score_level_end_box";
        }

        p_container.Add(new GUIMyText(scoreBoxRect, playerScore, scoreStyle));

        // Score icon
        Rect playerScoreIconRect = new Rect(scoreBoxRect);
        playerScoreIconRect.yMin = scoreBoxRect.center.y - 0.5f * scoreXpWidthHeight;
        // The icon is a square 21.5% of the level-end height, vertically centered on the score box
        // and straddling its left edge.
        playerScoreIconRect.xMin -= 0.5f * scoreXpWidthHeight;
        playerScoreIconRect.width = scoreXpWidthHeight;
        playerScoreIconRect.height = scoreXpWidthHeight;

        string scoreIconStyle = "v3_btn_xp";

        if (m_parent is GUITrickLevel)
        {
            scoreIconStyle = "v3_btn_star";
        }

        if (m_parent is GUIRaceLevel)
        {
            scoreIconStyle = "v3_btn_clock";
        }

        p_container.Add(new GUIMyText(playerScoreIconRect, string.Empty, scoreIconStyle));

        // Score description label
        Rect playerScoreLabelRect = new Rect(scoreBoxRect);
        playerScoreLabelRect.xMin = playerScoreIconRect.xMax;
        // The label fills the upper 55% of the score box, to the right of the icon.
        playerScoreLabelRect.height *= 0.55f;
        playerScoreLabelRect.y += 1.0f;

        string scoreLabelTooltip = "experience:";

        if (m_parent is GUIRaceLevel)
        {
            scoreLabelTooltip = "seconds:";
        }

        if (m_parent is GUITrickLevel)
        {
            scoreLabelTooltip = "score:";
        }

        string fontColor = "#cf3c00ff"; // Level End Title orange color

        // The label is orange for level parents and dark blue for all other parents.
        if (!(m_parent is GUILevelBase))
        {
            fontColor = "#294766ff";
        }

        p_container.Add(new GUIMyText(playerScoreLabelRect, "<size=21>" + "<color=" + fontColor + ">" + scoreLabelTooltip + "</color>" + "</size>", "v3_label_middle_left"));

    }

    private GUIMyBoxWithHeading AddRightBoxBackground(GUIMyContainer p_container, Rect p_rightBoxRect, int p_tabIndex)
    {
        // Background with a heading for a tab's right box; it is returned so the caller can change
        // its body text later.
        GUIMyBoxWithHeading container = new GUIMyBoxWithHeading(p_rightBoxRect, GetRightBoxName(p_tabIndex), GUIMyBoxWithHeading.Size.BIG);
        p_container.Add(container);

        return container;
    }

    private string GetLeftBoxName(int p_tabIndex)
    {
        // Indices 0-5 map to local, friends and the four time ranges; any other value falls
        // through to "all time".
        switch (p_tabIndex)
        {
            case 0:
                return "local";
            case 1:
                return "friends";
            case 2:
                return "24 hours";
            case 3:
                return "7 days";
            case 4:
                return "30 days";
            case 5:
            default:
                return "all time";
        }
    }

    private string GetRightBoxName(int p_tabIndex)
    {
        // Same mapping as GetLeftBoxName, but as a "Top 10" heading.
        switch (p_tabIndex)
        {
            case 0:
                return "Top 10 (local)";
            case 1:
                return "Top 10 (friends)";
            case 2:
                return "Top 10 (24 hours)";
            case 3:
                return "Top 10 (7 days)";
            case 4:
                return "Top 10 (30 days)";
            case 5:
            default:
                return "Top 10 (all time)";
        }
    }

    private void AddSetPlayerNameButton(GUIMyContainer container, Rect p_leftBoxRect)
    {
        // Label
        Rect rect = new Rect(p_leftBoxRect);
        // A 120-unit band centered vertically in the left box, inset 5 units on each side.
        rect.yMin = rect.center.y - 60f;
        rect.height = 120f;
        rect.xMin += 5f;
        rect.xMax -= 5f;

        container.Add(new GUIMyText(rect, "Set player name and be part of the community!", "v3_popup_text_big_fail"));

        // Button
        Rect rect2 = new Rect(rect);
        rect2.width = 285f;
        rect2.height = 60f;
        // A 285x60 button centered horizontally, directly below the label band.
        rect2.center = new Vector2(rect.center.x, rect.yMax + 30f);

        container.Add(new GUIMyButton(rect2, "<size=29>Set Player Name</size>", delegate()
        {
            // Only a level parent can show the login window; any other parent just logs an error.
            if (m_parent is GUILevelBase)
            {
                ((GUILevelBase)m_parent).ShowLoginWindow();
            }
            else
            {
                Debug.LogError("GUIWindowHighscoresPopup: player name can only be set in level menus!");
            }
        }));

        // Star
        GUIMyIcon star = GetIcon(rect2, true, MyConst.Textures.MF_ICON_STAR, 10f);

        // GetIcon may return null, and then no star is added; otherwise the star's rect grows 20
        // units up and 20 to the right.
        if (star != null)
        {
            star.rect.yMin -= 20f;
            star.rect.xMax += 20f;
            container.Add(star);
        }
    }

    private void AddFriendsTabButton(GUIMyContainer container, Rect p_leftBoxRect, bool hasFriends, string tableName, bool isNewRecord)
    {
        // Button
        Rect rect = new Rect(p_leftBoxRect);
        rect.height = MyConst.BTN_SIZE_CIRCLE;
        rect.width = MyConst.BTN_SIZE_CIRCLE;
        // Centered on the left box's bottom edge 67.5 units in from its right side, mirroring the
        // home button on the left.
        rect.center = new Vector2(p_leftBoxRect.xMax - 20f - 47.5f, p_leftBoxRect.yMax);

        container.Add(new GUIMyButton(rect, string.Empty, delegate()
        {
            // Closes this popup before opening the friends popup with the same table, record flag
            // and score.
            Close();
            UtilityGUI.ShowFriendsPopup(m_parent, m_parentWindow, tableName, isNewRecord, m_score);
        }, true, "v3_btn_community"));

        // Star
        if (!hasFriends)
        {
            // When the friends part was empty, a star marks the button's top-right quarter.
            Rect rect1 = new Rect(rect);
            rect1.height *= 0.5f;
            rect1.xMin = rect1.xMax - rect1.height;
            rect1.width = rect1.height;

            container.Add(new GUIMyIcon(rect1, MyConst.Textures.MF_ICON_STAR, 10f));
        }
    }

    /// <summary>
    /// Offline friends tab: the right box shows a prompt instead of scores, and the left box gets
    /// the set-name button.
    /// </summary>
    private void AddFriendsOfflineTab(GUIMyContainer container, Rect p_leftBoxRect, Rect p_rightBoxRect, GUIMyBoxWithHeading p_bgBox)
    {
        // Right box
        p_bgBox.m_bodyText = "<color=#f9e484ff>With a player name you can add friends!" +
             "\nSee their best scores and their best replays!" +
             "\nGET A PLAYER NAME NOW! :)</color>";

        // Label and button
        AddSetPlayerNameButton(container, p_leftBoxRect);
    }
}
