/*
 * Fronts the analytics calls for the rest of the game and owns a Google Analytics tracker. Awake
 * creates and configures the tracker and starts a session, and while the component is enabled
 * every scene load is reported as a screen view. The logEvent overloads forward only to Google
 * Analytics, and only when GameConfig.AnalyticsType selects it. The initWithUserInfo, version and
 * upload calls go to the PLLog singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PLLogManager : Singleton<PLLogManager> {

	public GoogleAnalyticsV4 googleAnalytics;

	void OnEnable () {
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable () {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.GoogleAnalytics) {
			googleAnalytics.LogScreen (scene.name);
		}
	}

	void Awake () {
		{
			// The object stays inactive while the tracker is added and SetGASetting runs. The
			// component's own Awake therefore runs only on activation, after its settings are
			// assigned.
			GameObject newObj = new GameObject ();
			newObj.transform.parent = transform;
			newObj.SetActive (false);
			newObj.AddComponent<GoogleAnalyticsV4> ();
			googleAnalytics = newObj.GetComponent<GoogleAnalyticsV4> ();
			SetGASetting ();
			newObj.SetActive (true);
		}

		if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.GoogleAnalytics) {
			googleAnalytics.StartSession ();
		}
	}

	protected PLLogManager () {
	}

	public string GetPLLogVersionNumber() {
		return PLLog.instance.GetPLLogVersionNumber ();
	}

	public void ForceUploadAllRecord() {
		PLLog.instance.ForceUploadAllRecord ();
	}

	public void logEvent (string Event , PLLog.TouchEventType touchEvent , string category , string label) {
		if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.GoogleAnalytics) {
			// The touch type's name is sent as the action, and -1 is passed as the value when the
			// caller gives none.
			googleAnalytics.LogEvent (category, PLLog.TouchEventTypeString [(int)touchEvent], label, -1);
			return;
		}
	}
	public void LogGoogleAnalytics (PLLog.TouchEventType touchEvent , string category , string label) {
		if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.GoogleAnalytics) {
			googleAnalytics.LogEvent (category, PLLog.TouchEventTypeString [(int)touchEvent], label, -1);
		}
	}

	public void logEvent (string Event , PLLog.TouchEventType touchEvent , string category , string label, long value) {
		if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.GoogleAnalytics) {
			googleAnalytics.LogEvent (category, PLLog.TouchEventTypeString [(int)touchEvent], label, value);
			return;
		}
	}

	/// <summary>
	/// Uses a fixed server URL, while the six-argument overload takes the URL from the caller.
	/// </summary>
	public void initWithUserInfo(string appID, string AppVer, string devID, string userID, int frequency) {
		string url = "http://analytics-stg.example/pixel/";
		PLLog.instance.initWithUserInfo (appID, AppVer, devID, userID, frequency, url);
	}

	public void initWithUserInfo(string appID, string AppVer, string devID, string userID, int frequency, string url) {
		PLLog.instance.initWithUserInfo (appID, AppVer, devID, userID, frequency, url);
	}

	public void SetGASetting() {
		// Setup the tracker string.
		string strTrackingId = GASetting.GetTrackerCode();
		// Assign tracking information to the analytics
		googleAnalytics.androidTrackingCode = strTrackingId;
		googleAnalytics.IOSTrackingCode = strTrackingId;
		googleAnalytics.otherTrackingCode = strTrackingId;
		googleAnalytics.productName = GASetting.GAProductName;
		googleAnalytics.bundleIdentifier = GASetting.GABundleId;
		googleAnalytics.bundleVersion = GASetting.GABundleVersion;
		googleAnalytics.dispatchPeriod = GASetting.GADispatchPeriod;
		googleAnalytics.sampleFrequency = GASetting.GASampleFrequency;
		googleAnalytics.logLevel = GASetting.GALogLevel;
		googleAnalytics.anonymizeIP = GASetting.GAAnonymizeIP;
		googleAnalytics.UncaughtExceptionReporting = GASetting.GAUncaughtExceptionReporting;
		googleAnalytics.sendLaunchEvent = GASetting.GASendLaunchEvent;
		googleAnalytics.dryRun = GASetting.GADryRun;
		googleAnalytics.sessionTimeout = GASetting.GASessionTimeout;
	}
}
