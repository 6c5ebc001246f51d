using System;

/**
 * In-app purchases through the app store of the platform.
 */

public static class UtilityPlatformIAP
{
	public static bool IsInAppPurchaseBought(string p_id)
	{
		return AppStore.IsPurchased(p_id);
	}


	/**
	 * p_onFinished(id, isError, error message)
	 */
	public static void BuyInAppPurchase(string p_id, Action<string, bool, string> p_onFinished)
	{
		AppStore.Purchase(p_id, delegate(bool p_isError, string p_error)
		{
			p_onFinished(p_id, p_isError, p_error);
		});
	}


	/**
	 * Unlocks again what the store reports as bought; p_onFinished gets a text listing it as id.
	 */
	public static void RestoreInAppPurchases(Action<string, bool, string> p_onFinished)
	{
		AppStore.Restore(delegate(string[] p_boughtIds)
		{
			foreach (string id in p_boughtIds)
			{
				unlockBoughtItem(id);
			}
			p_onFinished(p_boughtIds.Length > 0 ? "Restored:\n" + string.Join("\n", p_boughtIds) : "No purchases found.", false, null);
		});
	}


	private static void unlockBoughtItem(string p_id)
	{
		if (p_id == DatabaseHelper.GetRemoveAdsInAppPurchaseID())
		{
			DatabaseHelper.RemoveAds();
		}
		else if (p_id == DatabaseHelper.GetUnlockAllInAppPurchaseID())
		{
			DatabaseHelper.UnlockAll();
		}
		else if (p_id.StartsWith("level_"))
		{
			DatabaseHelper.UnlockLevel(int.Parse(p_id.Substring("level_".Length)));
		}
		else
		{
			for (int modelID = 1; modelID <= 4; modelID++)
			{
				if (p_id == DatabaseHelper.GetCharacterInAppPurchaseID(modelID))
				{
					DatabaseHelper.UnlockCharacter(modelID);
				}
			}
		}
	}
}
