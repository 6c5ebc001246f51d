/*
 * Drives the world-space canvases of a VR level: start, level HUD, game over, finish, unlock,
 * exit-VR and a gaze pointer. Start attaches the level HUD to the main camera and turns on UI
 * rendering for both eye cameras. LateUpdate places the start canvas once beside a head point
 * object, and each frame keeps every open popup canvas at the camera position plus m_offset.
 * m_offset is captured from the camera's forward direction when a popup opens, so the popup stays
 * in that direction while the head moves. Button handlers forward to the scene's GUILevelBase, and
 * the unlock canvas offers in-app purchases when the next level is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class vrUI : MonoBehaviour {
  private static vrUI s_instance = null;
  public static vrUI Instance {
    get { return s_instance; }
  }
  
  [SerializeField] private Canvas m_gameOverCanvas = null;
  [SerializeField] private Canvas m_exitVRModeCanvas = null;
  [SerializeField] private Canvas m_finishCanvas = null;
  [SerializeField] private Canvas m_gazePointerCanvas = null;
  [SerializeField] private Canvas m_levelCanvas = null;
  [SerializeField] private Canvas m_startCanvas = null;
  [SerializeField] private Canvas m_unlockCanvas = null;
  
  [SerializeField] private Image m_timeIcon = null;
  [SerializeField] private Image m_scoreIcon = null;
  [SerializeField] private Text m_scoreTimeTextSmall = null;
  [SerializeField] private Text m_scoreTimeTextBig = null;
  [SerializeField] private Text m_timerText = null;
  [SerializeField] private Text m_scoreText = null;
  [SerializeField] private Button m_unlockAll = null;
  [SerializeField] private Text m_unlockText = null;
  
  /// <summary>
  /// Once home, restart or continue sets this flag, the gaze pointer stays hidden.
  /// </summary>
  private bool m_isHideGazePointer = false;
  private Camera m_mainCam;
  /// <summary>
  /// This is the world-space offset from the camera to the open popup canvases and the gaze
  /// pointer.
  /// </summary>
  private Vector3 m_offset;

  private CardboardEye m_leftEye;
  private CardboardEye m_rightEye;

  private bool m_isStartUIInitialized = false;

  /// <summary>
  /// After a successful purchase, this flag blocks starting another one.
  /// </summary>
  private bool m_isInAppPurchaseBought = false;

  // Use this for initialization
  private void Awake() {
    s_instance = this;
  }

  private void OnDestroy() {
    s_instance = null;
  }

  public void SetTimeString(string p_time) {
    m_timerText.text = p_time;
  }

  public void SetScoreString(string p_score) {
    // A "0" score leaves the text hidden, as it was disabled in Start; once shown, it stays
    // enabled.
    if (p_score != "0") {
      m_scoreText.enabled = true;
      m_scoreText.text = p_score;
    }
  }

  public void ShowGameOverUI() {
    m_gameOverCanvas.gameObject.SetActive(true);
    // This needs Start to have set m_mainCam. The canvas takes the camera rotation so it faces the
    // player.
    FlushHeadRotation();
    m_gameOverCanvas.transform.rotation = m_mainCam.transform.rotation;
  }

  public void ShowFinishUI() {
    m_levelCanvas.gameObject.SetActive(false);
    m_finishCanvas.gameObject.SetActive(true);
    FlushHeadRotation();
    m_finishCanvas.transform.rotation = m_mainCam.transform.rotation;

    // finish time/score text
    GUILevelAchievements achievements = GUILevelBase.LevelAchievements;
    if (achievements != null) {
      // TRICK levels show the score with its icon; every other level shows the time.
      if (achievements.GuiType == LevelLoader.GUIType.TRICK) {
        m_timeIcon.enabled = false;
        m_scoreIcon.enabled = true;
        m_scoreTimeTextSmall.text = "score:";
        m_scoreTimeTextBig.text = UtilityGUI.FormatBigNumber(achievements.Score);
      } else {
        m_timeIcon.enabled = true;
        m_scoreIcon.enabled = false;
        m_scoreTimeTextSmall.text = "time:";
        m_scoreTimeTextBig.text = UtilityGUI.FormatTimeString(achievements.Time);
      }
    }
  }

  public void OnHomeBtn() {
    ((GUIMyISoundHandler)FindObjectOfType<GUILevelBase>()).PlayButtonClickSound();

    // Loading is delayed through a coroutine so the exit-VR canvas can be seen first.
    StartCoroutine(LateLoadMainMenu());

    m_isHideGazePointer = true;
  }

  private IEnumerator LateLoadMainMenu() {
    m_gameOverCanvas.gameObject.SetActive(false);
    m_exitVRModeCanvas.gameObject.SetActive(true);
    // The exit canvas is placed in the current look direction.
    m_offset = m_mainCam.transform.forward;
    m_exitVRModeCanvas.transform.rotation = m_mainCam.transform.rotation;

    float waitStart = Time.realtimeSinceStartup;
    // This waits 4 s of real time, unaffected by time scale, checking at the end of each frame.
    while (Time.realtimeSinceStartup < waitStart + 4f) {
      yield return new WaitForEndOfFrame();
    }
    
    FindObjectOfType<GUILevelBase>().LoadMainMenuOrEditor();
  }

  public void OnRestartBtn() {
    ((GUIMyISoundHandler)FindObjectOfType<GUILevelBase>()).PlayButtonClickSound();

    FindObjectOfType<GUILevelBase>().RestartLevel();
    m_isHideGazePointer = true;
  }

  public void OnContinueBtn() {
    ((GUIMyISoundHandler)FindObjectOfType<GUILevelBase>()).PlayButtonClickSound();
    int nextLevelIndex = GetNextLevelIndex();
    // A locked next level swaps the finish canvas for the unlock canvas. The unlock canvas reuses
    // the finish canvas's rotation, and since m_offset is unchanged it appears in the same place.
    if (DatabaseHelper.IsLevelUnlocked(nextLevelIndex)) {
      ContinueToNextLevel(nextLevelIndex);
    } else {
      m_unlockCanvas.gameObject.SetActive(true);
      m_unlockCanvas.transform.rotation = m_finishCanvas.transform.rotation;
      if (!DatabaseHelper.IsUnlockAllPossible()) {
        m_unlockAll.gameObject.SetActive(false);
      }
      m_finishCanvas.gameObject.SetActive(false);
    }
  }

  public void OnContinueGoToFirstBtn() {
    ContinueToNextLevel(0);
  }

  public void OnStartBtn() {
    ((GUIMyISoundHandler)FindObjectOfType<GUILevelBase>()).PlayButtonClickSound();
    FindObjectOfType<GUILevelBase>().StartLevel();
    // After the canvas is destroyed, the m_startCanvas null check in LateUpdate turns false.
    Destroy(m_startCanvas.gameObject);
  }

  public void OnBuyAllLevelsBtn() {
    if (!m_isInAppPurchaseBought && !DatabaseHelper.IsAllUnlocked) {
      // The callback unlocks everything and continues only on success; an error is shown on the
      // unlock canvas.
      UtilityPlatformIAP.BuyInAppPurchase(DatabaseHelper.GetUnlockAllInAppPurchaseID(), delegate(string p_id, bool p_isError, string p_error) {
        if (p_isError) {
          m_unlockText.text = "In app purchase failed!\n" + p_error;
        } else {
          m_isInAppPurchaseBought = true;
          DatabaseHelper.UnlockAll();
          m_unlockText.text = "THANK YOU :)\nloading...";
          ContinueToNextLevel(GetNextLevelIndex());
        }
      });
    }
  }

  public void OnBuyThisLevelBtn() {
    int nextLevelIndex = GetNextLevelIndex();

    if (!m_isInAppPurchaseBought && !DatabaseHelper.IsLevelUnlocked(nextLevelIndex)) {
      // The product ID is "level_" plus the index, e.g. "level_7".
      UtilityPlatformIAP.BuyInAppPurchase("level_" + nextLevelIndex, delegate(string p_id, bool p_isError, string p_error) {
        if (p_isError) {
          m_unlockText.text = "In app purchase failed!\n" + p_error;
        } else {
          m_isInAppPurchaseBought = true;
          DatabaseHelper.UnlockLevel(nextLevelIndex);
          m_unlockText.text = "THANK YOU :)\nloading...";
          ContinueToNextLevel(nextLevelIndex);
        }
      });
    }
  }

  /// <summary>
  /// The current level is found by name and the index after it is returned. Both the last level and
  /// an unmatched name give 0. For example, with 5 levels and the current one at 4, the result is
  /// 5, which wraps to 0.
  /// </summary>
  private int GetNextLevelIndex() {
    GUILevelAchievements[] levels = GUILevelDatabase.Instance.GetLevels();
    int nextLevelIndex = 0;
    for (int i = 0; i < levels.Length; i++) {
      if (levels[i].LevelName == LevelLoader.LevelToLoad) {
        nextLevelIndex = i + 1;
        break;
      }
    }
    if (nextLevelIndex >= levels.Length) {
      nextLevelIndex = 0;
    }
    return nextLevelIndex;
  }

  private void ContinueToNextLevel(int p_nextLevelIndex) {
    GUILevelBase glb = FindObjectOfType<GUILevelBase>();
    glb.Continue(GUILevelDatabase.Instance.GetLevels()[p_nextLevelIndex]);
    m_isHideGazePointer = true;
  }

  /// <summary>
  /// Returns the head's gaze ray and refreshes m_offset to the camera's current forward direction.
  /// </summary>
  private Ray FlushHeadRotation() {
    var cardBoardHead = FindObjectOfType<CardboardHead>();
    var r = cardBoardHead.Gaze;
    m_offset = m_mainCam.transform.forward;
    return r;
  }

  // Use this for initialization
  private void Start() {
    m_mainCam = Camera.main;
    if (m_mainCam == null) {
      Debug.LogError("VRGameOverUI: main camera not found!");
    } else {
      // The level HUD becomes a child of the camera, one unit ahead, so it follows the head.
      m_levelCanvas.transform.SetParent(m_mainCam.transform, false);
      m_levelCanvas.transform.localRotation = Quaternion.identity;
      m_levelCanvas.transform.localPosition = Vector3.forward;
    }

    m_leftEye = GameObject.Find("Main Camera Left").GetComponent<CardboardEye>();
    if (m_leftEye == null) {
      Debug.LogError("VRGameOverUI: left eye not found!");
    }
    m_rightEye = GameObject.Find("Main Camera Right").GetComponent<CardboardEye>();
    if (m_rightEye == null) {
      Debug.LogError("VRGameOverUI: right eye not found!");
    }
    m_leftEye.m_isRenderUI = true;
    m_rightEye.m_isRenderUI = true;

    m_scoreText.enabled = false;
  }

  // Update is called once per frame
  private void LateUpdate() {
    // The lookup repeats every frame until an object named HEAD_VR_POINT exists.
    if (!m_isStartUIInitialized) {
      GameObject headPoint = GameObject.Find("HEAD_VR_POINT");
      if (headPoint != null) {
        Vector3 pos = headPoint.transform.position;
        Vector3 offset = headPoint.transform.root.forward;
        var terrain = FindObjectOfType<Terrain>();
        var terrainCollider = terrain.GetComponent<Collider>();
        RaycastHit hit;
        float terrainFront = float.MaxValue;
        // Rays are cast down from one unit ahead of and behind the head point, along its root's
        // forward direction, to sample terrain height.
        if (terrainCollider.Raycast(new Ray(pos + offset, Vector3.down), out hit, float.MaxValue)) {
          terrainFront = hit.point.y;
        }
        float terrainBack = float.MaxValue;
        if (terrainCollider.Raycast(new Ray(pos - offset, Vector3.down), out hit, float.MaxValue)) {
          terrainBack = hit.point.y;
        }
        Quaternion additionalRot = Quaternion.identity;
        // If ground is higher in front, the canvas is turned 180° and placed behind instead. For
        // example, front 10 and back 8 flip it, and the next step lowers it by 1.
        if (terrainFront > terrainBack) {
          additionalRot = Quaternion.Euler(0f, 180f, 0f);
          offset = -offset;
        }
        // The canvas is lowered by half the height difference only when both rays hit.
        if (terrainFront != float.MaxValue && terrainBack != float.MaxValue) {
          offset.y = -Mathf.Abs(terrainFront - terrainBack) * 0.5f;
        }

        m_startCanvas.transform.position = pos + offset;
        m_startCanvas.transform.rotation = additionalRot * headPoint.transform.rotation;
        m_offset = offset;
        m_isStartUIInitialized = true;
      }
    }

    bool isActive = false;
    if (m_gameOverCanvas.gameObject.activeSelf) {
      m_gameOverCanvas.transform.position = m_mainCam.transform.position + m_offset;
      isActive = true;
    }
    if (m_exitVRModeCanvas.gameObject.activeSelf) {
      m_exitVRModeCanvas.transform.position = m_mainCam.transform.position + m_offset;
      isActive = true;
    }

    if (m_finishCanvas.gameObject.activeSelf) {
      m_finishCanvas.transform.position = m_mainCam.transform.position + m_offset;
      isActive = true;
    }
    if (m_unlockCanvas.gameObject.activeSelf) {
      m_unlockCanvas.transform.position = m_mainCam.transform.position + m_offset;
      isActive = true;
    }
    // While the start canvas exists, the pointer is kept on even though that canvas is not
    // repositioned.
    if (m_startCanvas != null) {
      isActive = true;
    }

    if (isActive && !m_isHideGazePointer) {
      m_gazePointerCanvas.transform.rotation = m_mainCam.transform.rotation;
      m_gazePointerCanvas.transform.position = m_mainCam.transform.position + m_offset;
    }
    // The pointer shows only while some canvas needs it and it has not been hidden.
    m_gazePointerCanvas.gameObject.SetActive(isActive && !m_isHideGazePointer);
  }
}
