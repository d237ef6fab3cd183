/*
 * Runs the startup screen that prepares app data and then lets the user pick a learning program.
 * Awake subscribes to the static login and program-button events, and Start calls
 * HandleStreamingAssetsAction, which leads to CheckVersionUpdate and then VerifyToken, which ends
 * in ShowMainPanel. The currentAPIType field records which network step ran last, so RetryAPICall
 * can repeat that step from the error popup. Button handlers record the chosen program in
 * selectedProgramType and GoIntoGame copies it into AccountManager just before loading the next
 * scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using SimpleJSON;
using static AccountManager;
using Dallatix.Core;

/// <summary>
/// MonoBehaviour for the startup scene; the public fields are scene references that must be
/// assigned in the Inspector, because the methods dereference them without null checks.
/// </summary>
public class VerifyAppData : MonoBehaviour
{
    public VerifyAppDataUIManager uiManager;

    public DecreteSwipeImagePanelManager decreteSwipeImagePanelManager;

    public TNCPanelManager tncPanelManager;

    /// <summary>
    /// Sprites for the Explorer Program info panel, added to its settings in array order, so
    /// reordering the array reorders the pages.
    /// </summary>
    public Sprite[] orderedExplorerProgramSpriteList;

    public GameObject timeToExplorePanelObj;

    public LCLoginManager loginManager;

    public QrCodeScanningManager qrCodeScanningManager;

    /// <summary>
    /// Last network step started; read by RetryAPICall to decide which call to repeat.
    /// </summary>
    private APIType currentAPIType;

    /// <summary>
    /// Program chosen by the last button press; GoIntoGame pushes it to AccountManager, so it must
    /// be set before GoIntoGame is called.
    /// </summary>
    private LCEnum.ProgramType selectedProgramType;

    /// <summary>
    /// Which panel content decreteSwipeImagePanelManager currently holds; starts at None (the
    /// enum's first value), so the first request always builds settings.
    /// </summary>
    private DecreteSwipeImagePanelType currentDecreteSwipeImagePanelType;

    public ProgramButtonController programBtn_HOC;
    public ProgramButtonController programBtn_EP;
    public ProgramButtonController programBtn_Full;
    public ProgramButtonController programBtn_LK;

    public SelectCollaborativeClassroomPanelController selectCollaborativeClassroomPanelController;

    /// <summary>
    /// Never assigned here, so it stays false; when true, the temp-file cleanup, the streaming
    /// assets copy and the content update are all skipped.
    /// </summary>
    bool isBypassStreamingAssets;

    void Awake()
    {
        // Both events are static, so they keep a reference to this object until OnDestroy removes
        // the handlers; without that removal, a destroyed scene object would still receive login
        // and button events.
        LCLoginManager.LoginSuccessEvent += OnLoginSuccess;
        ProgramButtonController.BtnClickEvent += OnProgramBtnClick;
    }

    void Start()
    {
        // Set up the UI before any callback below tries to switch panels or show popups.
        uiManager.InitUI();

        Singleton<SoundManager>.instance.StartSoundManager();
        Singleton<BackgroundSoundManager>.instance.StartBackgroundSoundManager();

        // Starts the async chain: streaming assets, then version check, then token check, then
        // main panel.
        HandleStreamingAssetsAction();
    }

    void OnDestroy() 
    {
        LCLoginManager.LoginSuccessEvent -= OnLoginSuccess;
        ProgramButtonController.BtnClickEvent -= OnProgramBtnClick;
    }

    void HandleStreamingAssetsAction()
    {
        // Bypass path calls the continuation directly with success so the rest of the flow runs
        // unchanged.
        if (isBypassStreamingAssets == true)
        {
            AfterHandleStreamingAssets(true);
            return;
        }

        // clear all temp files before streaming assets
        GameUtil.DeleteAllFilesInFolder(FrameworkConstant.LocalTempFolderPath);

        // The handler is added at runtime to this GameObject and reports back through the
        // callback, so AfterHandleStreamingAssets may run in a later frame.
        StreamingAssetsHandler streamingAssetsHandler = gameObject.AddComponent<StreamingAssetsHandler>();
        streamingAssetsHandler.HandleStreamingAssets(AfterHandleStreamingAssets);
    }

    void AfterHandleStreamingAssets(bool isHandleStreamingAssetsSuccess)
    {
        // Logging is initialised whether or not streaming assets succeeded, so the splash log
        // below has somewhere to go.
        Singleton<PLLogManager>.instance.initWithUserInfo(GameUtil.GetRuntimeBundleId(), Application.version, "", "", 10);

        // GameDataCtx keeps this flag beyond this object, so the splash view is logged once even
        // if the scene is loaded again.
        if (GameDataCtx.HasAddedSplashLog == false)
        {
            Singleton<MicroBehaviourManager>.instance.AddViewSplashLog();
            GameDataCtx.HasAddedSplashLog = true;
        }

        // On failure nothing further happens: no version check runs and no main panel is shown.
        if (isHandleStreamingAssetsSuccess)
        {
            // Clear any program left from a previous visit; the buttons set a new one before the
            // next scene loads.
            Singleton<AccountManager>.Instance.LCSelectedProgramType = LCEnum.ProgramType.Undefined;

            // First update uses whatever flag is already cached; the version check can change it
            // and calls this again.
            UpdateInAppReportBtn();

            SendPLLogAnalyticsToServer();
            CheckVersionUpdate();
        }
    }

    private void SendPLLogAnalyticsToServer()
    {
        Singleton<MicroBehaviourManager>.Instance.CheckAndSendLogsToServer(false);
        Singleton<CodingAnalyticsManager>.Instance.CheckAndSendLogsToServer(false);
    }

    /// <summary>
    /// Calls the version-check API and, on success, applies server config and content updates
    /// before moving to VerifyToken; on failure it either continues offline or shows a retry popup.
    /// </summary>
    void CheckVersionUpdate()
    {
        UnityEngine.Debug.Log("Check Update");

        // An intranet session is ended before checking, so the check and later token step run
        // against a normal account state.
        if (Singleton<AccountManager>.Instance.IsUseIntranetLogin == true)
        {
            Singleton<AccountManager>.Instance.InitAfterLogout(false);
            Singleton<AccountManager>.Instance.IsUseIntranetLogin = false;
        }

        // Set before the request so a retry from any popup below repeats this check.
        currentAPIType = APIType.CheckVersionUpdate;

        void OnSuccessCallback(ServerResponse serverResponse)
        {
            // A null response body is treated like an API failure and offers a retry.
            if (serverResponse.serverResponseCode != null)
            {
                string responseString = serverResponse.serverResponseCode;
                var responseJson = JSON.Parse(responseString);

                print("check version update json :::: " + responseString);

                if (responseJson["success"].AsBool)
                {
                    JSONNode result = responseJson["result"];

                    // The server's uniqueID is stored only on the first install; IsFirstInstall is
                    // then cleared so later checks keep the stored id.
                    if (Singleton<AccountManager>.instance.IsFirstInstall == 1)
                    {
                        Singleton<AccountManager>.instance.UniqueId = result["uniqueID"].Value;
                    }
                    Singleton<AccountManager>.instance.IsFirstInstall = 0;

                    var configuration = result["configuration"];
                    // Each config section is read only when present, so a response without it
                    // leaves the cached in-app report flag as it was.
                    if (configuration != null)
                    {
                        var JSON_learningCentre = configuration["learningCentre"];
                        if (JSON_learningCentre != null)
                        {
                            GameDataCtx.isShowInAppReportBtn = JSON_learningCentre["showInAppReportButton"].AsBool;
                            UpdateInAppReportBtn();
                        }
                    }

                    // External login settings are passed on as four strings taken from the
                    // response.
                    var externalLoginInfo = result["externalLogin"]["edmodo"];
                    if (externalLoginInfo != null)
                    {
                        string clientID = (string)externalLoginInfo["clientID"];
                        string redirectUrl = (string)externalLoginInfo["redirectUrl"];
                        string responseType = (string)externalLoginInfo["responseType"];
                        string scope = (string)externalLoginInfo["scope"];

                        EdmodoConfig.SetConfig(clientID, redirectUrl, responseType, scope);
                    }

                    // Only the presence of the key GameDataConstant.codingPartyKey2019 in the
                    // campaign list matters; the loop stops at the first match and nothing turns
                    // the entry off here.
                    JSONArray activeCampaigns = result["active_campaigns"].AsArray;
                    if (activeCampaigns != null)
                    {
                        foreach (JSONNode campaign in activeCampaigns)
                        {
                            if (campaign.Value == GameDataConstant.codingPartyKey2019)
                            {
                                uiManager.SetCodingPartyEntryActive(true);
                                break;
                            }
                        }
                    }

                    // Continuation after content and app update: success moves on to token
                    // checking, failure offers a retry that reruns the whole version check rather
                    // than only the update.
                    void OnUpdateContentAndAppCallback(bool isUpdateSuccess)
                    {
                        if (isUpdateSuccess == true)
                        {
                            VerifyToken();
                        }
                        else
                        {
                            uiManager.HideLoadingAndPopupNetworkErrorMessage(() => { CheckVersionUpdate(); }, false);
                        }
                    }

                    // In bypass mode the content update is skipped and treated as successful.
                    if (isBypassStreamingAssets == true)
                    {
                        OnUpdateContentAndAppCallback(true);
                    }
                    else
                    {
                        Singleton<AccountManager>.Instance.UpdateContentAndApp(result, OnUpdateContentAndAppCallback);
                    }
                }
                else
                {
                    print("version check API error");
                    // Passing true makes the retry switch to the loading panel before calling
                    // RetryAPICall, which repeats CheckVersionUpdate because currentAPIType is
                    // still CheckVersionUpdate.
                    uiManager.HideLoadingAndPopupNetworkErrorMessage(() => { OnAPITryAgainBtnClick(true); }, false);
                }
            }
            else
            {
                Debug.LogWarning("UpdateUserProgress Failed. serverResponse.serverResponseCode = null");
                uiManager.HideLoadingAndPopupNetworkErrorMessage(() => { OnAPITryAgainBtnClick(true); }, false);
            }
        }

        void OnErrorCallback(ErrorResponse errorResponse)
        {
            Debug.LogWarning("Network Error, Cannot Version Check");

            // Offline fallback: if level JSON already exists on disk from an earlier run, the app
            // carries on without the version check; on a fresh install with no folder the user
            // must retry.
            if (Directory.Exists(LCLevelManager.GetJSONBaseFolderPath()) == true)
            {
                VerifyToken();
            }
            else
            {
                uiManager.HideLoadingAndPopupNetworkErrorMessage(() => { OnAPITryAgainBtnClick(true); }, false);
            }
        }

        Singleton<APICallHandler>.Instance.VersionCheck(OnSuccessCallback, OnErrorCallback);
    }

    /// <summary>
    /// Shows the main panel for a guest or a signed-in user, refreshes the program buttons, and
    /// optionally checks the terms version.
    /// </summary>
    void ShowMainPanel(bool isCheckAndShowTNC)
    {
        bool isGuest = (Singleton<AccountManager>.Instance.IsGuestAccount == 1);
        if (isGuest == true)
        {
            // Guests get Undefined role and gender and empty name and id, since no account details
            // exist.
            uiManager.SwitchToMainPanel(isGuest, !isGuest,
                                        LCEnum.UserRole.Undefined,
                                        Gender.Undefined,
                                        "",
                                        "");
        }
        else
        {
            var loginUserRole = Singleton<AccountManager>.Instance.LoginUserRole;
            var userGender = Singleton<AccountManager>.Instance.UserGender;
            string displayName = Singleton<AccountManager>.Instance.DisplayName;
            string userId = Singleton<AccountManager>.Instance.UserId.ToString();

            uiManager.SwitchToMainPanel(isGuest, !isGuest,
                                        loginUserRole,
                                        userGender,
                                        displayName,
                                        userId);
        }

        // Buttons are refreshed on every show because account flags may have changed after login.
        UpdateProgramButtons();

        if (isCheckAndShowTNC == true)
        {
            CheckAndShowTNC();
        }
    }

    /// <summary>
    /// Sets each program button's two flags (and an expiry date where one exists) from account
    /// state.
    /// </summary>
    void UpdateProgramButtons()
    {
        // This button is always passed true, true regardless of account.
        programBtn_HOC.UpdateDetails(true, true);

        programBtn_Full.UpdateDetails(true, Singleton<AccountManager>.Instance.IsFullVersionAccount);

        // A full version account passes false as the first flag for the Explorer button; otherwise
        // an active Explorer Program passes its expiry date, and no program passes true, false.
        if (Singleton<AccountManager>.Instance.IsFullVersionAccount == true)
        {
            programBtn_EP.UpdateDetails(false, Singleton<AccountManager>.Instance.HasExplorerProgram);
        }
        else if (Singleton<AccountManager>.Instance.HasExplorerProgram == true)
        {
            DateTime expiryDateTime = Singleton<AccountManager>.Instance.GetExplorerProgramExpiryDateTime();
            programBtn_EP.UpdateDetails(true, true, expiryDateTime);
        }
        else
        {
            programBtn_EP.UpdateDetails(true, false);
        }

        // Devices without learning kit support pass false, false, whatever the account holds.
        bool isSupportLearningKitFeature = GameManager.GetIsSupportLearningKitFeature();
        if (isSupportLearningKitFeature)
        {
            if (Singleton<AccountManager>.Instance.HasActivatedLearningKit == true)
            {
                DateTime expiryDateTime = Singleton<AccountManager>.Instance.GetLearningKitExpiryDateTime();
                programBtn_LK.UpdateDetails(true, true, expiryDateTime);
            }
            else
            {
                programBtn_LK.UpdateDetails(true, false);
            }
        }
        else
        {
            programBtn_LK.UpdateDetails(false, false);
        }
    }

    void CheckAndShowTNC()
    {
        // Example: cached version "2" and accepted version "1" differ, so the popup shows; an
        // empty cached version never shows it, even if the user has accepted nothing.
        if (!string.IsNullOrEmpty(Singleton<AccountManager>.Instance.CachedTNCPPVersion)
             && Singleton<AccountManager>.Instance.UserAcceptedTNCPPVersion != Singleton<AccountManager>.Instance.CachedTNCPPVersion)
        {
            // Current TNC version not acceptable by user, show popup.
            tncPanelManager.Show(true, null);
        }
    }

    /// <summary>
    /// Decides whether to validate the stored token and then shows the main panel with the terms
    /// check.
    /// </summary>
    void VerifyToken()
    {
        System.Action OnBypassVerifyTokenAction = () =>
        {
            ShowMainPanel(true);
        };

        System.Action OnVerifyTokenSuccessCallback = () =>
        {
            // The flag is cleared on success so later calls in this session skip the server round
            // trip.
            GameDataCtx.IsNeedToVerifyToken = false;
            OnBypassVerifyTokenAction.Invoke();
        };

        System.Action<AccountManager.ErrorType> OnErrorCallback = (errorType) =>
        {
            switch (errorType)
            {
                // A network error still opens the main panel so a signed-in user can keep working
                // offline.
                case ErrorType.NetworkError:
                    OnBypassVerifyTokenAction.Invoke();
                    break;
                case ErrorType.None:
                // For these token errors no panel is shown from this callback.
                case ErrorType.TokenExpired:
                case ErrorType.OtherDeviceLoggedIn:
                case ErrorType.TokenInvalid:
                    break;
                default:
                    OnBypassVerifyTokenAction.Invoke();
                    break;
            }
        };

        // Set before either branch so a retry repeats this step.
        currentAPIType = APIType.VerifyTokenAndUpdateUserProgress;

        // Users without a token and guest accounts skip validation.
        if (Singleton<AccountManager>.Instance.GetHasToken() == false || Singleton<AccountManager>.Instance.IsGuestAccount == 1)
        {
            OnBypassVerifyTokenAction();
            return;
        }

        if (GameDataCtx.IsNeedToVerifyToken == true)
        {
            Singleton<AccountManager>.Instance.VerifyToken(OnVerifyTokenSuccessCallback, OnErrorCallback);
        }
        else
        {
            OnBypassVerifyTokenAction();
        }
    }

    /// <summary>
    /// Creates a guest session through the login manager, then loads the given scene.
    /// </summary>
    void PlayAsGuest(SceneMapping.Scene scene)
    {
        print("Play as guest");

        // Set so the error popup's retry reruns guest login through RetryAPICall.
        currentAPIType = APIType.PlayAsGuest;

        void OnPlayAsGuestSuccess(JSONNode userDetails)
        {
            GoIntoGame(scene);
        }

        void OnPlayAsGuestError(ErrorType errorType)
        {
            switch (errorType)
            {
                case ErrorType.None:
                case ErrorType.TokenExpired:
                case ErrorType.OtherDeviceLoggedIn:
                case ErrorType.TokenInvalid:
                    // Do nothing
                    break;
                case ErrorType.NetworkError:
                default:
                    // Retry passes false, so the loading panel is not shown before retrying;
                    // RetryAPICall then always uses LearningCenterLevel, whatever scene was passed
                    // here.
                    uiManager.HideLoadingAndPopupNetworkErrorMessage(() => OnAPITryAgainBtnClick(false), true);
                    break;
            }
        }
        loginManager.GuestLogin(OnPlayAsGuestSuccess, OnPlayAsGuestError);
    }

    void GoIntoGame(SceneMapping.Scene scene)
    {
        // Must run before LoadScene so the next scene reads the chosen program from
        // AccountManager.
        Singleton<AccountManager>.Instance.LCSelectedProgramType = selectedProgramType;
        Singleton<GameUtil>.Instance.LoadScene(scene);
    }

    void GoIntoARBoardGame()
    {
        // Switches to the loading panel first because the AR board game does not go through
        // GoIntoGame and sets no program type.
        uiManager.SwitchToLoadingPanel();

        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.ARBoardGame);
    }

    /// <summary>
    /// Repeats the step named by currentAPIType; UpdateNeedUpdateItems and any other value fall
    /// back to the version check.
    /// </summary>
    public void RetryAPICall()
    {
        switch (currentAPIType)
        {
            case APIType.CheckVersionUpdate:
                CheckVersionUpdate();
                break;
            case APIType.VerifyTokenAndUpdateUserProgress:
                VerifyToken();
                break;
            case APIType.PlayAsGuest:
                // The scene is fixed here because currentAPIType stores only the step, not its
                // arguments.
                PlayAsGuest(SceneMapping.Scene.LearningCenterLevel);
                break;
            case APIType.UpdateNeedUpdateItems:
                CheckVersionUpdate();
                break;
            default:
                CheckVersionUpdate();
                break;
        }
    }

    /// <summary>
    /// Applies the server flag, but hides the report button when learning kit is unsupported on
    /// this device, the account has activated a learning kit, and the account is not full version;
    /// all three must hold.
    /// </summary>
    void UpdateInAppReportBtn()
    {
        bool shouldShowInAppReportBtn = GameDataCtx.isShowInAppReportBtn;

        if (shouldShowInAppReportBtn
            && !GameManager.GetIsSupportLearningKitFeature()
            && Singleton<AccountManager>.Instance.HasActivatedLearningKit
            && !Singleton<AccountManager>.Instance.IsFullVersionAccount)
        {
            shouldShowInAppReportBtn = false;
        }

        uiManager.SetInAppReportBtnActive(shouldShowInAppReportBtn);
    }

    /// <summary>
    /// Public hooks that only toggle the collab button and its badge on the UI manager.
    /// </summary>
    public void SetIntranetCollabButtonActive(bool isActive)
    {
        uiManager.intranetCollabButton.SetActive(isActive);
    }

    public void SetIntranetCollabButtonBadgeActive(bool isActive)
    {
        uiManager.intranetCollabButtonBadge.SetActive(isActive);
    }

    void SetSelectCollaborativeClassroomPanelActive(bool isActive)
    {
        selectCollaborativeClassroomPanelController.SetPanelActive(isActive);
    }

    //================================
    // Event Listeners
    //================================
    void OnLoginSuccess()
    {
        // The explore popup needs a currently valid Explorer Program and no full version account;
        // for the external login it is shown only to teachers.
        if (Singleton<AccountManager>.Instance.GetIsProgramCurrentlyValid(LCEnum.ProgramType.Explorer) == true
            && !Singleton<AccountManager>.Instance.IsFullVersionAccount)
        {
            // User has Explorer Program (EP) without Full Version Account; the EP pop up is not shown to Edmodo student accounts.
            if (!Singleton<AccountManager>.Instance.IsEdmodoLogin || Singleton<AccountManager>.Instance.LoginUserRole == LCEnum.UserRole.Teacher)
            {
                timeToExplorePanelObj.SetActive(true);
            }
        }

        // Passes false so the terms check is not run on this path.
        ShowMainPanel(false);

        UpdateInAppReportBtn();
    }

    void OnProgramBtnClick(LCEnum.ProgramType programType)
    {
        // Program types not listed here are ignored.
        switch (programType)
        {
            case LCEnum.ProgramType.FullVersion:
                FullVersionBtnClicked();
                break;
            case LCEnum.ProgramType.Explorer:
                ExplorerProgramBtnClicked();
                break;
            case LCEnum.ProgramType.HourOfCode:
                HourOfCodeProgramBtnClicked();
                break;
            case LCEnum.ProgramType.CodingParty:
                CodingPartyProgramBtnClicked();
                break;
            case LCEnum.ProgramType.LearningKit:
                LearningKitBtnClicked();
                break;
        }
    }

    //================================
    // Button Action
    //================================
    void OnAPITryAgainBtnClick(bool isSwitchToLoadingPage = true)
    {
        // The parameter lets callers choose whether the loading panel appears before the retry
        // starts.
        if (isSwitchToLoadingPage) uiManager.SwitchToLoadingPanel();

        RetryAPICall();
    }

    /// <summary>
    /// Opening the classroom panel also clears the button's badge.
    /// </summary>
    public void OnIntranetCollabBtnClick()
    {
        SetSelectCollaborativeClassroomPanelActive(true);
        SetIntranetCollabButtonBadgeActive(false);
    }

    void FullVersionBtnClicked()
    {
        Singleton<MicroBehaviourManager>.instance.AddSelectLCProgramTypeLog(LCEnum.ProgramType.FullVersion);

        // Token and guest state only pick which analytics label is logged; both paths enter the
        // game directly.
        if (!Singleton<AccountManager>.Instance.GetHasToken() || Singleton<AccountManager>.Instance.IsGuestAccount == 1)
        {
            // Guest
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version Guest", "tap_FullVersionGuest");
        }
        else
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "tap_FullVersion");
        }

        selectedProgramType = LCEnum.ProgramType.FullVersion;

        GoIntoGame(SceneMapping.Scene.LearningCenterLevel);
    }

    void ExplorerProgramBtnClicked()
    {
        Singleton<MicroBehaviourManager>.instance.AddSelectLCProgramTypeLog(LCEnum.ProgramType.Explorer);

        // Without the program the user sees the info panel with a join button and does not enter
        // the game.
        if (!Singleton<AccountManager>.Instance.HasExplorerProgram)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program Guest", "tap_ExplorerProgramGuest");

            ShowDecreteSwipeImagePanel(DecreteSwipeImagePanelType.JoinExplorerProgram);
        }
        else
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram");

            selectedProgramType = LCEnum.ProgramType.Explorer;

            GoIntoGame(SceneMapping.Scene.LearningCenterLevel);
        }
    }

    void HourOfCodeProgramBtnClicked()
    {
        Singleton<MicroBehaviourManager>.instance.AddSelectLCProgramTypeLog(LCEnum.ProgramType.HourOfCode);

        if (!Singleton<AccountManager>.Instance.GetHasToken() || Singleton<AccountManager>.Instance.IsGuestAccount == 1)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code Guest", "tap_HourOfCodeGuest");
        }
        else
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code", "tap_HourOfCode");
        }

        selectedProgramType = LCEnum.ProgramType.HourOfCode;

        // Any stored token, including a guest token, goes straight in; without one a guest session
        // is created first.
        if (Singleton<AccountManager>.Instance.GetHasToken())
        {
            GoIntoGame(SceneMapping.Scene.LearningCenterLevel);
        }
        else
        {
            PlayAsGuest(SceneMapping.Scene.LearningCenterLevel);
        }
    }

    /// <summary>
    /// Enters without logging and without any account check.
    /// </summary>
    void CodingPartyProgramBtnClicked()
    {
        selectedProgramType = LCEnum.ProgramType.CodingParty;

        GoIntoGame(SceneMapping.Scene.LearningCenterLevel);
    }

    public void OnARBoardGameProgramBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Board Game", "tap_BoardGame");

        // Runs after the camera permission check; a denial shows an alert offering the settings
        // app instead of loading the AR scene.
        void OnCameraPermissionCheckCompleted(bool isPermissionGranted)
        {
            if (isPermissionGranted)
            {
                GoIntoARBoardGame();
            }
            else
            {
                GameManager.ShowNoPermissionAlertPopup(Singleton<GameUtil>.instance.IosOpenSettingsApp, null);
            }
        }

        Singleton<GameUtil>.Instance.CheckPermissionGranted(FrameworkConstant.PermissionType.Camera, OnCameraPermissionCheckCompleted);

        // The log call follows the permission request, so it is added whether the permission is
        // granted or not.
        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.AR);
    }

    void LearningKitBtnClicked()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit");

        selectedProgramType = LCEnum.ProgramType.LearningKit;

        // Loads its own scene rather than LearningCenterLevel.
        GoIntoGame(SceneMapping.Scene.LearningKit);
    }

    public void OnTimeToExploreCloseBtnClick()
    {
        timeToExplorePanelObj.SetActive(false);
    }

    public void OnInAppReportBtnClick()
    {
        // The current scene is stored before leaving so the report scene knows where it was opened
        // from.
        GameDataCtx.IAREntryScene = GameUtil.GetCurrentSceneMappingScene();
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.InAppReport);
    }

    public void OnQrScannerBtnClick()
    {
        // Opens the QR scanner only when camera permission is granted, otherwise shows the same
        // alert used for the AR game.
        System.Action<bool> OnCameraPermissionChecked = (bool isPermissionGranted) =>
        {
            if (isPermissionGranted)
            {
                qrCodeScanningManager.OpenScanner();
            }
            else
            {
                GameManager.ShowNoPermissionAlertPopup(Singleton<GameUtil>.instance.IosOpenSettingsApp, null);
            }
        };
        Singleton<GameUtil>.Instance.CheckPermissionGranted(FrameworkConstant.PermissionType.Camera, OnCameraPermissionChecked);
    }

    #region Decrete Swipe Image Panel
    /// <summary>
    /// Reuses the panel's existing content when the same type is asked for again; otherwise builds
    /// new settings and records the type only if settings exist, so an unsupported type shows
    /// nothing and leaves the cached type unchanged.
    /// </summary>
    void ShowDecreteSwipeImagePanel(DecreteSwipeImagePanelType type)
    {
        if (currentDecreteSwipeImagePanelType == type)
        {
            decreteSwipeImagePanelManager.Show();
        }
        else
        {
            DecreteSwipeImagePanelManager.Settings settings = GetDecreteSwipeImagePanelSettings(type);
            if (settings != null)
            {
                decreteSwipeImagePanelManager.InitAndShow(settings);
                currentDecreteSwipeImagePanelType = type;
            }
        }
    }

    /// <summary>
    /// Builds panel settings for a known type and returns null for any other, including None.
    /// </summary>
    DecreteSwipeImagePanelManager.Settings GetDecreteSwipeImagePanelSettings(DecreteSwipeImagePanelType type)
    {
        List<Sprite> spriteList = new List<Sprite>();

        List<string> textKeyList = new List<string>();
        if (type == DecreteSwipeImagePanelType.JoinExplorerProgram)
        {
            spriteList.AddRange(orderedExplorerProgramSpriteList);

            textKeyList.Add("EXPLORER_PROGRAM_PANEL_DESCRIPTION_1");
            textKeyList.Add("EXPLORER_PROGRAM_PANEL_DESCRIPTION_2");
            textKeyList.Add("EXPLORER_PROGRAM_PANEL_DESCRIPTION_3");
            textKeyList.Add("EXPLORER_PROGRAM_PANEL_DESCRIPTION_4");
            // The fourth argument is the inverse of in-app browser support on this device; the
            // join button calls JoinExplorerProgramPanelBtnClicked.
            return new DecreteSwipeImagePanelManager.Settings(spriteList, textKeyList, true, !GameManager.GetIsSupportInAppBrowser(),
                                                                "EXPLORER_PROGRAM_PANEL_TITLE", "JOIN_PROGRAM",
                                                                JoinExplorerProgramPanelBtnClicked);
        }
        return null;
    }

    void JoinExplorerProgramPanelBtnClicked()
    {
        // Logs the join tap, then opens the join page through the web view helper.
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program Guest", "tap_ExploreProgramGuest_JoinProgram");

        GameManager.TryOpenURLWithUniWebView(GameDataConstant.LCJoinExplorerProgramURL, true, true, null, true, "");
    }

    #endregion

    /// <summary>
    /// Steps RetryAPICall can repeat; values are set in CheckVersionUpdate, VerifyToken and
    /// PlayAsGuest.
    /// </summary>
    public enum APIType
    {
        CheckVersionUpdate,
        VerifyTokenAndUpdateUserProgress,
        PlayAsGuest,
        UpdateNeedUpdateItems,
    }

    /// <summary>
    /// Panel content types; None is the default and never matches a real request.
    /// </summary>
    enum DecreteSwipeImagePanelType
    {
        None,
        JoinExplorerProgram,
    }
}
