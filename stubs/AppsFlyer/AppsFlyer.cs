// Stand-in for the AppsFlyer plug-in's AppsFlyer class (the SDK can't be had here): install
// attribution; the calls are accepted and kept, nothing leaves the machine.
using UnityEngine;

/// <summary>
/// Install attribution. The SDK reports installs to AppsFlyer's servers and answers with
/// conversion data by sending messages to the callback object named in init; no server is reached
/// from here, so those messages (didReceiveConversionData and the others) never come.
/// </summary>
public static class AppsFlyer
{
	#region Fields

	static string devKey;
	static string appId;
	static string callbackObject;
	static bool isDebug;

	#endregion

	#region Settings

	public static void setAppsFlyerKey(string key)
	{
		devKey = key;
		Log("setAppsFlyerKey");
	}

	public static void setAppID(string appleAppId)
	{
		appId = appleAppId;
		Log("setAppID " + appId);
	}

	/// <summary>Turns the SDK's own log on or off.</summary>
	public static void setIsDebug(bool shouldEnable)
	{
		isDebug = shouldEnable;
	}

	#endregion

	#region Tracking

	/// <summary>
	/// Starts tracking (Android). The conversion-data messages for the named object never come:
	/// AppsFlyer's servers are not reached.
	/// </summary>
	public static void init(string key, string callbackObjectName)
	{
		devKey = key;
		callbackObject = callbackObjectName;
		Log("init: tracking started; no conversion data reaches this machine, so " + callbackObject + " hears nothing (key set: " + !string.IsNullOrEmpty(devKey) + ")");
	}

	#endregion

	#region Helpers

	static void Log(string message)
	{
		if (isDebug)
			Debug.Log("AppsFlyer: " + message);
	}

	#endregion
}
