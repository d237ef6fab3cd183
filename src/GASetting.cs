using Dallatix.Core;
using UnityEngine;

public class GASetting {
	public static string GetTrackerCode()
	{
		return GameConfig.AnalyticsTracker;
	}

	public static string GAProductName = Application.productName;

	public static string GABundleId = GameUtil.GetRuntimeBundleId();
	public static string GABundleVersion = Application.version;

	/// <summary>
	/// Seconds between dispatching queued events to the server.
	/// </summary>
	public static int GADispatchPeriod = 5;          // To set every x sec. to dispatch events to server


    public static int GASampleFrequency = 100; // 100% of all data will be sent. 0%= nothing is sent, value between 1-99% = a sample of data will be sent to all web property tracking IDs.


/* more option for settings */
	public static GoogleAnalyticsV4.DebugMode GALogLevel = GoogleAnalyticsV4.DebugMode.VERBOSE;
    
    public static bool GAAnonymizeIP = false;  // if enabled, then the last segment of every hit's anonymized IP address will be set to 0.
	public static bool GAUncaughtExceptionReporting = false;

	public static bool GASendLaunchEvent = false;

	public static bool GADryRun = false;

	/// <summary>
	/// Session timeout in seconds; 1800 is 30 minutes.
	/// </summary>
	public static int GASessionTimeout = 1800;
}
