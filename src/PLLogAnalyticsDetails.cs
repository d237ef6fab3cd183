/*
 * Per-type configuration for analytics logs: the local table name, upload URL and minimum and
 * maximum batch sizes used by PLLogAnalyticsBase.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLLogAnalyticsDetails
{
    public enum LogType
    {
        MicroBehaviour,
        CodingAnalytics,
    }

    /// <summary>
    /// Each dictionary below is read with its indexer, so any LogType added to the enum needs an
    /// entry in each one or lookups throw KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<LogType, string> PLLogDBTableNameDict = new Dictionary<LogType, string>()
    {
        {LogType.MicroBehaviour, "micro_behaviour"},
        {LogType.CodingAnalytics, "coding_analytics"}
    };

    /// <summary>
    /// These URLs are built once, when the class is first used, from the GameConfig values at that
    /// moment.
    /// </summary>
    public static readonly Dictionary<LogType, string> APIPostURLDict = new Dictionary<LogType, string>()
    {
        {LogType.MicroBehaviour, GameConfig.PLLogURL + "/api/v1/pixel"},
        {LogType.CodingAnalytics, GameConfig.BaseURL + "/api/analytics"},
    };

    /// <summary>
    /// Builds the same URLs from the current GameConfig values on each call; any type other than
    /// MicroBehaviour gets the analytics URL.
    /// </summary>
    public static string GetAPIPostURL(LogType logType)
    {
        switch (logType)
        {
            case LogType.MicroBehaviour:
                return GameConfig.PLLogURL + "/api/v1/pixel";
            case LogType.CodingAnalytics:
            default:
                return GameConfig.BaseURL + "/api/analytics";
        }
    }

    /// <summary>
    /// PLLogAnalyticsBase waits until at least this many entries are pending before it uploads,
    /// unless the caller turns the check off.
    /// </summary>
    public static readonly Dictionary<LogType, int> APIMinBatchSizeDict = new Dictionary<LogType, int>()
    {
        {LogType.MicroBehaviour, 10},
        {LogType.CodingAnalytics, 5}
    };

    /// <summary>
    /// Upper limit per upload; a larger queue is split into batches sent one after another.
    /// </summary>
    public static readonly Dictionary<LogType, int> APIMaxBatchSizeDict = new Dictionary<LogType, int>()
    {
        {LogType.MicroBehaviour, 30},
        {LogType.CodingAnalytics, 30},
    };
}
