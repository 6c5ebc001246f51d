using UnityEngine;
using System.Collections;

public class AD_AdsManager {
	
	/***********
	 * properties
	 ***********/
	
	private float m_bannerAdsRefreshRate	= 45.0f;
	
	private AD_AdsBase m_ads;
	
	private static bool s_isShowingBannerAds	= false;
	public static bool IsShowingBannerAds {
		get { return s_isShowingBannerAds; }
	}
	
	private bool m_isAdExpanded			= false;
			
	private UtilityWorkerBehaviour m_worker;
	
	private int m_possibleBannerTapFrame	= -100;
	private Rect m_possibleBannerTapRect;
	
	private bool m_isBannerAdsInMenu;
	private bool m_isBannerAdsInGame;
	
	private float m_nextBannerAdTime		= 0.0f;

	private float m_interstitialAdShowTime	= -1.0f;	//this is to because after showing an interstitial ad sometimes ApplicationPause(true) is called but never ApplicationPause(false) => this would mean m_isAdExpanded is never set back to false
																			// => it would always give a false answer in XYZ.WasInterstitialAdShown

	private bool m_wasInterstitialAdShown	= false;
	public bool WasInterstitialAdShown {
		get{return m_wasInterstitialAdShown;}
	}

	/*****************
	 * PUBLIC METHODS
	 *****************/
	
	public AD_AdsManager(bool p_isBannerAdsInMenu, bool p_isBannerAdsInGame, string p_amazonID, string p_adMobBannerID, string p_adMobInterstitialID, string p_chartBoostInterstitialID, string p_chartBoostInterstitialSignature)
	{
		#if UNITY_ANDROID
		m_ads = new AD_AdsAndroid(p_amazonID, p_adMobBannerID, p_adMobInterstitialID, p_chartBoostInterstitialID, p_chartBoostInterstitialSignature);
		#endif
				
		m_isBannerAdsInMenu = p_isBannerAdsInMenu;
		m_isBannerAdsInGame = p_isBannerAdsInGame;
	}
	
	public void ShowInterstitialAd()
	{
		m_wasInterstitialAdShown = true;
		m_interstitialAdShowTime = Time.realtimeSinceStartup;
		
		m_ads.ShowInterstitialAd();
	}
	
	public void ShowBannerAdTopRight()
	{
		if(!s_isShowingBannerAds || m_nextBannerAdTime < Time.realtimeSinceStartup) {
			m_ads.ShowBannerAdTopRight();
			s_isShowingBannerAds = true;
			m_nextBannerAdTime = Time.realtimeSinceStartup + m_bannerAdsRefreshRate;
		}
	}
	
	public void HideBannerAds()
	{
		if(s_isShowingBannerAds) {
			m_ads.HideBannerAds();
			s_isShowingBannerAds = false;
		}
	}
	
	public void OnStart() {
		float dpiScale = Screen.dpi / 160.0f;
		m_possibleBannerTapRect = new Rect(
				Screen.width - 320.0f * dpiScale - 50.0f,
				0.0f,
				320.0f * dpiScale + 50.0f,
				50.0f * dpiScale + 20.0f
			);
	}
		
	public void OnUpdate() {
		m_ads.OnUpdate();
		
		
		CheckForPossibleBannerTap();
		
		if(m_isAdExpanded)
			HideBannerAds();
		else if(s_isShowingBannerAds)
			ShowBannerAdTopRight();
	}
	
	public void OnLevelWasLoaded(AD_ELevelType p_levelType) {
		m_isAdExpanded = false;
		if(m_worker != null) {
			m_worker.StopAllCoroutines();
			GameObject.Destroy(m_worker.gameObject);
			m_worker = null;
		}

		
		switch (p_levelType) {
			case AD_ELevelType.MENU:
			{
				if(m_isBannerAdsInMenu)
					ShowBannerAdTopRight();
				else {
					m_worker = UtilityWorkerBehaviour.GetWorker();
					m_worker.StartCoroutine(LateHideBannerAds());
				}
				break;
			}
			case AD_ELevelType.GAME: {
				m_wasInterstitialAdShown = false;
				if(m_isBannerAdsInGame)
					ShowBannerAdTopRight();
				else {
					m_worker = UtilityWorkerBehaviour.GetWorker();
					m_worker.StartCoroutine(LateHideBannerAds());
				}
				break;
			}
			case AD_ELevelType.INTERMEDIATE: {
				//do nothing
				break;
			}
			default: {
				Debug.LogError("AD_AdsManager: OnLevelWasLoaded: unknown level type '" + p_levelType + "'");
				break;
			}
		}
	}
	
	public void OnApplicationPause(bool p_isPaused)
	{
		m_ads.OnApplicationPause(p_isPaused);

		if(!m_isAdExpanded) {
			if(p_isPaused && m_possibleBannerTapFrame + 60 > Time.frameCount)
				m_isAdExpanded = true;

			if(p_isPaused == false) {
				if(m_interstitialAdShowTime > 0.0f && m_interstitialAdShowTime + 40.0f < Time.realtimeSinceStartup)
					m_isAdExpanded = true;
				m_interstitialAdShowTime = -1.0f;
			}
		}
	}
	
	public void OnApplicationQuit()
	{
		m_ads.OnApplicationQuit();
	}
	
	public void SetBannerAdsRefreshRate(float p_bannerAdsRefreshRate)
	{
		m_bannerAdsRefreshRate = p_bannerAdsRefreshRate;
	}

	/******************
	 * PRIVATE METHODS
	 *******************/
	
	private void CheckForPossibleBannerTap() {
		if(UtilityMobile.IsTouchInArea(m_possibleBannerTapRect))
			m_possibleBannerTapFrame = Time.frameCount;
	}
	
	/*****************
	 * COUROUTINES
	 *****************/
	
	private IEnumerator LateHideBannerAds() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1);
		
		HideBannerAds();

		if(m_worker != null) {
			GameObject.Destroy(m_worker.gameObject);
			m_worker = null;
		}
	}
}
