/*
 * Holds the progress of one stage, whether it is unlocked and its stars, and converts it to and
 * from a three-field saved entry.
 */
using System;
using UnityEngine;

public class LCStageStatus
{
    public int stageId { get; private set; }
    public bool isUnlocked { get; private set; }
    public int collectedStars { get; private set; }
    
    /// <summary>
    /// A new stage starts locked with no stars. The exception is stage 96, which starts unlocked
    /// while the account's selected program type is CodingParty.
    /// </summary>
    public LCStageStatus(int stageId)
    {
        this.stageId = stageId;
        this.isUnlocked = false;
        this.collectedStars = 0;

        if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty)
        {
            if (stageId == 96)
            {
                isUnlocked = true;
            }
        }
    }
    
    public LCStageStatus(int stageId, bool isUnlocked, int collectedStars)
    {
        this.stageId = stageId;
        this.isUnlocked = isUnlocked;
        this.collectedStars = collectedStars;
    }
    
    public void UpdateIsUnlocked(bool isUnlocked)
    {
        this.isUnlocked = isUnlocked;
    }

    public void UpdateCollectedStars(int collectedStars)
    {
        this.collectedStars = collectedStars;
    }

    /// <summary>
    /// Example: stage 6 unlocked with 3 stars gives 6,1,3.
    /// </summary>
    public static string ToPlayerPrefString(LCStageStatus stageStatus, string delimiter)
    {
        return stageStatus.stageId + delimiter + Convert.ToInt32(stageStatus.isUnlocked) + delimiter + stageStatus.collectedStars;
    }

    public static LCStageStatus GenerateFromPlayerPrefString(string playerPrefString, string delimiter)
    {
        // Expected format
        // id + delimiter + isUnlocked + delimiter + collectedStars
        // e.g. 6,1,3

        var splittedList = playerPrefString.Split(new string[]{delimiter}, StringSplitOptions.None);
        // Exactly three fields are required, so a four-field question entry is rejected here.
        if (splittedList == null || splittedList.Length != 3)
        {
            Debug.Log("Wrong format. Return null.");
            return null;
        }
        
        // A non-numeric id or star text throws in Convert.ToInt32 and yields null.
        try
        {
            var id = Convert.ToInt32(splittedList[0]);
            // Only the text 1 is read as true.
            var isUnlocked = splittedList[1] == "1";
            var collectedStars = Convert.ToInt32(splittedList[2]);

            return new LCStageStatus(id, isUnlocked, collectedStars);
        }
        catch(Exception)
        {
            Debug.Log("Wrong format. Return null.");
            return null;
        }
    }
}
