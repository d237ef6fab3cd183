/*
 * Tracks one play of a question and handles its end. A timer runs each frame while the app has
 * focus until the game ends, and the crystal count goes up as the player collects stars. When the
 * game finishes, GameEnd stops the timer, sends the whole trial to the server unless a solution is
 * being shown, then hides the in-game UI and opens the result panel. The send keeps its arguments
 * in fields so a retry from the error popup can run it again with no arguments. The result panel's
 * buttons replay, show the suggested solution or leave, and the scene manager listens for the
 * replay and leave events.
 */
using Dallatix.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class CSGameResult : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static CSGameResult Instance;

    public GameObject inGameUi;

    int collectedCrys;
    int playerReachEndPoint;
    public CSGameMapManager gameMapManager;

    public CSResultPanelManager resultPanelManager;

    public Action ReplayQuestionEvent;
    public Action QuitQuestionAfterFinishedEvent;

    /// <summary>
    /// Seconds played, added to each frame in Update; read out as milliseconds by GetTimeSpent.
    /// </summary>
    float timeSpent;
    bool isPaused;
    /// <summary>
    /// Turned off by GameEnd so the time shown on the result panel stops at the moment the game
    /// ended.
    /// </summary>
    bool continueRunningTime = true;

    /// <summary>
    /// Seconds a delayed send waits before the loading canvas appears; a reply faster than this
    /// shows no canvas at all.
    /// </summary>
    const float SendEntireTrialsToleratePeriod = 0.75f;
    /// <summary>
    /// Turns the finished flag of the game into the status text sent with the trial.
    /// </summary>
    Dictionary<bool, string> sendEntireTrialsStatusDict = new Dictionary<bool, string>()
    {
        { true, "complete" },
        { false, "incomplete" }
    };
    /// <summary>
    /// Kept in fields so that SendCreativeSpaceEntireTrialsToServerRecursive, run with no arguments
    /// as a retry callback, reuses the values of the first call.
    /// </summary>
    bool isDelayLoadingCanvas;
    Action sendEntireTrialsFinishedAction;

    /// <summary>
    /// True while the suggested solution is replayed; it blocks command dragging in the scene
    /// manager and changes what GameEnd and quitting do.
    /// </summary>
    bool isShowingSolution;
    string creativeSpaceQuestionUniqueId;
    string creativeSpacePlayerName;

    /// <summary>
    /// Counts failed sends that got a retry-only popup; after creativeSpaceSendToServerErrorTrial
    /// of them the popup also gives a way out.
    /// </summary>
    int creativeSpaceSendToServerErrorCounter;
    const int creativeSpaceSendToServerErrorTrial = 3;

    /// <summary>
    /// Set by GetResultStarCount, and true only when the result is 3 stars.
    /// </summary>
    bool isBestSolution;

    void Awake()
    {
        Instance = this;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus pauses the timer and regaining it resumes it.
        isPaused = !hasFocus;
    }

    void Update()
    {
        // Time only grows while focused and before GameEnd.
        if (!isPaused && continueRunningTime)
            timeSpent += Time.deltaTime;
    }
    
    public int GetPlayerReachEndPointCount()
    {
        return playerReachEndPoint;
    }

    void Start()
    {
        InitGameResult();
    }

    public void InitGameResult()
    {
        timeSpent = 0;
        continueRunningTime = true;

        isBestSolution = false;
        playerReachEndPoint = 0;
        collectedCrys = 0;
    }
    
    public int GetTotalStars()
    {
        return collectedCrys;
    }

    public int GetTimeSpent()
    {
        // Converts seconds to whole milliseconds by truncation, so 12.3456 s gives 12345.
        return (int)(timeSpent * 1000f);
    }

    public int GetResultStarCount()
    {
        int result = 0;
        // An unfinished game scores 0 and is never the best solution.
        if (!CodingGameManagerBase.Instance.GetIsGameFinished())
        {
            isBestSolution = false;
            return result = 0;
        }

        // The first in-use command manager supplies the star conditions, which are scored against
        // the collected crystals.
        var commandManager = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0];
        result = LCStarConditionManager.instance.CheckResultStarCondition(commandManager.GetResultStarConditionJson(), collectedCrys);


        isBestSolution = result == 3;

        return result;
    }

    public void SetCreativeSpacePlayerPanel(bool isShowBestPanel, int collectedCrystalCount, int cmdCount, int totalCrysCount, int suggestedCmdCount)
    {
        // The result panel gets the elapsed milliseconds plus callbacks for its home, replay and
        // view-solution buttons.
        resultPanelManager.InitAndShowResultPanel(isShowBestPanel, collectedCrystalCount, cmdCount, totalCrysCount, suggestedCmdCount, GetTimeSpent(),
            ResultPanelHomeBtnClick, ResultPanelReplayBtnClick, ResultPanelViewSolutionBtnClick);
    }

    public void ForceReopenResultPanel()
    {
        resultPanelManager.gameObject.SetActive(true);
        resultPanelManager.viewPresenter.blackBackgroundMaskObj.SetActive(true);
    }

    public bool GetIsShowingSolution()
    {
        return isShowingSolution;
    }

    void ResultPanelHomeBtnClick()
    {
        // Raised to the scene manager, which goes back to the main menu.
        if(QuitQuestionAfterFinishedEvent != null)
        {
            QuitQuestionAfterFinishedEvent();
        }
    }

    void ResultPanelReplayBtnClick()
    {
        // Leaves solution mode so dragging and quitting work as usual again.
        isShowingSolution = false;
        var commandManager = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0];
        resultPanelManager.gameObject.SetActive(false);
        (CodingGameManagerBase.Instance as CSCodingGameManager).ResetCommandsAndPlayers();
        // Clears every command panel after the reset so the replay starts from an empty program.
        commandManager.RemoveAllCommandsFromAllPanel(true);
        inGameUi.SetActive(true);
        if (ReplayQuestionEvent != null)
        {
            // The scene manager answers this by starting a new game with the result state reset.
            ReplayQuestionEvent();
        }
    }

    void ResultPanelViewSolutionBtnClick()
    {
        // Set before the reset so that, while the solution plays, dragging is blocked and quitting
        // reopens the result panel.
        isShowingSolution = true;
        var commandManager = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0];
        (CodingGameManagerBase.Instance as CSCodingGameManager).ResetCommandsAndPlayers();
        commandManager.RemoveAllCommandsFromAllPanel(true);

        (CodingGameManagerBase.Instance as CSCodingGameManager).PrepareToShowSuggestedSolution(gameMapManager.GetSuggestedSolutionCmdList());
        // Turns off the start button once the suggested commands are loaded.
        commandManager.SetStartButton(false);
        inGameUi.SetActive(true);
    }

    public void AddStarCollect()
    {
        collectedCrys += 1;
    }

    public void RestartStarCollect()
    {
        collectedCrys = 0;
        playerReachEndPoint = 0;
    }

    public void GameEnd()
    {
        // Stops the timer first so the time shown does not include the send or the animation wait.
        continueRunningTime = false;
        CodingGameManagerBase.Instance.CommandManagersGameEnd();

        var commandManager = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0];
        var cmdCount = commandManager.GetCurrentMainPanelCommandCount();
        // The command count and both totals are fixed now; collectedCrys and isBestSolution are
        // read when defineAction runs.
        var suggestedCmdCount = gameMapManager.GetSuggestedSolutionCmdList().Count;
        var totalCrysCount = gameMapManager.GetTotalGoodCrystalCountOnMap();

        // Wrapped in an action so it can run either at once or as the finished callback of the
        // server send.
        Action defineAction = () => { StartCoroutine(ShowEndGameAnimationCoroutine(isShowingSolution, isBestSolution, collectedCrys, cmdCount, totalCrysCount, suggestedCmdCount)); };
        // Replaying the suggested solution is not sent to the server; only the player's own play
        // is.
        if (isShowingSolution)
        {
            defineAction();
        }
        else
        {
            // Falls back to the classroom guest name when no display name is set.
            var playerName = (!string.IsNullOrEmpty(AccountManager.Instance.DisplayName)) ? AccountManager.Instance.DisplayName : GameDataCtx.ClassroomGuestUserName;
            SendCreativeSpaceEntireTrialsToServer(GameDataCtx.SelectedCreativeSpaceQuestionUniqueId, playerName, true, defineAction);
        }
    }

    public void SendCreativeSpaceEntireTrialsToServer(string uniqueId, string playerName, bool isDelayLoadingCanvas, Action onFinished = null)
    {
        // Stored for the retry path; an error later sets it to false so retries show the loading
        // canvas at once.
        this.isDelayLoadingCanvas = isDelayLoadingCanvas;
        this.sendEntireTrialsFinishedAction = onFinished;

        this.creativeSpaceQuestionUniqueId = uniqueId;
        this.creativeSpacePlayerName = playerName;

        // Also the callback the error popups use for retry.
        SendCreativeSpaceEntireTrialsToServerRecursive();
    }

    void SendCreativeSpaceEntireTrialsToServerRecursive()
    {
        // Serialises the full result of the first in-use command manager with JsonUtility.
        string resultJsonTxt = JsonUtility.ToJson(CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0].GetEntireGameResult());

        Coroutine delayLoadingCanvasCoroutine = null;
        // Without delay the loading canvas is shown at once; with delay it appears only if the
        // send takes longer than SendEntireTrialsToleratePeriod.
        if (!isDelayLoadingCanvas)
        {
            GameUtil.Instance.ShowLoadingCanvas();
        }
        else
        {
            delayLoadingCanvasCoroutine = StartCoroutine(ShowDelayLoadingCanvasForSendEntireTrials());
        }

        var isComplete = CodingGameManagerBase.Instance.GetIsGameFinished();
        // The status is "complete" only if the game is finished when the send starts.
        var status = sendEntireTrialsStatusDict[isComplete];
        var host = new EntireTrial(GameDataCtx.SelectedCreativeSpaceQuestionUniqueId, status, resultJsonTxt,
            GameUtil.ConvertDateTimeToTimestampLong(DateTime.Now));

        // Stops a pending delayed canvas, so it cannot appear after the reply, then hides the
        // canvas and runs the finished action.
        Action onSuccess = new Action(() =>
        {
            if (delayLoadingCanvasCoroutine != null)
            {
                StopCoroutine(delayLoadingCanvasCoroutine);
                delayLoadingCanvasCoroutine = null;
            }

            GameUtil.Instance.HideLoadingCanvas();

            if (sendEntireTrialsFinishedAction != null)
            {
                sendEntireTrialsFinishedAction();
            }
        });

        // Hides the loading state the same way as onSuccess; for errors None, DuplicateEntry and
        // QuestionNotFound nothing more happens and the finished action is not run.
        Action<AccountManager.ErrorType> onError = new Action<AccountManager.ErrorType>(errorType =>
        {
            if (delayLoadingCanvasCoroutine != null)
            {
                StopCoroutine(delayLoadingCanvasCoroutine);
                delayLoadingCanvasCoroutine = null;
            }

            GameUtil.Instance.HideLoadingCanvas();

            if (errorType != AccountManager.ErrorType.None && errorType != AccountManager.ErrorType.DuplicateEntry && errorType != AccountManager.ErrorType.QuestionNotFound)
            {
                this.isDelayLoadingCanvas = false;
                // With a limit of 3, failures one to three get the popup with retry only; from the
                // fourth failure on, the else branch also passes a cancel action.
                if (creativeSpaceSendToServerErrorCounter < creativeSpaceSendToServerErrorTrial)
                {
                    GameManager.PopupGeneralNetworkErrorPanel(false, true, SendCreativeSpaceEntireTrialsToServerRecursive);
                    creativeSpaceSendToServerErrorCounter++;
                }
                else
                {
                    // Cancelling resets the failure count and still runs the finished action, so
                    // the flow can continue without a successful send.
                    Action failOnCancelAction = new Action(() => {
                        creativeSpaceSendToServerErrorCounter = 0;
                        if(sendEntireTrialsFinishedAction != null)
                        {
                            sendEntireTrialsFinishedAction();
                        }
                    });
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, "", failOnCancelAction, SendCreativeSpaceEntireTrialsToServerRecursive);
                }
            }
        });

        // The send uses the stored player name, and the outcome arrives through the two callbacks
        // above.
        AccountManager.Instance.SendCreativeSpaceQuestionResultToServer(creativeSpacePlayerName, host, onSuccess, onError);
    }

    IEnumerator ShowDelayLoadingCanvasForSendEntireTrials()
    {
        // Stopped by onSuccess or onError if the reply comes first.
        yield return new WaitForSeconds(SendEntireTrialsToleratePeriod);
        GameUtil.Instance.ShowLoadingCanvas();
    }

    IEnumerator ShowEndGameAnimationCoroutine(bool isShowingSolution, bool isShowBestPanel, int collectedCrystalCount, int cmdCount, int totalCrysCount, int suggestedCmdCount)
    {
        // Waits one second before hiding the in-game UI.
        yield return new WaitForSeconds(1f);
        HideInGameUI();
        // Waiting zero seconds still yields until the next frame.
        yield return new WaitForSeconds(0f);
        // Checks the current field: in solution mode the existing result panel is reopened instead
        // of being built again.
        if (this.isShowingSolution)
        {
            ForceReopenResultPanel();
        }
        else
        {
            SetCreativeSpacePlayerPanel(isShowBestPanel, collectedCrystalCount, cmdCount, totalCrysCount, suggestedCmdCount);
        }
    }

    public void HideInGameUI()
    {
        inGameUi.SetActive(false);
    }

    public void BackToMainMenu()
    {
        // Marks the leave as a normal disconnect before the scene changes.
        AccountManager.instance.DisconnectedStatus = AccountManager.DisconnectedType.Normal;

        // ActiveBase also hides the loading screen, so the loading screen must be shown after it,
        // as the next line does.
        gameMapManager.ActiveBase(false);
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        LCGameSocket.instance.ResetSavedGameJson();
        GameUtil.Instance.LoadScene(SceneMapping.Scene.ClassroomSelectLevel);
    }
}
