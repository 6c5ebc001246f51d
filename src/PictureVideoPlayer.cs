/// <summary>
/// A lazily created, scene-persistent singleton that plays a looping slideshow at one frame per
/// 0.04 s from a fixed list of clips: a built-in intro of resource images and four clips whose
/// numbered JPEG frames are downloaded. Update advances the loading of one clip at a time in list
/// order, throttled by REFRESH_TIME, until each clip is ready or failed. GetCurrentPicture steps
/// frames by elapsed real time and skips clips that are not ready, wrapping back to the intro.
/// Pause resets the frame clock so paused time is not caught up.
/// </summary>
public class PictureVideoPlayer : UnityEngine.MonoBehaviour {
  private const string LOADING_IMAGE = "Textures/Adds/alrotia_cube";
  private const float REFRESH_TIME_MENU = 0.001f;
  private const float REFRESH_TIME_GAME = 0.25f;
  private const float FRAME_RATE = 25f;
  private const float FRAME_TIME = 0.04f;

  private static PictureVideoPlayer s_instance = null;
  public static PictureVideoPlayer Instance {
    get {
      // The first access creates the GameObject, and DontDestroyOnLoad keeps it across scene
      // loads.
      if (s_instance == null) {
        var go = new UnityEngine.GameObject("PictureVideoPlayer");
        UnityEngine.Object.DontDestroyOnLoad(go);
        s_instance = go.AddComponent<PictureVideoPlayer>();
      }
      return s_instance;
    }
  }

  /// <summary>
  /// m_textures holds one texture per frame; m_isReady means every frame can be shown, and
  /// m_isFailed stops further loading.
  /// </summary>
  private abstract class Clip {
    public UnityEngine.Texture[] m_textures;
    public bool m_isReady = false;
    public bool m_isFailed = false;

    public abstract void UpdateLoadingState();
  }

  private class WWWClip : Clip {
    private const int MAX_STREAMS_MENU = 3;
    private const int MAX_STREAMS_GAME = 1;
    private const int TEX_IDLE_FRAMES_MENU = 1;
    private const int TEX_IDLE_FRAMES_GAME = 3;

    private UnityEngine.WWW[] m_streams = null;
    private string m_folderURL = null;
    private int m_lastTexLoadFrame = 0;

    public WWWClip(string pFolderURL, int pPictureCount) {
      m_folderURL = pFolderURL;
      m_textures = new UnityEngine.Texture[pPictureCount];
      m_streams = new UnityEngine.WWW[pPictureCount];
    }

    /// <summary>
    /// The Menu scene allows 3 concurrent downloads; every other scene allows 1.
    /// </summary>
    private int MAX_STREAMS {
      get {
        if (UnityEngine.Application.loadedLevelName == "Menu") {
          return MAX_STREAMS_MENU;
        } else {
          return MAX_STREAMS_GAME;
        }
      }
    }

    /// <summary>
    /// This is the minimum frame gap between turning two finished downloads into textures.
    /// </summary>
    private int TEX_IDLE_FRAMES {
      get {
        if (UnityEngine.Application.loadedLevelName == "Menu") {
          return TEX_IDLE_FRAMES_MENU;
        } else {
          return TEX_IDLE_FRAMES_GAME;
        }
      }
    }

    /// <summary>
    /// Frames are scanned in order, stopping at the first one whose stream was never started;
    /// lastLoadedStreamIndex holds that index. A finished stream with an error fails the whole
    /// clip. Outside the Menu scene, finished downloads are only counted as waiting, so a clip can
    /// become ready only in the Menu scene.
    /// </summary>
    public override void UpdateLoadingState() {
      if (m_isFailed || m_isReady) {
        return;
      }
      int loadedTexCount = 0;
      int lastLoadedStreamIndex = -1;
      int loadingStreamCount = 0;
      for (int i = 0; i < m_streams.Length; i++) {
        if (m_textures[i] == null) {
          if (m_streams[i] == null) {
            lastLoadedStreamIndex = i;
            break;
          } else if (!m_streams[i].isDone) {
            loadingStreamCount++;
          } else {
            if (m_streams[i].error != null) {
              m_isFailed = true;
              UnityEngine.Debug.Log("PictureVideoPlayer: Clip: " + m_streams[i].error);
              m_streams[i].Dispose();
            } else if (UnityEngine.Application.loadedLevelName == "Menu" && m_lastTexLoadFrame + TEX_IDLE_FRAMES < UnityEngine.Time.frameCount) {
              // prevent memory overflow
              m_textures[i] = m_streams[i].texture;
              // The texture must outlive scene loads because the player itself persists.
              UnityEngine.Object.DontDestroyOnLoad(m_textures[i]);
              m_lastTexLoadFrame = UnityEngine.Time.frameCount;
              m_streams[i].Dispose();
            } else {
              loadedTexCount++;
            }
          }
        }
      }

      if (lastLoadedStreamIndex != -1) {
        int freeStreams = MAX_STREAMS - loadingStreamCount;
        if (freeStreams > 0) {
          for (int i = 0; i < freeStreams && lastLoadedStreamIndex + i < m_streams.Length; i++) {
            // The URL is the folder plus the frame index plus ".jpg", e.g. frame 12 loads
            // "12.jpg". With 3 streams allowed, 1 loading and first unstarted frame 10, frames 10
            // and 11 are started.
            m_streams[i + lastLoadedStreamIndex] = new UnityEngine.WWW(m_folderURL + (i + lastLoadedStreamIndex) + ".jpg");
          }
        }
      } else if (loadingStreamCount == 0 && loadedTexCount == 0) {
        // Readiness requires every stream started, none loading and none waiting for conversion.
        m_isReady = true;
      }
    }
  }

