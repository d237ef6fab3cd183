/*
 * Keeps the signed-in user's account, progress and program state in PlayerPrefs, and wraps the
 * account-related server calls behind one singleton component. Each API method builds a success
 * delegate and a failure delegate and hands them to APICallHandler. The success delegate runs
 * CheckError on the response, then either updates stored state and calls onSuccess, or passes the
 * error to GeneralErrorAction, which may show a forced-logout popup. Login paths write the
 * server's user object through UpdateLoggedInUserInfo, and InitAfterLogout undoes it. Trial-log
 * uploads share two flags so that only one upload runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;

/// <summary>
/// Management of all the data which related to the user account.
/// Contains APIs which related to the user account as well.
/// </summary>
public class AccountManager : Singleton<AccountManager> {
    #region Singleton

    protected AccountManager() { } // guarantee this will be always a singleton only 

    #endregion

    /// <summary>
    /// Backing field for the download component, which is created lazily; it stays null until the
    /// first asset-update call reaches the property below.
    /// </summary>
    private DownloadAssetManager downloadAssetManagerInstance;
    private DownloadAssetManager downloadAssetManager {
        get {
            if (downloadAssetManagerInstance == null) {
                // The component is added to this same GameObject on first access, so it is
                // destroyed along with the AccountManager, and every later access returns that one
                // instance rather than adding another.
                downloadAssetManagerInstance = gameObject.AddComponent<DownloadAssetManager>();
            }
            return downloadAssetManagerInstance;
        }
    }

    #region Instance variables
    //------ Stage Page -----------
    public ClassroomCollabQuestionSelectionPanelManager.PlayMode ClassroomCollabChosenPlayMode;
    /// <summary>
    /// Unlike the properties below, these three are ordinary fields rather than PlayerPrefs
    /// entries, so they are not persisted and start at their defaults each time the app runs.
    /// </summary>
    public ClassroomCollabQuestionSelectionPanelManager.Difficulty ClassroomCollabChosenDifficulty;
    public LCMapDataInfo classroomCollabMapDataInfo;

    // Manage the Level/Status/Stage for LearningCenter here
    private LCLevelManager levelManager_LC;

    /// <summary>
    /// True while one trial-log upload (periodic sync, logout or progress update) holds the shared
    /// upload slot. Each of those paths sets it before calling the server and clears it again in
    /// both its success delegate and its failure delegate, so a forgotten reset would block every
    /// later sync.
    /// </summary>
    private bool isSynchronizingDataToServer = false;
    /// <summary>
    /// Set by LogoutCoroutine and UpdateUserProgressCoroutine while they wait for a running sync to
    /// end. TrySyncDataToServerCoroutine also treats this flag as busy, so neither a queued sync
    /// nor the periodic one can slip in ahead of the waiting logout or progress update.
    /// </summary>
    private bool isAPIWaitingToSyncDataToServer = false;
    /// <summary>
    /// Seconds between background sync attempts made by SyncDataToServerInfiniteLoop; 300 seconds
    /// gives one attempt every five minutes.
    /// </summary>
    private const float SyncDataToServerRepeatTime = 300f;
    #endregion



    #region Getters/Setters

    #region Full Version Data EntireTrialLogs
    /// <summary>
    /// Returned by CheckForQuestionUpdate. It tells the caller to skip the download, to download
    /// and insert a new checksum row, or to download and overwrite the existing row; the last two
    /// map to isInsert true and false in GetQuestionAndCache.
    /// </summary>
    public enum UpdateQuestionReturnType {
        DontNeedUpdate, CallAPIAndInsertChecksum, CallAPIAndUpdateChecksum
    }

    #endregion

    // User ID when login 
    public int UserId {
        get {
            // Reads 0 when no user id has been stored, and InitAfterLogout writes 0 back on every
            // logout.
            return PlayerPrefs.GetInt("USER_ID");
        }
        set {
            PlayerPrefs.SetInt("USER_ID", value);
        }
    }

    // User ams id when login 
    public int AmsId {
        get {
            // Overwritten from the server's ams_user_id field on each login; if the field is
            // absent, AsInt makes it 0.
            return PlayerPrefs.GetInt("AMS_ID");
        }
        set {
            PlayerPrefs.SetInt("AMS_ID", value);
        }
    }

    // User guest account when login
    public int IsGuestAccount {
        get {
            // Defaults to 1, so a fresh install counts as a guest account. Login, account login
            // and Register see the 1 and call InitAfterLogout(true), which sets it to 0. It is an
            // int flag: 1 means guest, 0 means a registered account.
            return PlayerPrefs.GetInt("IS_GUEST_ACCOUNT", 1);
        }
        set {
            PlayerPrefs.SetInt("IS_GUEST_ACCOUNT", value);
        }
    }

    // User login with Edmodo
    public bool IsEdmodoLogin {
        get {
            // Bools are stored as int 1 or 0 because PlayerPrefs only holds int, float and string
            // values; any stored value other than 1 reads as false. Every bool property in this
            // class uses the same convention.
            return PlayerPrefs.GetInt("IS_EDMODO_LOGIN", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("IS_EDMODO_LOGIN", value ? 1 : 0);
        }
    }

    // User login with Google
    public bool IsGoogleLogin {
        get {
            // Reset to false by InitAfterLogout on every logout, together with the other
            // login-source flag.
            return PlayerPrefs.GetInt("IS_GOOGLE_LOGIN", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("IS_GOOGLE_LOGIN", value ? 1 : 0);
        }
    }

    //User first install check who per installation.
    public int IsFirstInstall {
        get {
            // The fallback of 1 matches IsFirstInstallState.True, so the value only reads 0 after
            // something has written it.
            return PlayerPrefs.GetInt("IS_FIRST_INSTALL", 1);
        }
        set {
            PlayerPrefs.SetInt("IS_FIRST_INSTALL", value);
        }
    }

    // User token (string) when login
    public string Token {
        get {
            // Falls back to an empty string, so GetHasToken is false before any login.
            // UpdateLoggedInUserInfo writes the token and InitAfterLogout empties it.
            return PlayerPrefs.GetString("USER_TOKEN", "");
        }
        set {
            PlayerPrefs.SetString("USER_TOKEN", value);
        }
    }

    // Firebase Token 
    public string DeviceToken {
        get {
            // No fallback is given, so PlayerPrefs returns an empty string when the key is absent.
            // InitAfterLogout does not touch this key, so the device token survives logouts and
            // account switches.
            return PlayerPrefs.GetString("DEVICE_TOKEN");
        }
        set {
            PlayerPrefs.SetString("DEVICE_TOKEN", value);
        }
    }

    // Data about name
    public string UserName {
        get {
            // Overwritten from the response's username field on each login; InitAfterLogout leaves
            // it in place even though it clears DisplayName.
            return PlayerPrefs.GetString("USER_NAME");
        }
        set {
            PlayerPrefs.SetString("USER_NAME", value);
        }
    }

    /// <summary>
    /// Filled from the response's displayName field and emptied by InitAfterLogout.
    /// </summary>
    public string DisplayName {
        get {
            return PlayerPrefs.GetString("DISPLAY_NAME");
        }
        set {
            PlayerPrefs.SetString("DISPLAY_NAME", value);
        }
    }

    /// <summary>
    /// UpdateLoggedInUserInfo writes an empty string here when the response has no email, so the
    /// address of a previous user is not carried over.
    /// </summary>
    public string UserEmail {
        get {
            return PlayerPrefs.GetString("USER_EMAIL");
        }
        set {
            PlayerPrefs.SetString("USER_EMAIL", value);
        }
    }

    /// <summary>
    /// Refreshed from isEmailVerified on every UpdateLoggedInUserInfo call; a missing field reads
    /// as false. RequestVerifyEmail does not change it, so it only flips after a later profile or
    /// progress response.
    /// </summary>
    public bool HasVerifiedEmail {
        get {
            return PlayerPrefs.GetInt("HAS_VERIFIED_EMAIL", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("HAS_VERIFIED_EMAIL", value ? 1 : 0);
        }
    }

    // Setter/Getter for User Gender
    public enum Gender {
        /// <summary>
        /// Undefined (-1) is also the PlayerPrefs fallback used by UserGender, and InitAfterLogout
        /// writes it back at logout.
        /// </summary>
        Undefined = -1,
        Male = 0,
        Female = 1,
        // Another name for Male, used by the settings panel.
        Boy = Male
    }

    // User gender when login
    public Gender UserGender {
        get {
            // Casts the stored int straight to Gender, so the -1 fallback yields Undefined.
            return (Gender)PlayerPrefs.GetInt("USER_GENDER", -1);
        }
        set {
            PlayerPrefs.SetInt("USER_GENDER", (int)value);
        }
    }

    /// <summary>
    /// Stored as the enum's int value with a fallback of 0. During login, only the exact role
    /// strings "teacher" and "student" change it.
    /// </summary>
    public LCEnum.UserRole LoginUserRole {
        get {
            return (LCEnum.UserRole)PlayerPrefs.GetInt("LOGIN_USER_ROLE", 0);
        }
        set {
            PlayerPrefs.SetInt("LOGIN_USER_ROLE", (int)value);
        }
    }

    // User preferred level for this planet 
    public int DefaultLevelId {
        // A value of -1 means no preferred level; InitAfterLogout restores -1. A login response
        // without preferredLevel stores 0 rather than -1, because AsInt of a missing node is 0.
        get {
            return PlayerPrefs.GetInt("DEFAULT_USER_LEVEL_ID", -1);
        }
        set {
            PlayerPrefs.SetInt("DEFAULT_USER_LEVEL_ID", value);
        }
    }

    // Current level id that the player is playing
    public int ChosenLevelId {
        // Cleared to -1 only by a full logout; a guest who logs into an account keeps the level
        // they had chosen.
        get {
            return PlayerPrefs.GetInt("USER_LEVEL_ID", -1);
        }
        set {
            PlayerPrefs.SetInt("USER_LEVEL_ID", value);
        }
    }

    public string ChosenLevelName {
        get {
            // No fallback is given, so an absent key reads as an empty string.
            return PlayerPrefs.GetString("LEVEL_NAME");
        }
        set {
            PlayerPrefs.SetString("LEVEL_NAME", value);
        }
    }

    // Current level key that the player is playing
    public int ChosenLevelKey {
        get {
            // Stored under USER_LEVEL, separate from ChosenLevelId's USER_LEVEL_ID, so the two
            // must be kept in step by whoever sets them. The fallback is -1.
            return PlayerPrefs.GetInt("USER_LEVEL", -1);
        }
        set {
            PlayerPrefs.SetInt("USER_LEVEL", value);
        }
    }

    // Current chapter id that the player has chosen
    public int ChosenChapterId {
        get {
            // Falls back to -1 and is reset to -1 by a full logout only.
            return PlayerPrefs.GetInt("USER_CHAPTER_ID", -1);
        }
        set {
            PlayerPrefs.SetInt("USER_CHAPTER_ID", value);
        }
    }

    // Current chapter name that the player has chosen
    public string ChosenChapterName {
        get {
            // No fallback is given, so an absent key reads as an empty string.
            return PlayerPrefs.GetString("CHAPTER_NAME");
        }
        set {
            PlayerPrefs.SetString("CHAPTER_NAME", value);
        }
    }

    // Current stage id that the player has chosen
    public int ChosenStageId {
        get {
            // The fallback is 1, but InitAfterLogout writes 0, so after a full logout this reads 0
            // rather than the fallback.
            return PlayerPrefs.GetInt("USER_STAGE", 1);
        }
        set {
            PlayerPrefs.SetInt("USER_STAGE", value);
        }
    }

    // Current stage name that the player has chosen
    public string ChosenStageName {
        get {
            // No fallback is given, so an absent key reads as an empty string.
            return PlayerPrefs.GetString("STAGE_NAME");
        }
        set {
            PlayerPrefs.SetString("STAGE_NAME", value);
        }
    }

    // Current mission number of student collaboration activity that the player has reached
    public int CollaborationMissionNum {
        get {
            // Falls back to 0 and is not cleared by InitAfterLogout.
            return PlayerPrefs.GetInt("COLLABORATION_MISSION_NUM", 0);
        }
        set {
            PlayerPrefs.SetInt("COLLABORATION_MISSION_NUM", value);
        }
    }

    // Which chapter that player had at last for this planet 
    public int DefaultChapterId {
        get {
            // Stored under USER_CHAPTER_KEY and filled by UpdateLoggedInUserInfo from the server's
            // preferredStage field. A value of -1 means none, and InitAfterLogout restores it.
            return PlayerPrefs.GetInt("USER_CHAPTER_KEY", -1);
        }
        set {
            PlayerPrefs.SetInt("USER_CHAPTER_KEY", value);
        }
    }

    // resultId from server 
    public int ResultId {
        get {
            // Holds the id of the last submitted result; 0 means no result is awaiting a
            // difficulty rating. The result senders set it before calling onSuccess, and
            // SendDifficultyToServer returns it to 0.
            return PlayerPrefs.GetInt("RESULT_ID", 0);
        }
        set {
            PlayerPrefs.SetInt("RESULT_ID", value);
        }
    }

    // Stage num that user is playing 
    public int ChosenStageNum {
        get {
            // Falls back to 1 and is not reset by InitAfterLogout.
            return PlayerPrefs.GetInt("USER_STAGENUM", 1);
        }
        set {
            PlayerPrefs.SetInt("USER_STAGENUM", value);
        }
    }

    // Room Id ( for classroom )
    public string RoomId {
        get {
            // The fallback is the four-letter text "null", not a null reference, so a check for
            // null will not detect a missing room; compare against that text instead.
            return PlayerPrefs.GetString("ROOM_ID", "null");
        }
        set {
            PlayerPrefs.SetString("ROOM_ID", value);
        }
    }

    // disconnected key 
    public int DisconnectedStatus {
        get {
            // Falls back to DisconnectedStatusType.IsOnline, which is 0.
            return PlayerPrefs.GetInt("DC_KEY", DisconnectedStatusType.IsOnline);
        }
        set {
            PlayerPrefs.SetInt("DC_KEY", value);
        }
    }

    // total number of stage that the user had done
    public int TotalStageNumber {
        get {
            // Falls back to 0 and is not cleared by InitAfterLogout.
            return PlayerPrefs.GetInt("TOTAL_STAGENUM", 0);
        }
        set {
            PlayerPrefs.SetInt("TOTAL_STAGENUM", value);
        }
    }

    // current planet name when user started game
    public string ChosenPlanetName {
        get {
            // As with RoomId, the fallback is the literal text "null" rather than a null
            // reference.
            return PlayerPrefs.GetString("USER_LEVELNAME", "null");
        }
        set {
            PlayerPrefs.SetString("USER_LEVELNAME", value);
        }
    }

    // total player num that connected 
    public int PlayerNumber {
        get {
            // Falls back to 0.
            return PlayerPrefs.GetInt("PLAYER_NUMBER", 0);
        }
        set {
            PlayerPrefs.SetInt("PLAYER_NUMBER", value);
        }
    }

    // current game tutorial page that the user has went through
    public int TutorialState {
        get {
            // Holds one of the TutorialStateType constants and starts at NotStarted. It is kept
            // apart from LearningCenterTutorialState.
            return PlayerPrefs.GetInt("TUTORIAL_STATE", TutorialStateType.NotStarted);
        }
        set {
            PlayerPrefs.SetInt("TUTORIAL_STATE", value);
        }
    }

    // current learning center game tutorial page that the user has went through
    public int LearningCenterTutorialState {
        get {
            // Kept separately from TutorialState, with its own key and a plain 0 fallback.
            return PlayerPrefs.GetInt("LC_TUTORIAL_STATE", 0);
        }
        set {
            PlayerPrefs.SetInt("LC_TUTORIAL_STATE", value);
        }
    }

    // stages unlock status, so we know what's lock and what's unlock during playing
    [System.Obsolete("Deprecated. Replaced by StagesStatus_[FullVersion / EP / HOC]")]
    public string StagesStatus {
        get {
            return PlayerPrefs.GetString("USER_STAGES_STATUS_KEY", null);
        }
        set {
            PlayerPrefs.SetString("USER_STAGES_STATUS_KEY", value);
        }
    }

    // questions that status were completed or not 
    [System.Obsolete("Deprecated. Replaced by QuestionsStatus_[FullVersion / EP / HOC]")]
    public string QuestionsStatus {
        get {
            return PlayerPrefs.GetString("USER_QUESTIONS_STATUS_KEY", null);
        }
        set {
            PlayerPrefs.SetString("USER_QUESTIONS_STATUS_KEY", value);
        }
    }

    /// <summary>
    /// Defaults to true, and InitAfterLogout sets it back to true, so each newly signed-in user
    /// starts with the panel enabled.
    /// </summary>
    public bool IsShowEnrollCodingPartyPanel {
        get {
            return PlayerPrefs.GetInt("IS_SHOW_ENROLL_CODING_PARTY_KEY", 1) == 1;
        }
        set {
            PlayerPrefs.SetInt("IS_SHOW_ENROLL_CODING_PARTY_KEY", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Defaults to true and is reset to true at logout, in the same way as
    /// IsShowEnrollCodingPartyPanel.
    /// </summary>
    public bool IsNeedToLogGetCPCert {
        get {
            return PlayerPrefs.GetInt("IS_NEED_TO_LOG_GET_CP_CERT_KEY", 1) == 1;
        }
        set {
            PlayerPrefs.SetInt("IS_NEED_TO_LOG_GET_CP_CERT_KEY", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Last date which the GA of GetCodingPartyCert API is sent. # 2019/05/21
    /// </summary>
    public DateTime LastSentCodingPartyGADate {
        get {
            // Saved as a short date string, so only the date survives and the time of day is
            // dropped. When the key is absent, the short-date text of DateTime.MinValue is parsed
            // back, giving that date. Both the write and the read use the current culture's date
            // format.
            return Convert.ToDateTime(PlayerPrefs.GetString("LAST_SENT_CODING_PARTY_GA_DATE_KEY", DateTime.MinValue.ToShortDateString()));
        }
        set {
            PlayerPrefs.SetString("LAST_SENT_CODING_PARTY_GA_DATE_KEY", value.ToShortDateString());
        }
    }

    //----------------------------- Getter / Setter for Stages Status Data # 2018/07/25 -----------------------------//
    #region Getter / Setter for Stages Status Data

    /// <summary>
    /// Stages unlock status, so we know what's locked and what's unlocked during gameplay.
    /// For Full Version.
    /// </summary>
    public string StagesStatus_FullVersion {
        get {
            // Each program type has its own PlayerPrefs key, which keeps the unlock data of one
            // program from overwriting another's. Every getter in this group passes null as its
            // fallback.
            return PlayerPrefs.GetString("USER_STAGES_STATUS_KEY_FULL_VERSION", null);
        }
        set {
            PlayerPrefs.SetString("USER_STAGES_STATUS_KEY_FULL_VERSION", value);
        }
    }

    /// <summary>
    /// Stages unlock status, so we know what's locked and what's unlocked during gameplay.
    /// For Explorer.
    /// </summary>
    public string StagesStatus_EP {
        get {
            return PlayerPrefs.GetString("USER_STAGES_STATUS_KEY_EP", null);
        }
        set {
            PlayerPrefs.SetString("USER_STAGES_STATUS_KEY_EP", value);
        }
    }

    /// <summary>
    /// Stages unlock status, so we know what's locked and what's unlocked during gameplay.
    /// For Hour of Code.
    /// </summary>
    public string StagesStatus_HOC {
        get {
            return PlayerPrefs.GetString("USER_STAGES_STATUS_KEY_HOC", null);
        }
        set {
            PlayerPrefs.SetString("USER_STAGES_STATUS_KEY_HOC", value);
        }
    }

    /// <summary>
    /// Stages unlock status, so we know what's locked and what's unlocked during gameplay.
    /// For Learning Kit.
    /// </summary>
    public string StagesStatus_LK {
        get {
            return PlayerPrefs.GetString("USER_STAGES_STATUS_KEY_LK", null);
        }
        set {
            PlayerPrefs.SetString("USER_STAGES_STATUS_KEY_LK", value);
        }
    }

    /// <summary>
    /// Stages unlock status, so we know what's locked and what's unlocked during gameplay.
    /// For Code Party.
    /// </summary>
    public string StagesStatus_CP {
        get {
            return PlayerPrefs.GetString("USER_STAGES_STATUS_KEY_CP", null);
        }
        set {
            PlayerPrefs.SetString("USER_STAGES_STATUS_KEY_CP", value);
        }
    }

    #endregion
    //----------------------------------- END of Get/Set Stages Status Data # 2018/07/25 ------------------------------//



    //----------------------------- Getter / Setter for Questions Status Data # 2018/07/25 -----------------------------//
    #region Getter / Setter for Questions Status Data

    /// <summary>
    /// Questions status if it's completed or not.
    /// For Full Version.
    /// </summary>
    public string QuestionsStatus_FullVersion {
        get {
            // Question completion is split per program in the same way as the stage status keys
            // above, again with null as the fallback.
            return PlayerPrefs.GetString("USER_QUESTIONS_STATUS_KEY_FULL_VERSION", null);
        }
        set {
            PlayerPrefs.SetString("USER_QUESTIONS_STATUS_KEY_FULL_VERSION", value);
        }
    }
    /// <summary>
    /// Questions status if it's completed or not.
    /// For Explorer.
    /// </summary>
    public string QuestionsStatus_EP {
        get {
            return PlayerPrefs.GetString("USER_QUESTIONS_STATUS_KEY_EP", null);
        }
        set {
            PlayerPrefs.SetString("USER_QUESTIONS_STATUS_KEY_EP", value);
        }
    }
    /// <summary>
    /// Questions status if it's completed or not.
    /// For Hour of Code.
    /// </summary>
    public string QuestionsStatus_HOC {
        get {
            return PlayerPrefs.GetString("USER_QUESTIONS_STATUS_KEY_HOC", null);
        }
        set {
            PlayerPrefs.SetString("USER_QUESTIONS_STATUS_KEY_HOC", value);
        }
    }
    /// <summary>
    /// Questions status if it's completed or not.
    /// For Learning Kit.
    /// </summary>
    public string QuestionsStatus_LK {
        get {
            return PlayerPrefs.GetString("USER_QUESTIONS_STATUS_KEY_LK", null);
        }
        set {
            PlayerPrefs.SetString("USER_QUESTIONS_STATUS_KEY_LK", value);
        }
    }
    /// <summary>
    /// Questions status if it's completed or not.
    /// For Code Party.
    /// </summary>
    public string QuestionsStatus_CP {
        get {
            return PlayerPrefs.GetString("USER_QUESTIONS_STATUS_KEY_CP", null);
        }
        set {
            PlayerPrefs.SetString("USER_QUESTIONS_STATUS_KEY_CP", value);
        }
    }

    #endregion
    //----------------------------------- END of Get/Set Questions Status Data # 2018/07/25 ------------------------------//

    //----------------------------------- PlayerPrefs for Learning Center # 2018/04/27 -----------------------------------//
    #region PlayerPrefs for Learning Center

    /// <summary>
    /// Selected program type.
    /// 0, 1, 2
    /// </summary>
    public LCEnum.ProgramType LCSelectedProgramType {
        get {
            // Stored as the enum's int value; the 0 fallback is cast to whichever ProgramType
            // member has the value 0. UpdateLoggedInUserLevelStatus reads it to decide which
            // program's levels to update.
            return (LCEnum.ProgramType)PlayerPrefs.GetInt("LC_SELECTED_PROGRAM_TYPE", 0);
        }
        set {
            // Converted to int first because PlayerPrefs has no overload for enums.
            int selectedProgramTypeInt = (int)value;
            PlayerPrefs.SetInt("LC_SELECTED_PROGRAM_TYPE", selectedProgramTypeInt);
        }
    }

    /// <summary>
    /// Indicator indicates whether the message about Get HOC Certificate has already shown.
    /// </summary>
    public bool LCHasShownCanGetHOCCertMessage {
        get {
            return PlayerPrefs.GetInt("LC_HAS_SHOWN_CAN_GET_HOC_CERT_MESSAGE", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("LC_HAS_SHOWN_CAN_GET_HOC_CERT_MESSAGE", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Indicator indicates whether the message about Get CP Certificate has already shown.
    /// </summary>
    public bool LCHasShownCanGetCPCertMessage {
        get {
            return PlayerPrefs.GetInt("LC_HAS_SHOWN_CAN_GET_CP_CERT_MESSAGE", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("LC_HAS_SHOWN_CAN_GET_CP_CERT_MESSAGE", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Indicator indicates whether Explorer welcome has already shown.
    /// </summary>
    public bool LCHasShownExplorerWelcome {
        get {
            return PlayerPrefs.GetInt("LC_HAS_SHOWN_EXPLORER_WELCOME", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("LC_HAS_SHOWN_EXPLORER_WELCOME", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Explorer trial remaining time.
    /// the timestamp is stored in ticks.
    /// </summary>
    public long LCExplorerTrialExpiryTimestamp {
        private get {
            // The tick count is kept as a string because a long does not fit into
            // PlayerPrefs.SetInt. The "0" fallback parses to 0 ticks, which is DateTime.MinValue,
            // and GetIsProgramCurrentlyValid treats that as already expired. The getter is
            // private, so other code reads the value through GetExplorerProgramExpiryDateTime.
            return long.Parse(PlayerPrefs.GetString("LC_EXPLORER_TRIAL_EXPIRY_TIMESTAMP", "0"));
        }
        set {
            // Appending an empty string turns the long into decimal text; for example, 42 is
            // stored as "42", which long.Parse in the getter reads back.
            PlayerPrefs.SetString("LC_EXPLORER_TRIAL_EXPIRY_TIMESTAMP", value + "");
        }
    }

    /// <summary>
    /// LearningKit expiry timestamp.
    /// the timestamp is stored in ticks.
    /// </summary>
    public long LearningKitExpiryTimestamp {
        private get {
            // Uses the same string storage as the Explorer value, but it is turned into a date by
            // GameUtil.ConvertTimestampLongToDateTime rather than by new DateTime(ticks), so the
            // two longs must not be mixed up.
            return long.Parse(PlayerPrefs.GetString("LEARNING_KIT_EXPIRY_TIMESTAMP", "0"));
        }
        set {
            PlayerPrefs.SetString("LEARNING_KIT_EXPIRY_TIMESTAMP", value + "");
        }
    }

    /// <summary>
    /// Checking flag about that has user purchase LC full version program.
    /// </summary>
    public bool IsFullVersionAccount {
        get {
            // Set true only by UpdateLoggedInUserInfo, when programList holds a "learning-centre"
            // entry. It is cleared before each scan of that list and again at logout.
            return PlayerPrefs.GetInt("LC_IS_FULL_VERSION", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("LC_IS_FULL_VERSION", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Checking flag about whether user has activated learning kit.
    /// </summary>
    public bool HasActivatedLearningKit {
        get {
            // Set by SetLearningKitActivated and cleared both before each programList scan and at
            // logout.
            return PlayerPrefs.GetInt("HAS_ACTIVATED_LEARNING_KIT", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("HAS_ACTIVATED_LEARNING_KIT", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Checking flag about that has user passed learning kit welcome logic.
    /// </summary>
    public bool HasShownLearningKitWelcome {
        get {
            // Cleared only by a full logout; a guest who logs into an account keeps this flag.
            return PlayerPrefs.GetInt("HAS_SHOWN_LEARNING_KIT_WELCOME", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("HAS_SHOWN_LEARNING_KIT_WELCOME", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Checking flag about that has user purchased Explorer program.
    /// </summary>
    public bool HasExplorerProgram {
        get {
            // Set true, together with the trial expiry, when programList holds an
            // "explorer-program" entry; otherwise it is cleared on each login.
            return PlayerPrefs.GetInt("LC_HAS_EXPLORER_PROGRAM", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("LC_HAS_EXPLORER_PROGRAM", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Device's Unique ID.
    /// </summary>
    public string UniqueId {
        get {
            // Passes null as the fallback, and InitAfterLogout does not touch it, so the value
            // outlives any account.
            return PlayerPrefs.GetString("UNIQUE_ID", null);
        }
        set {
            PlayerPrefs.SetString("UNIQUE_ID", value);
        }
    }

    /// <summary>
    /// The x-speed level scale for FastForwardStateGame
    /// </summary>
    public int FastForwardSpeedLevel {
        get {
            // Defaults to 1 and is not reset at logout.
            return PlayerPrefs.GetInt("FAST_FORWARD_SPEED_LEVEL", 1);
        }
        set {
            PlayerPrefs.SetInt("FAST_FORWARD_SPEED_LEVEL", value);
        }
    }

    /// <summary>
    /// User UUID.
    /// </summary>
    public string UuId {
        get {
            // Written from the response's uuid field, or an empty string when that field is
            // absent, and emptied again by InitAfterLogout.
            return PlayerPrefs.GetString("UUID", "");
        }
        set {
            PlayerPrefs.SetString("UUID", value);
        }
    }

    /// <summary>
    /// Indicator indicates whether Boxset Welcome message has already shown.
    /// </summary>
    public bool LCHasShownBoxsetWelcome {
        get {
            // Cleared at logout only in Learning Center mode, together with the other welcome and
            // certificate message flags.
            return PlayerPrefs.GetInt("LC_HAS_SHOWN_BOXSET_WELCOME", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("LC_HAS_SHOWN_BOXSET_WELCOME", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Indicates whether to use intranet server. (used in Collaborative Classroom)
    /// </summary>
    public bool IsUseIntranetLogin {
        get {
            // Set by ToggleIntranet. While it is true, TrySyncDataToServerCoroutine skips uploads
            // and GetIsProgramCurrentlyValid reports every program as valid.
            return PlayerPrefs.GetInt("IS_USE_INTRANET_LOGIN", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("IS_USE_INTRANET_LOGIN", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Cached TNC & PP version.
    /// Used for checking whether new TNC PP version is found.
    /// </summary>
    public string CachedTNCPPVersion {
        get {
            // This key and UserAcceptedTNCPPVersion both fall back to null, and InitAfterLogout
            // clears neither, so an acceptance recorded here persists across logouts on the
            // device.
            return PlayerPrefs.GetString("CACHED_TNCPP_VERSION", null);
        }
        set {
            PlayerPrefs.SetString("CACHED_TNCPP_VERSION", value);
        }
    }

    /// <summary>
    /// Cached user accepted TNC & PP version.
    /// Used for checking whether user has accepted the latest TNC PP version.
    /// </summary>
    public string UserAcceptedTNCPPVersion {
        get {
            return PlayerPrefs.GetString("USER_ACCEPTED_TNCPP_VERSION", null);
        }
        set {
            PlayerPrefs.SetString("USER_ACCEPTED_TNCPP_VERSION", value);
        }
    }

    #endregion
    //--------------------------------- END of PlayerPrefs for Learning Center # 2018/04/27 ------------------------------//


    #endregion



    //------ Initialization -----------
    private void Awake() {
        // The level manager is created here, once per component, so GetLevelManager_LC returns a
        // non-null manager from Awake onward.
        if (levelManager_LC == null) {
            levelManager_LC = new LCLevelManager();
        }

        // The reset of stuck entries runs before the loop is started, so the first timed sync
        // already sees those logs as unsent and can resend them.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            //Error Recovery for Send EntireTrial Log to Server (Calling APIs after Session Timeout or App Killed).
            print("ResetInProgressEntireTrialLogs");
            // Both log types are reset because TrySyncDataToServer can upload either Normal logs
            // or SpecialEvent logs, and either kind may have been left in progress.
            APICallHandler.Instance.ResetInProgressEntireTrialLogs(EntireTrialLogging.LogType.Normal);
            APICallHandler.Instance.ResetInProgressEntireTrialLogs(EntireTrialLogging.LogType.SpecialEvent);
            APICallHandler.Instance.ResetInProgressARBGThunderGoQuestions();

            // The coroutine belongs to this component, so it stops if the GameObject is destroyed
            // or deactivated; the loop only runs in Learning Center mode.
            StartCoroutine(SyncDataToServerInfiniteLoop(SyncDataToServerRepeatTime));
            print("Started to sync data to server in background. Sync period = " + SyncDataToServerRepeatTime + "s");
        }
    }

    public LCLevelManager GetLevelManager_LC() {
        return levelManager_LC;
    }

    /// <summary>
    /// True for any non-empty stored token. It does not check validity against the server;
    /// VerifyToken does that.
    /// </summary>
    public bool GetHasToken() {
        return !string.IsNullOrEmpty(Token);
    }

    #region Log + Check Err

    /// <summary>
    /// Turns a raw response into an ErrorType. A null response counts as GeneralError. Otherwise
    /// the body is parsed, and a true success field gives None. On failure, errors.code is matched
    /// against the known codes, and any other code, or a missing one (AsInt gives 0), becomes
    /// GeneralError. Example: {"success":false,"errors":{"code":403}} yields TokenInvalid.
    /// </summary>
    private ErrorType CheckError(ServerResponse serverResponse) {
        if (serverResponse == null) {
            return ErrorType.GeneralError; //For no internet connection game is stuck at the login page
        }
        string jsonString = serverResponse.serverResponseCode;
        JSONNode jsonNode = JSON.Parse(jsonString);
        bool success = jsonNode["success"].AsBool;

        if (success) {
            return ErrorType.None;
        }

        int errorCode = jsonNode["errors"]["code"].AsInt;

        switch (errorCode) {
            case 401:
                return ErrorType.TokenExpired;
            case 101:
                return ErrorType.OtherDeviceLoggedIn;
            case 403:
                return ErrorType.TokenInvalid;
            case 406:
                return ErrorType.EdmodoStudentLoginBlocked;
            case 10002:
                return ErrorType.LearningKitActivationCodeInvalid;
            case 10001:
                return ErrorType.LearningKitActivationCodeUsed;
            case 21001:
                return ErrorType.IncorrectUsernameOrPassword;
            case 20002:
                return ErrorType.EmailAlreadyUsed;
            case 20003:
                return ErrorType.UsernameAlreadyUsed;
            case 20004:
                return ErrorType.UsernameContainsSpaceSpecial;
            case 20006:
                return ErrorType.UsernameStartWithNumAndSpecial;
            default:
                return ErrorType.GeneralError;
        }
    }

    /// <summary>
    /// Returns the pair [code, message] as strings taken from the errors object, or two empty
    /// strings on success. Register and ActivateLearningKit use an empty code to choose between the
    /// generic error path and handing the server's message to the caller.
    /// </summary>
    private string[] GetErrorCodeAndMessage(ServerResponse serverResponse) {
        string jsonString = serverResponse.serverResponseCode;
        JSONNode jsonNode = JSON.Parse(jsonString);
        bool success = jsonNode["success"].AsBool;

        string[] codeNMessage = new string[] { "", "" };

        if (!success) {
            codeNMessage[0] = jsonNode["errors"]["code"];
            codeNMessage[1] = jsonNode["errors"]["message"];
        }

        return codeNMessage;
    }

    /// <summary>
    /// A function that is called when there's error happened for the API calls in the account manager.
    /// </summary>
    /// <param name="errorType"> The error type. </param>
    /// <param name="onFailure"> The failure function which can be called in the API. </param>
    private void GeneralErrorAction(ErrorType errorType, Action<ErrorType> onFailure) {
        // Only the four session and account error types show a popup; every other type is only
        // logged here. The popup's confirm button triggers the logout later, so onFailure runs
        // while that popup is still on screen.
        Debug.LogWarning("Account Manager Error : " + errorType.ToString());
        switch (errorType) {
            case ErrorType.OtherDeviceLoggedIn: {
                    ShowGeneralAlertPopup(AlertPopupType.OtherDeviceLoggedIn);
                    break;
                }
            case ErrorType.TokenExpired: {
                    ShowGeneralAlertPopup(AlertPopupType.TokenExpired);
                    break;
                }
            case ErrorType.TokenInvalid: {
                    ShowGeneralAlertPopup(AlertPopupType.TokenInvalid);
                    break;
                }
            case ErrorType.EdmodoStudentLoginBlocked: {
                    ShowGeneralAlertPopup(AlertPopupType.EdmodoStudentLoginBlocked);
                    break;
                }
        }
        // onFailure is optional, so callers that pass null get only the log line and any popup.
        if (onFailure != null) {
            onFailure(errorType);
        }
    }

    #endregion

    /// <summary>
    /// Verifies the current token is valid or not. And then do succesfully login if the token is OK. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void VerifyToken(Action onSuccess, Action<ErrorType> onFailure) {
        // The profile request doubles as the token check. With a valid token, the profile in
        // result refreshes the stored user info and starts the socket login. Both failure paths
        // hide GeneralLoadingScreen, but the success path leaves it visible for onSuccess to
        // handle.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("VerifyToken Finished. Token is valid.");

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                // Passing true starts the socket login with the token that was just confirmed
                // valid.
                UpdateLoggedInUserInfo(resultData, true);

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.Log("VerifyToken Finished but the token is invalid.");
                GeneralErrorAction(errorType, onFailure);

                // The loading screen is hidden after GeneralErrorAction, so any token popup is
                // already up when it goes away.
                GeneralLoadingScreen.instance.HideLoadingScreen();
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);

            GeneralLoadingScreen.instance.HideLoadingScreen();
        };

        APICallHandler.Instance.GetUserProfile(onCallingAPISuccess, onCallingAPIFailed);
    }

    public void GuestLogin(Action<JSONNode> onSuccess = null, Action<ErrorType> onFailure = null) {
        // Set before the request is sent, so it stays 1 even if the guest login fails.
        IsGuestAccount = 1; // initial guest account boolean
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GuestLogin Success.");

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                // Passing false means a guest login does not start the socket login, unlike Login
                // and VerifyToken.
                UpdateLoggedInUserInfo(resultData, false);

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("GuestLogin Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.GuestLogin(onCallingAPISuccess, onCallingAPIFailed);
    }

    public void SchoolStudentGuestLogin(string schoolName, string studentName, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        IsGuestAccount = 1; // initial guest account boolean
        // Follows the same flow as GuestLogin, but sends the school and student names and calls
        // onSuccess without the result object.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GuestLogin Success.");

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                // As with GuestLogin, the stored user info is replaced but no socket login is
                // started.
                UpdateLoggedInUserInfo(resultData, false);

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("GuestLogin Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SchoolStudentGuestLogin(schoolName, studentName, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Login to the account. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void Login(string username, string password, Action<JSONNode> onSuccess = null, Action<ErrorType> onFailure = null) {
        // The login type depends only on GameConfig.GameMode: MERS mode sends the MERS constant,
        // and every other mode sends the LC one.
        string loginType;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS) {
            loginType = GameDataConstant.LoginTypeString_MERS;
        } else {
            loginType = GameDataConstant.LoginTypeString_LC;
        }
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("Login Success.");
                // InitAfterLogout(true) must run before UpdateLoggedInUserInfo. It blanks the
                // token, ids and program flags, so running it afterwards would wipe the account
                // that was just received. It also sets IsGuestAccount to 0 while keeping the
                // guest's chosen level, chapter and stage.
                if (IsGuestAccount == 1) {
                    InitAfterLogout(true); //Clear local cache. For Login as Guest.
                }

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                // Passing true starts the socket login for the account that just signed in.
                UpdateLoggedInUserInfo(resultData, true);

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("Login Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.UserLogin(username, password, loginType, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Login to the account via EdModo. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void EdmodoLogin(string accessToken, Action<JSONNode> onSuccess = null, Action<ErrorType> onFailure = null) {
        // Follows the same sequence as Login, but signs in with an external access token instead
        // of a username and password.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("Login Success.");
                if (IsGuestAccount == 1) {
                    InitAfterLogout(true); //Clear local cache. For Login as Guest.
                }

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                UpdateLoggedInUserInfo(resultData, true);

                // Set after InitAfterLogout, which clears this flag; setting it earlier would let
                // the guest-to-account reset undo it.
                IsEdmodoLogin = true;

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("Login Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.EdmodoUserLogin(accessToken, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Login to the account via Google. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void GoogleLogin(string authCode, Action<JSONNode> onSuccess = null, Action<ErrorType> onFailure = null) { }

    /// <summary>
    /// Register with account name and password. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void Register(string username, string password, Action<JSONNode> onSuccess = null, Action<ErrorType, string[]> onFailure = null) {
        // Chooses the login type by the same GameMode rule as Login.
        string loginType;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS) {
            loginType = GameDataConstant.LoginTypeString_MERS;
        } else {
            loginType = GameDataConstant.LoginTypeString_LC;
        }

        // Adapts the two-argument onFailure to the Action<ErrorType> that GeneralErrorAction
        // expects; these paths always pass an empty code and message.
        Action<ErrorType> onError = delegate (ErrorType error) {
            if (onFailure != null) {
                onFailure(error, new string[] { "", "" });
            }
        };

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("Register Success.");
                if (IsGuestAccount == 1) {
                    InitAfterLogout(true); //Clear local cache. For Login as Guest.
                }

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                UpdateLoggedInUserInfo(resultData, true);

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else if (errorType == ErrorType.GeneralError) {
                //Get Error Code and Error Message
                string[] codeNMessage = GetErrorCodeAndMessage(serverResponse);
                Debug.LogWarning("Register Error: Code: " + codeNMessage[0] + " Message: " + codeNMessage[1]);

                // Only codes that CheckError does not recognise reach this branch. An unlisted
                // code such as 20005 yields ["20005", message] and goes straight to onFailure with
                // no popup. A listed code such as 20002 becomes EmailAlreadyUsed and takes the
                // last branch, with empty strings. An empty code falls back to GeneralErrorAction.
                if (string.IsNullOrEmpty(codeNMessage[0])) {
                    GeneralErrorAction(errorType, onError);
                } else if (onFailure != null) {
                    onFailure(ErrorType.GeneralError, codeNMessage);
                }
            } else { //Other errors.
                Debug.LogWarning("Register Failed");
                // Recognised errors arrive here, such as token problems and a duplicate email or
                // username. GeneralErrorAction shows a popup only for the session and account
                // cases; the others reach onFailure with empty strings.
                GeneralErrorAction(errorType, onError);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onError);
        };

        APICallHandler.Instance.Register(username, password, loginType, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Copies the server's user object into PlayerPrefs: identity fields, preferred level and
    /// stage, program flags, gender and role, and then optionally starts the socket login. Every
    /// login path, UpdateUserProgress and ActivateLearningKit send their result object through
    /// here.
    /// </summary>
    private void UpdateLoggedInUserInfo(JSONNode jsonNode, bool isNeedToLoginSocket) {
        print("UpdateLoggedInUserInfo");

        string gender = jsonNode["gender"];
        string loginUserRole = jsonNode["role"];
        string userToken = jsonNode["userToken"];
        string displayName = jsonNode["displayName"];
        string userName = jsonNode["username"];
        // AsInt of a missing key is 0, so an absent userId or ams_user_id is stored as 0.
        int userId = jsonNode["userId"].AsInt;
        int amsId = jsonNode["ams_user_id"].AsInt;
        JSONArray programListJson = jsonNode["programList"].AsArray;

        string uuid = "";
        // In SimpleJSON a missing key compares equal to null, so an absent uuid or email becomes
        // an empty string instead of keeping the previous user's value.
        if (jsonNode["uuid"] != null) {
            uuid = jsonNode["uuid"];
        }

        string userEmail = "";
        if (jsonNode["email"] != null) {
            userEmail = jsonNode["email"];
        }

        // Only whether a token arrived is logged, never the token itself.
        print("user token:::" + (string.IsNullOrEmpty(userToken) ? "none" : "received"));

        //For Home Screen
        int preferredLevel = jsonNode["preferredLevel"].AsInt;
        int preferredStage = jsonNode["preferredStage"].AsInt;
        print("preferredLevel :: " + preferredLevel);
        print("preferredStage :: " + preferredStage);

        Token = userToken;
        DisplayName = displayName;
        UserName = userName;
        UserId = userId;
        AmsId = amsId;
        DefaultLevelId = preferredLevel;
        // DefaultChapterId takes the response's preferredStage value; there is no separate chapter
        // field in this mapping.
        DefaultChapterId = preferredStage;
        UuId = uuid;
        UserEmail = userEmail;

        HasVerifiedEmail = jsonNode["isEmailVerified"].AsBool;

        //Init program flags
        IsFullVersionAccount = false;
        // All three program flags are cleared before the loop, so a program no longer listed by
        // the server counts as absent. Each matching entry then turns its own flag back on.
        Singleton<AccountManager>.Instance.HasExplorerProgram = false;
        Singleton<AccountManager>.Instance.HasActivatedLearningKit = false;

        // A response without programList leaves all three flags false.
        if (programListJson != null) { //Has program
            for (int x = 0; x < programListJson.Count; x++) {
                if (programListJson[x]["type"].Value == "learning-centre") {
                    print("Full version program found!");
                    IsFullVersionAccount = true;
                }
                else if (programListJson[x]["type"].Value == "explorer-program") {
                    // remainingSecond is a count of seconds left, turned here into an absolute
                    // local expiry time. For example, with 86400 remaining the expiry becomes
                    // DateTime.Now plus one day, stored as that DateTime's Ticks.
                    double trialRemainingTime = double.Parse(programListJson[x]["remainingSecond"].Value);
                    print("retrieved timestamp long :: " + trialRemainingTime);

                    //Add current time as trial's due time
                    DateTime trialDueTime = DateTime.Now.AddSeconds(trialRemainingTime);
                    Singleton<AccountManager>.Instance.LCExplorerTrialExpiryTimestamp = trialDueTime.Ticks;
                    Singleton<AccountManager>.Instance.HasExplorerProgram = true;
                }
                else if (programListJson[x]["type"].Value == "learning-kit") {
                    print ("Learning Kit program found!");
                    // The expireAt node is passed unparsed; SetLearningKitActivated sets the flag
                    // even when that value cannot be parsed.
                    SetLearningKitActivated(programListJson[x]["expireAt"]);
                } 
            }
        }
        if (!string.IsNullOrEmpty(gender)) {
            // "female" is tested first because it contains "male"; in the other order every female
            // value would match Male. A string containing neither leaves the stored gender
            // unchanged.
            if (gender.Contains("female")) {
                Singleton<AccountManager>.instance.UserGender = Gender.Female;
            } else if (gender.Contains("male")) {
                Singleton<AccountManager>.instance.UserGender = Gender.Male;
            }
        }
        if (!string.IsNullOrEmpty(loginUserRole)) {
            // Role strings other than exactly "teacher" or "student" leave the previous
            // LoginUserRole in place.
            if (loginUserRole == "teacher") {
                Singleton<AccountManager>.instance.LoginUserRole = LCEnum.UserRole.Teacher;
            } else if (loginUserRole == "student") {
                Singleton<AccountManager>.instance.LoginUserRole = LCEnum.UserRole.Student;
            }
        }

        // VerifyToken, Login, Register and the access-token login pass true. Guest logins,
        // progress updates and learning-kit activation pass false and do not start the socket.
        if (isNeedToLoginSocket) {
            Singleton<LCGameSocket>.Instance.StartSocketAndLogin();
        }
    }

    /// <summary>
    /// Hands the levels array to the level manager under the currently selected program type; an
    /// absent or empty array leaves the stored level status untouched.
    /// </summary>
    private void UpdateLoggedInUserLevelStatus(JSONNode jsonNode) {
        print("UpdateLoggedInUserLevelStatus");
        if (jsonNode["levels"] != null && jsonNode["levels"].AsArray.Count > 0) { //Has any level
            GetLevelManager_LC().UpdateStatus(jsonNode["levels"].AsArray, LCSelectedProgramType);
        }
    }

    /// <summary>
    /// Log out from the account. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void Logout(Action onSuccess = null, Action<ErrorType> onFailure = null, bool isSilentLogout = false) {
        // Runs as a coroutine because, in Learning Center mode, it may have to wait for a running
        // sync before it can bundle the unsent trial logs into the logout request.
        StartCoroutine(LogoutCoroutine(onSuccess, onFailure, isSilentLogout));
    }

    /// <summary>
    /// Claims the upload slot, gathers the unsent Normal trial logs, and sends them with the logout
    /// request. Only after the server accepts does it mark them sent, log out of the socket and
    /// clear local account data. On failure the logs return to NotYetSent and the user stays signed
    /// in locally.
    /// </summary>
    private IEnumerator LogoutCoroutine(Action onSuccess = null, Action<ErrorType> onFailure = null, bool isSilentLogout = false) {
        EntireTrialLogging.LogType logType = EntireTrialLogging.LogType.Normal;
        List<EntireTrial> entireTrialList = null;
        List<int> notYetSentEntireTrialLogIdList = null;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            // Setting isAPIWaitingToSyncDataToServer makes new non-queued syncs give up and queued
            // ones keep waiting, so this logout takes the slot as soon as it is free.
            if (isSynchronizingDataToServer) {
                print("Synchronizing Data. Wait until sync finished in order to do the logout function.");
                isAPIWaitingToSyncDataToServer = true;
                yield return new WaitUntil(() => { return !isSynchronizingDataToServer; });
            }
            // The slot is claimed before the logs are read, so the periodic sync cannot send the
            // same logs while the logout request is in flight.
            isSynchronizingDataToServer = true;
            isAPIWaitingToSyncDataToServer = false;

            notYetSentEntireTrialLogIdList = APICallHandler.Instance.GetNotYetSentEntireTrialLogIdList(logType);

            if (notYetSentEntireTrialLogIdList == null || notYetSentEntireTrialLogIdList.Count == 0) {
                print("No entire trial log is needed to sync to server.");
                //Don't do anything and let the outside code continue.
            } else {
                entireTrialList = APICallHandler.Instance.GetEntireTrialLogList(logType, notYetSentEntireTrialLogIdList);

                // The logs stay marked InProgress until the server answers. Success marks them
                // SentToServer and deletes them, and either failure path returns them to
                // NotYetSent for a later sync.
                APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.InProgress);
            }
        }

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("Logout Success.");

                if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                    APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.SentToServer);
                    APICallHandler.Instance.ClearSentEntireTrialLogs(logType);
                    isSynchronizingDataToServer = false;
                }

                // The socket logout and local reset happen only after the server accepted the
                // logout, so a failed request leaves the session intact.
                Singleton<LCGameSocket>.instance.LogoutUser();
                InitAfterLogout();

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("Logout Failed. ErrorType = " + errorType);

                if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                    APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.NotYetSent);
                    isSynchronizingDataToServer = false;
                }

                // A silent logout reports failure straight to onFailure, skipping
                // GeneralErrorAction and therefore any popup.
                if (isSilentLogout) {
                    if (onFailure != null) {
                        onFailure(errorType);
                    }
                } else {
                    GeneralErrorAction(errorType, onFailure);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");

            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.NotYetSent);
                isSynchronizingDataToServer = false;
            }

            if (isSilentLogout) {
                if (onFailure != null) {
                    onFailure(ErrorType.NetworkError);
                }
            } else {
                GeneralErrorAction(ErrorType.NetworkError, onFailure);
            }
        };

        // Outside Learning Center mode entireTrialList stays null, so the request carries no trial
        // logs.
        APICallHandler.Instance.UserLogout(entireTrialList, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Clears the session on the socket and locally, with no server request and no log upload, so
    /// unsent trial logs remain in the local store for a later sync.
    /// </summary>
    public void ForceLogout() {
        Debug.Log("Force Logout");
        Singleton<LCGameSocket>.instance.LogoutUser();
        InitAfterLogout();
    }

    /// <summary>
    /// Gets the report about how well a student does in each question. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void GetStudentGameReportList(Action<InAppReportJson> onSuccess, Action<ErrorType> onFailure) {
        // Deserializes each element of the result array into a LevelTab and appends it in server
        // order. Unlike most calls here, errors go straight to onFailure without
        // GeneralErrorAction, so no token popup is shown.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetStudentGameReportList Success.");

                //Assign Result Data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONArray jsonArray = jsonNode["result"].AsArray;
                print(jsonArray);

                InAppReportJson inAppReportJson = new InAppReportJson();
                foreach (JSONNode json in jsonArray) {
                    InAppReportJson.LevelTab levelTab = Dallatix.Core.GameUtil.GetClassFromJSONString<InAppReportJson.LevelTab>(json.ToString());
                    inAppReportJson.AddLevelTab(levelTab);
                }

                if (onSuccess != null) {
                    onSuccess(inAppReportJson);
                }
            } else {
                Debug.LogWarning("GetStudentGameReportList Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetStudentGameReportList(onCallingAPISuccess, onCallingAPIFailed);
    }


    #region Question

    /// <summary>
    /// Get the question detail.
    /// </summary>
    public void GetQuestionDetails(int questionId, Action<JSONNode> onSuccess = null, Action<ErrorType> onFailure = null) {
        // Passes the whole parsed response to onSuccess, not just result, and parses it only when
        // a callback is present.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetQuestionDetails Success.");

                if (onSuccess != null) {
                    JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);

                    onSuccess(jsonNode);
                }
            } else {
                Debug.LogWarning("GetQuestionDetails Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.GetQuestionDetail(questionId, onCallingAPISuccess, onCallingAPIFailed);
    }

    public void GetTeacherAssignedQuestions(string roomId, Action<string> onSuccess = null, Action<ErrorType> onFailure = null) {
        // Passes the raw response text to onSuccess unparsed, so the caller must parse it.
        Action<ServerResponse> onCallingAPISuccess = delegate(ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if(errorType == ErrorType.None) {
                Debug.Log("GetTeacherAssignedQuestions Success.");
                if(onSuccess != null) {
                    string resultData = serverResponse.serverResponseCode;

                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("GetTeacherAssignedQuestions Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate(ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.GetTeacherAssignedQuestions(roomId, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Compares the server checksum with the one last stored locally for this id. No stored row
    /// gives CallAPIAndInsertChecksum, an equal string gives DontNeedUpdate, and a different string
    /// gives CallAPIAndUpdateChecksum. Example: with "a1" stored and "b2" current, the result is an
    /// update, and the caller then passes isInsert false to GetQuestionAndCache.
    /// </summary>
    public UpdateQuestionReturnType CheckForQuestionUpdate(int stageId, string currentChecksum) {
        UpdateQuestionReturnType returnType = UpdateQuestionReturnType.DontNeedUpdate;
        List<DataRow> getChecksumByQuestionIdResponse = APICallHandler.Instance.GetChecksumByQuestionId(stageId);
        if (getChecksumByQuestionIdResponse.Count == 0) {
            returnType = UpdateQuestionReturnType.CallAPIAndInsertChecksum;
        } else {
            // Only the first returned row is consulted, even if several exist.
            string lastChecksum = getChecksumByQuestionIdResponse[0]["checksum"].ToString();
            if (currentChecksum == lastChecksum) {
                returnType = UpdateQuestionReturnType.DontNeedUpdate;
            } else {
                returnType = UpdateQuestionReturnType.CallAPIAndUpdateChecksum;
            }
        }
        return returnType;
    }

    /// <summary>
    /// Cache the question and update checksum of the question.
    /// </summary>
    public void GetQuestionAndCache(int questionId, bool isInsert, string checksum, Action onSuccess, Action<ErrorType> onFailure) {
        // Bypasses CheckError and reads success directly. On success it caches the full JSON under
        // the question id before recording the checksum, so the checksum only advances once the
        // cache write has happened. A null body triggers neither callback. onSuccess and onFailure
        // are invoked without null checks, so both must be supplied.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            if (serverResponse.serverResponseCode != null) {

                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                print(jsonNode);
                if (jsonNode["success"].AsBool) {

                    Singleton<Dallatix.Core.GameUtil>.instance.CacheQuestionToLocal(questionId, jsonNode.ToString());
                    if (isInsert) {
                        Singleton<APICallHandler>.instance.InsertChecksum(questionId, checksum);
                    } else {
                        Singleton<APICallHandler>.instance.UpdateChecksumById(questionId, checksum);
                    }
                    onSuccess();
                } else {
                    // Failures are classified by text: any errors JSON containing "Token" maps to
                    // TokenExpired and everything else to GeneralError. No popup is shown on this
                    // path.
                    string errorMsg = jsonNode["errors"].ToString();
                    print("error message:: " + errorMsg);
                    if (errorMsg.Contains("Token")) {
                        print("token invalid");
                        onFailure(ErrorType.TokenExpired);
                    } else {
                        onFailure(ErrorType.GeneralError);
                    }
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogError("GetQuestionAndCache error: " + errorResponse.statusCode);
            onFailure(ErrorType.NetworkError);
        };

        APICallHandler.Instance.GetQuestionDetail(questionId, onCallingAPISuccess, onCallingAPIFailed);
    }

    #endregion

    /// <summary>
    /// Send the question result to the server. 
    /// </summary>
    /// <param name="questionId"> Which question to be submitted. </param>
    /// <param name="status"> SUCCESS/FAIL/EXIT ( please use PLConst.INGAME_STATUS_... ) </param>
    /// <param name="trialsJson">EntireTrialJson.ToJson() string</param>
    /// <param name="difficulty">Easy / Medium / Hard (datatype = string)</param>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void SendResultToServer(int questionId, string status, string trialsJson, string difficulty, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Status, trials JSON and difficulty are forwarded as given. The resultId returned by the
        // server is what a later SendDifficultyToServer call needs.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendResultToServer Success.");

                //Assign ResultId. MUST before the onSuccess is called!
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                ResultId = jsonNode["result"]["resultId"].AsInt;

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendResultToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendResultToServer(questionId, status, trialsJson, difficulty, onCallingAPISuccess, onCallingAPIFailed);
    }

    public void SendResultToServer(EntireTrial entireTrial, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Handles the response like the string-based overload, including the ResultId update, but
        // sends the trial as an EntireTrial object.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendResultToServer Success.");

                //Assign ResultId. MUST before the onSuccess is called!
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                ResultId = jsonNode["result"]["resultId"].AsInt;

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendResultToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendResultToServer(entireTrial, onCallingAPISuccess, onCallingAPIFailed);
    }

    public void SendCreativeSpaceQuestionResultToServer(string playerName, EntireTrial entireTrial, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Unlike the other result senders, this one does not update ResultId, so no difficulty
        // rating can follow from it.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendCreativeSpaceQuestionResultToServer Success.");

                string resultData = serverResponse.serverResponseCode;


                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendCreativeSpaceQuestionResultToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendCreativeSpaceQuestionResultToServer(playerName, entireTrial, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Send the CR question result to the server. 
    /// </summary>
    public void SendClassroomResultToServer(EntireTrial entireTrial, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Goes to the classroom result route but keeps the same ResultId rule as
        // SendResultToServer.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendResultToServer Success.");

                //Assign ResultId. MUST before the onSuccess is called!
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                ResultId = jsonNode["result"]["resultId"].AsInt;

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendResultToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendClassroomResultToServer(entireTrial, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Send the CR Coop question result to the server. 
    /// </summary>
    public void SendClassroomCollabResultToServer(string questionId, bool isCompleted, JSONNode arrayOfEntireTrialsJsonNode, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Sends the question id, the completion flag and the array of trials in a single request,
        // then stores the returned resultId as the other classroom sender does.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendResultToServer Success.");

                //Assign ResultId. MUST before the onSuccess is called!
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                ResultId = jsonNode["result"]["resultId"].AsInt;

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendResultToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendClassroomCollabResultToServer(questionId, isCompleted, arrayOfEntireTrialsJsonNode, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Serialises the read-then-mark step for ARBG question ids, so two senders entering it cannot
    /// both pick the same ids before either has marked them InProgress.
    /// </summary>
    private object ARBGSendResultLockObj = new object();
    /// <summary>
    /// Collects the solved but unsent ARBG question ids, marks them InProgress and sends them.
    /// Success deletes both their trial logs and their question rows; either failure puts them back
    /// to NotYetSent. Unlike TrySyncARBGDataToServerCoroutine, this method does not take the shared
    /// upload slot.
    /// </summary>
    public void SendARBGResultToServer(Action onSuccess = null, Action<ErrorType> onFailure = null) {
        List<int> toSendIdList = new List<int>();
        lock (ARBGSendResultLockObj) {
            toSendIdList = APICallHandler.Instance.GetARBGNotYetSendButSolvedThunderGoQuestionIdList();
            APICallHandler.Instance.UpdateARBGQuestionIsSentToServer(toSendIdList, APICallHandler.SendToServerStatus.InProgress);
        }

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendARBGResultToServer Success.");

                APICallHandler.Instance.ClearSentARBGEntireTrialLogsById(toSendIdList);
                APICallHandler.Instance.ClearARBGThunderGoQuestionsById(toSendIdList);

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendResultToServer Failed");
                APICallHandler.Instance.UpdateARBGQuestionIsSentToServer(toSendIdList, APICallHandler.SendToServerStatus.NotYetSent);
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            APICallHandler.Instance.UpdateARBGQuestionIsSentToServer(toSendIdList, APICallHandler.SendToServerStatus.NotYetSent);
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendARBGResultToServer(toSendIdList, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Send the question result to the server. 
    /// </summary>
    /// <param name="resultId"> ResultId return by <SendResultToServer> </param>
    /// <param name="difficulty"> Easy / Medium / Hard </param>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void SendDifficultyToServer(int resultId, string difficulty, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Rates the submission identified by resultId, normally the current ResultId. A failure
        // leaves ResultId in place, so the rating can be retried.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendDifficultyToServer Success.");

                ResultId = 0; //Empty ResultId. Others can not submit difficulty until a new submission of exercise is done.

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SendDifficultyToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.UpdateResultDifficulty(resultId, difficulty, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Update the user progress. 
    /// </summary>
    /// <param name="onSuccess"> The action to be done if the API call is successful. </param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void UpdateUserProgress(Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Runs as a coroutine for the same reason as Logout: it may have to wait for a running
        // sync before bundling the unsent logs.
        StartCoroutine(UpdateUserProgressCoroutine(onSuccess, onFailure));
    }

    /// <summary>
    /// Follows the same slot protocol as LogoutCoroutine. After success, the response's result
    /// refreshes both the user info (without a socket login) and the level status, so the call acts
    /// as a progress download as well as an upload.
    /// </summary>
    private IEnumerator UpdateUserProgressCoroutine(Action onSuccess = null, Action<ErrorType> onFailure = null) {
        EntireTrialLogging.LogType logType = EntireTrialLogging.LogType.Normal;
        List<EntireTrial> entireTrialList = null;
        List<int> notYetSentEntireTrialLogIdList = null;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            if (isSynchronizingDataToServer) {
                print("Synchronizing Data. Wait until sync finished in order to do the UpdateUserProgress function.");
                isAPIWaitingToSyncDataToServer = true;
                yield return new WaitUntil(() => { return !isSynchronizingDataToServer; });
            }
            isSynchronizingDataToServer = true;
            isAPIWaitingToSyncDataToServer = false;

            notYetSentEntireTrialLogIdList = APICallHandler.Instance.GetNotYetSentEntireTrialLogIdList(logType);

            if (notYetSentEntireTrialLogIdList == null || notYetSentEntireTrialLogIdList.Count == 0) {
                print("No entire trial log is needed to sync to server.");
                //Don't do anything and let the outside code continue.
            } else {
                entireTrialList = APICallHandler.Instance.GetEntireTrialLogList(logType, notYetSentEntireTrialLogIdList);

                APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.InProgress);
            }
        }

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("UpdateUserProgress Success.");

                if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                    APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.SentToServer);
                    APICallHandler.Instance.ClearSentEntireTrialLogs(logType);
                    isSynchronizingDataToServer = false;
                }

                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                // Passing false keeps the socket as it is; only the stored profile and program
                // flags are refreshed.
                UpdateLoggedInUserInfo(resultData, false);
                UpdateLoggedInUserLevelStatus(resultData);

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("UpdateUserProgress Failed");

                if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                    APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.NotYetSent);
                    isSynchronizingDataToServer = false;
                }

                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");

            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.NotYetSent);
                isSynchronizingDataToServer = false;
            }

            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.PostUserProgress(entireTrialList, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Try to synchronize data to server. If it is already in progress, it depends on whether need to queue the call or not.
    /// </summary>
    /// <param name="isQueueToCallAPI"> Whether need to queue to call the API or not. (True = queue / False = do not queue) </param>
    /// <param name="logType"> Normal = Game Log / SpecialEvent = FeedbackPopup Log / FailedReport = PFailedReport API Log</param>
    /// <param name="additionalInfo"> Separate game trials by stagename or collabgameid. (Optional) </param>
    /// <param name="onSuccess"> The action to be done if the API call is successful. It will also be called if the sync is set not to queue.</param>
    /// <param name="onFailure"> The action to be done if the API call is failed. </param>
    public void TrySyncDataToServer(bool isQueueToCallAPI, EntireTrialLogging.LogType logType, EntireTrialLogging.AdditionalInfo additionalInfo = null, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Returns at once; the actual work, and both callbacks, run later inside the coroutine.
        StartCoroutine(TrySyncDataToServerCoroutine(isQueueToCallAPI, logType, additionalInfo, onSuccess, onFailure));
    }

    /// <summary>
    /// Waits for or skips a busy slot, checks the token and the intranet flag, and collects the
    /// unsent logs for logType and additionalInfo. It marks them InProgress and uploads them, then
    /// marks them sent and clears them, or reverts them on failure. Every early exit releases the
    /// slot and calls onSuccess, so callers cannot tell "nothing sent" from "sent".
    /// </summary>
    private IEnumerator TrySyncDataToServerCoroutine(bool isQueueToCallAPI, EntireTrialLogging.LogType logType, EntireTrialLogging.AdditionalInfo additionalInfo = null, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        print("TrySyncDataToServer");
        // Example: the periodic loop passes false, so while a logout is waiting it gives up at
        // once and reports success, whereas a caller passing true waits until both flags are
        // clear.
        if (isSynchronizingDataToServer || isAPIWaitingToSyncDataToServer) {
            if (!isQueueToCallAPI) {
                print("Already synchronizing data to server. Do not queue and return onSuccess.");
                if (onSuccess != null) {
                    onSuccess();
                }
                yield break;
            } else {
                yield return new WaitUntil(() => { return !isSynchronizingDataToServer && !isAPIWaitingToSyncDataToServer; });
            }
        }
        // The slot is taken before the token check, and each early exit below clears it again
        // before returning.
        isSynchronizingDataToServer = true;

        if (!GetHasToken()) {
            print("No token. Do not sync data and return onSuccess.");
            isSynchronizingDataToServer = false;
            if (onSuccess != null) {
                onSuccess();
            }
            yield break;
        } else {
            // Intranet sessions never upload; their logs stay unsent in the local store.
            if (Singleton<AccountManager>.Instance.IsUseIntranetLogin) {
                print("Using intranet. Do not sync data and return onSuccess.");
                isSynchronizingDataToServer = false;
                if (onSuccess != null) {
                    onSuccess();
                }
                yield break;
            }
        }

        // additionalInfo is forwarded to narrow which logs are selected, so a call for one stage
        // or game leaves other unsent logs for later.
        List<int> notYetSentEntireTrialLogIdList = APICallHandler.Instance.GetNotYetSentEntireTrialLogIdList(logType, additionalInfo);
        if (notYetSentEntireTrialLogIdList == null || notYetSentEntireTrialLogIdList.Count == 0) {
            print("No entire trial log is needed to sync to server.");
            isSynchronizingDataToServer = false;
            if (onSuccess != null) {
                onSuccess();
            }
            yield break;
        }
        List<EntireTrial> entireTrialList = APICallHandler.Instance.GetEntireTrialLogList(logType, notYetSentEntireTrialLogIdList);

        APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.InProgress);

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SyncDataToServer Success.");
                // Logs are marked SentToServer before ClearSentEntireTrialLogs runs, so that clear
                // removes exactly the batch just accepted.
                APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.SentToServer);
                APICallHandler.Instance.ClearSentEntireTrialLogs(logType);
                isSynchronizingDataToServer = false;

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SyncDataToServer Failed");
                // The batch goes back to NotYetSent so the next attempt resends it, and the slot
                // is released before the error is reported.
                APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.NotYetSent);
                isSynchronizingDataToServer = false;
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            APICallHandler.Instance.UpdateEntireTrialLogsStatus(logType, notYetSentEntireTrialLogIdList, APICallHandler.SendToServerStatus.NotYetSent);
            isSynchronizingDataToServer = false;
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SyncDataToServer(entireTrialList, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// The ARBG counterpart of TrySyncDataToServerCoroutine. It has the same slot and token rules
    /// but no intranet check, and it uploads ARBG question ids instead of trial logs. Success
    /// deletes their logs and question rows; failure reverts them to NotYetSent.
    /// </summary>
    private IEnumerator TrySyncARBGDataToServerCoroutine(bool isQueueToCallAPI, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        print("TrySyncARBGDataToServer");
        if (isSynchronizingDataToServer || isAPIWaitingToSyncDataToServer) {
            if (!isQueueToCallAPI) {
                print("Already synchronizing data to server. Do not queue and return onSuccess.");
                if (onSuccess != null) {
                    onSuccess();
                }
                yield break;
            } else {
                yield return new WaitUntil(() => { return !isSynchronizingDataToServer && !isAPIWaitingToSyncDataToServer; });
            }
        }
        isSynchronizingDataToServer = true;

        if (!GetHasToken()) {
            print("No token. Do not sync data and return onSuccess.");
            isSynchronizingDataToServer = false;
            if (onSuccess != null) {
                onSuccess();
            }
            yield break;
        }

        List<int> toSendIdList = new List<int>();
        lock (ARBGSendResultLockObj) {
            toSendIdList = APICallHandler.Instance.GetARBGNotYetSendButSolvedThunderGoQuestionIdList();
            APICallHandler.Instance.UpdateARBGQuestionIsSentToServer(toSendIdList, APICallHandler.SendToServerStatus.InProgress);
        }

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SyncDataToServer Success.");
                APICallHandler.Instance.ClearSentARBGEntireTrialLogsById(toSendIdList);
                APICallHandler.Instance.ClearARBGThunderGoQuestionsById(toSendIdList);
                isSynchronizingDataToServer = false;

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SyncDataToServer Failed");
                APICallHandler.Instance.UpdateARBGQuestionIsSentToServer(toSendIdList, APICallHandler.SendToServerStatus.NotYetSent);
                isSynchronizingDataToServer = false;
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            APICallHandler.Instance.UpdateARBGQuestionIsSentToServer(toSendIdList, APICallHandler.SendToServerStatus.NotYetSent);
            isSynchronizingDataToServer = false;
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.SendARBGResultToServer(toSendIdList, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Waits before each attempt, so the first sync comes one repeatTime after Awake. Each round
    /// passes isQueueToCallAPI false, so a busy slot just skips that round. With 300, attempts fall
    /// at 300 s, 600 s and so on while the component stays active.
    /// </summary>
    private IEnumerator SyncDataToServerInfiniteLoop(float repeatTime) {
        while (true) {
            yield return new WaitForSeconds(repeatTime);
            TrySyncDataToServer(false, EntireTrialLogging.LogType.Normal);
        }
    }

    /// <summary>
    /// Sends the user created map to server.
    /// </summary>
    /// <param name="trapCount">Trap count.</param>
    /// <param name="goodCrystalCount">Good crystal count.</param>
    /// <param name="mapJson">Map json.</param>
    /// <param name="answerJson">Answer json.</param>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void SendUserCreatedMapToServer(int trapCount, int goodCrystalCount, string creatorName, string creatorEmail, JSONNode mapJson, JSONNode answerJson, Action<JSONNode> onSuccess = null, Action<ErrorType> onFailure = null) {
        // Hides the loading canvas on every outcome before calling back, and gives onSuccess only
        // the result node. Note that the creator name and email are passed to APICallHandler after
        // the map and answer JSON, not in this method's parameter order.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            string jsonString = serverResponse.serverResponseCode;
            print(jsonString);
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SendUserCreatedMapToServer Success.");

                JSONNode jsonNode = JSON.Parse(jsonString);

                GameUtil.instance.HideLoadingCanvas();

                if (onSuccess != null) {
                    onSuccess(jsonNode["result"]);
                }
            } else {
                Debug.LogWarning("SendUserCreatedMapToServer Failed");
                GameUtil.instance.HideLoadingCanvas();
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GameUtil.instance.HideLoadingCanvas();
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };
        APICallHandler.Instance.SendUserCreatedMapToServer(trapCount, goodCrystalCount, mapJson, answerJson, creatorName, creatorEmail, onCallingAPISuccess, onCallingAPIFailed);
    }


    public void CallQRCodeAPI(string scannedString, Action onSuccess = null, Action<ErrorType> onFailure = null) {
        // Sends the scanned string to the server. The response body is only logged, and onSuccess
        // receives nothing from it.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("SyncDataToServer Success.");
                print(serverResponse.serverResponseCode.ToString());
                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("SyncDataToServer Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
            print(errorResponse.result.ToString());
        };

        APICallHandler.Instance.CallQRCodeAPI(scannedString, onCallingAPISuccess, onCallingAPIFailed);
    }



    /// <summary>
    /// Get Creative Space Question List.
    /// </summary>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void GetCreativeSpaceQuestionList(Action<SelectCreativeLevelScrollManager.CreativeLevelContent> onSuccess, Action<ErrorType> onFailure, string pageUrl = "") {
        // Reads a paginated result. Each item in data is deserialized into a CSQuestionDetails,
        // and the paging fields are copied as named: total into totalPageNum, per_total into
        // perPageNum, and from/to into the current page range.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            string jsonString = serverResponse.serverResponseCode;
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetCreativeSpaceMap Success.");

                JSONNode jsonNode = JSON.Parse(jsonString);
                JSONNode resultData = jsonNode["result"];

                JSONArray jsonArray = resultData["data"].AsArray;
                List<CSQuestionDetails> levelDatas = new List<CSQuestionDetails>();

                foreach (JSONNode json in jsonArray) {
                    CSQuestionDetails temp = new CSQuestionDetails();
                    temp = GameUtil.GetClassFromJSONString<CSQuestionDetails>(json.ToString());
                    levelDatas.Add(temp);
                }
                SelectCreativeLevelScrollManager.CreativeLevelContent csLevelContent = new SelectCreativeLevelScrollManager.CreativeLevelContent();

                csLevelContent.totalPageNum = resultData["total"].AsInt;
                csLevelContent.perPageNum = resultData["per_total"].AsInt;
                csLevelContent.currentPage = resultData["current_page"].AsInt;
                csLevelContent.lastPage = resultData["last_page"].AsInt;
                csLevelContent.currPageStart = resultData["from"].AsInt;
                csLevelContent.currPageEnd = resultData["to"].AsInt;
                csLevelContent.levelDatas = levelDatas;
                csLevelContent.previousPageUrl = resultData["prev_page_url"].ToString();
                // ToString of a string node returns it as JSON text with its quotes, so
                // Substring(1, Length-2) strips the first and last characters. For example,
                // "\"abc\"" becomes "abc". The next-page URL below is treated the same way.
                csLevelContent.previousPageUrl = csLevelContent.previousPageUrl.Substring(1, csLevelContent.previousPageUrl.Length - 2);


                csLevelContent.nextPageUrl = resultData["next_page_url"].ToString();
                csLevelContent.nextPageUrl = csLevelContent.nextPageUrl.Substring(1, csLevelContent.nextPageUrl.Length - 2);

                if (onSuccess != null) {
                    onSuccess(csLevelContent);
                }

            } else {
                Debug.LogWarning("GetCreativeSpaceMap Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetCreativeSpaceQuestionList(onCallingAPISuccess, onCallingAPIFailed, pageUrl);
    }

    /// <summary>
    /// Gets Creative Space Popular Question List.
    /// </summary>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void GetCreativeSpacePopularQuestionList(Action<SelectCreativeLevelScrollManager.CreativeLevelContent> onSuccess, Action<ErrorType> onFailure) {
        // Reads result.missionList into levelDatas only. The paging fields of the returned content
        // keep their defaults, so callers must not page through this list.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            string jsonString = serverResponse.serverResponseCode;
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetCreativeSpacePopularQuestionList Success.");

                JSONNode jsonNode = JSON.Parse(jsonString);
                JSONArray jsonArray = jsonNode["result"]["missionList"].AsArray;
                List<CSQuestionDetails> levelDatas = new List<CSQuestionDetails>();

                foreach (JSONNode json in jsonArray) {
                    CSQuestionDetails temp = new CSQuestionDetails();
                    temp = GameUtil.GetClassFromJSONString<CSQuestionDetails>(json.ToString());
                    levelDatas.Add(temp);
                }
                SelectCreativeLevelScrollManager.CreativeLevelContent csLevelContent = new SelectCreativeLevelScrollManager.CreativeLevelContent();

                csLevelContent.levelDatas = levelDatas;


                if (onSuccess != null) {
                    onSuccess(csLevelContent);
                }

            } else {
                Debug.LogWarning("GetCreativeSpacePopularQuestionList Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetCreativeSpacePopularQuestionList(onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Get Creative Space Question Detail.
    /// </summary>
    /// <param name="uniqueId">Unique ID.</param>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void GetCreativeSpaceQuestionDetail(string uniqueId, Action<JSONNode> onSuccess, Action<ErrorType> onFailure) {
        // Passes only the result node to onSuccess and parses the body only when a callback is
        // present. Errors go straight to onFailure without any popup.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetCreactiveSpaceQuestionDetail Success.");


                if (onSuccess != null) {
                    JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                    JSONNode resultData = jsonNode["result"];

                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("GetCreactiveSpaceQuestionDetail Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetCreativeSpaceQuestionDetail(uniqueId, onCallingAPISuccess, onCallingAPIFailed);
    }

    #region Classroom Module

    /// <summary>
    /// Gets the classroom material list JSON.
    /// </summary>
    public void GetClassroomMaterialListJson(int chapterId, Action<JSONNode> onSuccess, Action<ErrorType> onFailure) {
        // Passes the result node on. As with the other classroom getters, errors reach onFailure
        // directly rather than through GeneralErrorAction.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetClassroomMaterialListJson Success.");

                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                print(resultData.ToString());

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("GetClassroomMaterialListJson Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetClassroomMaterialListJson(chapterId, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Gets the classroom material detail JSON.
    /// </summary>
    public void GetClassroomMaterialDetailJson(string uuid, Action<JSONNode> onSuccess, Action<ErrorType> onFailure) {
        // Works like the material list call, but looks up a single material by uuid.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetClassroomMaterialDetailJson Success.");

                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];
                print(resultData.ToString());

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("GetClassroomMaterialDetailJson Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetClassroomMaterialDetailJson(uuid, onCallingAPISuccess, onCallingAPIFailed);
    }

    public void GetClassroomLevelAndChapterJson(Action<TextbookDownloadManager.LevelAndChapterListJson> onSuccess, Action<ErrorType> onFailure) {
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {

                // result is turned back into text and then deserialized into
                // LevelAndChapterListJson, so its field names must match that class.
                string resultString = JSON.Parse(serverResponse.serverResponseCode)["result"].ToString();
                print(resultString);

                TextbookDownloadManager.LevelAndChapterListJson levelAndChapterJson = GameUtil.GetClassFromJSONString<TextbookDownloadManager.LevelAndChapterListJson>(resultString);

                print("GetLevelAndChapterJson Success");
                if (onSuccess != null) {
                    onSuccess(levelAndChapterJson);
                }
            } else {
                print("GetLevelAndChapterJson Fail");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            print("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetClassroomLevelAndChapterJson(onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Gets the classroom question list.
    /// </summary>
    public void GetClassroomQuestionList(string uuid, Action<List<CRMaterialQuestionDetails>> onSuccess, Action<ErrorType> onFailure) {
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                //When success
                string resultString = JSON.Parse(serverResponse.serverResponseCode)["result"]["materialQuestionLists"].AsArray.ToString();
                List<CRMaterialQuestionDetails> questionList = new List<CRMaterialQuestionDetails>();
                JSONArray jsonArray = JSON.Parse(resultString).AsArray;

                foreach (JSONNode questionNode in jsonArray) {
                    CRMaterialQuestionDetails material = new CRMaterialQuestionDetails();
                    material = GameUtil.GetClassFromJSONString<CRMaterialQuestionDetails>(questionNode.ToString());
                    questionList.Add(material);
                }
                print("GetClassroomQuestionList Success");
                if (onSuccess != null) {
                    onSuccess(questionList);
                }
            } else {
                print("GetClassroomQuestionList Fail");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            print("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetClassroomQuestionList(uuid, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Gets the classroom question detail.
    /// </summary>
    public void GetClassroomQuestionDetail(string uuid, Action<JSONNode> onSuccess, Action<ErrorType> onFailure) {
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetClassroomQuestionDetail Success.");

                if (onSuccess != null) {
                    JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                    // Only result.materialQuestionDetail is passed on, and it is parsed only when
                    // a callback is present.
                    JSONNode resultData = jsonNode["result"]["materialQuestionDetail"];

                    onSuccess(resultData);
                }
            } else {
                Debug.LogWarning("GetClassroomQuestionDetail Failed");
                if (onFailure != null) {
                    onFailure(errorType);
                }
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            if (onFailure != null) {
                onFailure(ErrorType.NetworkError);
            }
        };

        APICallHandler.Instance.GetClassroomQuestionDetail(uuid, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Activate Learning Kit with Server.
    /// </summary>
    /// <param name="activationCode">Activation Code </param>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void ActivateLearningKit(string activationCode, Action<JSONNode> onSuccess, Action<ErrorType, string[]> onFailure) {

        // Adapts the two-argument onFailure for GeneralErrorAction; these paths always pass an
        // empty code and message.
        Action<ErrorType> onError = delegate (ErrorType error) {
            if (onFailure != null) {
                onFailure(error, new string[] { "", "" });
            }
        };

        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("ActivateLearningKit Success.");

                //Analyse data
                JSONNode jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                JSONNode resultData = jsonNode["result"];

                // Without a stored token, the activation response doubles as a sign-in. The user
                // info is saved without a socket login and the account is marked guest, so a later
                // real login runs InitAfterLogout(true) over it.
                if (!GetHasToken()) {
                    //If no token, register and login using the data received from the server.
                    UpdateLoggedInUserInfo(resultData, false);
                    IsGuestAccount = 1;
                }

                // Runs whether or not a token existed, and takes the expiry from result.expireAt.
                SetLearningKitActivated(resultData["expireAt"]);

                if (onSuccess != null) {
                    onSuccess(resultData);
                }
            } else if (errorType == ErrorType.GeneralError) {
                //Get Error Code and Error Message
                string[] codeNMessage = GetErrorCodeAndMessage(serverResponse);
                Debug.LogWarning("ActivateLearningKit Error: Code: " + codeNMessage[0] + " Message: " + codeNMessage[1]);

                // Uses the same split as Register: an unrecognised code with a message goes to the
                // caller, and an empty code goes through GeneralErrorAction.
                if (string.IsNullOrEmpty(codeNMessage[0])) {
                    GeneralErrorAction(errorType, onError);
                } else if (onFailure != null) {
                    onFailure(ErrorType.GeneralError, codeNMessage);
                }
            } else { //Other errors.
                Debug.LogWarning("ActivateLearningKit Failed");
                GeneralErrorAction(errorType, onError);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onError);
        };

        APICallHandler.Instance.ActivateLearningKit(activationCode, onCallingAPISuccess, onCallingAPIFailed);
    }

    public void RequestVerifyEmail(Action onSuccess, Action<ErrorType> onFailure) {
        // Only asks the server to send a verification email; HasVerifiedEmail is left unchanged
        // until a later profile or progress response refreshes it.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("RequestVerifyEmail Success.");

                JSONNode result = JSON.Parse(serverResponse.serverResponseCode)["result"];

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("RequestVerifyEmail Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.RequestVerifyEmail(onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// Get Collaborative Classroom Staus List.
    /// </summary>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void GetCollabClassroomStudentList(Action<List<CollaborativeClassroomStudentDetails>> onSuccess, Action<ErrorType> onFailure) {
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("GetCollabClassroomStudentList Success.");

                if (onSuccess != null) {
                    // Each element of result becomes a CollaborativeClassroomStudentDetails in
                    // server order. The list is built only when onSuccess is present, and errors
                    // go through GeneralErrorAction.
                    JSONArray jsonArray = JSON.Parse(serverResponse.serverResponseCode)["result"].AsArray;

                    
                    List<CollaborativeClassroomStudentDetails> studentList = new List<CollaborativeClassroomStudentDetails>();

                    foreach (JSONNode json in jsonArray) {
                        CollaborativeClassroomStudentDetails studentDetails = GameUtil.GetClassFromJSONString<CollaborativeClassroomStudentDetails>(json.ToString());
                        studentList.Add(studentDetails);
                    }

                    onSuccess(studentList);
                }

            } else {
                Debug.LogWarning("GetCollabClassroomStudentList Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.GetCollabClassroomStudentList(onCallingAPISuccess, onCallingAPIFailed);
    }

    #endregion

    /// <summary>
    /// Init all the data after the user has logged out.
    /// </summary>
    public void InitAfterLogout(bool isForLoginFromGuest = false) {
        // Resets the account fields in PlayerPrefs. With isForLoginFromGuest true, the guest's
        // level, chapter and stage choices are kept and the account is marked non-guest. Otherwise
        // those choices are reset and the device goes back to guest. Program flags, expiries and
        // the login-source flags are cleared in both modes.
        Token = "";
        UserId = 0;
        UserGender = Gender.Undefined;
        LoginUserRole = LCEnum.UserRole.Undefined;
        DisplayName = "";
        DefaultLevelId = -1;
        DefaultChapterId = -1;
        IsShowEnrollCodingPartyPanel = true;
        // Writes DateTime.MinValue, the same value the getter yields when nothing is stored.
        LastSentCodingPartyGADate = DateTime.MinValue;
        IsNeedToLogGetCPCert = true;
        // Example: a guest on level 3 who logs into an account keeps ChosenLevelId 3 and gets
        // IsGuestAccount 0. A normal logout sets ChosenLevelId to -1 and IsGuestAccount to 1.
        if (isForLoginFromGuest) {
            IsGuestAccount = 0;
        } else {
            ChosenLevelId = -1;
            ChosenLevelKey = -1;
            ChosenChapterId = -1;
            ChosenStageId = 0;
            HasShownLearningKitWelcome = false;
            IsGuestAccount = 1;
        }

        IsEdmodoLogin = false;
        IsGoogleLogin = false;

        IsFullVersionAccount = false;
        HasExplorerProgram = false;
        // A value of 0 ticks reads back as DateTime.MinValue, so the Explorer check fails even if
        // the flag were set again without a new expiry.
        LCExplorerTrialExpiryTimestamp = 0;
        HasActivatedLearningKit = false;
        LearningKitExpiryTimestamp = 0;
        UuId = "";

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            // Clears the status of every ProgramType value, including the PlayerPrefs copies,
            // because each program keeps its own stage and question keys.
            foreach (LCEnum.ProgramType type in Enum.GetValues(typeof(LCEnum.ProgramType))) {
                GetLevelManager_LC().ClearAllStatus(clearPlayerPrefs: true, programType: type);
            }
            LCHasShownCanGetHOCCertMessage = false;
            LCHasShownCanGetCPCertMessage = false;
            LCHasShownExplorerWelcome = false;
            LCHasShownBoxsetWelcome = false;
        }

        // Stops the ResendEmail counter so a verification countdown does not carry over to the
        // next user.
        GameManager.Instance.StopCounterCoroutine(GameManager.CounterType.ResendEmail);
    }

    /// <summary>
    /// Updates the content and app.
    /// </summary>
    /// <param name="resultData">Result data.</param>
    /// <param name="actionAfterUpdateItems">Action after update items.</param>
    public void UpdateContentAndApp(JSONNode resultData, Action<bool> actionAfterUpdateItems) {
        Debug.Log("UpdateContentAndApp");
        // The content list is loaded into the download manager before deciding, so both branches
        // work from the same list of items to update.
        bool needToUpdate = resultData["neeedToUpdate"].AsBool;

        ResetNeedUpdateItemList(resultData["content"]);
        if (needToUpdate) {
            string appUrl = resultData["appUrl"];
            int isForce = resultData["isForce"].AsInt;
            // Any non-zero isForce counts as a forced update; the popup receives the inverse as
            // its first argument.
            ShowUpdateAlertPopup(isForce != 0, appUrl, actionAfterUpdateItems);
        } else {
            StartUpdateNeedUpdateItems(actionAfterUpdateItems);
        }
    }

    /// <summary>
    /// Starts the update need update items.
    /// </summary>
    /// <param name="actionAfterUpdateItems">Action after update items.</param>
    private void StartUpdateNeedUpdateItems(Action<bool> actionAfterUpdateItems) {
        // With no items to download, actionAfterUpdateItems is called with true at once. Otherwise
        // it receives the download's success flag once the downloads finish.
        if (GetNeedUpdateItemsCount() == 0) {
            if (actionAfterUpdateItems != null) {
                actionAfterUpdateItems(true);
            }
        } else {
            // The wrapper keeps a null actionAfterUpdateItems from being invoked when the
            // downloads finish.
            Action<bool> onFinished = delegate(bool isUpdateSuccess) {
                if (actionAfterUpdateItems != null) {
                    actionAfterUpdateItems(isUpdateSuccess);
                }
            };
            UpdateNeedUpdateItems(onFinished);
        }
    }

    /// <summary>
    /// Toggles the intranet.
    /// </summary>
    /// <param name="isEnable">If set to <c>true</c> is enable.</param>
    public void ToggleIntranet(bool isEnable, CollaborationCourseDetails selectedDetails = null) {
        // Enabling requires course details. With null details it logs an error and returns before
        // touching the socket or the flag, so nothing changes. Enabling closes the internet socket
        // before setting the flag and loading the classroom scene. Disabling clears the flag,
        // closes the socket, forgets the course and returns to VerifyAppData.
        if (isEnable) {
            if (selectedDetails != null) {
                GameDataCtx.selectedCollaborationCourseDetails = selectedDetails;
            } else {
                Debug.LogError("Course is not selected properly!");
                return;
            }
            Singleton<LCGameSocket>.Instance.CloseSocket();
            IsUseIntranetLogin = true;
            GameDataCtx.isNeedToResetCollabClassroomSocketManager = true;
            GameUtil.instance.LoadScene(SceneMapping.Scene.CollaborativeClassroom);
        } else {  
            IsUseIntranetLogin = false;
            Singleton<LCGameSocket>.Instance.CloseSocket();
            GameDataCtx.selectedCollaborationCourseDetails = null;
            GameUtil.instance.LoadScene(SceneMapping.Scene.VerifyAppData);
        }
    }

    /// <summary>
    /// Shows the content alert popup.
    /// </summary>
    /// <param name="appUpdateURL">App update URL.</param>
    private void ShowUpdateAlertPopup(bool isForceAppUpdate, string appUpdateURL, Action<bool> actionAfterUpdateItems) {

        // The delegate that opens the app update URL and the one that continues with content
        // downloads are handed to PopupVersionUpdatePanel, along with whether skipping is allowed.
        // With an empty URL only a warning is logged, and actionAfterUpdateItems is not called.
        if (!string.IsNullOrEmpty(appUpdateURL)) {

            Action onSkip = delegate {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "App Update", isForceAppUpdate ? "tap_force_app_update" : "tap_soft_app_update");
                GameManager.OpenURL(appUpdateURL, false, false, null);
            };

            Action onUpdate = delegate {
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "App Update", "tap_skip_app_update");
                StartUpdateNeedUpdateItems(actionAfterUpdateItems);
            };

            GameManager.PopupVersionUpdatePanel(!isForceAppUpdate, onSkip, onUpdate);
        } else {
            Debug.LogWarning("ShowUpdateAlertPopup :: app update URL is null or empty.");
        }
    }

    /// <summary>
    /// Public entry point to the token-expired popup; its confirm button signs the user out locally
    /// through LogoutBySystemWithoutValidToken.
    /// </summary>
    public void ShowTokenExpiredAlertPopup() {
        ShowGeneralAlertPopup(AlertPopupType.TokenExpired);
    }

    /// <summary>
    /// These numbers are separate from ErrorType's; for example, OtherDeviceLoggedIn is 0 here but
    /// 2 there. GeneralErrorAction therefore maps between the two by name, and the values must
    /// never be cast across.
    /// </summary>
    private enum AlertPopupType {
        OtherDeviceLoggedIn = 0,
        TokenExpired = 1,
        TokenInvalid = 2,
        EdmodoStudentLoginBlocked = 3
    }

    /// <summary>
    /// Builds the title and content localization keys and a single CONFIRM button. The expired and
    /// invalid token popups share their text but keep separate handlers. The blocked-student popup
    /// has a null callback, so confirming it triggers no logout.
    /// </summary>
    private void ShowGeneralAlertPopup(AlertPopupType type) {
        string titleKey = null;
        string contentKey = null;

        List<AlertPopupButtonDetails> buttonDetailsList = new List<AlertPopupButtonDetails>();

        switch (type) {
            case AlertPopupType.OtherDeviceLoggedIn: {
                    titleKey = "OTHER_DEVICE_LOGGED_IN_TITLE";
                    contentKey = "OTHER_DEVICE_LOGGED_IN";

                    AlertPopupButtonDetails confirmBtnDetails = new AlertPopupButtonDetails("CONFIRM", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, false, OnConfirmOtherDeviceLoggedInBtnClick);
                    buttonDetailsList.Add(confirmBtnDetails);
                    break;
                }
            case AlertPopupType.TokenExpired: {
                    titleKey = "TOKEN_INVALID";
                    contentKey = "PLEASE_LOGIN_AGAIN";

                    AlertPopupButtonDetails confirmBtnDetails = new AlertPopupButtonDetails("CONFIRM", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, false, OnConfirmTokenExpiredBtnClick);
                    buttonDetailsList.Add(confirmBtnDetails);
                    break;
                }
            case AlertPopupType.TokenInvalid: {
                    titleKey = "TOKEN_INVALID";
                    contentKey = "PLEASE_LOGIN_AGAIN";

                    AlertPopupButtonDetails confirmBtnDetails = new AlertPopupButtonDetails("CONFIRM", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, false, OnConfirmTokenInvalidBtnClick);
                    buttonDetailsList.Add(confirmBtnDetails);
                    break;
                }
            case AlertPopupType.EdmodoStudentLoginBlocked: {
                    titleKey = "OTHER_DEVICE_LOGGED_IN_TITLE";
                    contentKey = "EDMODO_LOGIN_REJECT_STUDENT";

                    AlertPopupButtonDetails confirmBtnDetails = new AlertPopupButtonDetails("CONFIRM", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, null);
                    buttonDetailsList.Add(confirmBtnDetails);
                    break;
                }
        }

        // Guards against an AlertPopupType value that the switch does not handle, which would
        // otherwise show an empty popup.
        if (contentKey == null) {
            Debug.LogError("contentStrKey = null. Do not show popup.");
            return;
        }

        AlertPopupDetails alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(titleKey, contentKey, buttonDetailsList);
        GameUtil.CreateAlertPopupInstance(alertPopupDetails).Show();
    }

    /// <summary>
    /// Builds the same popup as the OtherDeviceLoggedIn case in ShowGeneralAlertPopup, directly
    /// rather than through the switch.
    /// </summary>
    private void ShowOtherDeviceLoggedInPopup() {
        string titleKey = "OTHER_DEVICE_LOGGED_IN_TITLE";
        string contentKey = "OTHER_DEVICE_LOGGED_IN";

        List<AlertPopupButtonDetails> buttonDetailsList = new List<AlertPopupButtonDetails>();

        AlertPopupButtonDetails confirmBtnDetails = new AlertPopupButtonDetails("CONFIRM", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, false, OnConfirmOtherDeviceLoggedInBtnClick);
        buttonDetailsList.Add(confirmBtnDetails);

        AlertPopupDetails alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(titleKey, contentKey, buttonDetailsList);
        GameUtil.CreateAlertPopupInstance(alertPopupDetails).Show();
    }

    /// <summary>
    /// All three confirm handlers lead to the same local logout, because in each case the stored
    /// token can no longer be used.
    /// </summary>
    private void OnConfirmOtherDeviceLoggedInBtnClick() {
        LogoutBySystemWithoutValidToken();
    }

    private void OnConfirmTokenExpiredBtnClick() {
        LogoutBySystemWithoutValidToken();
    }

    private void OnConfirmTokenInvalidBtnClick() {
        LogoutBySystemWithoutValidToken();
    }

    /// <summary>
    /// Performs a local-only logout, with no server request since the token is unusable. The next
    /// scene depends on the mode: MERS goes to Login, Learning Center flags the login panel and
    /// goes to VerifyAppData, and any other mode stays on the current scene.
    /// </summary>
    private void LogoutBySystemWithoutValidToken() {
        print("OtherDeviceLoggedInAction");
        InitAfterLogout();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS) {
            GameUtil.instance.LoadScene(SceneMapping.Scene.Login);
        } else if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            GameDataCtx.IsLevelMapDefaultShowLoginPanel = true;
            GameUtil.instance.LoadScene(SceneMapping.Scene.VerifyAppData);
        }
    }


    #region Download Asset
    /// <summary>
    /// Resets the need update item list. This function should be called at the beginning to load all the update file information.
    /// </summary>
    private void ResetNeedUpdateItemList(JSONNode assetsNode) {
        // This is the first place the lazy property is usually touched, so the download component
        // gets created here.
        downloadAssetManager.ResetNeedUpdateItemList(assetsNode);
    }

    /// <summary>
    /// Updates the need update items. Download the assets which need to be updated.
    /// </summary>
    /// <param name="onFinished">On finished.</param>
    private void UpdateNeedUpdateItems(Action<bool> onFinished) {
        downloadAssetManager.UpdateNeedUpdateItems(onFinished);
    }

    /// <summary>
    /// This and the other getters below forward to the download manager, so a UI can poll progress
    /// while UpdateNeedUpdateItems runs.
    /// </summary>
    public float GetCurrentDownloadProgress() {
        return downloadAssetManager.GetCurrentDownloadProgress();
    }

    public int GetCurrentUpdatingItemIndex() {
        return downloadAssetManager.GetCurrentUpdatingItemIndex();
    }

    public int GetNeedUpdateItemsCount() {
        return downloadAssetManager.GetNeedUpdateItemsCount();
    }

    public int GetTotalUpdateItemSize() {
        return downloadAssetManager.GetTotalUpdateItemSize();
    }
    #endregion

    /// <summary>
    /// Get Explorer trial remaining DateTime.
    /// </summary>
    public DateTime GetExplorerProgramExpiryDateTime() {
        // Rebuilds the expiry from the stored ticks; a stored 0 gives DateTime.MinValue.
        return new DateTime(LCExplorerTrialExpiryTimestamp);
    }

    /// <summary>
    /// Get LearningKit remaining DateTime.
    /// </summary>
    public DateTime GetLearningKitExpiryDateTime() {
        // Unlike the Explorer expiry, this value is converted by GameUtil rather than read as
        // ticks.
        return Dallatix.Core.GameUtil.ConvertTimestampLongToDateTime(LearningKitExpiryTimestamp);
    }

    /// <summary>
    /// Get whether the account has the specified program and still effective.
    /// Intranet always return true.
    /// </summary>
    /// <param name="programType">The program type which needs to be confirmed.</param>
    public bool GetIsProgramCurrentlyValid(LCEnum.ProgramType programType) {
        // Intranet sessions count every program as valid, whatever flags are stored.
        if (Singleton<AccountManager>.Instance.IsUseIntranetLogin) {
            return true;
        }

        switch (programType) {
            case LCEnum.ProgramType.FullVersion: {
                    if (IsFullVersionAccount) {
                        return true;
                    }
                    break;
                }
            case LCEnum.ProgramType.Explorer: {
                    // Requires both the flag and an expiry still in the future. Example: an expiry
                    // of tomorrow gives true; a stored 0 gives DateTime.MinValue, so Compare
                    // returns a positive value and the check fails.
                    if (HasExplorerProgram && DateTime.Compare(DateTime.Now, GetExplorerProgramExpiryDateTime()) < 0) {
                        return true;
                    }
                    break;
                }

            // Hour of Code, and Coding Party below, are always valid without any flag.
            case LCEnum.ProgramType.HourOfCode: {
                    return true;
                }

            case LCEnum.ProgramType.LearningKit: {
                    if (HasActivatedLearningKit && DateTime.Compare(DateTime.Now, GetLearningKitExpiryDateTime()) < 0) {
                        return true;
                    }
                    break;
                }
            case LCEnum.ProgramType.CodingParty: {
                    return true;
                }
        }

        // Reached by a full version account without its flag, by expired Explorer or Learning Kit
        // programs, and by any program type not listed above.
        return false;
    }

    /// <summary>
    /// The flag is set first, regardless of the expiry. The expiry is replaced only when expireAt
    /// parses as a long: "12345" stores 12345, while an empty or non-numeric value keeps the
    /// previous expiry.
    /// </summary>
    private void SetLearningKitActivated(JSONNode expireAtNode) {
        HasActivatedLearningKit = true;
        long expireAtLong = -1;
        if (long.TryParse(expireAtNode.Value, out expireAtLong)) {
            LearningKitExpiryTimestamp = expireAtLong;
        }
    }

    /// <summary>
    /// Updates the user profile.
    /// </summary>
    /// <param name="schoolName">School name.</param>
    /// <param name="studentName">Student name.</param>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onFailure">On failure.</param>
    public void UpdateUserProfile(string schoolName, string studentName, Action onSuccess, Action<ErrorType> onFailure) {
        // Sends the new school and student names; no stored PlayerPrefs field is updated here.
        Action<ServerResponse> onCallingAPISuccess = delegate (ServerResponse serverResponse) {
            ErrorType errorType = CheckError(serverResponse);
            if (errorType == ErrorType.None) {
                Debug.Log("UpdateUserProfile Success.");

                if (onSuccess != null) {
                    onSuccess();
                }
            } else {
                Debug.LogWarning("UpdateUserProfile Failed");
                GeneralErrorAction(errorType, onFailure);
            }
        };

        Action<ErrorResponse> onCallingAPIFailed = delegate (ErrorResponse errorResponse) {
            Debug.LogWarning("Server error");
            GeneralErrorAction(ErrorType.NetworkError, onFailure);
        };

        APICallHandler.Instance.UpdateUserProfile(schoolName, studentName, onCallingAPISuccess, onCallingAPIFailed);
    }

    /// <summary>
    /// All the possible error types for the API call.
    /// </summary>
    public enum ErrorType {
        /// <summary>
        /// CheckError returns None for a successful response; anything else is an error.
        /// </summary>
        None = -1,
        /// <summary>
        /// Used by every transport-failure delegate, so it signals that no usable server reply
        /// arrived, as opposed to a server-reported error.
        /// </summary>
        NetworkError = 0,
        TokenExpired = 1,
        OtherDeviceLoggedIn = 2,
        TokenInvalid = 3,
        EdmodoStudentLoginBlocked = 4,
        //Below are error fetched from API
        IncorrectUsernameOrPassword = 5,
        LearningKitActivationCodeInvalid = 6,
        LearningKitActivationCodeUsed = 7,
        EmailAlreadyUsed = 8,
        UsernameAlreadyUsed = 9,
        UsernameContainsSpaceSpecial = 10,
        UsernameStartWithNumAndSpecial = 11,
        //Checked by callers of other APIs; CheckError does not map any code to these
        NoInternet = 12,
        RequestFailed = 13,
        ResponsedWithError = 14,
        InvalidServerResponse = 15,
        InvalidSessionId = 16,
        NotAllowedToAccessData = 17,
        Unauthorised = 18,
        InvalidSchool = 19,
        DeprecatedSchool = 20,
        DuplicateEntry = 21,
        QuestionNotFound = 22,
        UnknownError = 23,
        HACK = 24,
        //For unknown error
        GeneralError = 999,
    }

    /// <summary>
    /// Values of DisconnectedStatus (PlayerPrefs "DC_KEY"): 0 while the player is not in a room
    /// or game, non-zero while a dropped game should be rejoined after the next socket login.
    /// </summary>
    public class DisconnectedStatusType {
        public const int IsOnline = 0;
        /// <summary>
        /// Another name for IsOnline; both are 0, so either one resets the status.
        /// </summary>
        public const int Normal = IsOnline;
        public const int ReconnectingGame = 2;
    }

    /// <summary>
    /// The same values as DisconnectedStatusType, under the name some callers use.
    /// </summary>
    public class DisconnectedType : DisconnectedStatusType {
    }

    /// <summary>
    /// Mirrors the int stored by IsFirstInstall; True (1) is that property's fallback.
    /// </summary>
    public enum IsFirstInstallState {
        False = 0,
        True = 1,
    }

    /// <summary>
    /// Values of TutorialState (PlayerPrefs "TUTORIAL_STATE") for the level and stage map
    /// tutorial: the welcome is shown while NotStarted, the stage arrow while Playing, and
    /// entering any stage completes it.
    /// </summary>
    public class TutorialStateType {
        /// <summary>
        /// Plain int constants rather than an enum, so they can be passed straight to
        /// PlayerPrefs.GetInt, as the TutorialState property does.
        /// </summary>
        public const int NotStarted = 0;
        public const int Playing = 1;
        public const int Completed = 2;
    }

    /// <summary>
    /// The TutorialState value in which the stage-map tutorial points at a stage.
    /// </summary>
    public enum TutorialStage {
        Level = 1,
    }

}
