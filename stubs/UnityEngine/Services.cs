// Stand-in for Unity's AndroidJavaClass, the Unity Analytics SDK and the Standard Assets image effects (the engine, Android and the services are not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// no Java runtime: each static call is recorded and printed
	public class AndroidJavaClass
	{
		public static readonly List<string> Calls = new List<string>();

		private readonly string m_className;

		public AndroidJavaClass(string className) { m_className = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			string call = m_className + "." + methodName + "(" + string.Join(", ", args) + ")";
			Calls.Add(call);
			Console.WriteLine("AndroidJavaClass " + call);
		}
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	// no analytics service: events are printed
	public static class UnityAnalytics
	{
		public static AnalyticsResult StartSDK(string appId)
		{
			Console.WriteLine("UnityAnalytics.StartSDK " + appId);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("UnityAnalytics.CustomEvent " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// the game only names this namespace in a using directive
	internal static class ImageEffectsPlaceholder
	{
	}
}
