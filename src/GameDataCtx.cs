using System.Collections.Generic;

/// <summary>
/// Session state handed from scene to scene. It lives only while the app runs; what must outlast
/// a restart is kept in PlayerPrefs by AccountManager and GameConfig instead.
/// </summary>
public static class GameDataCtx
{
    /// <summary>
    /// Kind of game the game scene runs; GameManager.LoadGameScene picks the scene from it.
    /// </summary>
    public enum InGameGameMode
    {
        Single,
        Collaboration,
        ClassroomMultiplayer,
        ClassroomQuestion,
        CreativeSpace,
        ACG,
        ARBoardGame,
    }

    #region App start

    /// <summary>
    /// The splash log is written once per run.
    /// </summary>
    public static bool HasAddedSplashLog = false;

    /// <summary>
    /// The stored token is verified once per run, on the first VerifyAppData visit.
    /// </summary>
    public static bool IsNeedToVerifyToken = true;

    /// <summary>
    /// From the version reply: whether the in-app report button is offered.
    /// </summary>
    public static bool isShowInAppReportBtn = false;

    public static bool IsLevelMapDefaultShowLoginPanel = false;

    /// <summary>
    /// The scene the in-app report returns to.
    /// </summary>
    public static SceneMapping.Scene IAREntryScene;

    /// <summary>
    /// Set only to true by server calls that need the authorisation header.
    /// </summary>
    public static bool needAuthorizationHeader = false;

    #endregion

    #region Game scene

    public static InGameGameMode CurrentInGameGameMode = InGameGameMode.Single;
    public static bool isSinglePlayer = true;
    public static bool isDeveloperMode = false;
    public static bool isShowTutorial = false;
    public static int numberOfPlayers;

    /// <summary>
    /// Checksum of the chosen question, compared with the cached map's checksum.
    /// </summary>
    public static string chosenChecksum;

    #endregion

    #region Level and stage selection

    /// <summary>
    /// Comma-terminated lists of the listed stages' ids and numbers ("12,13,"), in the same order.
    /// </summary>
    public static string stageIds = "";
    public static string stageNums = "";

    public static float stagePageScrollValue = 0f;
    public static bool showNextLevelPopUp = false;
    public static bool isShowMissionHand = false;
    public static bool isOpenQuestionFromLearningKit = false;
    public static bool isBackToLKFromARBG = false;

    #endregion

    #region Classroom and interactive lessons

    public static TextbookDownloadManager.LevelAndChapterListJson ILLevelAndChapter;

    /// <summary>
    /// Material details of the open book, by book uuid.
    /// </summary>
    public static Dictionary<string, TextbookDownloadManager.MaterialDetailsJson> ILUuidToMaterialDetailsDict = new Dictionary<string, TextbookDownloadManager.MaterialDetailsJson>();

    public static ILReadingBook InteractiveLessonReadingBook;

    /// <summary>
    /// Only ever set to false by the code, so the lesson list and book are fetched the first time.
    /// </summary>
    public static bool isILNeedToCallApi = true;

    public static List<CRMaterialQuestionDetails> CRMaterialQuestionDetaiList;
    public static CRMaterialQuestionDetails SelectedClassroomQuestionDetails;
    public static string CRCollabQuestionUuid;
    public static string SelectedCreativeSpaceQuestionUniqueId;

    /// <summary>
    /// Player name used when a classroom device has no display name.
    /// </summary>
    public static string ClassroomGuestUserName = "Guest";

    #endregion

    #region Intranet collaborative classroom

    /// <summary>
    /// Teachers' classrooms heard on the local network, by base URL (filled by the UDP thread).
    /// </summary>
    public static Dictionary<string, CollaborationCourseDetails> receivedCollaborationCourseDetailsDict = new Dictionary<string, CollaborationCourseDetails>();

    public static CollaborationCourseDetails selectedCollaborationCourseDetails;
    public static bool isNeedToResetCollabClassroomSocketManager = false;
    public static CollaborativeClassroomStudentDetails selectedCollaborativeStudent;

    #endregion
}
