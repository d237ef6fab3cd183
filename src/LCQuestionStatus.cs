/*
 * Holds the progress of one question: whether it is next to play, whether it is completed, and its
 * stars. It also converts that progress to and from the four-field entry the level manager saves.
 */
using System;
using UnityEngine;

public class LCQuestionStatus
{
    #region Property
    
    public int questionId { get; private set; }
    public bool isNextActiveLevel { get; private set; }
    public bool isCompleted { get; private set; }
    public int collectedStars { get; private set; }

    #endregion
    
    #region Constructor, Update Data
    
    /// <summary>
    /// Default progress for a question seen for the first time. Under the CodingParty selection,
    /// question 289 starts as next active, and the account's selected program type decides this,
    /// not a parameter.
    /// </summary>
    public LCQuestionStatus(int questionId)
    {
        this.questionId = questionId;
        isNextActiveLevel = false;
        isCompleted = false;
        collectedStars = 0;

        if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty)
        {
            if (questionId == 289)
            {
                isNextActiveLevel = true;
            }
        }
    }
    
    public LCQuestionStatus(int questionId, bool isNextActiveLevel, bool isCompleted, int collectedStars)
    {
        this.questionId = questionId;
        this.isNextActiveLevel = isNextActiveLevel;
        this.isCompleted = isCompleted;
        this.collectedStars = collectedStars;
    }
    
    public void UpdateIsNextActiveLevel(bool isNextActiveLevel)
    {
        this.isNextActiveLevel = isNextActiveLevel;
    }
    
    public void UpdateIsCompleted(bool isCompleted)
    {
        this.isCompleted = isCompleted;
    }

    public void UpdateCollectedStars(int collectedStars)
    {
        this.collectedStars = collectedStars;
    }
    
    #endregion

    #region ToPlayerPrefString/GenerateFromPlayerPrefString

    /// <summary>
    /// Booleans become 1 or 0. For example, id 6, next active, not completed and 3 stars give
    /// 6,1,0,3.
    /// </summary>
    public static string ToPlayerPrefString(LCQuestionStatus questionStatus, string delimiter)
    {
        return questionStatus.questionId + delimiter + Convert.ToInt32(questionStatus.isNextActiveLevel) + delimiter + Convert.ToInt32(questionStatus.isCompleted) + delimiter + questionStatus.collectedStars;
    }

    public static LCQuestionStatus GenerateFromPlayerPrefString(string playerPrefString, string delimiter)
    {
        // Expected format
        // id + delimiter + isNextActiveLevel + delimiter + isCompleted + delimiter + collectedStars
        // e.g. 6,1,0,3

        var splittedList = playerPrefString.Split(new string[] {delimiter}, StringSplitOptions.None);
        // Exactly four fields are required; fewer or more returns null.
        if (splittedList == null || splittedList.Length != 4)
        {
            Debug.Log("Wrong format. Return null.");
            return null;
        }

        // A non-numeric id or star field makes Convert.ToInt32 throw, which is reported as null.
        try
        {
            var id = Convert.ToInt32(splittedList[0]);
            // Only the text 1 counts as true; any other value reads as false without an error.
            var isNextActiveLevel = splittedList[1] == "1";
            var isCompleted = splittedList[2] == "1";
            var collectedStars = Convert.ToInt32(splittedList[3]);

            return new LCQuestionStatus(id, isNextActiveLevel, isCompleted, collectedStars);
        }
        catch (Exception)
        {
            Debug.Log("Wrong format. Return null.");
            return null;
        }
    }

    #endregion
}
