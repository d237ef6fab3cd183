/*
 * Holds the state of the stage result controller: animators and UI for the win sequence and the
 * energy bar, counters for stars and elapsed time, and the retry limits and status strings used
 * when results are uploaded. Nested serializable classes give JsonUtility the shape of the
 * teacher-assigned question list response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class LCStageResult : MonoBehaviour {
    public static LCStageResult instance;

    public Animator bigCrystalOneAnimator;
    public Animator bigCrystalTwoAnimator;
    public Animator winAnimationLevelOneEffect;
    public Animator winAnimationLevelTwoEffect;
	public Animator perspectiveCameraAnimator;

    public GameObject UICanvas;

    public GameObject energyBarBase;
    public Image energyBar;
    public Text energyBarPercentageText;

    int totalStars;
    int playerReachEndPoint;

    public LCStageMapManager stageMapManager;

    public ResultPanel resultPanel;
    public GameObject resultPanelParent;
	public GameObject collaborationEndButton;

	public ClassroomCollaborationResultPanelBehaviour crCollabResultPanel;

    float timeSpent;
    bool isPaused;
    bool continueRunningTime = true;

    int totalNumberOfGoodCrystal;

    /// <summary>
    /// Grows with each SetTotalNumberOfGoodCrystal call and is not reset by InitStageResult.
    /// </summary>
    [HideInInspector]
    public int totalStarsInMap;
    [HideInInspector]
    public string answerJson;
    [HideInInspector]
    public int goodCrystalInBox;

    Coroutine addEnergyCoroutine;

    /// <summary>
    /// Seconds before a delayed loading canvas appears during an upload, and before the end
    /// animation starts in classroom and multiplayer games.
    /// </summary>
    const float SendEntireTrialsToleratePeriod = 0.75f;
    /// <summary>
    /// Maps whether the game finished to the completion status string sent with the trials.
    /// </summary>
    Dictionary<bool, string> sendEntireTrialsStatusDict = new Dictionary<bool, string>() { { true, "complete" }, { false, "incomplete" } };

    const string DifficultyString_Unknown = "unknown";
    const string DifficultyString_Easy = "easy";
    const string DifficultyString_Normal = "normal";
    const string DifficultyString_Hard = "hard";

    bool isDelayLoadingCanvas;

    Action sendEntireTrialsFinishedAction;
    Action sendDifficultyFinishedAction;

    //for creative space
    string creativeSpaceQuestionUniqueId;
    string creativeSpacePlayerName;
    int creativeSpaceSendToServerErrorCounter = 0;
    /// <summary>
    /// Retry popups without the finish option are offered this many times before the finish option
    /// is added.
    /// </summary>
    const int creativeSpaceSendToServerErrorTrial = 3;

    int crSendToServerErrorCounter = 0;
    const int crSendToServerErrorTrial = 3;
    [Serializable]
	public class TeacherQuestionResult {
		public List<TeacherQuestionsJSON> result;
	}

	[Serializable]
	public class TeacherQuestionsJSON {
		public int group_id;
		public string group_unique_id;
		public string status;
		public int is_auto_start;
		public int question_id;
		public int order;
		public string filename_ref;
		public int is_overed;
	}
}
