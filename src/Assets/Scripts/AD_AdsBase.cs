/*
 * Defines the ad backend contract: subclasses must implement the three ad display calls, while the
 * update, pause and quit hooks do nothing unless overridden.
 */
#region ASSERTS
#pragma warning disable 0162
#pragma warning disable 0219
#endregion

public abstract class AD_AdsBase
{	
	/*****************
	 * PUBLIC METHODS
	 *****************/
	
	public abstract void ShowInterstitialAd();
	public abstract void ShowBannerAdTopRight();
	public abstract void HideBannerAds();
	
	/*****************
	 * CONSTRUCTOR
	 *****************/
	
	protected AD_AdsBase() {
			
	}
	
	/*****************
	 * AD_AdsInterface
	 *****************/
	
	public virtual void OnUpdate() {
	}
	
	public virtual void OnApplicationPause(bool p_isPaused)
	{
	}
	
	public virtual void OnApplicationQuit()
	{
	}
}
