/*
 * Wraps a Java-side ad library for Android by forwarding each call to static methods of one Java
 * class through Unity's JNI bridge. The constructor must run first, because it creates the shared
 * Java class handle and initialises the ads. The display calls and the update, pause and quit
 * hooks all go through that handle.
 */
#region ASSERTS
#pragma warning disable 0162
#pragma warning disable 0219
#endregion

using UnityEngine;

public class AD_AdsAndroid : AD_AdsBase
{
	private const bool IS_DEBUG_LOGGING = false;
	private const bool IS_TEST_ADS = false;
	
	/// <summary>
	/// Static, so all instances share one handle, and each construction replaces it and calls
	/// initAds again.
	/// </summary>
	private static AndroidJavaClass m_adsJavaClass;
		
	/*****************
	 * PUBLIC METHODS
	 *****************/
	
	public AD_AdsAndroid(string p_amazonID, string p_adMobBannerID, string p_adMobInterstitialID, string p_chartBoostInterstitialID, string p_chartBoostInterstitialSignature) :
		base()
	{		
		m_adsJavaClass = new AndroidJavaClass("com.syneren.ads.AdsForUnity");
		// The two constant flags go last, after the IDs, and both are false here.
		m_adsJavaClass.CallStatic("initAds", p_amazonID, p_adMobBannerID, p_adMobInterstitialID, p_chartBoostInterstitialID, p_chartBoostInterstitialSignature, IS_DEBUG_LOGGING, IS_TEST_ADS);
	}
	
	/*****************
	 * AD_AdsBase
	 *****************/
	
	public override void ShowInterstitialAd()
	{
		m_adsJavaClass.CallStatic("showInterstitialAd");
	}
	
	public override void ShowBannerAdTopRight()
	{
		m_adsJavaClass.CallStatic("showBannerAdTopRight");
	}

	public override void HideBannerAds()
	{
		m_adsJavaClass.CallStatic("hideBannerAds");
	}
	
	/*****************
	 * AD_AdsInterface
	 *****************/
	
	public override void OnUpdate()
	{
		base.OnUpdate();
				
		// Unity reports the Android back button as KeyCode.Escape, so a back press is forwarded
		// once, when the key is released.
		if(Input.GetKeyUp(KeyCode.Escape))
			m_adsJavaClass.CallStatic("onBackPressed");
	}
	
	public override void OnApplicationPause(bool p_isPaused)
	{
		base.OnApplicationPause(p_isPaused);
		
		if(p_isPaused)
			m_adsJavaClass.CallStatic("onPause");
		else
			m_adsJavaClass.CallStatic("onResume");
	}
	
	public override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		
		m_adsJavaClass.CallStatic("onDestroy");
	}
}
