/*
 * Declares the client-side API surface for server calls as abstract methods, so that a concrete
 * subclass attached to a GameObject supplies each request. Every call reports its outcome through
 * callbacks rather than a return value. Most calls take a success and a failure callback, while a
 * few hand back a ready-made object such as a Sprite or level details. The only shared state is
 * the networkManager reference. Awake makes sure it exists before any request, and the virtual
 * PostPLLog uses it directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

/// <summary>
/// Subclasses must override every abstract member here before they can be attached as components.
/// Callers can hold this base type and stay unaware of which implementation sends the requests.
/// </summary>
public abstract class APICallRequestConverterBase : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Shared with subclasses and used by PostPLLog. A reference assigned in the Inspector is kept.
    /// Otherwise Awake creates one on the same GameObject.
    /// </summary>
    public NetworkManager networkManager;
    #endregion

    #region API Call Methods
    /// <summary>
    /// The methods from here on return void, so callers get a result only when one of the two
    /// callbacks is invoked by the subclass.
    /// </summary>
    public abstract void VersionCheck(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetLevelFromServerDevelopment(string level, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetAllLevels(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void UserLogin(string username, string password, string loginType, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void EdmodoUserLogin(string accessToken, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void GoogleLogin(string authCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void UserLogout(List<EntireTrial> entireTrialList, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GuestLogin(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void SchoolStudentGuestLogin(string schoolName, string studentName, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetUserProfile(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void UpdateGenderAndName(string gender, string nickname, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void UpdateUserProfile(string schoolName, string studentName, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetLevelAndStageList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void PostUserProgress(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void GetLevelList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetStageList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetQuestionDetail(int questionId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void SendResultToServer(int questionId, string status, string trialsJson, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    /// <summary>
    /// This overload takes a whole EntireTrial, whereas the one above takes the question id,
    /// status, trials JSON and difficulty as separate values.
    /// </summary>
    public abstract void SendResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void SyncDataToServer(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);
    
    public abstract void UpdateResultDifficulty(int resultId, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void GetAllQuestions(string levelFilter, string stageFilter, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetTeacherAssignedQuestions(string groupUniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    /// <summary>
    /// This call has no failure callback, so whatever onFinished receives when the image cannot be
    /// fetched is left to the implementation.
    /// </summary>
    public abstract void GetStageImageByRelativePath(string imageRelativePath, LanguageManager.LangType langType, Action<Sprite> onFinished);

    /// <summary>
    /// Like the stage image call, this takes only a typed completion callback, here carrying an
    /// LCLevelDetailsCollection, and no failure callback.
    /// </summary>
    public abstract void GetLevelDetailsJSONByProgramType(LCEnum.ProgramType programType, Action<LCLevelDetailsCollection> onFinished);
    #endregion

    #region Arena Call Methods
    public abstract void SendARBGResultToServer(List<ThunderGoQuestion> thunderGoQuestions, List<EntireTrial> entireTrials, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);
    #endregion

    #region Classroom methods
    public abstract void GetClassroomLevelAndChapterJson(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetClassroomMaterialListJson(int lessonId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetClassroomMaterialDetailJson(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    /// <summary>
    /// Both callbacks default to null, so an implementation must allow for callers that pass
    /// neither callback.
    /// </summary>
    public abstract void SendUserCreatedMapToServer(int trapCount, int goodCrystalCount, JSONNode mapJson, JSONNode answerJson, string creatorName, string creatorEmail, Action<ServerResponse> onSuccess = null, Action<ErrorResponse> onFailure = null);
    #endregion

    #region creative space methods
    /// <summary>
    /// pageUrl is optional and comes after the callbacks, so callers can omit it when requesting
    /// the list.
    /// </summary>
    public abstract void GetCreativeSpaceQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, string pageUrl = "");

    public abstract void GetCreativeSpacePopularQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetCreativeSpaceQuestionDetail(string uniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void SendCreativeSpaceQuestionResultToServer(string playerName, EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);
    #endregion


    #region classroom collaboration methods

    /// <summary>
    /// The success callback receives an LCMapDataInfo instead of a raw ServerResponse, so the
    /// implementation does the conversion before calling back.
    /// </summary>
    public abstract void GetClassroomCollaborationQuestionDetail(int players, string difficulty, Action<LCMapDataInfo> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    /// <summary>
    /// Call QR Code API to activate Learning Kit or Join Classroom
    /// </summary>
    /// <param name="scannedString">Activation Code or Join Code</param>
    public abstract void CallQRCodeAPI(string scannedString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void GetClassroomQuestionList(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void GetClassroomQuestionDetail(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void SendClassroomResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);
    #endregion


    #region student report and learning kit methods
    public abstract void GetStudentGameReportList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure);

    public abstract void ActivateLearningKit(string activationCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);
    #endregion


    #region Verify Email
    public abstract void RequestVerifyEmail(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    public abstract void Register(string username, string password, string loginType, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);
    #endregion

    #region time limit methods
    /// <summary>
    /// Subclasses may override this method, unlike the abstract calls. The base version picks the
    /// endpoint from the log type through PLLogAnalyticsDetails.GetAPIPostURL and forwards
    /// bodyString unchanged.
    /// </summary>
    public virtual void PostPLLog(PLLogAnalyticsDetails.LogType plLogType, string bodyString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // This relies on networkManager being set, which Awake guarantees unless the reference is
        // cleared later. The success and failure callbacks are passed straight through to
        // PostRequest.
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, PLLogAnalyticsDetails.GetAPIPostURL(plLogType), bodyString, null, onSuccess, onFailure, true);
    }
    #endregion

    #region Collaboration Classroom

    public abstract void GetCollabClassroomStudentList(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure);

    #endregion

    /// <summary>
    /// Unity runs Awake before Start, so requests issued from Start or later already find a
    /// NetworkManager.
    /// </summary>
    private void Awake()
    {
        if (networkManager == null)
        {
            // AddComponent attaches the component, and GetComponent then looks up a NetworkManager
            // on this GameObject to store in the field.
            gameObject.AddComponent<NetworkManager>();
            networkManager = GetComponent<NetworkManager>();
        }
    }
}
