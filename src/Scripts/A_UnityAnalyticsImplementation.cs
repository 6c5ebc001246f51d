#region ASSERTS
#pragma warning disable 0162
#pragma warning disable 0219
#endregion

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class A_UnityAnalyticsImplementation : A_IAnalytics
{	
	/********************
	 * CONSTRUCTOR
	 ********************/
	
	public A_UnityAnalyticsImplementation(string p_projectID)
	{
		// The SDK starts when this object is built, so create it once, with the project ID.
		UnityAnalytics.StartSDK(p_projectID);
	}
	
	/********************
	 * A_IAnalytics
	 ********************/
	
	void A_IAnalytics.LogEvent(string p_eventId)
	{
		// An empty dictionary is passed rather than null for events that carry no parameters.
		UnityAnalytics.CustomEvent(p_eventId, new Dictionary<string,object>());
	}
	
	void A_IAnalytics.LogEvent(string p_eventId, string p_param1Name, int p_param1Value)
	{
		UnityAnalytics.CustomEvent(p_eventId, new Dictionary<string,object>() { { p_param1Name, p_param1Value } });
	}
	
	void A_IAnalytics.LogEvent(string p_eventId, string p_param1Name, string p_param1Value)
	{
		UnityAnalytics.CustomEvent(p_eventId, new Dictionary<string,object>() { { p_param1Name, p_param1Value } });
	}
	
	void A_IAnalytics.LogEvent(string p_eventId, string p_param1Name, string p_param1Value, string p_param2Name, int p_param2Value)
	{
		// Parameter names become dictionary keys, so two equal names make the initializer throw
		// ArgumentException, and a null name throws too.
		UnityAnalytics.CustomEvent(p_eventId, new Dictionary<string,object>() { { p_param1Name, p_param1Value }, { p_param2Name, p_param2Value } });
	}
	
	void A_IAnalytics.LogEvent(string p_eventId, string p_param1Name, string p_param1Value, string p_param2Name, int p_param2Value, string p_param3Name, int p_param3Value)
	{
		UnityAnalytics.CustomEvent(p_eventId, new Dictionary<string,object>() { { p_param1Name, p_param1Value }, { p_param2Name, p_param2Value }, { p_param3Name, p_param3Value } });
	}
	
	void A_IAnalytics.LogEvent(string p_eventId, string p_param1Name, string p_param1Value, string p_param2Name, int p_param2Value, string p_param3Name, int p_param3Value, string p_param4Name, int p_param4Value)
	{
		UnityAnalytics.CustomEvent(p_eventId, new Dictionary<string,object>() { { p_param1Name, p_param1Value }, { p_param2Name, p_param2Value }, { p_param3Name, p_param3Value }, { p_param4Name, p_param4Value } });
	}
}
