/*
 * Runs the single-player coding game scene. Start wires the coding-game, result-panel and AR-mode
 * events and starts a game with the opening camera animation; a replay or next question restarts
 * it after resetting tutorial, AR and result state. Button handlers gate pause, speed, reset and
 * quit on whether the game is finished or a command is being dragged, log micro-behaviour and
 * button events, and play a confirm sound. Leaving sends the trials to the server in some game
 * modes, then undoes AR camera and gravity changes before returning to the main menu.
 */
using System;
using System.Collections;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SingleModeGameSceneManager : CodingGameSceneManagerBase
{
    public SingleModeGameSceneUIManager uiManager;
    public SingleModeCodingGameManager codingGameManager;
    public LCARModeManager arModeManager;

    /// <summary>
    /// Set when a reset is requested and cleared only in the reset-completed callback, so further
    /// reset taps are refused until the coding game manager reports completion.
    /// </summary>
    bool isCommandPanelResetInProgress;

    /// <summary>
    /// Camera pose that InitCameraWithoutAnim restores for every game after the first.
    /// </summary>
    private Vector3 perspectiveCameraInitialLocalPos = new Vector3(8.24f, 9.0145f, -1.56f);
    private Vector3 perspectiveCameraInitialLocalEulerAngles = new Vector3(35.993f, 0, 0);

    /// <summary>
    /// Cleared by the first restart; from then on, OnCodingGameReady snaps the camera to its
    /// initial pose instead of playing the opening animation.
    /// </summary>
    private bool isFirstGame = true;

    private static readonly Vector3 SINGLE_MODE_CAM_ROTATE_POINT = new Vector3(8.5f, 0, 9f);

    protected override void SetCameraRotatePoint()
    {
        middlePosition = SINGLE_MODE_CAM_ROTATE_POINT;
    }

    protected override void InitUserProfile()
    {
        uiManager.SetUserProfile(
            Singleton<AccountManager>.instance.DisplayName,
            Singleton<AccountManager>.instance.UserGender,
            Singleton<AccountManager>.instance.ChosenStageNum);
    }

    public override void SetCompassAndBlockCameraDrag(bool isShowCompass)
    {
        // Classroom questions skip the compass animation but still update the drag block.
        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
        {
            UpdateCameraBlock(isShowCompass);
            return;
        }

        uiManager.ShowCompassWithAnim(isShowCompass);
        UpdateCameraBlock(isShowCompass);
    }

    public override bool CheckIsAbleToDragCommands()
    {
        // Commands cannot be dragged while the tutorial overlay is active or while arModeManager
        // reports the camera permission as open.
        if (TutorialManager.instance.overlay.activeSelf ||
            arModeManager.GetIsCameraPermissionOpen())
            return false;

        return true;
    }

    void Start()
    {
        codingGameManager.gameReadyEvent += OnCodingGameReady;
        codingGameManager.gameFinishedEvent += OnCodingGameFinished;

        codingGameManager.startRunningInControlPlayersCommandsEvent += OnStartRunningInControlPlayersCommands;
        codingGameManager.stopRunningInControlPlayersCommandsEvent += OnStopRunningInControlPlayersCommands;

        resultPanel.restartQuestionEvent += OnRestartQuestion;
        resultPanel.startNextQuestionEvent += OnStartNextQuestion;
        resultPanel.exitGameEvent += OnExitGameAfterFinishedQuestion;

        arModeManager.vuforiaTrackerFoundEvent += OnVuforiaTrackerFound;
        arModeManager.vuforiaTrackerLostEvent += OnVuforiaTrackerLost;
        arModeManager.arKitFixedEvent += OnARKitFixed;
        arModeManager.arKitUnfixedEvent += OnARKitUnfixed;

        // Restores the saved speed level and the fixed orbit point before the first game starts.
        ChangeAnimSpeedLevel(Singleton<AccountManager>.instance.FastForwardSpeedLevel);
        SetCameraRotatePoint();

        StartNewGame(false, false);
    }


    void OnDestroy()
    {
        codingGameManager.gameReadyEvent -= OnCodingGameReady;
        codingGameManager.gameFinishedEvent -= OnCodingGameFinished;

        codingGameManager.startRunningInControlPlayersCommandsEvent -= OnStartRunningInControlPlayersCommands;
        codingGameManager.stopRunningInControlPlayersCommandsEvent -= OnStopRunningInControlPlayersCommands;

        resultPanel.restartQuestionEvent -= OnRestartQuestion;
        resultPanel.startNextQuestionEvent -= OnStartNextQuestion;
        resultPanel.exitGameEvent -= OnExitGameAfterFinishedQuestion;

        arModeManager.vuforiaTrackerFoundEvent -= OnVuforiaTrackerFound;
        arModeManager.vuforiaTrackerLostEvent -= OnVuforiaTrackerLost;
        arModeManager.arKitFixedEvent -= OnARKitFixed;
        arModeManager.arKitUnfixedEvent -= OnARKitUnfixed;
    }

    public void ChangeAnimSpeedLevel(int speedLevel)
    {
        codingGameManager.SetAnimSpeed(speedLevel);
        // The level is stored on the account, so Start reads it again the next time the scene
        // loads. The speed button is labelled with the level a click would switch to; for example,
        // level 2 is stored and the button gets 1.
        Singleton<AccountManager>.Instance.FastForwardSpeedLevel = speedLevel;

        uiManager.UpdateAnimSpeedBtn(GetNextSpeedLevel(speedLevel));
    }

    public void StartNewGame(bool isReset, bool isNextQuestion)
    {
        // A restart resets the tutorial objects, turns AR off and reinitialises the result panel
        // and stage result; only the first start plays the opening camera animation.
        if (isReset)
        {
            isFirstGame = false;

            LCInGameTutorial.instance.ResetTutorialObjects();
            arModeManager.SwitchOffARIfSwitchingOn();
            stageResult.resultPanel.InitResultPanel();
            stageResult.InitStageResult();
        }
        else
        {
            CheckAndShowOpeningAnim();
        }

        InitUserProfile();
        uiManager.SetInGameCanvasActive(true);

        codingGameManager.Init();
    }

    public void SetEnableARFeature(bool isEnable)
    {
        arModeManager.IsShowArMode(isEnable);
    }


    void InitCameraWithoutAnim()
    {
        // The animator is disabled first so it cannot overwrite the pose set below.
        perspectiveCamera.GetComponent<Animator>().enabled = false;
        perspectiveCamera.transform.localPosition = perspectiveCameraInitialLocalPos;
        perspectiveCamera.transform.localEulerAngles = perspectiveCameraInitialLocalEulerAngles;
    }

    void CheckAndShowOpeningAnim()
    {
        // The tutorial can suppress the animation, in which case none plays.
        if (LCInGameTutorial.GetIsDisableOpeningAnimByTutorial()) return;

        StartCoroutine(ShowPerspectiveCameraAnim());
    }


    int GetNextSpeedLevel(int currentSpeed)
    {
        // Level 1 maps to 2, and every other level, including 2, maps to 1, so the button toggles
        // between two speeds.
        switch (currentSpeed)
        {
            case 1:
                return 2;
            case 2:
            default:
                return 1;
        }
    }

    IEnumerator ShowPerspectiveCameraAnim()
    {
        perspectiveCamera.GetComponent<Animator>().enabled = true;
        // The animator runs for a fixed 1.5 seconds and is then disabled, leaving the camera where
        // the animation put it.
        yield return new WaitForSeconds(1.5f);

        perspectiveCamera.GetComponent<Animator>().enabled = false;
    }


    void Pause()
    {
        codingGameManager.Pause();
        uiManager.SetPausePanelActive(true);
    }

    void UnPause()
    {
        codingGameManager.UnPause();
        uiManager.SetPausePanelActive(false);
    }

    void LeaveGameBeforeGameFinished()
    {
        // LearningCenter, and Classroom during a classroom question, upload all trials and exit in
        // the upload callback. Other Classroom modes exit at once, and any other game mode does
        // nothing in this action.
        var leaveGameAction = new System.Action(() =>
        {
            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
                stageResult.SendEntireTrialsToServer(false, ExitGame);
            else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
            {
                if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
                    stageResult.SendEntireTrialsToServer(false, ExitGame);
                else
                    ExitGame();
            }
        });

        // The action is handed to the coding game manager rather than run here.
        codingGameManager.LeaveGameBeforeGameFinished(leaveGameAction);
    }

    void MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus startEndStatus)
    {
        // Logs the status together with the answer JSON of the main panel and both function
        // panels.
        Singleton<MicroBehaviourManager>.instance.AddStartEndGameLog(startEndStatus,
            codingGameManager.GetCurrentInUseCommandManager().GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
            codingGameManager.GetCurrentInUseCommandManager()
                .GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
            codingGameManager.GetCurrentInUseCommandManager()
                .GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
    }

    void ResetCommands()
    {
        // The tutorial is notified before the reset starts.
        if (GameDataCtx.isShowTutorial)
            LCInGameTutorial.instance.ActionBeforeResetCommand();

        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            SceneManager.GetActiveScene().name, "reset_button");
        var resetCompletedCallback = new System.Action(() =>
        {
            // Clearing the flag here lets OnResetCommandsBtnClick accept resets again; the log
            // captures the panels after the reset has finished.
            isCommandPanelResetInProgress = false;

            Singleton<MicroBehaviourManager>.instance.AddResetPanelLog(
                codingGameManager.GetCurrentInUseCommandManager()
                    .GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                codingGameManager.GetCurrentInUseCommandManager()
                    .GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                codingGameManager.GetCurrentInUseCommandManager()
                    .GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
        });

        codingGameManager.ResetCommandsAndPlayers(resetCompletedCallback);
    }

    void ExitGame()
    {
        // AR cleanup: without ARKit support, the separate vuforiaCam object is deactivated if it
        // is assigned, and Physics.gravity is set back to a fixed downward vector before leaving.
        if (arModeManager.GetIsARMode())
        {
            if (!GameUtil.IsSupportedARKit() && arModeManager.vuforiaCam != null)
            {
                arModeManager.vuforiaCam.gameObject.SetActive(false);
            }
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
        }

        stageResult.BackToMainMenu();
    }

    public bool GetIsUIButtonsBlocked()
    {
        // Buttons are blocked once the game is finished, or while any command in the active
        // command manager is being dragged.
        return codingGameManager.GetIsGameFinished() ||
               codingGameManager.GetCurrentInUseCommandManager().GetIsAnyCommandDragging();
    }


    public void OnChangeAnimSpeedBtnClick(int speedLevel)
    {
        if (GetIsUIButtonsBlocked())
        {
            print("Dragging command. Cannot change animation speed.");
            return;
        }

        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.FastForward);

        ChangeAnimSpeedLevel(speedLevel);
        LCInGameTutorial.instance.ActionAfterChangeSpeed();

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnPauseBtnClick()
    {
        if (GetIsUIButtonsBlocked()) return;

        // In a LearningCenter tutorial that is not complete, pausing is refused while the player's
        // commands are running.
        if (GameDataCtx.isShowTutorial &&
            GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter &&
            LCInGameTutorial.instance.GetIsTutorialFlowCompleted() == false && //tutorial didn't compeleted
            codingGameManager.GetIsRunningInControlPlayersCommands()) //commands running
        {
            print("block pause button :: incompleted tutorial & running commands");
            return;
        }

        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Pause);
        Pause();

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnQuitBtnClick()
    {
        var buttonDetailsList = new System.Collections.Generic.List<AlertPopupButtonDetails>();

        var cancelButton = new AlertPopupButtonDetails(
            "CANCEL",
            StandardUIEnum.StandardButtonStyle.GeneralWhite_LC,
            true,
            true,
            new Action(() =>
            {
                // Cancel resumes the coding game that is paused below.
                codingGameManager.UnPause();
                Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
            }));
        buttonDetailsList.Add(cancelButton);

        var quitButton = new AlertPopupButtonDetails(
            "QUIT",
            StandardUIEnum.StandardButtonStyle.GeneralYellow_LC,
            true,
            true,
            new Action(OnConfirmLeaveGameBtnClick));
        buttonDetailsList.Add(quitButton);

        var alertPopup = GameUtil.CreateAlertPopupInstance(
            AlertPopupDetails.CreateLocalizedAlertPopupDetails("SURE_TO_QUIT", "IL_PLAY_PROGRESS_WILL_NOT_SAVE",
                buttonDetailsList), "Prefabs/LCGeneralPopupCanvas_Type2");

        alertPopup.Show();

        // The game is paused and the start button hidden while the popup is up; Quit goes through
        // OnConfirmLeaveGameBtnClick.
        codingGameManager.Pause();
        codingGameManager.GetCurrentInUseCommandManager().SetStartButton(false);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnClosePausePanelBtnClick()
    {
        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Resume);
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            SceneManager.GetActiveScene().name, "resume_game");

        UnPause();

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnConfirmLeaveGameBtnClick()
    {
        MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus.LeaveGame);
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            SceneManager.GetActiveScene().name, "leave_game");

        LeaveGameBeforeGameFinished();

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnResetCommandsBtnClick()
    {
        // The checks run in order: a reset already in progress, then blocked buttons, then a
        // tutorial that disallows resets. Any failure returns without changing the flag.
        if (isCommandPanelResetInProgress)
        {
            print("Command panel reset in progress. Cannot request reset again.");
            return;
        }

        if (GetIsUIButtonsBlocked()) return;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter &&
            GameDataCtx.isShowTutorial &&
            !LCInGameTutorial.instance.CheckCanResetCommand())
            return;

        // The flag is set before the reset starts, so a second tap is refused until the completed
        // callback clears it.
        isCommandPanelResetInProgress = true;

        ResetCommands();

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnARBtnClick()
    {
        if (codingGameManager.GetCurrentInUseCommandManager().GetIsAnyCommandDragging())
        {
            print("Dragging command. Cannot switch AR mode status.");
            return;
        }

        // After a successful toggle into AR mode, the command panel start button is hidden again;
        // a failed toggle or a switch out of AR leaves it alone.
        System.Action<bool> callback = (bool isSucess) =>
        {
            //forecfully hide again
            if (isSucess)
            {
                if (arModeManager.GetIsARMode())
                    codingGameManager.ForceHideCommandPanelStartButton();
            }
        };

        arModeManager.OnOffARMode(callback);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }


    void OnCodingGameReady()
    {
        MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus.StartGame);

        // From the second game on, the camera is snapped to its initial pose, because the opening
        // animation only runs on the first start.
        if (!isFirstGame)
        {
            InitCameraWithoutAnim();
        }

        if (GameDataCtx.isShowTutorial)
        {
            LCInGameTutorial.instance.StartTutorial();
        }
    }

    void OnCodingGameFinished()
    {
        MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus.WinGame);
        stageResult.GameEnd();
    }

    void OnStartRunningInControlPlayersCommands()
    {
        // AR controls are disabled while the player's commands run and are re-enabled when they
        // stop.
        arModeManager.SetARModeUIComponentInteractable(false);
    }

    void OnStopRunningInControlPlayersCommands()
    {
        arModeManager.SetARModeUIComponentInteractable(true);
    }

    void OnRestartQuestion()
    {
        StartNewGame(true, false);
    }

    void OnStartNextQuestion()
    {
        StartNewGame(true, true);
    }

    void OnExitGameAfterFinishedQuestion()
    {
        ExitGame();
    }

    void OnVuforiaTrackerFound()
    {
        // Tracker found and lost map straight to the AR status passed to the coding game manager.
        codingGameManager.UpdateByARStatus(true);
    }

    void OnVuforiaTrackerLost()
    {
        codingGameManager.UpdateByARStatus(false);
    }

    void OnARKitFixed()
    {
        // OnARKitFixed shows and enables the base slider, while OnARKitUnfixed only makes it
        // non-interactable and leaves it visible. Both pass the AR status to the coding game
        // manager.
        arModeManager.lcArMoreUiManager.baseSlider.gameObject.SetActive(true);
        arModeManager.lcArMoreUiManager.baseSlider.interactable = true;
        codingGameManager.UpdateByARStatus(true);
    }

    void OnARKitUnfixed()
    {
        arModeManager.lcArMoreUiManager.baseSlider.interactable = false;
        codingGameManager.UpdateByARStatus(false);
    }
}
