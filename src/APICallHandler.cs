/*
 * Forwards network requests to a mode-specific converter component and keeps local SQLite records
 * that track what still has to be sent. Init must run before any forwarding call, because it
 * attaches the single converter that every request method calls through. The local tables cover
 * asset checksums, normal and special-event trial logs, PL logs and ThunderGo questions with their
 * trial logs. Most of these tables carry an is_sent_to_server column holding SendToServerStatus
 * values. The methods let a caller list NotYetSent ids, mark them InProgress or SentToServer,
 * delete sent rows, and return interrupted InProgress rows to NotYetSent. Game tables are reached
 * through the lazily opened sqlDB property, while PL log tables live in the database supplied by
 * the PLLog singleton.
 */
using Dallatix.Core;
using static Dallatix.Database.DBEnum;
using Dallatix.Database;
using SimpleJSON;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;

/// <summary>
/// Shared instance through Singleton; because Init calls gameObject.AddComponent and other methods
/// call print, this type runs as a Unity component on a GameObject.
/// </summary>
public class APICallHandler : Singleton<APICallHandler>
{
    /// <summary>
    /// Stored as its integer value in every is_sent_to_server column, so the numbers matter for
    /// rows already on disk: renumbering would make existing rows read as a different state.
    /// </summary>
    public enum SendToServerStatus
    {
        NotYetSent = 0,
        SentToServer = 1,
        /// <summary>
        /// Marks rows picked for a send that has not finished; the ResetInProgress methods turn
        /// these back into NotYetSent (0) so they are listed again.
        /// </summary>
        InProgress = 2,
    }

    /// <summary>
    /// Stored as an integer in the is_question_solved column of thundergo_question.
    /// </summary>
    public enum GameProgessStatus
    {
        NotYetSolved = 0,
        Solved = 1,
    }

    /// <summary>
    /// Backing field for the sqlDB property; stays null until that property is first read.
    /// </summary>
    SqliteDatabase SqlDB;

    /// <summary>
    /// Assigned only by Init, so it is null before Init runs and every forwarding method
    /// dereferences it.
    /// </summary>
    APICallRequestConverterBase apiConverter;

    /// <summary>
    /// Serialises AddARBGThunderGoQuestionJson so that two callers inside it cannot read the same
    /// max(id) and insert the same new id.
    /// </summary>
    object ARBGQuestionIdLockObj = new object();
    object ARBGSendResultLockObj = new object();

    /// <summary>
    /// Rows are looked up by asset_type and, when given, additional_info; see GetAssetChecksum.
    /// </summary>
    private const string AssetChecksumTableName = "asset_checksum";

    /// <summary>
    /// Normal and special-event trial logs use separate tables, picked through
    /// EntireTrialLogTableNameDict by log type.
    /// </summary>
    private const string EntireTrialDetailsTableName = "entire_trial_log";
    private const string EntireTrialDetailsForSpecialEventTableName = "entire_trial_log_sp_event";

    /// <summary>
    /// Question rows whose id, assigned in AddARBGThunderGoQuestionJson, is also the question_id
    /// used to find matching rows in the ThunderGo trial table below.
    /// </summary>
    private const string ARBGThunderGoQuestionTableName = "thundergo_question";
    private const string ARBGThunderGoEntireTrialDetailsTableName = "thundergo_entire_trial_log";

    /// <summary>
    /// Used directly as an asset_type value, outside downloadAssetTypeSearchKeyDict, by the stage
    /// image checksum methods.
    /// </summary>
    public const string StageImagesChecksumType = "StageImages";

    /// <summary>
    /// Turns a download type into the asset_type text stored in asset_checksum; a type not listed
    /// here makes AddOrUpdateAssetChecksum do nothing and GetAssetChecksum return null.
    /// </summary>
    private readonly Dictionary<DownloadEnum.DownloadAssetType, string> downloadAssetTypeSearchKeyDict = new Dictionary<DownloadEnum.DownloadAssetType, string>()
    {
        { DownloadEnum.DownloadAssetType.LevelDetails, "LevelDetails" },
        { DownloadEnum.DownloadAssetType.QuestionsByStage, "QuestionsByStage" },
        { DownloadEnum.DownloadAssetType.AssetBundle, "AssetBundle" },
        { DownloadEnum.DownloadAssetType.TNCPP, "TNCPP" },
    };

    /// <summary>
    /// Indexed with [] by every trial log method, so a log type missing here throws
    /// KeyNotFoundException instead of falling back to a table.
    /// </summary>
    private readonly Dictionary<EntireTrialLogging.LogType, string> EntireTrialLogTableNameDict = new Dictionary<EntireTrialLogging.LogType, string>()
    {
        { EntireTrialLogging.LogType.Normal, EntireTrialDetailsTableName },
        { EntireTrialLogging.LogType.SpecialEvent, EntireTrialDetailsForSpecialEventTableName },
    };