  private class IntroClip : Clip {
    public IntroClip() {
      // 40 frames per image at 0.04 s shows each of the three images for 1.6 s; the clip is ready
      // immediately.
      int length = 40;
      m_textures = new UnityEngine.Texture[length * 3];
      for (int i = 0; i < length; i++) {
        m_textures[i] = (UnityEngine.Texture)UnityEngine.Resources.Load(LOADING_IMAGE);
      }
      for (int i = length; i < length * 2; i++) {
        m_textures[i] = (UnityEngine.Texture)UnityEngine.Resources.Load("Textures/Adds/gglogo");
      }
      for (int i = length * 2; i < length * 3; i++) {
        m_textures[i] = (UnityEngine.Texture)UnityEngine.Resources.Load("Textures/hbfacelogo");
      }
      m_isReady = true;
    }

    public override void UpdateLoadingState() {
    }
  }

  public float REFRESH_TIME {
    get {
      // In the Menu scene, 0.001 s makes loading run almost every frame; elsewhere it runs every
      // 0.25 s.
      if (UnityEngine.Application.loadedLevelName == "Menu") {
        return REFRESH_TIME_MENU;
      } else {
        return REFRESH_TIME_GAME;
      }
    }
  }

  private float m_lastRefreshTime = 0;

  private int m_currClipIndex = 0;
  private int m_currFrameIndex = 0;
  private float m_frameTime = 0;
  private bool m_allClipsLoaded = false;

  private Clip[] m_clipList = null;

  /// <summary>
  /// Clip 0 must stay the always-ready intro, because GetCurrentPicture checks it and wraps to
  /// index 0.
  /// </summary>
  private void Awake() {
    m_frameTime = UnityEngine.Time.realtimeSinceStartup;

    m_clipList = new Clip[5];
    m_clipList[0] = new IntroClip();
    m_clipList[1] = new WWWClip("http://media.example/GameVideos/ClipA1/", 115);
    m_clipList[2] = new WWWClip("http://media.example/GameVideos/ClipA2/", 148);
    m_clipList[3] = new WWWClip("http://media.example/GameVideos/ClipB1/", 63);
    m_clipList[4] = new WWWClip("http://media.example/GameVideos/ClipB2/", 76);
  }

  private void Update() {
    // Only the first clip still loading is advanced per refresh. All clips count as loaded only
    // when the scan reaches the last index with every clip ready or failed.
    if (!m_allClipsLoaded && m_lastRefreshTime + REFRESH_TIME < UnityEngine.Time.realtimeSinceStartup) {
      for (int i = 0; i < m_clipList.Length; i++) {
        if (!m_clipList[i].m_isReady && !m_clipList[i].m_isFailed) {
          m_clipList[i].UpdateLoadingState();
          break;
        } else if (i == m_clipList.Length - 1) {
          m_allClipsLoaded = true;
        }
      }
      m_lastRefreshTime = UnityEngine.Time.realtimeSinceStartup;
    }
  }

  public void Pause() {
    m_frameTime = UnityEngine.Time.realtimeSinceStartup;
  }

  public UnityEngine.Texture GetCurrentPicture() {
    // Until the intro is ready, a loading image is returned and the frame clock is held.
    if (!m_clipList[0].m_isReady) {
      m_frameTime = UnityEngine.Time.realtimeSinceStartup;
      return (UnityEngine.Texture)UnityEngine.Resources.Load(LOADING_IMAGE);
    }
    // Elapsed time is consumed in 0.04 s steps. For example, 0.1 s since the last step advances
    // two frames and carries 0.02 s over.
    while (m_frameTime + FRAME_TIME < UnityEngine.Time.realtimeSinceStartup) {
      m_frameTime += FRAME_TIME;
      m_currFrameIndex++;
      if (m_currFrameIndex >= m_clipList[m_currClipIndex].m_textures.Length) {
        m_currFrameIndex = 0;
        m_currClipIndex++;
        // Clips that are not ready, including failed ones, are skipped; running past the end wraps
        // to the intro.
        while (m_currClipIndex < m_clipList.Length && !m_clipList[m_currClipIndex].m_isReady) {
          m_currClipIndex++;
        }
        if (m_currClipIndex == m_clipList.Length) {
          m_currClipIndex = 0;
        }
      }
    }
    return m_clipList[m_currClipIndex].m_textures[m_currFrameIndex];
  }
}
