/*
 * Builds the player-account window, and picks its layout by whether DB holds an account name. With
 * no name, one panel claims a new name with a generated eight-character secret, and a hidden panel
 * logs in with an existing name and secret; the two panels flip each other's isDrawn flags. With a
 * stored name, the window shows that name, the secret and whether the player is online, plus retry
 * and error buttons when offline. Server callbacks first check mIsClosed, so answers that arrive
 * after a successful login only close their loading popup. A successful login stores the name and
 * secret in DB, caches them in WebDatabase and runs onLoggedIn.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class GUIWindowLogin : GUIMyWindowBase
{
    #region static variables
    /// <summary>
    /// Static, so the flag outlives any single window instance; onLoggedIn sets it to true after
    /// either kind of successful login.
    /// </summary>
    private static bool sIsAutoLoginExecuted = false;
    public static bool IsAutoLoginExecuted
    {
        get { return sIsAutoLoginExecuted; }
        set { sIsAutoLoginExecuted = value; }
    }

    /// <summary>
    /// One shared generator, used by SecureRange for every character of a generated secret.
    /// </summary>
    private static readonly RandomNumberGenerator sRng = RandomNumberGenerator.Create();
    #endregion

    #region private variables
    private GUIBase m_parent;
    /// <summary>
    /// Called by the close and home buttons without a null check, so callers must pass a non-null
    /// action; m_onLoggedIn below is null-checked in onLoggedIn.
    /// </summary>
    private Action m_onClose;
    private Action m_onLoggedIn;

    /// <summary>
    /// Set by onLoggedIn; pending server callbacks read it and stop after closing their popup, so a
    /// late answer cannot show errors or log in twice.
    /// </summary>
    private bool mIsClosed = false;

    // The controls
    private GUIMyContainerAdvanced mSetPlayerNameUI = new GUIMyContainerAdvanced();
    private GUIMyInputBox mNameSetPlayerName;

    private GUIMyContainerAdvanced mLoginUI = new GUIMyContainerAdvanced();
    private GUIMyInputBox mNameLogin;
    private GUIMyInputBox mPass;

    /// <summary>
    /// True only during the first Rebuild, called from the constructor, so the "not logged in and
    /// no error" log in RebuildPlayerAccount stays quiet on the initial build.
    /// </summary>
    bool mIsConstructor = true;
    /// <summary>
    /// Last error text, kept across Rebuild calls so the offline layout can offer a red button that
    /// shows it again.
    /// </summary>
    private string mLoginError = string.Empty;
    #endregion private variables

    #region accessors / setters
    private Rect NameInputRect
    {
        // A new Rect on each get, so callers can mutate their copy freely. Example: on a 1000x600
        // screen it is x 360, y 300, width 200, height 60.
        get { return new Rect(MyConst.SCREEN_WIDTH * 0.36f, MyConst.SCREEN_HEIGHT * 0.5f, MyConst.SCREEN_WIDTH * 0.2f, 60); }
    }
    #endregion accessors / setters

    #region life cycle
    public GUIWindowLogin(GUIBase p_parent, Action p_onClose, Action p_onLoggedIn)
        : base(p_parent)
    {
        m_parent = p_parent;
        m_onClose = p_onClose;
        m_onLoggedIn = p_onLoggedIn;
        // Rebuild must run while mIsConstructor is still true; clearing the flag first would let
        // the constructor-time rebuild log an error.
        Rebuild();
        mIsConstructor = false;
    }
    #endregion life cycle

    #region creating UI
    public override void Rebuild()
    {
        base.Rebuild();
        // Drops the previous controls so a rebuild replaces them rather than stacking a second
        // layout on top.
        ClearElements();

        if (string.IsNullOrEmpty(DB.GetString(DBVars.AccountName)))
        {
            RebuildSetPlayerName();
        }
        else
        {
            RebuildPlayerAccount();
        }
    }
    /// <summary>
    /// Shows an error popup and stops when either field is empty; otherwise it requests the account
    /// data behind a loading popup and passes the answer to OnLogInServerAnswer as a non-Facebook
    /// login, ignoring its return value.
    /// </summary>
    public void OnLoginBtn(string pName, string pPass, bool p_isShowErrors)
    {
        if (checkValidInput(pName, pPass))
        {
            GUIMyWindowPopupBase waitPopup = UtilityGUI.ShowLoadingPopup(m_parent, this);
            WebDatabase.LoadAccountData(m_parent, pName, pPass, delegate(string pServerAnswer)
            {
                OnLogInServerAnswer(waitPopup, pServerAnswer, false, pName, pPass, p_isShowErrors);
            });
        }
    }
    private void RebuildSetPlayerName()
    {
        // Both containers are emptied and re-added on every rebuild; only one is drawn at a time,
        // and the isDrawn flags switch between them.
        mSetPlayerNameUI.Clear();
        mLoginUI.Clear();
        AddElement(mSetPlayerNameUI);
        AddElement(mLoginUI);

        AddSetPlayerNameUI();
        AddIHaveNameUI();
    }
    private void AddSetPlayerNameUI()
    {
        mSetPlayerNameUI.isDrawn = true;

        var title = new GUIMyBoxWithHeading(new Rect(), "Player Name", GUIMyBoxWithHeading.Size.BIG);
        mSetPlayerNameUI.Add(title);

        Rect rect = NameInputRect;
        // NAME
        mNameSetPlayerName = new GUIMyInputBox(rect, string.Empty, MyConst.Styles.INPUT_BOX_LABEL);
        mNameSetPlayerName.mMaxLength = MyConst.MAX_NAME_LENGTH;
        mSetPlayerNameUI.Add(mNameSetPlayerName);

        // The info button becomes a square 30 to the right of the input, grown 5 above and below.
        // Example: a 60-high input gives a 70x70 button.
        Rect infoBtnRect = rect;
        infoBtnRect.xMin = rect.xMax + 30f;
        infoBtnRect.yMin -= 5;
        infoBtnRect.yMax += 5;
        infoBtnRect.width = infoBtnRect.height;
        mSetPlayerNameUI.Add(new GUIMyButton(infoBtnRect, string.Empty, delegate()
        {
            UtilityGUI.ShowInfoPopupBig(this, "Why Player Name?", "Set a player name to:" + "\n" +
                                                             "submit your highscores" + "\n" +
                                                             "submit ghosts & replays" + "\n" +
                                                             "rate levels" + "\n" +
                                                             "see friend's scores, ghosts & replays");
        }, true, MyConst.Styles.BUTTON_HELP));
        
        // The heading box spans from the input's left edge to the info button's right edge, then
        // GetFixedBgBoxRect pads it.
        title.rect = GetFixedBgBoxRect(new Rect(rect.xMin, rect.yMin, infoBtnRect.xMax - rect.xMin, rect.height));
        
        Rect leftBtn, rightBtn;
        GetBackAndAcceptButtonRects(title.rect, out leftBtn, out rightBtn);

        mSetPlayerNameUI.Add(new GUIMyButton(leftBtn, string.Empty, delegate()
        {
            m_onClose();
        }, true, MyConst.Styles.BUTTON_CLOSE));

        // The accept button creates a new account, with a secret generated in code rather than
        // typed.
        mSetPlayerNameUI.Add(new GUIMyButton(rightBtn, string.Empty, onSetPlayerNameWithGeneratedPassword, true, MyConst.Styles.BUTTON_ACCEPT));

        Rect backBtnRect = new Rect(MyConst.Rects.BACK_BUTTON);
        backBtnRect.xMin = 10;
        backBtnRect.width = 427.5f;
        mSetPlayerNameUI.Add(new GUIMyButton(backBtnRect, "I have a player name", delegate()
        {
            // Swaps to the hidden login panel; its close button swaps back.
            mSetPlayerNameUI.isDrawn = false;
            mLoginUI.isDrawn = true;
        }));
    }
    private void AddIHaveNameUI()
    {
        mLoginUI.isDrawn = false;

        var title = new GUIMyBoxWithHeading(new Rect(), "Existing Name", GUIMyBoxWithHeading.Size.BIG);
        mLoginUI.Add(title);

        Rect nameInputRect = NameInputRect;
        // Widens the input by 40% while keeping its centre: x moves left by 20% of the old width.
        // Example: width 200 becomes 280 and x moves 40 left.
        nameInputRect.x -= nameInputRect.width * 0.4f * 0.5f;
        nameInputRect.width *= 1.4f;

        mNameLogin = new GUIMyInputBox(nameInputRect, "Name:", MyConst.Styles.INPUT_BOX_LABEL, 0.2857143f);
        mNameLogin.mMaxLength = MyConst.MAX_NAME_LENGTH;
        mLoginUI.Add(mNameLogin);

        var passInputRect = nameInputRect;
        // The secret input sits directly below the name input, with a 10-unit gap.
        passInputRect.y += (10 + nameInputRect.height);

        mPass = new GUIMyInputBox(passInputRect, "Secret:", MyConst.Styles.INPUT_BOX_LABEL, 0.2857143f);
        mLoginUI.Add(mPass);

        Rect infoBtnRect = passInputRect;
        infoBtnRect.x = passInputRect.xMax + 30f;
        infoBtnRect.yMin -= 5;
        infoBtnRect.yMax += 5;
        infoBtnRect.width = infoBtnRect.height;

        mLoginUI.Add(new GUIMyButton(infoBtnRect, string.Empty, delegate()
        {
            UtilityGUI.ShowInfoPopupBig(this, "What Is Secret?", "A secret key is assigned to use the same name on different devices."
                                        + "\n\n" +
                                        "If you have a player name on another device then start the game on that device and click on the 'Player Account' button in the 'Play' menu to see your secret.");
        }, true, MyConst.Styles.BUTTON_HELP));
        // The box covers both inputs vertically and reaches the info button horizontally.
        title.rect = GetFixedBgBoxRect(new Rect(nameInputRect.xMin, nameInputRect.yMin, infoBtnRect.xMax - nameInputRect.xMin, passInputRect.yMax - nameInputRect.yMin));

        Rect leftBtn, rightBtn;
        GetBackAndAcceptButtonRects(title.rect, out leftBtn, out rightBtn);

        mLoginUI.Add(new GUIMyButton(leftBtn, string.Empty, delegate()
        {
            mSetPlayerNameUI.isDrawn = true;
            mLoginUI.isDrawn = false;
        }, true, MyConst.Styles.BUTTON_CLOSE));

        mLoginUI.Add(new GUIMyButton(rightBtn, string.Empty, delegate()
        {
            // Reads whatever is typed at press time, and shows errors because the user started
            // this login.
            OnLoginBtn(mNameLogin.mInputText, mPass.mInputText, true);
        }, true, MyConst.Styles.BUTTON_ACCEPT));
    }
    private void RebuildPlayerAccount()
    {
        // Online if either login path is active in WebDatabase; otherwise the heading is a
        // rich-text orange "Offline".
        string title = WebDatabase.IsFacebookLogin || WebDatabase.IsNamePassLogin ? "Online" : "<color=#d03c01ff>Offline</color>";
        var background = new GUIMyBoxWithHeading(new Rect(), title, GUIMyBoxWithHeading.Size.BIG);
        AddElement(background);

        string name = "Name: " + DB.GetString(DBVars.AccountName);
        string pass = "Secret: " + DB.GetString(DBVars.AccountPass);

        GUIStyle nameTextStyle = MyConst.FBGUISkin.GetStyle(MyConst.Styles.INPUT_BOX_LABEL);
        // Measures both labels in the input style and keeps the wider one, so the text rect fits
        // the longer of name and secret.
        float uiWidth = nameTextStyle.CalcScreenSize(Vector2.Max(nameTextStyle.CalcSize(new GUIContent(name)), nameTextStyle.CalcSize(new GUIContent(pass)))).x;

        Rect nameRect = NameInputRect;
        Rect passRect = new Rect(nameRect);
        passRect.y += (10 + nameRect.height);

        nameRect.width += (40 + nameRect.height);
        // nameRect is re-centred on the centre of its widened rect and narrowed to the measured
        // text width; passRect keeps the NameInputRect position and width.
        nameRect.x = nameRect.center.x - uiWidth * 0.5f;
        nameRect.width = uiWidth;

        Rect infoBtnRect = passRect;
        infoBtnRect.x = passRect.xMax + 30f;
        infoBtnRect.yMin -= 5;
        infoBtnRect.yMax += 5;
        infoBtnRect.width = infoBtnRect.height;
        AddElement(new GUIMyButton(infoBtnRect, string.Empty, delegate()
       {
           UtilityGUI.ShowInfoPopupBig(this, "What Is Secret?", "A secret key is assigned to use the same player name on different devices."
                                         + "\n\n" +
                                         "If you want to keep your player name after reinstalling the game write down your secret.");
       }, true, MyConst.Styles.BUTTON_HELP));

        // The box starts 30 left of the text and reaches whichever is further right, the text plus
        // 10 or the info button; GetFixedBgBoxRect then pads it.
        background.rect = GetFixedBgBoxRect(new Rect(nameRect.xMin - 30f, nameRect.yMin, Mathf.Max(nameRect.xMax + 10f, infoBtnRect.xMax) - Mathf.Min(nameRect.xMin, passRect.xMin), passRect.yMax - nameRect.yMin));
        // A circle button centred on the box's bottom edge, so half of it hangs below the box.
        Rect backBtnRect = new Rect(background.rect.center.x - MyConst.BTN_SIZE_CIRCLE * 0.5f, background.rect.yMax - MyConst.BTN_SIZE_CIRCLE * 0.5f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        // Offline only: the home button is moved left, the error button, if any, takes the centre,
        // and a relog button goes to the right.
        if (!WebDatabase.IsFacebookLogin && !WebDatabase.IsNamePassLogin)
        {
            Rect errorBtnRect = new Rect(backBtnRect);
            if (!string.IsNullOrEmpty(mLoginError))
            {
                AddElement(new GUIMyButton(errorBtnRect, string.Empty, delegate()
                {
                    UtilityGUI.ShowErrorPopupBig(this, "Error", mLoginError + "\n\nYou are offline, cannot submit highscores, ghosts & replays!");
                }, true, MyConst.Styles.BUTTON_HELP_RED));
            }
            else // we're not logged-in and no error occurred, we're logged-out for some reason
            {
                // During the constructor an empty error is expected before any login attempt, so
                // only later rebuilds log it.
                if (!mIsConstructor)
                {
                    Debug.LogError("GUIWindowLogin: RebuildPlayerAccount: mLoginError is empty and user is not logged in!");
                }
            }

            // Both shifts equal one button width plus 20, which places three circles in a row:
            // home, error and relog.
            backBtnRect.x -= backBtnRect.width + 20;
            errorBtnRect.x += backBtnRect.width + 20;

            var relogBtn = new GUIMyButton(errorBtnRect, string.Empty, delegate()
            {
                // Retries with the stored name and secret, showing errors on failure.
                OnLoginBtn(DB.GetString(DBVars.AccountName), DB.GetString(DBVars.AccountPass), true);
            }, true, MyConst.Styles.BUTTON_RESTART);
            AddElementWithIcon(relogBtn, MyConst.Textures.MF_ICON_STAR, 10f);
        }

        AddElement(new GUIMyText(nameRect, name, MyConst.Styles.INPUT_BOX_LABEL));
        AddElement(new GUIMyText(passRect, pass, MyConst.Styles.INPUT_BOX_LABEL));

        AddElement(new GUIMyButton(backBtnRect, string.Empty, delegate()
        {
            m_onClose();
        }, true, MyConst.Styles.BUTTON_HOME));
    }

    private Rect GetFixedBgBoxRect(Rect p_content)
    {
        // Pads 30 on each side, adds room above for the heading and 5 more, and adds room below
        // for half a circle button plus 15. The half-circle room matches the back/accept buttons
        // that straddle the bottom edge.
        p_content.xMin -= 30;
        p_content.yMin -= MyConst.BOX_HEADING_OFFSET + 5;

        p_content.xMax += 30;
        p_content.yMax += MyConst.BTN_SIZE_CIRCLE * 0.5f + 10 + 5;

        return p_content;
    }
    #endregion creating UI

    #region reacting to events
    /// <summary>
    /// Generates an eight-character secret, checks that the typed name is free, then creates the
    /// account. On success it stores the name and secret and logs in with an empty saved game.
    /// </summary>
    private void onSetPlayerNameWithGeneratedPassword()
    {
        string name = mNameSetPlayerName.mInputText;
        string pass = string.Empty;
        // Each character first draws a uniform value in [0,1): below 0.33 gives A-Z (codes 65-90),
        // below 0.66 gives a-z (97-122), otherwise 0-9 (48-57). Example: a draw of 500000 gives
        // 0.5, so the character is lowercase.
        for (int i = 0; i < 8; ++i)
        {
            float value = SecureRange(0, 1000000) / 1000000f;
            if (value < 0.33f)
            {
                pass += System.Convert.ToChar(SecureRange(65, 91));
            }
            else if (value < 0.66f)
            {
                pass += System.Convert.ToChar(SecureRange(97, 123));
            }
            else
            {
                pass += System.Convert.ToChar(SecureRange(48, 58));
            }
        }
        // The secret always has 8 characters here, so this check fails only for an empty name.
        if (checkValidInput(mNameSetPlayerName.mInputText, pass))
        {
            var waitPopup = UtilityGUI.ShowLoadingPopup(m_parent, this);
            // Two requests in sequence: an "OK" availability answer leads to CreateAccount, and
            // any other answer ends here with an error popup.
            WebDatabase.CheckIfAccountExists(m_parent, name, delegate(string serverAnswer)
            {
                if (mIsClosed)
                {
                    waitPopup.Close();
                    return;
                }
                if (serverAnswer == "OK")
                {
                    WebDatabase.CreateAccount(m_parent, name, pass, null, delegate(string serverAnswer2)
                    {
                        // The error is cleared before the answer is read; a failed answer sets it
                        // again just below.
                        mLoginError = string.Empty;
                        waitPopup.Close();
                        if (mIsClosed)
                        {
                            return;
                        }
                        if (serverAnswer2 == "OK")
                        {
                            // Persisted before onLoggedIn, so the account layout shown after
                            // rebuilds reads the new name and secret.
                            DB.SetString(DBVars.AccountName, name);
                            DB.SetString(DBVars.AccountPass, pass);
                            WebDatabase.CacheAccountNamePass(name, pass);
                            onLoggedIn(string.Empty);
                        }
                        else
                        {
                            mLoginError = "Sorry," + "\n" +
                                          "account registration failed," + "\n" +
                                          "please try again!" +
                                          "\n" + "(" + serverAnswer2 + ")";
                            UtilityGUI.ShowErrorPopupBig(this, "Error", mLoginError);
                        }
                    });
                }
                else
                {
                    waitPopup.Close();
                    // "EXISTS" means the name is taken, any other non-empty text is shown as
                    // given, and a null or empty answer is treated as no connection.
                    if (serverAnswer == "EXISTS")
                    {
                        mLoginError = "Sorry," + "\n" +
                                      "'" + name + "'" + "\n" +
                                      "is already registered," + "\n" +
                                      "please try another name...";
                    }
                    else if (!string.IsNullOrEmpty(serverAnswer))
                    {
                        mLoginError = "A problem has occurred!" + "\n" +
                                     serverAnswer;
                    }
                    else
                    {
                        mLoginError = "Please check your internet connection!";
                    }

                    UtilityGUI.ShowErrorPopupBig(this, "Error", mLoginError);
                }
            });
        }
    }
    /// <summary>
    /// Returns true when the login succeeded or the window was already closed, and false after
    /// setting mLoginError. With p_isShowErrors, the error appears in a popup whose button reloads
    /// the windows; without it, the error is logged and the windows reload at once.
    /// </summary>
    private bool OnLogInServerAnswer(GUIMyWindowPopupBase pWaitPopup, string pServerAnswer, bool pIsFacebook, string pName, string pPass, bool p_isShowErrors)
    {
        if (mIsClosed)
        {
            pWaitPopup.Close();
            return true;
        }
        pWaitPopup.Close();
        
        // A non-error answer must have the form "<hash>;<payload>". Example: "abc;data" splits
        // into "abc" and the payload "data".
        if (WebDatabase.ResultCodes.IsAnyError(pServerAnswer) == false)
        {
            mLoginError = string.Empty;
            bool success = false;

            int firstSemiColon = pServerAnswer.IndexOf(";");
            // Greater than zero also rejects an answer that starts with ';', so an empty hash
            // never passes.
            if (firstSemiColon > 0)
            {
                string src = pServerAnswer.Substring(0, firstSemiColon);
                pServerAnswer = pServerAnswer.Substring(firstSemiColon + 1);
                // The hash must equal the SHA1 of the payload joined with several entries of the
                // MissionInfo resource, two literal letters and one character of the main camera's
                // name; any mismatch falls through to "Server message corrupted!".
                if (src == WebDatabase.GetSHA1Hash(
                                                    pServerAnswer + 
                                                    ((StringHolder)Resources.Load("Missions/MissionInfo")).content[2] + 
                                                    ((StringHolder)Resources.Load("Missions/MissionInfo")).content[int.Parse(((StringHolder)Resources.Load("Missions/MissionInfo")).content[11])] + 
                                                    ((StringHolder)Resources.Load("Missions/MissionInfo")).content[int.Parse(((StringHolder)Resources.Load("Missions/MissionInfo")).content[13]) - 
                                                                                                                   int.Parse(((StringHolder)Resources.Load("Missions/MissionInfo")).content[15])] + 
                                                    "f" + 
                                                    Camera.main.name[8] + "e"
                                                  ))
                {
                    if (pIsFacebook)
                    {
                        WebDatabase.CacheAccountFacebook(pName, pPass);
                    }
                    else
                    {
                        WebDatabase.CacheAccountNamePass(pName, pPass);
                    }
                    
                    DB.SetString(DBVars.AccountName, pName);
                    DB.SetString(DBVars.AccountPass, pPass);
                    // The verified payload becomes the saved game loaded by onLoggedIn.
                    onLoggedIn(pServerAnswer);
                    success = true;
                }
            }

            if (success)
            {
                return true;
            }

            // Reached when there is no usable ';' or the hash does not match.
            mLoginError = "Server message corrupted!";
            if (p_isShowErrors)
            {
                var popup = UtilityGUI.ShowErrorPopupBig(this, "Error", mLoginError);
                popup.AddOnButtonFunction(UtilityGUI.GetInfoAndErrorButtonType(), delegate() { reloadLoginAndPlay(); });
            }
            else
            {
                Debug.LogError("ServerMessageCorrupted: " + pServerAnswer);
                reloadLoginAndPlay();
            }
            return false;
        }

        // A null answer is treated as a connection failure, and the exact wrong-password text is
        // replaced with a friendlier message.
        if (pServerAnswer == null)
        {
            mLoginError = "Please check your internet connection!";
        }
        else if (pServerAnswer == "ERROR: WRONG PASSWORD!")
        {
            mLoginError = "Given name and password" + "\n" +
                          "do not match!";
        }
        else
        {
            mLoginError = pServerAnswer;
        }
        if (p_isShowErrors)
        {
            var popup = UtilityGUI.ShowErrorPopupBig(this, "Error", mLoginError);
            popup.AddOnButtonFunction(UtilityGUI.GetInfoAndErrorButtonType(), delegate() { reloadLoginAndPlay(); });
        }
        else
        {
            Debug.LogError("ServerError: " + pServerAnswer);
            reloadLoginAndPlay();
        }
        return false;
    }
    #endregion reacting to events

    #region helpers
    /// <summary>
    /// Marks the window closed so pending callbacks stop, records the login in the static flag and
    /// DB, and loads synchronized variables from the saved-game string (empty for a new account)
    /// before running the callback.
    /// </summary>
    private void onLoggedIn(string pSavedGame)
    {
        mIsClosed = true;
        sIsAutoLoginExecuted = true;

        DB.SetBool(DBVars.IsSynchronizeVisited, true);
        DatabaseHelper.LoadSynchronizedVarsFromString(pSavedGame);

        if (m_onLoggedIn != null)
        {
            m_onLoggedIn();
        }
    }
    /// <summary>
    /// Both strings must be non-empty; an error popup is shown and false returned otherwise.
    /// </summary>
    private bool checkValidInput(string pName, string pPass)
    {
        if (string.IsNullOrEmpty(pName) || string.IsNullOrEmpty(pPass))
        {
            UtilityGUI.ShowErrorPopupBig(this, "Error", "Empty name or secret" + "\n\n" + "Please enter" + "\n" + "name and secret!");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Rebuilds the login window and then the play window, so both reflect the new login state.
    /// </summary>
    private void reloadLoginAndPlay()
    {
        GUIMainMenu.Instance.RebuildWindow(GUIWindowType.LOGIN);
        GUIMainMenu.Instance.RebuildWindow(GUIWindowType.PLAY);
    }
    /// <summary>
    /// Returns a value in [p_min, p_max) from four random bytes taken modulo the span; p_max must
    /// exceed p_min, because a zero span would divide by zero. Example: (48, 58) with bytes forming
    /// 1234567 gives 48 + 7 = 55.
    /// </summary>
    private static int SecureRange(int p_min, int p_max)
    {
        byte[] bytes = new byte[4];
        sRng.GetBytes(bytes);
        uint value = BitConverter.ToUInt32(bytes, 0);
        return p_min + (int)(value % (uint)(p_max - p_min));
    }
    #endregion helpers
}
