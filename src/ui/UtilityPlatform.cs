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
		string androidUri = "market://search?q=pub:Melrerel Syneren";

		Application.OpenURL(androidUri);
	}

	public static IEnumerator Quit()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Application.Quit();
	}
}
