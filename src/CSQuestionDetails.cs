using System;
using UnityEngine;

/// <summary>
/// A shared creative-space mission as the server lists it (missionList, popularMissionList) and as
/// the create call returns it. JsonUtility fills it, so the field names are the server's JSON keys.
/// </summary>
[Serializable]
public class CSQuestionDetails
{
    /// <summary>
    /// The fastest completed play of the mission. JsonUtility always creates it, also when the
    /// server sends none, so CheckIfInited tells whether there is one.
    /// </summary>
    [Serializable]
    public class BestPlayer
    {
        /// <summary>
        /// Milliseconds.
        /// </summary>
        public int timeSpend;

        public bool CheckIfInited()
        {
            return timeSpend > 0;
        }
    }

    public string uniqueId;
    public int traps;
    public int crystals;
    public string createdBy;
    /// <summary>
    /// Unix seconds.
    /// </summary>
    public int createdAtTS;
    public int compltedCount;
    public BestPlayer bestPlayer = new BestPlayer();

    public CSQuestionDetails()
    {
    }

    public CSQuestionDetails(string uniqueId, int traps, int crystals, string createdBy, int createdAtTS)
    {
        this.uniqueId = uniqueId;
        this.traps = traps;
        this.crystals = crystals;
        this.createdBy = createdBy;
        this.createdAtTS = createdAtTS;
    }

    /// <summary>
    /// How long ago the mission was created ("5 minutes" and so on), or its localized date once
    /// that is longer than the comparative limit, as GameManager words other times.
    /// </summary>
    public string GetCreatedTimeFormatedString()
    {
        string displayString;
        GameManager.TryConvertToLocalizedComparativeDateTimeDisplay(out displayString, (long)createdAtTS, false);
        return displayString;
    }

    /// <summary>
    /// Milliseconds as minutes and seconds, e.g. 83500 gives 1' 24".
    /// </summary>
    public static string GetTimeSpendFormatedString(int timeSpendMs)
    {
        float timeSpendSeconds = timeSpendMs / 1000f;
        int minutes = Mathf.FloorToInt(timeSpendSeconds / 60);
        int seconds = Mathf.RoundToInt(timeSpendSeconds - minutes * 60);
        // Rounding up to a whole minute carries over, so 59.6 s reads 1' 00" rather than 0' 60".
        if (seconds == 60)
        {
            minutes++;
            seconds = 0;
        }
        return minutes.ToString() + "' " + seconds.ToString("00") + "\"";
    }
}
