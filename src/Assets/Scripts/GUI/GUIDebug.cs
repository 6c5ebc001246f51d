/*
 * A hidden debug overlay stays inactive until an unlock code is entered within 90 seconds of real
 * time after start. Once unlocked, it survives scene loads, shows FPS, resolution and a captured
 * log, and runs registered command codes. Start keeps one instance alive per run and registers
 * each command in two dictionaries keyed by the same GUIDebugCode. Update first polls DEBUG_CODE,
 * then polls the command codes and runs the first that reports true. Unity log messages and most
 * command output are prepended to m_debugLog, so OnGUI shows the newest first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIDebug : MonoBehaviour
{
    /// <summary>
    /// Seconds of real time after Start during which the unlock code is accepted; after that the
    /// object is destroyed.
    /// </summary>
    private const float DEBUG_ENABLE_TIME = 90f;
    private const float LINE_HEIGHT = 17f;

    private delegate void CodeCallback();

    /// <summary>
    /// Static, so its state is shared by every instance; it is checked only while the overlay is
    /// still locked.
    /// </summary>
    private static GUIDebugCode DEBUG_CODE = new GUIDebugCode(1, 1, 1, 1);

    /// <summary>
    /// The one live overlay; any other GUIDebug that starts while this is set destroys its own game
    /// object in Start.
    /// </summary>
    private static GUIDebug s_currInstance = null;
    /// <summary>
    /// Set once the unlock window expires, so instances in later scenes destroy themselves
    /// immediately.
    /// </summary>
    private static bool s_isNoDebug = false;

    private bool m_isDebugCodePassed = false;
    private float m_startTime = -1;
    /// <summary>
    /// Command table; m_codeNamesList holds the matching names under the same keys, and both are
    /// filled together only in addCode.
    /// </summary>
    private Dictionary<GUIDebugCode, CodeCallback> m_codeList = new Dictionary<GUIDebugCode, CodeCallback>();
    private Dictionary<GUIDebugCode, string> m_codeNamesList = new Dictionary<GUIDebugCode, string>();
    private Vector2 m_scrollPos = Vector2.zero;
    /// <summary>
    /// Real time at which the current one-second FPS window ends; -1 makes the first unlocked frame
    /// open a window at once.
    /// </summary>
    private float m_FPSTime = -1;
    private int m_FPSCounter = 0;
    /// <summary>
    /// Frames counted in the last completed one-second window.
    /// </summary>
    private int m_FPS = 0;
    private string m_debugLog = string.Empty;
    private bool m_disableCombineMeshes = false;
    private bool m_isShowObjectsInClearScene = false;
    private bool m_showLog = true;
    private GUIStyle m_textStyle;

    private void Start()
    {
        // Only the first instance of a run becomes active, and none becomes active once the unlock
        // window has expired.
        if (!s_isNoDebug && s_currInstance == null)
        {
            s_currInstance = this;

            // init text style
            m_textStyle = new GUIStyle();
            m_textStyle.wordWrap = true;
            m_textStyle.fontSize = 15;
            m_textStyle.normal.textColor = Color.red;

            // Real time is not affected by Time.timeScale, so pausing or slowing the game does not
            // stretch the unlock window.
            m_startTime = Time.realtimeSinceStartup;

            // Removed again in OnDestroy; once the object is made persistent, the handler keeps
            // capturing messages across scenes.
            Application.logMessageReceived += HandleLog;

            // init code callbacks

            // #### Functions ####

            this.addCode(new GUIDebugCode(1, 0, 0, 1), code_showCommands, "showCommands");
            // Each code must be unique: Dictionary.Add throws on a key equal to one already
            // registered, which would abort the rest of Start.
            this.addCode(new GUIDebugCode(1, 0, 1, 0), code_forceRecalculateResolution, "forceRecalculateResolution");
            this.addCode(new GUIDebugCode(2, 1, 1, 8), code_toggleLog, "toogleLog");
            this.addCode(new GUIDebugCode(2, 2, 2, 2), code_printUrls, "printUrls");
            this.addCode(new GUIDebugCode(3, 1, 1, 7), code_printResolution, "printResolution");
            this.addCode(new GUIDebugCode(3, 3, 3, 3), code_toggleAntiAlias, "toggleAntiAlias");
            this.addCode(new GUIDebugCode(4, 1, 1, 6), code_useHalfResolution, "useHalfResolution");
            this.addCode(new GUIDebugCode(4, 4, 1, 1), code_showObjectsInClearScene, "showObjectsInClearScene");
            this.addCode(new GUIDebugCode(4, 4, 4, 4), code_forceAds, "forceAds");
            this.addCode(new GUIDebugCode(5, 5, 5, 5), code_printDPI, "printDPI");
            this.addCode(new GUIDebugCode(5, 1, 1, 5), code_useHalfResolutionFullscreen, "useHalfResolutionFullscreen");
            this.addCode(new GUIDebugCode(6, 1, 1, 4), code_goFullscreenLow, "goFullscreenLow");
            this.addCode(new GUIDebugCode(6, 6, 6, 6), code_rate, "rate");
            this.addCode(new GUIDebugCode(7, 1, 1, 3), code_goFullscreenMedium, "goFullscreenMedium");
            this.addCode(new GUIDebugCode(7, 7, 7, 7), code_showInterstitialAd, "showInterstitialAd");
            this.addCode(new GUIDebugCode(8, 1, 1, 2), code_goFullscreenHigh, "goFullscreenHigh");
            this.addCode(new GUIDebugCode(9, 1, 1, 1), code_combineMeshes, "combineMeshes");
            this.addCode(new GUIDebugCode(8, 8, 8, 8), code_printHasRated, "printHasRated");
            this.addCode(new GUIDebugCode(9, 9, 9, 9), code_resetHasRated, "resetHasRated");

        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Stores the command in both tables under the same key, so Update can run it and log its name.
    /// </summary>
    void addCode(GUIDebugCode code, CodeCallback callback, string name)
    {
        m_codeList.Add(code, callback);
        m_codeNamesList.Add(code, name);
    }

    void Update()
    {
        // Until unlocked, only the unlock code is polled; FPS counting, the reset touch and
        // commands are all skipped.
        if (!m_isDebugCodePassed)
        {
            this.handleEnterDebugCodeState();
        }
        else
        {
            // A touch in the central area, from 40% to 60% of the screen on each axis, resets
            // every command code.
            if (UtilityMobile.IsTouchInArea(new Rect(Screen.width * 0.4f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.2f)))
            {
                this.resetCodes();
                Debug.Log("reset");
            }

            // fps
            if (m_FPSTime <= Time.realtimeSinceStartup)
            {
                // When the window has ended, the count is published and the next one-second window
                // starts; the frame that closes a window is not itself counted.
                m_FPSTime = Time.realtimeSinceStartup + 1f;
                m_FPS = m_FPSCounter;
                m_FPSCounter = 0;
            }
            else
            {
                m_FPSCounter++;
            }

            // Only the first code whose Check returns true runs in a frame, and all command codes
            // are then reset before the next frame.
            foreach (KeyValuePair<GUIDebugCode, CodeCallback> kvp in m_codeList)
            {
                if (kvp.Key.Check())
                {
                    kvp.Value();
                    this.resetCodes();
                    Debug.Log("exec: " + m_codeNamesList[kvp.Key]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Calls Reset on every registered command code; DEBUG_CODE is not among them.
    /// </summary>
    void resetCodes()
    {
        foreach (GUIDebugCode code in m_codeList.Keys)
        {
            code.Reset();
        }
    }

    void OnGUI()
    {
        if (m_isDebugCodePassed)
        {
            // A lower depth draws on top, so the overlay sits above other OnGUI output.
            GUI.depth = -9999;

            // debug text
            string debugText = "DEBUG: " + m_FPS + " FPS\t\t" + Screen.width + "x" + Screen.height + "\n";
            if (m_disableCombineMeshes)
            {
                debugText += "- MESH COMBINING DISABLED\n";
            }
            if (m_showLog)
            {
                debugText += m_debugLog;

                // The scroll view covers 70% of the width and 98% of the height, inset by 1% of
                // each.
                Rect scroll = new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.width * 0.7f, Screen.height * 0.98f);

                Rect text = new Rect(scroll);
                // The content rect is 30 pixels narrower than the view, and its height is the
                // wrapped text height at that width, so scrolling spans exactly the whole log.
                text.width -= 30;
                text.height = this.m_textStyle.CalcHeight(new GUIContent(debugText), text.width);

                Rect inner = new Rect(text);

                this.m_scrollPos = GUI.BeginScrollView(scroll, this.m_scrollPos, text);
                GUI.Label(inner, debugText, m_textStyle);
                GUI.EndScrollView();
            }
            else
            {
                // With the log hidden, only the header and the mesh-combining notice are drawn, in
                // a fixed 300×25 label.
                GUI.Label(new Rect(Screen.width * 0.01f, Screen.height * 0.01f, 300, 25), debugText, m_textStyle);
            }
        }
    }

    /// <summary>
    /// Runs after each scene load for the persistent overlay and applies the settings toggled by
    /// commands to the new scene.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        // find all CombineChildMeshes components and disable them if necessary
        if (m_disableCombineMeshes)
        {
            // While combining is switched off, every CombineChildMeshes component found in the
            // loaded scene is disabled and then destroyed.
            foreach (CombineChildMeshes comp in FindObjectsOfType(typeof(CombineChildMeshes)))
            {
                if (comp is CombineChildMeshes)
                {
                    comp.enabled = false;
                    Destroy(comp);
                }
            }
        }

        // Only the scene named "_LoadingScene" triggers the object dump, and only after the
        // showObjectsInClearScene command has run.
        if (m_isShowObjectsInClearScene && Application.loadedLevelName == "_LoadingScene")
        {
            StartCoroutine(printObjectCount());
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then prepends the object count and a list of every loaded
    /// object to the log.
    /// </summary>
    private IEnumerator printObjectCount()
    {
        yield return new WaitForEndOfFrame();

        UnityEngine.Object[] objects = FindObjectsOfType(typeof(UnityEngine.Object));
        string logString = "Objects Count: " + objects.Length;
        foreach (UnityEngine.Object obj in objects)
        {
            logString += "\n\t" + obj;
        }

        m_debugLog = logString + "\n" + m_debugLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void handleEnterDebugCodeState()
    {
        // Within 90 seconds of Start, the unlock code is polled; once it passes, the object
        // persists across scene loads.
        if (m_startTime + DEBUG_ENABLE_TIME > Time.realtimeSinceStartup)
        {
            // Check for Enter-Code
            if (DEBUG_CODE.Check())
            {
                m_isDebugCodePassed = true;
                DontDestroyOnLoad(this.gameObject);
            }
        }
        else
        {
            // After the window, the overlay is destroyed and the static flag stops any later
            // instance from starting.
            Destroy(this.gameObject);
            s_isNoDebug = true;
        }
    }

    /// <summary>
    /// Prepends each Unity log message tagged with its type; a message is skipped when the log
    /// already begins with the same entry, so repeated consecutive messages appear once.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        string logEntry = "<b>" + type.ToString() + ":</b> " + logString;
        if (!this.m_debugLog.StartsWith(logEntry))
        {
            this.m_debugLog = logEntry + "\n" + this.m_debugLog;
        }
    }

    #region debug codes

    /// <summary>
    /// Prepends one line per registered code: the code's string form followed by its name.
    /// </summary>
    void code_showCommands()
    {
        string debugCodes = string.Empty;
        foreach (KeyValuePair<GUIDebugCode, string> kvp in m_codeNamesList)
        {
            debugCodes += "\n" + kvp.Key + " " + kvp.Value;
        }

        this.m_debugLog = debugCodes + "\n" + this.m_debugLog;
    }

    void code_toggleLog()
    {
        this.m_showLog = !this.m_showLog;
    }

    void code_combineMeshes()
    {
        this.m_disableCombineMeshes = !this.m_disableCombineMeshes;
    }

    void code_printHasRated()
    {
        m_debugLog = "HasRated == " + DB.GetBool(DBVars.HasRated) + "\n" + m_debugLog;
    }

    void code_resetHasRated()
    {
        DB.SetBool(DBVars.HasRated, false);
    }

    void code_forceRecalculateResolution()
    {
    }

    void code_printUrls()
    {
        // Logged as an error, so it also reaches the overlay through HandleLog.
        Debug.LogError("absoluteURL:" + Application.absoluteURL + "\nsrcValue:" + Application.srcValue);
    }

    void code_printResolution()
    {
        Resolution[] resolutions = Screen.resolutions;
        // The first line is the number of supported resolutions, followed by one width×height line
        // for each.
        string resString = resolutions.Length.ToString();
        foreach (Resolution res in resolutions)
        {
            resString += "\n" + res.width + "x" + res.height;
        }

        this.m_debugLog = resString + "\n" + this.m_debugLog;
    }

    void code_printDPI()
    {
        this.m_debugLog = "MyConst.DPI: " + MyConst.DPI + " Screen.DPI: " + Screen.dpi + "\n" + m_debugLog;
    }

    void code_useHalfResolution()
    {
        // Truncates to int; for example, 1920×1080 becomes 960×540, windowed.
        Screen.SetResolution(((int)(Screen.width * 0.5f)), ((int)(Screen.height * 0.5f)), false);
    }

    void code_useHalfResolutionFullscreen()
    {
        Screen.SetResolution(((int)(Screen.width * 0.5f)), ((int)(Screen.height * 0.5f)), true);
    }

    void code_goFullscreenLow()
    {
        int lowIndex = 0;
        // Uses the first entry of Screen.resolutions; indexing throws if the array is empty.
        Screen.SetResolution(Screen.resolutions[lowIndex].width, Screen.resolutions[lowIndex].height, true);
    }

    void code_rate()
    {
        UtilityPlatform.RateBtn();
    }

    void code_goFullscreenMedium()
    {
        // Middle index, rounded up: 5 entries give 4*0.5+0.5=2.5, so index 2; 4 entries give 2.0,
        // so index 2.
        int mediumIndex = (int)((Screen.resolutions.Length - 1) * 0.5f + 0.5f);
        Screen.SetResolution(Screen.resolutions[mediumIndex].width, Screen.resolutions[mediumIndex].height, true);
    }

    void code_goFullscreenHigh()
    {
        // Uses the last entry of Screen.resolutions.
        int highIndex = Screen.resolutions.Length - 1;
        Screen.SetResolution(Screen.resolutions[highIndex].width, Screen.resolutions[highIndex].height, true);
    }

    void code_toggleAntiAlias()
    {
        // Switches between 8 and 0 samples; any other current value is set to 8.
        if (QualitySettings.antiAliasing == 8)
        {
            QualitySettings.antiAliasing = 0;
        }
        else
        {
            QualitySettings.antiAliasing = 8;
        }
    }

    void code_showObjectsInClearScene()
    {
        // One-way switch; nothing here clears it again.
        this.m_isShowObjectsInClearScene = true;
    }

    void code_showInterstitialAd()
    {
        AdsManager.Instance.OnBeforeLoadMenuLevel();
    }

    void code_forceAds()
    {
        m_debugLog = "Ads forced after restart! Restart twice to remove force.\n" + m_debugLog;
        // Stored in the persistent DB, so it takes effect on a later run.
        DB.SetBool(DBVars.ForceAdsNextRun, true);
    }

    #endregion
}