    /// <summary>
    /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
    /// O'Neil becomes O''Neil; null stays null, and string concatenation then adds nothing for it.
    /// </summary>
    private static string EscapeSqlString(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    #region Basic API

    /// <summary>
    /// Only the first call picks the converter; later calls return early even if the mode differs.
    /// LearningCenter, Classroom and MERS share the LC converter. Any other mode leaves no converter
    /// assigned.
    /// </summary>
    public void Init(GameConfigEnum.GameMode gameMode)
    {
        if (apiConverter != null)
        {
            return;
        }

        if (gameMode == GameConfigEnum.GameMode.LearningCenter
            || gameMode == GameConfigEnum.GameMode.Classroom
            || gameMode == GameConfigEnum.GameMode.MERS)
        {
            // The converter is attached as a component on this handler's GameObject, so it is
            // found and lives alongside the handler.
            apiConverter = gameObject.AddComponent<LCAPICallRequestConverter>();
        }
        else if (gameMode == GameConfigEnum.GameMode.JSA)
        {
            apiConverter = gameObject.AddComponent<JSAAPICallRequestConverter>();
        }
    }

    /// <summary>
    /// Opens the GameDB connection through DBCommonManager on first read and caches it in SqlDB, so
    /// every game table method below shares one connection object.
    /// </summary>
    protected SqliteDatabase sqlDB
    {
        get
        {
            if (SqlDB == null)
            {
                SqlDB = DBCommonManager.GetSqlDB(DBType.GameDB);
            }

            return SqlDB;
        }
    }

    /// <summary>
    /// This and the other one-line request methods pass their arguments straight to the converter
    /// chosen in Init and return nothing themselves; any outcome is reported only through the
    /// callbacks passed in.
    /// </summary>
    public void VersionCheck(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.VersionCheck(onDownloadSuccess, onDownloadFailure);
    }

    public void GetLevelFromServerDevelopment(string level, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetLevelFromServerDevelopment(level, onDownloadSuccess, onDownloadFailure);
    }

    public void GetAllLevels(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetAllLevels(onDownloadSuccess, onDownloadFailure);
    }

    public void UserLogin(string username, string password, string loginType, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.UserLogin(username, password, loginType, onDownloadSuccess, onDownloadFailure);
    }

    public void Register(string username, string password, string loginType, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.Register(username, password, loginType, onDownloadSuccess, onDownloadFailure);
    }

    public void EdmodoUserLogin(string accessToken, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.EdmodoUserLogin(accessToken, onSuccess, onFailure);
    }

    public void GoogleLogin(string authCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.GoogleLogin(authCode, onSuccess, onFailure);
    }

    public void UserLogout(List<EntireTrial> entireTrialList, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.UserLogout(entireTrialList, onDownloadSuccess, onDownloadFailure);
    }

    public void GuestLogin(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GuestLogin(onDownloadSuccess, onDownloadFailure);
    }

    /// <summary>
    /// Only the LC converter has this method: the as cast gives null for any other converter, so
    /// this needs Init to have been called with LearningCenter, Classroom or MERS. The same holds
    /// for every other method here that casts to LCAPICallRequestConverter.
    /// </summary>
    public void SchoolStudentGuestLogin(string schoolName, string studentName, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).SchoolStudentGuestLogin(schoolName, studentName, onSuccess, onFailure);
    }

    public void GetUserProfile(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetUserProfile(onDownloadSuccess, onDownloadFailure);
    }

