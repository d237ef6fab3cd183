/*
 * Runs the game scene by linking the coding game manager, the result tracker and the UI. On Start
 * it subscribes to game and result events, sets the animation speed and camera pivot, and starts
 * the first game with the opening camera animation. Replaying starts a new game that resets
 * results and later snaps the camera to its start pose without the animation. Quitting is guarded:
 * finished games and a coming obstacle death block it, solution mode returns to the result panel,
 * and otherwise a confirm popup pauses the game. Confirming sends the trial to the server and then
 * goes back to the main menu.
 */
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CSGameSceneManager : CodingGameSceneManagerBase
{
    /// <summary>
    /// The same handlers subscribed in Start are removed in OnDestroy, so the two lists must be
    /// kept in step.
    /// </summary>
    [Header("CSGameSceneManager")]
    public CSGameSceneUIManager uiManager;
    public CSCodingGameManager codingGameManager;
    public CSGameResult cSGameResult;
    public Transform cameraTransform;
    public Transform sceneModelTransform;

    Vector3 perspectiveCameraInitialLocalPos = new Vector3(8.24f, 9.0145f, -1.56f);
    Vector3 perspectiveCameraInitialLocalEulerAngles = new Vector3(35.993f, 0, 0);

    /// <summary>
    /// Fixed world point the camera pivots around in single mode, given to the inherited
    /// middlePosition.
    /// </summary>
    static readonly Vector3 SINGLE_MODE_CAM_ROTATE_POINT = new Vector3(8.5f, 0, 9);

    /// <summary>
    /// True until the first reset; from then on, game-ready snaps the camera instead of animating
    /// it.
    /// </summary>
    bool isFirstGame = true;
    bool isCommandPanelResetInProgress;
    protected override void SetCameraRotatePoint()
    {
        middlePosition = SINGLE_MODE_CAM_ROTATE_POINT;
    }
    protected override void InitUserProfile()
    {
    }

    public override void SetCompassAndBlockCameraDrag(bool isShowCompass)
    {
        // Showing the compass also updates whether the camera can be dragged.
        UpdateCameraBlock(isShowCompass);
    }

    public override bool CheckIsAbleToDragCommands()
    {
        // Commands cannot be dragged while the suggested solution is shown.
        return !cSGameResult.GetIsShowingSolution();
    }
    void Start()
    {
        codingGameManager.gameReadyEvent += OnCodingGameReady;
        codingGameManager.gameFinishedEvent += OnCodingGameFinished;
        codingGameManager.startRunningInControlPlayersCommandsEvent += OnStartRunningInControlPlayersCommands;
        codingGameManager.stopRunningInControlPlayersCommandsEvent += OnStopRunningInControlPlayersCommands;

        cSGameResult.ReplayQuestionEvent += OnRestartQuestion;
        cSGameResult.QuitQuestionAfterFinishedEvent += OnExitGameAfterFinishedQuestion;

        // The game starts at speed level 2 before the first game is set up.
        ChangeAnimSpeedLevel(2);
        SetCameraRotatePoint();
        // The first game is not a reset, so the opening camera animation may play and the result
        // state is left as set by CSGameResult's own Start.
        StartNewGame(false, false);
    }

    void OnDestroy()
    {
        codingGameManager.gameReadyEvent -= OnCodingGameReady;
        codingGameManager.gameFinishedEvent -= OnCodingGameFinished;
        codingGameManager.startRunningInControlPlayersCommandsEvent -= OnStartRunningInControlPlayersCommands;
        codingGameManager.stopRunningInControlPlayersCommandsEvent -= OnStopRunningInControlPlayersCommands;

        cSGameResult.ReplayQuestionEvent -= OnRestartQuestion;
        cSGameResult.QuitQuestionAfterFinishedEvent -= OnExitGameAfterFinishedQuestion;
    }

    public void ChangeAnimSpeedLevel(int speedLevel)
    {
        codingGameManager.SetAnimSpeed(speedLevel);
    }

    public void StartNewGame(bool isReset, bool isNextQuestion)
    {
        // A reset clears the first-game flag and the timer, counts and best flag of the result
        // tracker.
        if (isReset)
        {
            isFirstGame = false;
            cSGameResult.InitGameResult();
        }
        else
        {
            // Only the first game can play the opening animation.
            CheckAndShowOpeningAnim();
        }
        InitUserProfile();


        uiManager.SetInGameCanvasActive(true);
        codingGameManager.Init();
    }

    void InitCameraWithoutAnim()
    {
        // Turning the Animator off first stops it from overriding the pose set next.
        perspectiveCamera.GetComponent<Animator>().enabled = false;
        perspectiveCamera.transform.localPosition = perspectiveCameraInitialLocalPos;
        perspectiveCamera.transform.localEulerAngles = perspectiveCameraInitialLocalEulerAngles;
    }
    void CheckAndShowOpeningAnim()
    {
        // The tutorial can turn the opening animation off.
        if (!LCInGameTutorial.GetIsDisableOpeningAnimByTutorial())
        {
            StartCoroutine(ShowPerspectiveCameraAnim());
        }
    }

    int GetNextSpeedLevel(int currentSpeed)
    {
        // Level 1 goes to 2, and any other value, 2 included, goes to 1.
        switch (currentSpeed)
        {
            case 1:
                return 2;
            default:
            case 2:
                return 1;
        }
    }

    IEnumerator ShowPerspectiveCameraAnim()
    {
        // The camera Animator runs for 1.5 seconds and is then turned off, leaving the camera
        // where the animation put it.
        perspectiveCamera.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1.5f);
        perspectiveCamera.GetComponent<Animator>().enabled = false;
    }

    void Pause()
    {
        codingGameManager.Pause();
    }

    void UnPause()
    {
        codingGameManager.UnPause();
    }

    void LeaveGameBeforeGameFinished()
    {
        // Runs after the coding game manager finishes its own log, and sends the unfinished trial
        // with the loading canvas shown at once, then exits.
        Action onMicroLogFinished = new Action(() =>
        {
            var playerName = (!string.IsNullOrEmpty(AccountManager.Instance.DisplayName)) ? AccountManager.Instance.DisplayName : GameDataCtx.ClassroomGuestUserName;
            cSGameResult.SendCreativeSpaceEntireTrialsToServer(GameDataCtx.SelectedCreativeSpaceQuestionUniqueId, playerName, false, ExitGame);
        });
        codingGameManager.LeaveGameBeforeGameFinished(onMicroLogFinished);
    }

    void MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus startEndStatus)
    {
    }

    void ResetCommands()
    {
        // Logs the reset button press before the reset runs.
        PLLogManager.instance.logEvent("Button",
                    PLLog.TouchEventType.TouchEventTypeTouchUp,
                    SceneManager.GetActiveScene().name,
                    "reset_button");

        // After the reset, clears the reset-in-progress flag and logs the answer JSON of the main
        // panel and both function panels.
        Action onCommandResetFinished = new Action(() =>
        {
            isCommandPanelResetInProgress = false;
            MicroBehaviourManager.instance.AddResetPanelLog(codingGameManager.GetCurrentInUseCommandManager().GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                                   codingGameManager.GetCurrentInUseCommandManager().GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                                   codingGameManager.GetCurrentInUseCommandManager().GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
        });
        codingGameManager.ResetCommandsAndPlayers(onCommandResetFinished);
    }

    void ExitGame()
    {
        cSGameResult.BackToMainMenu();
    }

    public bool GetIsUIButtonsBlocked()
    {
        // UI buttons are blocked once the game is finished or while any command is being dragged.
        return codingGameManager.GetIsGameFinished() || codingGameManager.GetCurrentInUseCommandManager().GetIsAnyCommandDragging();
    }

    public void RotateCamera(float angle)
    {
        // Rotates the camera by angle degrees about the vertical axis through the scene model's
        // position.
        cameraTransform.RotateAround(sceneModelTransform.position, Vector3.up, angle);
    }

    public void ResetCrystalCollected()
    {
        cSGameResult.RestartStarCollect();
    }

    public void OnClosePausePanelBtnClick()
    {
        MicroBehaviourManager.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Resume);
        PLLogManager.instance.logEvent("Button",
                                PLLog.TouchEventType.TouchEventTypeTouchUp,
                                SceneManager.GetActiveScene().name,
                                "resume_game");
        UnPause();
    }

    public void OnConfirmLeaveGameBtnClick()
    {
        MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus.LeaveGame);
        PLLogManager.instance.logEvent("Button",
                                    PLLog.TouchEventType.TouchEventTypeTouchUp,
                                    SceneManager.GetActiveScene().name,
                                    "leave_game");

        LeaveGameBeforeGameFinished();

        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnQuitBtnClick()
    {
        // Quitting does nothing once the game has finished.
        if (codingGameManager.GetIsGameFinished())
        {
            print("Game already finished. Cannot quit.");
            return;
        }

        // Quitting is refused while the player is heading into an obstacle.
        if (codingGameManager.CheckIsReachObstacle())
        {
            print("Reaching obstacle. Going to die so cannot stop command.");
            return;
        }

        // In solution mode the replay is stopped and the result panel comes back, with no confirm
        // popup.
        if (cSGameResult.GetIsShowingSolution())
        {
            codingGameManager.StopAndResetGame();
            cSGameResult.ForceReopenResultPanel();
            return;
        }

        // The popup offers CANCEL, which only plays a sound, and QUIT, which runs
        // OnConfirmLeaveGameBtnClick.
        List<AlertPopupButtonDetails> buttonList = new List<AlertPopupButtonDetails>();
        var noBtn = new AlertPopupButtonDetails("CANCEL", StandardUIEnum.StandardButtonStyle.GeneralWhite_LC, isConfirmSFX: true, isHideOnClick: true, onButtonClick: () =>
        {
            AudioManager.Instance.PlayGeneralConfirmSFX();
        });
        buttonList.Add(noBtn);

        var yesBtn = new AlertPopupButtonDetails("QUIT", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, isConfirmSFX: true, isHideOnClick: true, onButtonClick: OnConfirmLeaveGameBtnClick);
        buttonList.Add(yesBtn);

        var alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(titleKey: "SURE_TO_QUIT",
                                                                            contentKey: "PROGRESS_WILL_NOT_SAVE", buttonDetailsList: buttonList);
        GameUtil.CreateAlertPopupInstance(alertPopupDetails, "Prefabs/LCGeneralPopupCanvas_Type2").Show();
        // The game is paused while the popup is up; closing the pause panel unpauses it.
        Pause();

        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    void OnCodingGameReady()
    {
        MicroBehaviorLogEndStatus(MicroBehaviourEnum.StartEndStatus.StartGame);
        // Games after the first skip the opening animation and snap the camera to its start pose.
        if (!isFirstGame)
        {
            InitCameraWithoutAnim();
        }

        // The tutorial starts only when the game data asks for it.
        if (GameDataCtx.isShowTutorial)
        {
            LCInGameTutorial.instance.StartTutorial();
        }
    }

    void OnCodingGameFinished()
    {
        // Passes game-over on to the result tracker, which stops the timer, sends the trial and
        // shows the result panel.
        cSGameResult.GameEnd();
    }

    void OnStartRunningInControlPlayersCommands()
    {
    }

    void OnStopRunningInControlPlayersCommands()
    {
    }

    void OnRestartQuestion()
    {
        // Replay from the result panel is a reset that stays on the same question.
        StartNewGame(true, false);
    }

    void OnStartNextQuestion()
    {
        StartNewGame(true, true);
    }

    void OnExitGameAfterFinishedQuestion()
    {
        // Leaving from the result panel goes straight to the main menu; the trial was already sent
        // by GameEnd.
        ExitGame();
    }
}
