/*
 * Serializable data tree for the in-app report: a list of level tabs, each with locked and played
 * flags and one Report. The Report carries score, time, mission and star counts, knowledge points,
 * completeness buckets and a suggestion to improve. IARUIManager reads a LevelTab's fields to fill
 * its pages.
 */
using System.Collections.Generic;

[System.Serializable]
public class InAppReportJson
{
    public List<LevelTab> levelTabs = new List<LevelTab>();

    [System.Serializable]
    public class LevelTab
    {
        public string levelName;
        public int levelId;
        /// <summary>
        /// A locked tab is treated as having no data even when played is true.
        /// </summary>
        public bool locked;
        public bool played;

        public Report report;
    }

    [System.Serializable]
    public class Report
    {
        public string grade;
        public int score; //0-100
        public int timeSpent; // millisecond
        public int missionTotal;
        public int missionPlayed;
        public int starTotal;
        public int starCollected;
        public string recommendation;

        public int kpTotal;
        public int kpGained;
        public List<KnowledgePoints> kps;
        public Completeness completeness;
        public TryToImprove tryToImprove;

        /// <summary>
        /// Timestamp handed to GameManager's comparative date conversion for the last-updated
        /// label.
        /// </summary>
        public long lastUpdateAt;
    }

    [System.Serializable]
    public class KnowledgePoints
    {
        public string kpName;
        public string grade;
        public int id;
        public int score;
    }

    [System.Serializable]
    public class Completeness
    {
        public CompletenessItem complete;
        public CompletenessItem attempted;
        public CompletenessItem notPlayedYet;
    }

    [System.Serializable]
    public class CompletenessItem
    {
        public int numOfMission;
        /// <summary>
        /// Displayed with a "%" suffix exactly as stored.
        /// </summary>
        public int percentage;
    }

    [System.Serializable]
    public class TryToImprove
    {
        public string name;
        public string description;
    }

    /// <summary>
    /// Appends in call order without checking for an existing tab with the same levelId.
    /// </summary>
    public void AddLevelTab(LevelTab levelTab)
    {
        levelTabs.Add(levelTab);
    }
}
