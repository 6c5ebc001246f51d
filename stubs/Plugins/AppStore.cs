// Stand-in for the app store's in-app billing plug-in (no store is available here: nothing is paid, purchases fail).
using System;
using System.Collections.Generic;

public static class AppStore
{
	private static readonly HashSet<string> s_bought = new HashSet<string>();

	public static bool IsPurchased(string p_productId)
	{
		return s_bought.Contains(p_productId);
	}

	/// p_onFinished(isError, errorMessage)
	public static void Purchase(string p_productId, Action<bool, string> p_onFinished)
	{
		if (s_bought.Contains(p_productId))
			p_onFinished(false, null);
		else
			p_onFinished(true, "The app store is not available: '" + p_productId + "' was not bought.");
	}

	/// p_onFinished(ids of the bought products)
	public static void Restore(Action<string[]> p_onFinished)
	{
		p_onFinished(new List<string>(s_bought).ToArray());
	}

	/// For tests only: the store reports this product as bought from now on.
	public static void MarkBoughtForTest(string p_productId)
	{
		s_bought.Add(p_productId);
	}
}