    public void UpdateUserProfile(string schoolName, string studentName, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).UpdateUserProfile(schoolName, studentName, onSuccess, onFailure);
    }

    public void UpdateGenderAndName(string gender, string nickname, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.UpdateGenderAndName(gender, nickname, onDownloadSuccess, onDownloadFailure);
    }

    public void GetLevelAndStageList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetLevelAndStageList(onDownloadSuccess, onDownloadFailure);
    }

    public void PostUserProgress(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.PostUserProgress(entireTrialList, onSuccess, onFailure);
    }

    public void GetLevelList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetLevelList(onDownloadSuccess, onDownloadFailure);
    }

    public void GetStageList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetStageList(onDownloadSuccess, onDownloadFailure);
    }

    public void GetQuestionDetail(int questionId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetQuestionDetail(questionId, onDownloadSuccess, onDownloadFailure);
    }

    /// <summary>
    /// Overload taking the result fields one by one; the overload below takes them packed in an
    /// EntireTrial.
    /// </summary>
    public void SendResultToServer(int questionId, string status, string trialsJson, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.SendResultToServer(questionId, status, trialsJson, difficulty, onSuccess, onFailure);
    }

    public void SendResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.SendResultToServer(entireTrial, onSuccess, onFailure);
    }

    public void SendClassroomResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.SendClassroomResultToServer(entireTrial, onSuccess, onFailure);
    }

    /// <summary>
    /// Takes the collaboration trials already assembled as a JSON array node instead of EntireTrial
    /// objects.
    /// </summary>
    public void SendClassroomCollabResultToServer(string questionId, bool isCompleted, JSONNode arrayOfEntireTrialsJsonNode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).SendClassroomCollabResultToServer(questionId, isCompleted, arrayOfEntireTrialsJsonNode, onSuccess, onFailure);
    }
    
    /// <summary>
    /// Reads both ThunderGo tables with the same id list before forwarding: question rows whose id
    /// is in the list, and trial rows whose question_id is in it. A null or empty list gives two
    /// empty lists, which are still forwarded to the converter.
    /// </summary>
    public void SendARBGResultToServer(List<int> toSendIdList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.SendARBGResultToServer(
            GetARBGNotYetSendThunderGoQuestions(toSendIdList),
            GetARBGNotYetSendEntireTrials(toSendIdList),
            onSuccess,
            onFailure
        );
    }

    public void SyncDataToServer(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.SyncDataToServer(entireTrialList, onSuccess, onFailure);
    }

    public void UpdateResultDifficulty(int resultId, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.UpdateResultDifficulty(resultId, difficulty, onSuccess, onFailure);
    }

    public void GetAllQuestions(string levelFilter, string stageFilter, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetAllQuestions(levelFilter, stageFilter, onDownloadSuccess, onDownloadFailure);
    }

    public void GetTeacherAssignedQuestions(string groupUniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetTeacherAssignedQuestions(groupUniqueId, onDownloadSuccess, onDownloadFailure);
    }

    public void CallQRCodeAPI(string scannedString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.CallQRCodeAPI(scannedString, onSuccess, onFailure);
    }

    #endregion

    #region Checksum

    /// <summary>
    /// The stageId argument is compared with the question_id column of stagemap, and every matching
    /// row is returned with its id, question_id and checksum, so repeated inserts for one id all
    /// come back.
    /// </summary>
    public List<DataRow> GetChecksumByQuestionId(int stageId)
    {
        print("AccountManager.instance.ChosenStageId :: " + stageId);
        string query = "SELECT id, question_id, checksum from stagemap where question_id = '" + stageId + "'";

        return sqlDB.ExecuteQuery(query).Rows;
    }

    /// <summary>
    /// The bool is concatenated as text, so is_downloaded receives 'True' or 'False', not 1 or 0.
    /// </summary>
    public void UpdateBookDownloaded(int id, bool downloadBool)
    {
        string q = "Update books SET is_downloaded = '" + downloadBool + "' where id = '" + id + "'";

        sqlDB.ExecuteQuery(q);
    }

    /// <summary>
    /// Always inserts a new row and does not look for an existing one; use UpdateChecksumById when
    /// a row for this question_id is already there.
    /// </summary>
    public void InsertChecksum(int question_id, string checksum)
    {
        string q = "INSERT INTO stagemap (question_id, checksum) VALUES ('" + question_id + "', '" + EscapeSqlString(checksum) + "')";

        sqlDB.ExecuteQuery(q);
    }

    /// <summary>
    /// Changes every stagemap row with this question_id; when none exists nothing is written, and
    /// no row is added.
    /// </summary>
    public void UpdateChecksumById(int question_id, string checksum)
    {
        string q = "Update stagemap Set checksum = '" + EscapeSqlString(checksum) + "' where question_id = '" + question_id + "'";

        sqlDB.ExecuteQuery(q);
    }

    public void GetStageImageByRelativePath(string imageRelativePath, LanguageManager.LangType langType, Action<Sprite> onFinished)
    {
        apiConverter.GetStageImageByRelativePath(imageRelativePath, langType, onFinished);
    }

    #endregion

    #region GetLevelDetails

    /// <summary>
    /// The callback receives level details already parsed into an LCLevelDetailsCollection, not a
    /// raw ServerResponse.
    /// </summary>
    public void GetLevelDetailsJSONByProgramType(LCEnum.ProgramType programType, Action<LCLevelDetailsCollection> onFinished)
    {
        apiConverter.GetLevelDetailsJSONByProgramType(programType, onFinished);
    }

    #endregion

    #region Learning Center

    public void GetClassroomLevelAndChapterJson(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetClassroomLevelAndChapterJson(onDownloadSuccess, onDownloadFailure);
    }

    public void GetClassroomMaterialListJson(int lessonId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetClassroomMaterialListJson(lessonId, onDownloadSuccess, onDownloadFailure);
    }

    public void GetClassroomMaterialDetailJson(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetClassroomMaterialDetailJson(uuid, onDownloadSuccess, onDownloadFailure);
    }

    public void SendUserCreatedMapToServer(int trapCount, int goodCrystalCount, JSONNode mapJson, JSONNode answerJson, string creatorName, string creatorEmail, Action<ServerResponse> onSuccess = null, Action<ErrorResponse> onFailure = null)
    {
        apiConverter.SendUserCreatedMapToServer(trapCount, goodCrystalCount, mapJson, answerJson, creatorName, creatorEmail, onSuccess, onFailure);
    }

    public void GetCreativeSpaceQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, string pagUrl = "")
    {
        apiConverter.GetCreativeSpaceQuestionList(onDownloadSuccess, onDownloadFailure, pagUrl);
    }

    public void GetCreativeSpacePopularQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetCreativeSpacePopularQuestionList(onDownloadSuccess, onDownloadFailure);
    }

    public void GetCreativeSpaceQuestionDetail(string uniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetCreativeSpaceQuestionDetail(uniqueId, onDownloadSuccess, onDownloadFailure);
    }

    public void SendCreativeSpaceQuestionResultToServer(string playerName, EntireTrial entireTrial,
                                                        Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.SendCreativeSpaceQuestionResultToServer(playerName, entireTrial, onSuccess, onFailure);
    }

    public void GetClassroomCollaborationQuestionDetail(int players, string difficulty, Action<LCMapDataInfo> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetClassroomCollaborationQuestionDetail(players, difficulty, onDownloadSuccess, onDownloadFailure);
    }

    public void GetClassroomQuestionList(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetClassroomQuestionList(uuid, onDownloadSuccess, onDownloadFailure);
    }

    public void GetClassroomQuestionDetail(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        apiConverter.GetClassroomQuestionDetail(uuid, onDownloadSuccess, onDownloadFailure);
    }

    public void ActivateLearningKit(string activationCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).ActivateLearningKit(activationCode, onSuccess, onFailure);
    }

    public void GetCollabClassroomStudentList(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).GetCollabClassroomStudentList(onSuccess, onFailure);
    }

    public void GetStudentGameReportList(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).GetStudentGameReportList(onSuccess, onFailure);
    }

    public void RequestVerifyEmail(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        (apiConverter as LCAPICallRequestConverter).RequestVerifyEmail(onSuccess, onFailure);
    }

    #endregion

    #region PL Log

    /// <summary>
    /// Table names come from PLLogAnalyticsDetails.PLLogDBTableNameDict; a log type missing there
    /// throws KeyNotFoundException.
    /// </summary>
    private string GetPLLogDBTableName(PLLogAnalyticsDetails.LogType plLogType)
    {
        return PLLogAnalyticsDetails.PLLogDBTableNameDict[plLogType];
    }

    /// <summary>
    /// Writes to the PL log database from the PLLog singleton, not to GameDB; content is
    /// quote-escaped and the status is stored as its integer.
    /// </summary>
    public void AddPLLog(PLLogAnalyticsDetails.LogType plLogType, string content, SendToServerStatus status)
    {
        string tableName = GetPLLogDBTableName(plLogType);
        string sqlStatement = "INSERT INTO " + tableName + " (content_json, is_sent_to_server) " + "VALUES ('" + EscapeSqlString(content) + "', " + (int)status + ");";
        Singleton<PLLog>.Instance.GetPLLogDB().ExecuteNonQuery(sqlStatement);
    }

    public void UpdatePLLogsStatus(PLLogAnalyticsDetails.LogType plLogType, List<int> idList, SendToServerStatus updateToStatus)
    {
        // Returning early here keeps the method from building an empty "IN ()" clause.
        if (idList == null || idList.Count == 0)
        {
            MonoBehaviour.print("No logs need to be updated status. Return.");
            return;
        }

        // Builds a parenthesised id list: for [4, 7] the loop gives "(4,7,", the trailing comma is
        // cut to "(4,7", and the closing bracket makes "(4,7)". The other id-list methods below
        // build their clause the same way.
        string idListMergedStr = "(";

        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string tableName = GetPLLogDBTableName(plLogType);
        string sqlStatement = "UPDATE " + tableName + " SET is_sent_to_server = " + (int)updateToStatus + " WHERE id in " + idListMergedStr + ";";
        Singleton<PLLog>.Instance.GetPLLogDB().ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Returns the id of every row still at NotYetSent (0); ids are parsed from each row's text
    /// form, and an empty list comes back when there are no such rows.
    /// </summary>
    public List<int> GetNotYetSentPLLogIdList(PLLogAnalyticsDetails.LogType plLogType)
    {
        string tableName = GetPLLogDBTableName(plLogType);
        string sqlStatement = "SELECT id FROM " + tableName + " WHERE is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + ";";
        DataTable dt = Singleton<PLLog>.Instance.GetPLLogDB().ExecuteQuery(sqlStatement);

        List<int> idList = new List<int>();
        if (dt != null && dt.Rows != null && dt.Rows.Count != 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                idList.Add(int.Parse(dr["id"].ToString()));
            }
        }

        MonoBehaviour.print("No of not yet sent " + tableName + " log : " + idList.Count);

        return idList;
    }

    /// <summary>
    /// The SELECT has no ORDER BY, so the strings follow the database's row order, not the order of
    /// idList. Ids with no matching row add nothing, so the result can be shorter than idList.
    /// </summary>
    public List<string> GetPLLogContentJSONStrList(PLLogAnalyticsDetails.LogType plLogType, List<int> idList)
    {
        List<string> contentJSONStrList = new List<string>();

        if (idList == null || idList.Count == 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return contentJSONStrList;
        }

        string idListMergedStr = "(";

        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string tableName = GetPLLogDBTableName(plLogType);
        string sqlStatement = "SELECT content_json FROM " + tableName + " WHERE id in " + idListMergedStr + ";";
        DataTable dt = Singleton<PLLog>.Instance.GetPLLogDB().ExecuteQuery(sqlStatement);

        if (dt != null && dt.Rows != null && dt.Rows.Count != 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                contentJSONStrList.Add(dr["content_json"].ToString());
            }
        }

        return contentJSONStrList;
    }

    /// <summary>
    /// Deletes only rows at SentToServer; rows still NotYetSent or InProgress are kept.
    /// </summary>
    public void ClearSentPLLogs(PLLogAnalyticsDetails.LogType plLogType)
    {
        string tableName = GetPLLogDBTableName(plLogType);
        string sqlStatement = "DELETE FROM " + tableName + " WHERE is_sent_to_server = " + (int)SendToServerStatus.SentToServer + ";";
        Singleton<PLLog>.Instance.GetPLLogDB().ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Moves InProgress rows back to NotYetSent so that GetNotYetSentPLLogIdList lists them again
    /// after an interrupted send.
    /// </summary>
    public void ResetInProgressPLLogs(PLLogAnalyticsDetails.LogType plLogType)
    {
        string tableName = GetPLLogDBTableName(plLogType);
        string sqlStatement = "UPDATE " + tableName + " SET is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + " WHERE is_sent_to_server = " + (int)SendToServerStatus.InProgress + ";";
        Singleton<PLLog>.Instance.GetPLLogDB().ExecuteNonQuery(sqlStatement);
    }

    public void PostPLLog(PLLogAnalyticsDetails.LogType plLogType, string bodyString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        apiConverter.PostPLLog(plLogType, bodyString, onSuccess, onFailure);
    }

    #endregion

    #region Asset Checksum

    /// <summary>
    /// Public entry keyed by download type; a type not in downloadAssetTypeSearchKeyDict returns
    /// without writing anything.
    /// </summary>
    public void AddOrUpdateAssetChecksum(DownloadEnum.DownloadAssetType downloadAssetType, string checksum, string additionalInfo = null)
    {
        if (!downloadAssetTypeSearchKeyDict.ContainsKey(downloadAssetType))
        {
            return;
        }

        string assetType = downloadAssetTypeSearchKeyDict[downloadAssetType];
        AddOrUpdateAssetChecksum(assetType, checksum, additionalInfo);
    }

    /// <summary>
    /// Upserts by looking the row up first: a null from GetAssetChecksum leads to an insert, and
    /// any found value leads to an update that uses the same filter.
    /// </summary>
    private void AddOrUpdateAssetChecksum(string assetType, string checksum, string additionalInfo = null)
    {
        if (GetAssetChecksum(assetType, additionalInfo) == null)
        {
            AddAssetChecksum(assetType, checksum, additionalInfo);
        }
        else
        {
            UpdateAssetChecksum(assetType, checksum, additionalInfo);
        }

        Debug.Log("Updated asset checksum : assetType = " + assetType + ", additionalInfo = " + additionalInfo + ", checksum = " + checksum);
    }

    public string GetAssetChecksum(DownloadEnum.DownloadAssetType downloadAssetType, string additionalInfo = null)
    {
        if (!downloadAssetTypeSearchKeyDict.ContainsKey(downloadAssetType))
        {
            return null;
        }

        string assetType = downloadAssetTypeSearchKeyDict[downloadAssetType];

        return GetAssetChecksum(assetType, additionalInfo);
    }

    /// <summary>
    /// additional_info is added to the filter only when it is given, so a null value matches rows
    /// of this asset_type whatever their additional_info. Only the first returned row's checksum is
    /// used.
    /// </summary>
    private string GetAssetChecksum(string assetType, string additionalInfo = null)
    {
        Dictionary<string, string> whereClauseDict = new Dictionary<string, string>();
        whereClauseDict.Add("asset_type", assetType);

        if (additionalInfo != null)
        {
            whereClauseDict.Add("additional_info", additionalInfo);
        }

        string sqlStatement = DBCommonManager.ConstructSimpleSelectAllStatement(APICallHandler.AssetChecksumTableName, whereClauseDict);
        DataTable qidReturnTable = sqlDB.ExecuteQuery(sqlStatement);
        // No row gives null, which AddOrUpdateAssetChecksum reads as "insert".
        if (qidReturnTable.Rows.Count == 0)
        {
            return null;
        }

        return qidReturnTable.Rows[0]["checksum"].ToString();
    }

    /// <summary>
    /// When additionalInfo is null the additional_info column is left out of the INSERT entirely.
    /// </summary>
    private void AddAssetChecksum(string assetType, string checksum, string additionalInfo = null)
    {
        Dictionary<string, string> columnNameToValueDict = new Dictionary<string, string>();
        columnNameToValueDict.Add("asset_type", assetType);
        columnNameToValueDict.Add("checksum", checksum);

        if (additionalInfo != null)
        {
            columnNameToValueDict.Add("additional_info", additionalInfo);
        }

        string sqlStatement = DBCommonManager.ConstructSimpleInsertStatement(APICallHandler.AssetChecksumTableName, columnNameToValueDict);
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// The WHERE keys mirror GetAssetChecksum, so with a null additionalInfo every row of this
    /// asset_type gets the new checksum.
    /// </summary>
    private void UpdateAssetChecksum(string assetType, string checksum, string additionalInfo = null)
    {
        Dictionary<string, string> updatedColumnNameToValueDict = new Dictionary<string, string>();
        Dictionary<string, string> whereColumnNameToValueDict = new Dictionary<string, string>();
        updatedColumnNameToValueDict.Add("checksum", checksum);
        whereColumnNameToValueDict.Add("asset_type", assetType);

        if (additionalInfo != null)
        {
            whereColumnNameToValueDict.Add("additional_info", additionalInfo);
        }

        string sqlStatement = DBCommonManager.ConstructSimpleUpdateStatement(APICallHandler.AssetChecksumTableName, updatedColumnNameToValueDict, null, null, whereColumnNameToValueDict);
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Looks the checksum up by the StageImages key directly, without going through the download
    /// type map.
    /// </summary>
    public string GetStageImagesChecksum()
    {
        return GetAssetChecksum(StageImagesChecksumType);
    }

    public void AddOrUpdateStageImagesChecksum(string checksum)
    {
        AddOrUpdateAssetChecksum(StageImagesChecksumType, checksum);
    }

    #endregion

    #region Entire Trial Log

    /// <summary>
    /// Splits the trial into int and text column dictionaries for the INSERT. A question_id that
    /// parses as an int is stored as a number (for example "42" becomes 42), and anything else,
    /// such as "abc-1", is stored as text.
    /// </summary>
    public void AddEntireTrialLog(EntireTrialLogging.LogType type, EntireTrial entireTrial, EntireTrialLogging.AdditionalInfo additionalInfo = null)
    {
        string tableName = EntireTrialLogTableNameDict[type];

        Dictionary<string, string> stringDict = new Dictionary<string, string>();
        Dictionary<string, int> intDict = new Dictionary<string, int>();

        intDict.Add("user_id", entireTrial.user_id);

        int intValue;
        if (int.TryParse(entireTrial.question_id, out intValue))
        {
            intDict.Add("question_id", intValue);
        }
        else
        {
            stringDict.Add("question_id", entireTrial.question_id);
        }

        intDict.Add("qiqg_id", entireTrial.qiqg_id);
        stringDict.Add("status", entireTrial.status);
        stringDict.Add("trials_json", entireTrial.trials_json);
        stringDict.Add("difficulty", entireTrial.difficulty);
        // The timestamp is written as the text of its ToString call.
        stringDict.Add("timestamp", entireTrial.timestamp.ToString());
        intDict.Add("is_sent_to_server", entireTrial.is_sent_to_server);

        // Special-event rows also need the event id from the extra info; without it the method
        // logs an error and returns, so no row is inserted at all.
        if (type == EntireTrialLogging.LogType.SpecialEvent)
        {
            if (additionalInfo == null)
            {
                Debug.LogError("SPEventEntireTrialLogAdditionalInfo has not been passed in. Please check.");
                return;
            }

            stringDict.Add("event_id", (additionalInfo as EntireTrialLogging.SPEventAdditionalInfo).GetEventId());
        }

        string sqlStatement = DBCommonManager.ConstructSimpleInsertStatement(tableName, stringDict, intDict);
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Same id-list update as UpdatePLLogsStatus, but on the GameDB trial table chosen by log type.
    /// </summary>
    public void UpdateEntireTrialLogsStatus(EntireTrialLogging.LogType type, List<int> idList, SendToServerStatus updateToStatus)
    {
        if (idList == null || idList.Count == 0)
        {
            MonoBehaviour.print("No logs need to be updated status. Return.");
            return;
        }

        string tableName = EntireTrialLogTableNameDict[type];

        string idListMergedStr = "(";

        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }

        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "UPDATE " + tableName + " SET is_sent_to_server = " + (int)updateToStatus + " WHERE id in " + idListMergedStr + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Normal logs ignore additionalInfo. Special-event logs are also filtered by event_id, and a
    /// missing additionalInfo logs an error and returns an empty list.
    /// </summary>
    public List<int> GetNotYetSentEntireTrialLogIdList(EntireTrialLogging.LogType type, EntireTrialLogging.AdditionalInfo additionalInfo = null)
    {
        List<int> idList = new List<int>();

        string tableName = EntireTrialLogTableNameDict[type];

        string sqlStatement = "SELECT id FROM " + tableName + " WHERE is_sent_to_server = " + (int)SendToServerStatus.NotYetSent;

        if (type == EntireTrialLogging.LogType.SpecialEvent)
        {
            if (additionalInfo == null)
            {
                Debug.LogError("SPEventEntireTrialLogAdditionalInfo has not been passed in. Please check.");
                return idList;
            }

            // The event id is quote-escaped because it is placed inside a SQL text literal.
            sqlStatement += " AND event_id = '" + EscapeSqlString((additionalInfo as EntireTrialLogging.SPEventAdditionalInfo).GetEventId()) + "'";
        }

        sqlStatement += ";";

        DataTable dt = sqlDB.ExecuteQuery(sqlStatement);

        if (dt != null && dt.Rows != null && dt.Rows.Count != 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                idList.Add(int.Parse(dr["id"].ToString()));
            }
        }

        MonoBehaviour.print("No of not yet sent entire trial log : " + idList.Count);

        return idList;
    }

    /// <summary>
    /// Loads whole rows with SELECT * and maps them to EntireTrial with GameUtil.ConvertToClass; a
    /// null or empty id list, or no matching rows, gives an empty list.
    /// </summary>
    public List<EntireTrial> GetEntireTrialLogList(EntireTrialLogging.LogType type, List<int> idList)
    {
        if (idList == null || idList.Count == 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return new List<EntireTrial>();
        }

        string tableName = EntireTrialLogTableNameDict[type];

        string idListMergedStr = "(";

        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }

        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "SELECT * FROM " + tableName + " WHERE id in " + idListMergedStr + ";";
        DataTable dt = sqlDB.ExecuteQuery(sqlStatement);
        if (dt == null || dt.Rows == null || dt.Rows.Count == 0)
        {
            return new List<EntireTrial>();
        }

        return GameUtil.ConvertToClass<EntireTrial>(dt.Rows);
    }

    /// <summary>
    /// Deletes only sent rows from the table for this log type; unsent and InProgress rows stay.
    /// </summary>
    public void ClearSentEntireTrialLogs(EntireTrialLogging.LogType type)
    {
        string tableName = EntireTrialLogTableNameDict[type];

        string sqlStatement = "DELETE FROM " + tableName + " WHERE is_sent_to_server = " + (int)SendToServerStatus.SentToServer + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Returns InProgress trial rows to NotYetSent so that GetNotYetSentEntireTrialLogIdList lists
    /// them again.
    /// </summary>
    public void ResetInProgressEntireTrialLogs(EntireTrialLogging.LogType type)
    {
        string tableName = EntireTrialLogTableNameDict[type];

        string sqlStatement = "UPDATE " + tableName + " SET is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + " WHERE is_sent_to_server = " + (int)SendToServerStatus.InProgress + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    #endregion Entire Trial Log

    #region ARBG

    /// <summary>
    /// Assigns the id itself instead of relying on the database: coalesce turns an empty table's
    /// max into 0, so the first row gets 1, and existing ids 1, 2 and 5 give 6. The lock only keeps
    /// callers of this method apart.
    /// </summary>
    public int AddARBGThunderGoQuestionJson(JSONNode questionJson)
    {
        Dictionary<string, string> stringDict = new Dictionary<string, string>();
        Dictionary<string, int> intDict = new Dictionary<string, int>();

        lock (ARBGQuestionIdLockObj)
        {
            string sqlSelectMaxIdStatement = "SELECT coalesce(max(id), 0) from thundergo_question";
            DataTable dtMaxId = sqlDB.ExecuteQuery(sqlSelectMaxIdStatement);
            // The result column is named after the literal SELECT expression, so this key must
            // match the query text exactly.
            int idLastInsert = int.Parse(dtMaxId.Rows[0]["coalesce(max(id), 0)"].ToString()) + 1;

            print("Last insert Row Id: " + idLastInsert);

            intDict.Add("id", idLastInsert);
            // The row is stamped with the user id that AccountManager holds at the moment of
            // insertion.
            intDict.Add("user_id", Singleton<AccountManager>.Instance.UserId);
            stringDict.Add("question_json", questionJson.ToString());
            stringDict.Add("timestamp", GameUtil.ConvertDateTimeToTimestampLong(DateTime.Now).ToString());
            // New questions always start unsent and unsolved.
            intDict.Add("is_sent_to_server", (int)SendToServerStatus.NotYetSent);
            intDict.Add("is_question_solved", (int)GameProgessStatus.NotYetSolved);

            string sqlInsertStatement = DBCommonManager.ConstructSimpleInsertStatement(APICallHandler.ARBGThunderGoQuestionTableName, stringDict, intDict);
            sqlDB.ExecuteNonQuery(sqlInsertStatement);

            // The caller gets back the id, which is the value later matched against question_id in
            // the ThunderGo trial table.
            return idLastInsert;
        }
    }

    /// <summary>
    /// Sets the sent state only for the listed question ids; a null or empty list returns without
    /// running any SQL.
    /// </summary>
    public void UpdateARBGQuestionIsSentToServer(List<int> idList, SendToServerStatus status)
    {
        if (idList == null || idList.Count <= 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return;
        }

        string idListMergedStr = "(";
        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "UPDATE " + APICallHandler.ARBGThunderGoQuestionTableName + " SET is_sent_to_server = " + (int)status + " WHERE id in " + idListMergedStr + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Sets the solved state only for the listed question ids; a null or empty list returns without
    /// running any SQL.
    /// </summary>
    public void UpdateARBGQuestionIsSolved(List<int> idList, GameProgessStatus status)
    {
        if (idList == null || idList.Count <= 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return;
        }

        string idListMergedStr = "(";
        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "UPDATE " + APICallHandler.ARBGThunderGoQuestionTableName + " SET is_question_solved = " + (int)status + " WHERE id in " + idListMergedStr + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Marks every question row solved, whatever its sent state.
    /// </summary>
    public void ForceSetAllARBGQuestionIsSolved()
    {
        string sqlStatement = "UPDATE " + APICallHandler.ARBGThunderGoQuestionTableName + " SET is_question_solved = " + (int)GameProgessStatus.Solved + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Selects by id alone and does not check is_sent_to_server; a null or empty list, or no
    /// matching rows, gives an empty list.
    /// </summary>
    public List<ThunderGoQuestion> GetARBGNotYetSendThunderGoQuestions(List<int> idList)
    {
        if (idList == null || idList.Count == 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return new List<ThunderGoQuestion>();
        }

        string idListMergedStr = "(";

        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
       
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "SELECT * FROM " + APICallHandler.ARBGThunderGoQuestionTableName + " WHERE id in " + idListMergedStr + ";";
        DataTable dt = sqlDB.ExecuteQuery(sqlStatement);
        if (dt == null || dt.Rows == null || dt.Rows.Count == 0)
        {
            return new List<ThunderGoQuestion>();
        }

        return GameUtil.ConvertToClass<ThunderGoQuestion>(dt.Rows);
    }

    /// <summary>
    /// The SQL keeps only NotYetSent rows, and the loop then keeps only solved ones. For example,
    /// rows (1, unsent, solved), (2, unsent, unsolved) and (3, sent, solved) give [1].
    /// </summary>
    public List<int> GetARBGNotYetSendButSolvedThunderGoQuestionIdList()
    {
        string sqlStatement = "SELECT * FROM " + APICallHandler.ARBGThunderGoQuestionTableName + " WHERE is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + ";";
        DataTable dt = sqlDB.ExecuteQuery(sqlStatement);

        List<int> idList = new List<int>();
        if (dt != null && dt.Rows != null && dt.Rows.Count != 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (int.Parse(dr["is_question_solved"].ToString()) == (int)GameProgessStatus.Solved)
                {
                    idList.Add(int.Parse(dr["id"].ToString()));
                }
            }
        }

        MonoBehaviour.print("No of not yet sent ARBG thunder go question: " + idList.Count);

        return idList;
    }

    /// <summary>
    /// Deletes only question rows at SentToServer.
    /// </summary>
    public void ClearSentARBGThunderGoQuestions()
    {
        string sqlStatement = "DELETE FROM " + APICallHandler.ARBGThunderGoQuestionTableName + " WHERE is_sent_to_server = " + (int)SendToServerStatus.SentToServer + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Deletes the listed question rows whatever their state; the matching trial rows are left in
    /// place, so ClearSentARBGEntireTrialLogsById handles those separately.
    /// </summary>
    public void ClearARBGThunderGoQuestionsById(List<int> idList)
    {
        if (idList == null || idList.Count <= 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return;
        }

        string idListMergedStr = "(";
        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "DELETE FROM " + APICallHandler.ARBGThunderGoQuestionTableName + " WHERE id in " + idListMergedStr + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Empties the question table with no filter.
    /// </summary>
    public void ClearAllARBGThunderGoQuestions()
    {
        string sqlStatement = "DELETE FROM " + APICallHandler.ARBGThunderGoQuestionTableName + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// The two statements run in order in one script. The first turns InProgress rows back to
    /// NotYetSent, and the second then marks every NotYetSent row solved, including the ones just
    /// reset, so GetARBGNotYetSendButSolvedThunderGoQuestionIdList picks them all up.
    /// </summary>
    public void ResetInProgressARBGThunderGoQuestions()
    {
        string sqlStatement = "UPDATE " + APICallHandler.ARBGThunderGoQuestionTableName + " SET is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + " WHERE is_sent_to_server = " + (int)SendToServerStatus.InProgress + ";";
        sqlStatement += "UPDATE " + APICallHandler.ARBGThunderGoQuestionTableName + " SET is_question_solved = " + (int)GameProgessStatus.Solved + " WHERE is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + ";";
        sqlDB.ExecuteScript(sqlStatement);
    }

    /// <summary>
    /// Unlike AddEntireTrialLog, this INSERT sets only user_id, question_id, status, trials_json
    /// and timestamp, and it uses the same int-or-text rule for question_id.
    /// </summary>
    public void AddARBGEntireTrialLog(EntireTrial entireTrial)
    {
        Dictionary<string, string> stringDict = new Dictionary<string, string>();
        Dictionary<string, int> intDict = new Dictionary<string, int>();

        intDict.Add("user_id", entireTrial.user_id);

        int intValue;
        if (int.TryParse(entireTrial.question_id, out intValue))
        {
            intDict.Add("question_id", intValue);
        }
        else
        {
            stringDict.Add("question_id", entireTrial.question_id);
        }

        stringDict.Add("status", entireTrial.status);
        stringDict.Add("trials_json", entireTrial.trials_json);
        stringDict.Add("timestamp", entireTrial.timestamp.ToString());

        string sqlStatement = DBCommonManager.ConstructSimpleInsertStatement(APICallHandler.ARBGThunderGoEntireTrialDetailsTableName, stringDict, intDict);
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Has no WHERE clause, so every row in the ThunderGo trial table gets this status.
    /// </summary>
    public void UpdateARBGEntireTrialIsSentToServer(SendToServerStatus status)
    {
        string sqlStatement = "UPDATE " + APICallHandler.ARBGThunderGoEntireTrialDetailsTableName + " SET is_sent_to_server = " + (int)status + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Matches on question_id, not on the row id, so idList holds question ids and one question can
    /// yield several trial rows.
    /// </summary>
    public List<EntireTrial> GetARBGNotYetSendEntireTrials(List<int> idList)
    {
        if (idList == null || idList.Count == 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return new List<EntireTrial>();
        }

        string idListMergedStr = "(";
        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }

        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "SELECT * FROM " + APICallHandler.ARBGThunderGoEntireTrialDetailsTableName + " WHERE question_id in " + idListMergedStr + ";";
        DataTable dt = sqlDB.ExecuteQuery(sqlStatement);
        if (dt == null || dt.Rows == null || dt.Rows.Count == 0)
        {
            return new List<EntireTrial>();
        }

        return GameUtil.ConvertToClass<EntireTrial>(dt.Rows);
    }

    /// <summary>
    /// Also deletes by question_id, removing every trial row of the listed questions whatever their
    /// sent state.
    /// </summary>
    public void ClearSentARBGEntireTrialLogsById(List<int> idList)
    {
        if (idList == null || idList.Count <= 0)
        {
            MonoBehaviour.print("No id is provided for where clause.");
            return;
        }

        string idListMergedStr = "(";
        foreach (int id in idList)
        {
            idListMergedStr += id + ",";
        }
        if (idListMergedStr.EndsWith(","))
        {
            idListMergedStr = idListMergedStr.Substring(0, idListMergedStr.Length - 1);
        }
        idListMergedStr += ")";

        string sqlStatement = "DELETE FROM " + APICallHandler.ARBGThunderGoEntireTrialDetailsTableName + " WHERE question_id in " + idListMergedStr + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Empties the ThunderGo trial table with no filter.
    /// </summary>
    public void ClearAllARBGEntireTrialLogs()
    {
        string sqlStatement = "DELETE FROM " + APICallHandler.ARBGThunderGoEntireTrialDetailsTableName + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>
    /// Returns interrupted InProgress trial rows to NotYetSent.
    /// </summary>
    public void ResetInProgressARBGEntireTrialLogs()
    {
        string sqlStatement = "UPDATE " + APICallHandler.ARBGThunderGoEntireTrialDetailsTableName + " SET is_sent_to_server = " + (int)SendToServerStatus.NotYetSent + " WHERE is_sent_to_server = " + (int)SendToServerStatus.InProgress + ";";
        sqlDB.ExecuteNonQuery(sqlStatement);
    }

    #endregion
}
