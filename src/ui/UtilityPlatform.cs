/*
 * Opens store pages from menu buttons and quits the application after a short delay.
 */
using System.Collections;
using UnityEngine;

public static class UtilityPlatform
{
	public static void RateBtn()
	{
		DB.SetBool( DBVars.HasRated, true );

		Application.OpenURL("market://details?id=com.MelrerelSyneren.MadSnowboardingVR");
	}

	public static void MoreGamesBtn()
	{
		Application.OpenURL("market://search?q=pub:Melrerel Syneren");
	}

	public static IEnumerator Quit()
	{
		// Must be started as a coroutine; Application.Quit runs only after five end-of-frame
		// waits.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Application.Quit();
	}
}
