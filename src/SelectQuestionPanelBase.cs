/*
 * Holds the shared state and click handling of one mission panel in the level list, while
 * subclasses supply the visuals and the completion rules. SetDetails fills the fields from the
 * stage details and the stored question status, calls the subclass SetUI, and then derives the two
 * completion flags from the subclass checks. OnSelectBtnClick logs an analytics event for the
 * selected program and raises the static click event with a snapshot of the panel. For unlocked
 * missions it also writes the single-player and tutorial flags into GameDataCtx.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SelectQuestionPanelBase : MonoBehaviour {

    protected int questionId;
    protected string questionOrderString;
    protected bool isShowTutorial;
    protected bool isLastMissionOfChapter;
    protected bool isUnlocked;
    protected int noOfStarsCollected;
    protected bool isQuestionCompleted; //this is for display and reward calculation
    protected bool isQuestionPerfectlyCompleted; //this is for chapter unlocking requirement

    protected QuestionInStagePopupInfo questionStageInfo;
    protected LearningCenterLevelManager learningCenterLevelManager;

    protected abstract bool GetIsCollaborationQuestion();
    protected abstract void SetUI();
    protected abstract void Selected(bool isQuestionUnlocked);
    protected abstract bool CheckIsCompleted();
    protected abstract bool CheckIsPerfectlyCompleted();

    /// <summary>
    /// Static, so each subscriber receives clicks from every panel of every subclass; it is raised
    /// for locked missions too.
    /// </summary>
    public static event System.Action<SelectQuestionPanelInfo, QuestionInStagePopupInfo> SelectQuestionPanelClickEvent;

    /// <summary>
    /// Plain snapshot passed with the click event, so listeners don't need a reference to the panel
    /// itself.
    /// </summary>
    public class SelectQuestionPanelInfo
    {
        public int questionId;
        public string questionOrderString;
        public bool isUnlocked;
        public bool isCollaborationQuestion;
    }
    
    public void SetDetails(QuestionInLCStageDetails questionInStageDetails, bool isStageUnlocked)
    {
        LCQuestionStatus status = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetQuestionStatus(questionInStageDetails.id, Singleton<AccountManager>.Instance.LCSelectedProgramType);

        // A question is unlocked only inside an unlocked stage, and only if it is completed or is
        // the next active level. For example, an unlocked stage with isCompleted false and
        // isNextActiveLevel true gives true.
        if (isStageUnlocked == false)
        {
            isUnlocked = false;
        }
        else if (status.isCompleted == false && status.isNextActiveLevel == false)
        {
            isUnlocked = false;
        }
        else
        {
            isUnlocked = true;
        }

        questionId = questionInStageDetails.id;
        questionOrderString = questionInStageDetails.order;
        isShowTutorial = questionInStageDetails.showTutorial;

        // Appends to global comma-separated strings with a trailing comma. Questions with ids 12
        // and 13 add "12,13," after whatever the string already holds.
        GameDataCtx.stageIds += questionId + ",";
        GameDataCtx.stageNums += questionOrderString + ",";

        questionStageInfo = questionInStageDetails.info;

        noOfStarsCollected = status.collectedStars;

        // The scene search for the level manager runs only while the field is null and is cached
        // afterwards.
        if(learningCenterLevelManager == null)
        {
            learningCenterLevelManager = FindObjectOfType<LearningCenterLevelManager>();
        }

        // SetUI runs before SetCompletedStatus, so subclass UI code sees the completion flags from
        // any earlier call, not the ones for this data.
        SetUI();
        SetCompletedStatus();
    }

    /// <summary>
    /// A perfect result implies completed, so CheckIsCompleted is consulted only when the perfect
    /// check fails.
    /// </summary>
    void SetCompletedStatus()
    {
        isQuestionPerfectlyCompleted = CheckIsPerfectlyCompleted();
        if (isQuestionPerfectlyCompleted == true)
        {
            isQuestionCompleted = true;
            return;
        }
        else
        {
            isQuestionCompleted = CheckIsCompleted();
        }
    }

    public bool GetIsQuestionCompleted()
    {
        return isQuestionCompleted;
    }

    public bool GetIsQuestionPerfectlyCompleted()
    {
        return isQuestionPerfectlyCompleted;
    }

    public void OnSelectBtnClick()
    {
        LCEnum.ProgramType programType = Singleton<AccountManager>.Instance.LCSelectedProgramType;
        if (programType == LCEnum.ProgramType.Explorer)
        {
            //If it's a single mission
            if (GetIsCollaborationQuestion() == false)
            {
                if (isUnlocked == true)
                {
                    Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_Mission", questionId);
                }
            }
            else
            {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_Collaboration");
            }
        }
        else if (programType == LCEnum.ProgramType.FullVersion)
        {
            if (isUnlocked == true)
            {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "tap_FullVersion_UnlockedMission", questionId);
            }
            else
            {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "tap_FullVersion_LockedMission", questionId);
            }
        }
        else if(programType == LCEnum.ProgramType.HourOfCode)
        {
            if (Singleton<AccountManager>.Instance.GetHasToken() == false || Singleton<AccountManager>.Instance.IsGuestAccount == 1)
            {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code Guest", "tap_HourOfCodeGuest_Mission", questionId);
            }
            else
            {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code", "tap_HourOfCode_Mission", questionId);
            }
        }

        if (SelectQuestionPanelClickEvent != null)
        {
            SelectQuestionPanelInfo info = new SelectQuestionPanelInfo();
            info.questionId = questionId;
            info.questionOrderString = questionOrderString;
            info.isUnlocked = isUnlocked;
            info.isCollaborationQuestion = GetIsCollaborationQuestion();
            SelectQuestionPanelClickEvent(info, questionStageInfo);
        }
        // Game flags are written only for unlocked missions, and collaboration missions leave
        // isSinglePlayer unchanged.
        if (isUnlocked == true)
        {
            if (GetIsCollaborationQuestion() == false)
            {
                GameDataCtx.isSinglePlayer = true;
            }
            GameDataCtx.isShowTutorial = isShowTutorial;
        }
    }
}
