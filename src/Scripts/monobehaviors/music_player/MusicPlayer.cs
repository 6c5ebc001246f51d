using UnityEngine;

/// <summary>
/// Global music player, singletone
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    #region CONSTANTS

    /// <summary>
    /// volume scale, minimal possible on speed = 0
    /// </summary>
    private const float MIN_VOLUME = 0.25f;

    /// <summary>
    /// volume scale for menu (between min and max)
    /// </summary>
    private const float MENU_VOLUME = 0.3f;

    #endregion

    #region FIELDS

    /// <summary>
    /// Music source
    /// </summary>
    private AudioSource m_source;

    /// <summary>
    /// Tracks for playing
    /// </summary>
    private string[] m_playList = new string[] { "Music/track2" };

    /// <summary>
    /// Player can play music
    /// </summary>
    private bool m_isPlaying = false;

    /// <summary>
    /// Volume
    /// </summary>
    private float m_volume = 0.2f;

    /// <summary>
    /// Camera for dependency between on move
    /// </summary>
    private Camera m_cachedCamera;

    /// <summary>
    /// Singleton instance
    /// </summary>
    private static MusicPlayer s_instance = null;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Created lazily and kept across scene loads. AddComponent runs Awake immediately, so m_source
    /// exists before the instance is returned.
    /// </summary>
    public static MusicPlayer Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject musicPlayerGO = new GameObject("MusicPlayer");
                DontDestroyOnLoad(musicPlayerGO);
                s_instance = musicPlayerGO.AddComponent<MusicPlayer>();
            }
            return s_instance;
        }

    }

    public float Volume
    {
        get { return m_volume; }
        set
        {
            m_volume = Mathf.Clamp01(value);
            // Jumps straight to the menu level, for example 1 gives 0.3. Update then eases from
            // there.
            m_source.volume = m_volume * MENU_VOLUME;
        }
    }

    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Call this, when need to play sound
    /// </summary>
    public void Play()
    {
        m_isPlaying = true;
    }

    #endregion

    #region UNITY_METHODS

    /// <summary>
    /// Create music source
    /// </summary>
    void Awake()
    {
        m_source = gameObject.AddComponent<AudioSource>();
        m_source.playOnAwake = false;
        // The source starts silent, and the Volume setter below sets the real level.
        m_source.volume = 0f;
        Volume = GUIMySettings.VolumeMusic;
    }

    /// <summary>
    /// Play music
    /// If speed ln camera > 0 -> make music volume tickier, depends on speed
    /// If in menu -> volume = menu volume
    /// </summary>
    void Update()
    {
        // At zero volume playback stops and no track starts. m_isPlaying is kept, so music resumes
        // once the volume is raised.
        if (m_volume == 0f)
        {
            if (m_source != null && m_source.isPlaying)
            {
                m_source.volume = 0f;
                m_source.Stop();
            }
            return;
        }

        // lazy camera detection
        if (m_cachedCamera == null)
        {
            m_cachedCamera = Camera.main;
        }


        // if we have camera -> calculate the volume
        if (m_cachedCamera != null && Time.deltaTime < 0.2f)
        {
            if (Application.loadedLevelName == "Menu")
            {
                // Eases toward 0.3 × volume, with a step of at most 6% per frame.
                m_source.volume = Mathf.Lerp(m_source.volume, m_volume * MENU_VOLUME, Mathf.Min(0.06f, Time.deltaTime * 0.2f));
            }
            else
            {
                // The level target is volume × (0.25 + 0.02 × speed), capped at volume. Speed 10
                // gives 0.45 × volume, and full volume is reached at speed 37.5. At speed 200 or
                // more the volume is left unchanged.
                float speed = m_cachedCamera.velocity.magnitude;
                if (speed < 200)
                {
                    m_source.volume = Mathf.Clamp(
                        Mathf.Lerp(m_source.volume, m_volume * (MIN_VOLUME + speed * 0.02f), // formula for volume
                            Mathf.Min(0.06f, Time.deltaTime * MENU_VOLUME)), // formula for lerp speed
                        0f,
                        m_volume // clamp between min / max
                    );
                }
            }

        }

        // if player can play and is not playing by self -> choose random track and play it
        if (m_isPlaying && !m_source.isPlaying)
        {
            // Random.Range with ints excludes the upper bound, so the index is always valid. A
            // clip is loaded each time the previous one ends.
            m_source.clip = (AudioClip)Resources.Load(m_playList[Random.Range(0, m_playList.Length)]);
            m_source.Play();
        }
    }

    #endregion

}
