#region ASSERTS
#pragma warning disable 0162
#pragma warning disable 0219
#endregion

using UnityEngine;

public static class A_Analytics
{
	private static A_IAnalytics s_instance = null;
	public static A_IAnalytics Instance {
		get {
			// A missing instance is only logged, not thrown; callers still receive null.
			if(s_instance == null)
				Debug.LogError("A_Analytics: Instance: was called before instance of A_IAnalytics was set!");
			
			return s_instance;
		}
	}
	
	/******************
	 * PUBLIC METHODS
	 ******************/
	
	public static void SetInstance(A_IAnalytics p_instance) {
		s_instance = p_instance;
	}
}
