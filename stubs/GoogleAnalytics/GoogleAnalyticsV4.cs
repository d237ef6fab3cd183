// Stand-in for the Google Analytics Plugin for Unity's GoogleAnalyticsV4 component, as src calls it:
// the tracker settings PLLogManager fills in, and StartSession, LogScreen and LogEvent. Nothing is
// sent anywhere: each call prints what it was handed (and dryRun is noted).
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public enum DebugMode
    {
        ERROR,
        WARNING,
        INFO,
        VERBOSE
    }

    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public int dispatchPeriod = 5;
    public int sampleFrequency = 100;
    public DebugMode logLevel = DebugMode.ERROR;
    public bool anonymizeIP = false;
    public bool UncaughtExceptionReporting = false;
    public bool sendLaunchEvent = false;
    public bool dryRun = false;
    public int sessionTimeout = 1800;

    public void StartSession()
    {
        Print("StartSession");
    }

    public void LogScreen(string title)
    {
        Print("LogScreen title=" + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Print("LogEvent category=" + eventCategory + " action=" + eventAction + " label=" + eventLabel + " value=" + value);
    }

    private void Print(string hit)
    {
        Debug.Log("GoogleAnalyticsV4 [" + otherTrackingCode + "]" + (dryRun ? " (dry run) " : " ") + hit);
    }
}
