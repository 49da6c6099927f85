// Stand-in for FlurryAndroid, the Flurry analytics plug-in for Android (Prime31). No analytics server here:
// each call is logged through Debug.Log.
using UnityEngine;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool enableTestAds, bool enableCrashReporting)
	{
		Debug.Log("FlurryAndroid.onStartSession(" + apiKey + ", " + enableTestAds + ", " + enableCrashReporting + ")");
	}

	public static void onEndSession()
	{
		Debug.Log("FlurryAndroid.onEndSession()");
	}

	public static void setLogEnabled(bool enable)
	{
		Debug.Log("FlurryAndroid.setLogEnabled(" + enable + ")");
	}

	public static void logEvent(string eventName)
	{
		Debug.Log("FlurryAndroid.logEvent(" + eventName + ")");
	}
}
