/*
 * Keeps a single instance alive across scene loads and decides in Start, once per run, whether ads
 * run at all: they do when a one-run debug flag forces them or when the remove-ads purchase is
 * absent. While they run, an AD_AdsManager receives Unity's update, scene load, pause and quit
 * events, and MyConst.IsAds tells the rest of the game whether it exists. Each loaded scene is
 * sorted by name into menu, intermediate or game, and a menu load may first show an interstitial.
 * DisableAds ends the ads for the rest of the run.
 */
using UnityEngine;

/**
 * Scene object (kept over scene loads) that owns the game's AD_AdsManager and feeds it with the Unity events.
 */

public class AdsManager : MonoBehaviour
{
	/***********
	 * properties
	 ***********/

	private const string AMAZON_ID = "YOUR_AMAZON_APP_KEY";
	private const string ADMOB_BANNER_ID = "YOUR_ADMOB_BANNER_ID";
	private const string ADMOB_INTERSTITIAL_ID = "YOUR_ADMOB_INTERSTITIAL_ID";
	private const string CHARTBOOST_INTERSTITIAL_ID = "YOUR_CHARTBOOST_APP_ID";
	private const string CHARTBOOST_INTERSTITIAL_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";

	[SerializeField]
	private bool m_isBannerAdsInMenu = false;
	[SerializeField]
	private bool m_isBannerAdsInGame = false;

	private static AdsManager s_instance = null;
	public static AdsManager Instance {
		get { return s_instance; }
	}

	private AD_AdsManager m_ads = null;
	private bool m_isForcedAds = false;

	public bool WasInterstitialAdShown {
		get { return m_ads != null && m_ads.WasInterstitialAdShown; }
	}

	/*****************
	 * PUBLIC METHODS
	 *****************/

	public void OnBeforeLoadMenuLevel()
	{
		// A forced run skips the DatabaseHelper.IsReadyToShowAds check.
		if(m_ads != null && (m_isForcedAds || DatabaseHelper.IsReadyToShowAds))
			m_ads.ShowInterstitialAd();
	}

	public void DisableAds()
	{
		if(m_ads != null) {
			m_ads.HideBannerAds();
			// Start runs only once per instance, so after this every handler finds null and ads
			// stay off until the next run.
			m_ads = null;
		}
		MyConst.IsAds = false;
	}

	/*****************
	 * MONO
	 *****************/

	private void Awake()
	{
		// A second copy, for example from reloading the scene that holds this object, removes
		// itself so that only the first instance feeds the ads.
		if(s_instance != null) {
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		// the debug menu can force the ads for the next run
		m_isForcedAds = DB.GetBool(DBVars.ForceAdsNextRun);
		// The flag is cleared right after it is read, so it forces ads for this one run only.
		DB.SetBool(DBVars.ForceAdsNextRun, false);

		if(m_isForcedAds || !DatabaseHelper.IsAdsRemovedByInAppPurchase) {
			m_ads = new AD_AdsManager(m_isBannerAdsInMenu, m_isBannerAdsInGame, AMAZON_ID, ADMOB_BANNER_ID, ADMOB_INTERSTITIAL_ID, CHARTBOOST_INTERSTITIAL_ID, CHARTBOOST_INTERSTITIAL_SIGNATURE);
			m_ads.OnStart();
		}
		MyConst.IsAds = m_ads != null;
	}

	private void Update()
	{
		if(m_ads != null)
			m_ads.OnUpdate();
	}

	private void OnLevelWasLoaded(int p_level)
	{
		if(m_ads == null)
			return;

		// Scenes not named below count as game levels.
		switch(Application.loadedLevelName) {
			case "Menu":
				// the interstitial comes with each menu load unless the level already showed it on its way back
				if(!m_ads.WasInterstitialAdShown)
					OnBeforeLoadMenuLevel();
				m_ads.OnLevelWasLoaded(AD_ELevelType.MENU);
				break;
			case "_Start":
			case "_LoadingScene":	m_ads.OnLevelWasLoaded(AD_ELevelType.INTERMEDIATE); break;
			default:	m_ads.OnLevelWasLoaded(AD_ELevelType.GAME); break;
		}
	}

	private void OnApplicationPause(bool p_isPaused)
	{
		if(m_ads != null)
			m_ads.OnApplicationPause(p_isPaused);
	}

	private void OnApplicationQuit()
	{
		if(m_ads != null)
			m_ads.OnApplicationQuit();
	}

	private void OnDestroy()
	{
		// A duplicate destroyed in Awake must not clear the instance that is kept.
		if(s_instance == this)
			s_instance = null;
	}
}
