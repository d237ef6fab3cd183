/*
 * Runs a collaborative classroom coding round in which every player's command list plays in
 * lockstep, one step per player at a time. Init loads the map, spawns one in-control player per
 * start position with ids 0, 1, 2 and so on, binds the command managers, fills their panels, and
 * then raises the ready event. Once every command manager reports ready,
 * TryStartRunningCommandSimulation collects the operations. StartRunningCommands waits out the
 * ready-go countdown, and then RunNextCommandSuccessively drives each step, starting the next one
 * only after every player has reported back. EndPointReached counts arrivals, and
 * CheckGameFinished declares a win only when that count reaches the number of spawned players.
 */
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using SimpleJSON;
using UnityEngine;
using ZXing.QrCode.Internal;
using Dallatix.MathPlayground.Classroom.CoordinateGame;

public class ClassroomCodingGameManager : CodingGameManagerBase
{
    private ClassroomGameSceneManager gameSceneManager;
    private ClassroomGameSceneUIManager uiManager;
    public LCStageResult stageResult;
    /// <summary>
    /// Seconds of the ready-go countdown before the first step runs; the same value goes to the
    /// canvas and to the coroutine delay, so both end together.
    /// </summary>
    const float StartCollaborationSimulationWaitingTime = 3.2f;
    /// <summary>
    /// Ids of players that hit the end point during the current step. The list is drained once
    /// every player's step has finished, so those players get no further steps.
    /// </summary>
    List<int> thisTurnReachedEndPointPlayerIds = new List<int>();

    /// <summary>
    /// Number of callbacks each step must wait for, set in StartRunningCommands to the length of
    /// the operation array.
    /// </summary>
    private int collaborationRunCommandPlayerNo;
    /// <summary>
    /// Callbacks received so far in the current step; reset to zero before each step starts.
    /// </summary>
    private int collaborationRunCommandCounter;

    /// <summary>
    /// End-point arrivals in the current run. StartRunningCommands resets it, and CheckGameFinished
    /// compares it with currentInGamePlayerNo to choose between win and retry.
    /// </summary>
    private int gameEndCounter;


    /// <summary>
    /// The delay shrinks as animation speed grows: 0.5 s at speed 1, 0.2 s at speed 2.5.
    /// </summary>
    float GetCheckGameFinishedWaitingTime()
    {
        return 0.5f / animSpeed;
    }

    /// <summary>
    /// Order matters here. Players are spawned before ResetCommandManagers, which binds managers to
    /// the in-control player dictionary. Panel setup then runs as a coroutine that raises the ready
    /// event only after it completes on the following frame.
    /// </summary>
    private void AfterGetMapDataInfoAction(LCMapDataInfo mapDataInfo)
    {
        gameMapManager.InitMap(mapDataInfo);
        InitPlayers(mapDataInfo.GetPlayerStartPosList());
        ResetCommandManagers(inControlPlayerCtrlDict);
        int commandSizeLimit = mapDataInfo.GetCommandsSizeLimit();
        List<CommandManagerDetails.CommandsAvailable> availableCommandList = mapDataInfo.GetCommandsAvailableList();
        var presetCommandJSONArray = mapDataInfo.GetPresetCommands();

        System.Action onFinished = () =>
        {
            GameReady();
        };
        StartCoroutine(ResetCommandManagerAvailableAndPresetCommands(commandSizeLimit, availableCommandList,
            presetCommandJSONArray, onFinished: onFinished, isControllStartBtn: false));
    }

    /// <summary>
    /// Chooses the map source. When returning from a game inside the interactive lesson reading
    /// book, the map is read from the JSON file cached under the selected question's uuid;
    /// otherwise the map already held by AccountManager is used.
    /// </summary>
    private void LoadMapDataInfo()
    {
        if (GameDataCtx.InteractiveLessonReadingBook != null && GameDataCtx.InteractiveLessonReadingBook.isBackFromGame)
        {
            string cacheMapJsonPath = TextbookDownloadManager.GetJsonFilResourcerPath(
                GameDataCtx.SelectedClassroomQuestionDetails.uuid,
                GameDataCtx.SelectedClassroomQuestionDetails.uuid + ".json");
            print("collab map json path:" + cacheMapJsonPath);
            // A missing cache file makes ReadAllText throw, and the exception leaves the map and
            // players unset.
            JSONNode mapDataJsonNode = JSON.Parse(System.IO.File.ReadAllText(cacheMapJsonPath));
            LCMapDataInfo mapDataInfo = new LCMapDataInfo(mapDataJsonNode);
            AfterGetMapDataInfoAction(mapDataInfo);
        }
        else
        {
            AfterGetMapDataInfoAction(AccountManager.Instance.classroomCollabMapDataInfo);
        }
    }

    /// <summary>
    /// Player ids are the start-position indices, so the first position becomes player 0. The same
    /// index picks the command manager whose UI is opened, so allCommandManagerList needs at least
    /// as many entries as there are start positions. With no positions, nothing is spawned and only
    /// an error is logged.
    /// </summary>
    private void InitPlayers(List<GameMapGeneralInfo.PlayerPositionAndDirection> playerPosList)
    {
        if (playerPosList != null && playerPosList.Count > 0)
        {
            print("No of player ::: " + playerPosList.Count);

            List<SpawnPlayerDetails> mapSpawnPlayerDetailsList = new List<SpawnPlayerDetails>();
            for (int i = 0; i < playerPosList.Count; i++)
            {
                var mapPlayerPosition = playerPosList[i];
                var spawnPlayerDetails = new SpawnPlayerDetails(mapPlayerPosition, i, PlayerCtrlEnum.ControlType.InControl, true);
                mapSpawnPlayerDetailsList.Add(spawnPlayerDetails);
                // Trigger open command panel UI for all players
                ((ClassroomCommandManager) allCommandManagerList[i]).ShowCommandUI();
            }
            
            // Controllers are not shown here; ShowPlayers reveals them later.
            SpawnPlayers(mapSpawnPlayerDetailsList);
        }
        else
        {
            UnityEngine.Debug.LogError("No Player position in map data info. Please check.");
        }
    }

    /// <summary>
    /// Called once no player has a step left. Example: with three players and two arrivals, 2 &lt;
    /// 3, so the round is lost and only the try-again button appears. In that case isGameFinished
    /// stays false and the running flag is not cleared, so OnTryAgainBtnClick can still stop and
    /// reset the run. Otherwise the game is marked finished, which also makes EndPointReached
    /// ignore further calls.
    /// </summary>
    IEnumerator CheckGameFinished()
    {
        yield return new WaitForSeconds(GetCheckGameFinishedWaitingTime());

        if (gameEndCounter < currentInGamePlayerNo)
        {
            uiManager.SetTryAgainButtonActive(true);
        }
        else
        {
            isGameFinished = true;
            // The won run ends here: its trial is saved at game end, so a later pause must not stop
            // it and save it again.
            isRunningInControlPlayersCommands = false;
            Singleton<AudioManager>.instance.PlayWinningAnimation();
            foreach (PlayerCtrlBase playerCtrl in currentAllPlayerCtrlList)
            {
                playerCtrl.DoEndGameAction();
            }

            GameFinished();
        }
    }

    /// <summary>
    /// Returns the first key in the dictionary's enumeration order, or -1 when the dictionary is
    /// null or empty.
    /// </summary>
    int GetInControlPlayerId()
    {
        if (inControlPlayerCtrlDict != null && inControlPlayerCtrlDict.Count > 0)
        {
            foreach (var key in inControlPlayerCtrlDict.Keys)
            {
                return key;
            }
        }

        return -1;
    }

    /// <summary>
    /// Switches every command panel to its running view before waiting out the countdown and
    /// running the first step.
    /// </summary>
    private IEnumerator RunNextCommandAfterSleep(float sleepSecond, CommandOperationModel.WholeOperation[] wholeOperationsArr)
    {
        foreach (var manager in currentInUseCommandManagerList)
        {
            ((ClassroomCommandUIManager)((ClassroomCommandManager)manager).uiManager).ShowRunningCommandsUI();
        }
        yield return new WaitForSeconds(sleepSecond);
        RunNextCommandSuccessively(wholeOperationsArr);
    }

    /// <summary>
    /// Every controller in the list must be a CRCollabPlayerController, because the typed foreach
    /// casts each one and throws on any other type.
    /// </summary>
    public void ShowPlayers(bool isEnableCharacterStartAnimator)
    {
        foreach (CRCollabPlayerController crCollabPlayerController in currentAllPlayerCtrlList)
        {
            crCollabPlayerController.SetCharacterStartAnimatorEnable(isEnableCharacterStartAnimator);
            crCollabPlayerController.ShowPlayer();
        }
    }

    /// <summary>
    /// The additional config is the player id, false for the scale-up show, and true, in that
    /// order.
    /// </summary>
    protected override object[] GetPlayerAdditionalConfigArray(SpawnPlayerDetails spawnPlayerDetails)
    {
        bool isUseScaleUpShow = false;
        object[] arr = {spawnPlayerDetails.playerId, isUseScaleUpShow, true};
        return arr;
    }

    /// <summary>
    /// Dragging is refused for the whole run, whatever the scene manager would say. When no run is
    /// active, the scene manager's answer decides.
    /// </summary>
    public override bool CheckIsAbleToDragCommands()
    {
        if (isRunningInControlPlayersCommands)
        {
            return false;
        }
        return gameSceneManager.CheckIsAbleToDragCommands();
    }

    /// <summary>
    /// Arrivals are ignored once the game is finished. The counter goes up on every call, while the
    /// id list keeps each player only once per step.
    /// </summary>
    public override void EndPointReached(int playerId)
    {
        if (!isGameFinished)
        {
            gameEndCounter++;
            if (!thisTurnReachedEndPointPlayerIds.Contains(playerId))
            {
                thisTurnReachedEndPointPlayerIds.Add(playerId);
            }
            print("EndPointReached:: playerId:: " + playerId);
        }
    }

    /// <summary>
    /// Each manager first finishes its previous run and is then reset so it can run again.
    /// </summary>
    protected override void ResetCommandManagersToReadyToRunCommands()
    {
        foreach (CommandManagerBase cmdMgr in currentInUseCommandManagerList)
        {
            cmdMgr.FinishedRunAllCommands();
            cmdMgr.ResetAndReadyToRunCommands();
        }
    }

    /// <summary>
    /// The dictionary key is used directly as an index into currentInUseCommandManagerList. This
    /// relies on player ids matching manager positions, as set up by InitPlayers and
    /// ResetCommandManagers. A null dictionary does nothing.
    /// </summary>
    protected override void RunCommandManagerCommands(
        Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict)
    {
        if (operationStepDetailsDict == null)
        {
            return;
        }

        foreach (int playerId in operationStepDetailsDict.Keys)
        {
            currentInUseCommandManagerList[playerId].RunCommand(operationStepDetailsDict[playerId]);
        }
    }

    /// <summary>
    /// Looks the manager up by player id among all managers and does nothing when none matches.
    /// </summary>
    protected override void CommandManagerFinishedRunAllCommands(int playerId)
    {
        var commandManager = GetCommandManager(playerId);
        if (commandManager)
        {
            commandManager.FinishedRunAllCommands();
        }
    }


    /// <summary>
    /// base.Init clears the finished and running flags first, so a re-init starts a fresh round.
    /// The scene and UI managers are cached on the first call only, and uiManager must be set
    /// before ResetGameButtons uses it.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (gameSceneManager == null)
        {
            gameSceneManager = (ClassroomGameSceneManager)CodingGameSceneManagerBase.Instance;
            uiManager = gameSceneManager.uiManager;
        }

        uiManager.ResetGameButtons();

        GameDataCtx.isSinglePlayer = false;
        LoadMapDataInfo();
        stageResult.InitStageResult();
    }

    /// <summary>
    /// Expects commandInfoArray[0] to be a List of WholeOperation, one per in-use command manager
    /// in list order. TryStartRunningCommandSimulation passes that list as the single params
    /// argument.
    /// </summary>
    protected override void StartRunningCommands(params object[] commandInfoArray)
    {
        base.StartRunningCommands(commandInfoArray);

        gameEndCounter = 0;

        List<CommandOperationModel.WholeOperation> wholeOperationList =
            (List<CommandOperationModel.WholeOperation>) commandInfoArray[0];

        CommandOperationModel.WholeOperation[] wholeOperationArr = wholeOperationList.ToArray();

        // Every panel gets the longest main-panel command count. For example, with two players
        // holding 3 and 5 commands, both managers receive SetPendingCommandList(5).
        int maxOperationStepCount = 0;
        foreach (CommandOperationModel.WholeOperation wholeOperation in wholeOperationArr)
        {
            maxOperationStepCount = Mathf.Max(maxOperationStepCount, wholeOperation.GetCommandCount(CommandManagerDetails.PanelType.MainPanel));
            wholeOperation.ResetAndReadyOperation();
        }

        ResetCommandManagersToReadyToRunCommands();
        foreach (CommandManagerBase cmd in currentInUseCommandManagerList)
        {
            cmd.SetStartButton(true);
            ((ClassroomCommandManager) cmd).SetPendingCommandList(maxOperationStepCount);
        }

        uiManager.ShowReadyGoCanvas(StartCollaborationSimulationWaitingTime);
        Singleton<AudioManager>.instance.PlayReadyGo();
        
        // One callback is expected per operation in every step, including players who have already
        // finished.
        collaborationRunCommandPlayerNo = wholeOperationArr.Length;

        StartCoroutine(RunNextCommandAfterSleep(StartCollaborationSimulationWaitingTime, wholeOperationArr));
    }

    /// <summary>
    /// Returns early when no run is active, so a repeated call neither raises the stop event again
    /// nor saves another trial. With resetPosition set, players go back to their start positions
    /// and the map objects, breakable tiles and collected stars are rebuilt before start buttons
    /// are turned off.
    /// </summary>
    protected override void StopRunningCommands(bool resetPosition, bool isSaveTrial)
    {
        if (!isRunningInControlPlayersCommands)
        {
            print("Currently not running in control players commands. Do not need to stop running commands.");
            return;
        }
        
        base.StopRunningCommands(resetPosition, isSaveTrial);
        
        StopAllCommandManagerCommands(isSaveTrial);

        StopAllPlayersAction();
        if (resetPosition)
        {
            InitAllPlayersPos();
            ((LCStageMapManager)gameMapManager).CreateObjectsInMap();
            ((LCStageMapManager)gameMapManager).ResetBreakableTile();
            gameSceneManager.ResetStarCollected();
            if (currentInUseCommandManagerList.Count > 0)
            {
                foreach (var manager in currentInUseCommandManagerList)
                {
                    ((ClassroomCommandManager)manager).SetStartButton(false);
                }
            }
        }
    }

    /// <summary>
    /// base.Pause always records the pause. The run is stopped, reset and saved only when the
    /// try-again button is hidden and every manager has joined classroom mode. Each manager is then
    /// switched to its try-again state, as in OnTryAgainBtnClick.
    /// </summary>
    public override void Pause()
    {
        base.Pause();
        if (uiManager.tryAgainButton.activeInHierarchy)
            return;
        
        foreach (CommandManagerBase commandManager in currentInUseCommandManagerList)
        {
            if (!((ClassroomCommandManager) commandManager).GetIsClassroomModeJoined())
                return;
        }
        StopRunningCommands(true, true);
        foreach (ClassroomCommandManager commandManager in currentInUseCommandManagerList)
        {
            commandManager.uiManager.CollaborationTryAgainButton();
            commandManager.OnClassroomModeStopBtnClick();
        }
    }

    // spawnPlayerDetailsList is used to init player ctrl
    protected override void SpawnPlayers(List<SpawnPlayerDetails> spawnPlayerDetailsList)
    {
        // Unlike the base version, controllers from an earlier spawn are destroyed and new ones
        // are built from the template, and none is shown here.
        inControlPlayerCtrlDict.Clear();
        robotPlayerCtrlDict.Clear();

        // Destroy pre-spawned player ctrl
        foreach (var playerCtrl in currentAllPlayerCtrlList)
        {
            Destroy(playerCtrl.gameObject);
        }

        currentAllPlayerCtrlList.Clear();

        currentInGamePlayerNo = 0;
        currentInControlPlayerNo = 0;

        List<PlayerCtrlBase> playerCtrlPool = new List<PlayerCtrlBase>();

        foreach (PlayerCtrlBase playerCtrl in playerCtrlPool)
        {
            playerCtrl.StopPlayerAction();
            playerCtrl.HidePlayer();
        }

        if (spawnPlayerDetailsList != null)
        {
            for (int i = 0; i < spawnPlayerDetailsList.Count; i++)
            {
                SpawnPlayerDetails spawnPlayerDetails = spawnPlayerDetailsList[i];

                PlayerCtrlBase playerCtrl;
                if (i < playerCtrlPool.Count)
                {
                    playerCtrl = playerCtrlPool[i];
                }
                else
                {
                    playerCtrl = Instantiate(playerCtrlTemplate);
                    playerCtrlPool.Add(playerCtrl);
                    GameUtil.InsertChildrenListToParentTransform(playerCtrlContainer,
                        new List<PlayerCtrlBase>() {playerCtrl}, false);
                }

                playerCtrl.InitPlayer(this, spawnPlayerDetails.playerId, spawnPlayerDetails.initPos,
                    spawnPlayerDetails.isPlaySFX,
                    i);

                playerCtrl.InitAdditionalConfig(GetPlayerAdditionalConfigArray(spawnPlayerDetails));

                // A duplicate player id makes Dictionary.Add throw an ArgumentException.
                currentInGamePlayerNo++;

                switch (spawnPlayerDetails.controlType)
                {
                    case PlayerCtrlEnum.ControlType.InControl:
                        inControlPlayerCtrlDict.Add(spawnPlayerDetails.playerId, playerCtrl);
                        currentInControlPlayerNo++;
                        break;
                    case PlayerCtrlEnum.ControlType.Robot:
                        robotPlayerCtrlDict.Add(spawnPlayerDetails.playerId, playerCtrl);
                        break;
                }

                currentAllPlayerCtrlList.Add(playerCtrl);
            }
        }
    }

    /// <summary>
    /// Stops the run with position reset and trial saving, returns every panel to its try-again
    /// state, then hides the button and plays the confirm sound.
    /// </summary>
    public void OnTryAgainBtnClick()
    {
        StopRunningCommands(true, true);
        foreach (ClassroomCommandManager commandManager in currentInUseCommandManagerList)
        {
            commandManager.uiManager.CollaborationTryAgainButton();
            commandManager.OnClassroomModeStopBtnClick();
        }

        uiManager.SetTryAgainButtonActive(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Does nothing while any manager has not joined; only when all have joined do the countdown
    /// and panel opening start.
    /// </summary>
    public void TryShowCommandPanels()
    {
        foreach (CommandManagerBase commandManager in currentInUseCommandManagerList)
        {
            // Once one of the players has not joined the session yet, do not trigger
            if (!((ClassroomCommandManager) commandManager).GetIsClassroomModeJoined())
            {
                return;
            }

        }

        StartCoroutine(DelayedShowCommandPanels());
    }

    /// <summary>
    /// The 3-second wait matches the ready-go canvas duration passed just above it.
    /// </summary>
    IEnumerator DelayedShowCommandPanels()
    {
        uiManager.ShowReadyGoCanvas(3);
        Singleton<AudioManager>.instance.PlayReadyGo();
        yield return new WaitForSeconds(3);
        foreach (ClassroomCommandManager commandManager in currentInUseCommandManagerList)
        {
            commandManager.ClassroomMultiplayerTryAgainButton();
            commandManager.OnClassroomModeStopBtnClick();
        }
    }

    /// <summary>
    /// Starts only when every manager reports ready; a single unready manager turns the call into a
    /// no-op. The list follows currentInUseCommandManagerList order, so index i holds player i's
    /// operation.
    /// </summary>
    public void TryStartRunningCommandSimulation()
    {
        foreach (CommandManagerBase commandManager in currentInUseCommandManagerList)
        {
            if (!((ClassroomCommandManager) commandManager).GetIsClassroomModeReady())
                return;
        }

        List<CommandOperationModel.WholeOperation> wholeOperationList =
            GetWholeOperationListByCommandManagers();

        StartRunningCommands(wholeOperationList);
    }
    
    /// <summary>
    /// Example with three players: the first two calls return false, and the third returns true.
    /// </summary>
    private bool AddCountAndCheckIfAllPlayerAnimFinished()
    {
        collaborationRunCommandCounter++;

        if (collaborationRunCommandCounter >= collaborationRunCommandPlayerNo)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Runs one lockstep step. Each player still running takes its next operation step, and the
    /// next call comes from the shared finished callback once every player has reported. Unused
    /// assets are unloaded at the start of every step.
    /// </summary>
    private void RunNextCommandSuccessively(CommandOperationModel.WholeOperation[] wholeOperationArr)
    {
        Resources.UnloadUnusedAssets();
        
        if (isGameFinished)
        {
            return;
        }

        // maxOperationStepOrder ends up as the step order of the highest-index player that still
        // has a step. It is reused below for the placeholder steps of finished players.
        bool hasCommandLeftToRun = false;
        int maxOperationStepOrder = 0;
        CommandOperationModel.OperationStepDetails[] operationStepDetailsArr =
            new CommandOperationModel.OperationStepDetails[wholeOperationArr.Length];
        for (int i = 0; i < wholeOperationArr.Length; i++)
        {
            // A null entry means the player reached the end point in an earlier step.
            if (wholeOperationArr[i] != null)
            {
                operationStepDetailsArr[i] = wholeOperationArr[i].GetNextOperationStepDetails();
                if (operationStepDetailsArr[i] != null)
                {
                    hasCommandLeftToRun = true;
                    maxOperationStepOrder = operationStepDetailsArr[i].stepOrder;
                }
            }
        }


        // With nothing left to run, the outcome check starts and every manager, by player id 0 to
        // n-1, is told its run is done.
        if (!hasCommandLeftToRun)
        {
            print("All command has been run.");

            StartCoroutine(
                CheckGameFinished()); // All players are expected to reach the end together, so if one of them is lost, the game counts as a loss

            for (int i = 0; i < wholeOperationArr.Length; i++)
            {
                CommandManagerFinishedRunAllCommands(i);
            }

            return;
        }

        // Reset before any callback can fire, because non-action blocks and finished players
        // report synchronously inside the loop below.
        collaborationRunCommandCounter = 0;

        // Fires once per player per step, and only the call that completes the count moves on.
        // Players that reached the end this step have their operation set to null so later steps
        // skip them, and then the next step starts.
        System.Action onCurrentAnimationFinished = () =>
        {
            if (AddCountAndCheckIfAllPlayerAnimFinished())
            {
                foreach (int playerId in thisTurnReachedEndPointPlayerIds)
                {
                    wholeOperationArr[playerId] = null;
                    CommandManagerFinishedRunAllCommands(playerId);
                }

                thisTurnReachedEndPointPlayerIds.Clear();
                RunNextCommandSuccessively(wholeOperationArr);
            }
        };

        for (int i = 0; i < operationStepDetailsArr.Length; i++)
        {
            if (operationStepDetailsArr[i] != null)
            {
                // A copy of the loop variable, so a callback that comes later still finds its own player.
                int playerIndex = i;
                // The map manager calls this with the resolved action; the player animates it and
                // then reports through the shared callback.
                var callback = new System.Action<GameMapGeneralInfo.PlayerActionDetails>((playerActionDetails) =>
                {
                    CommandOperationModel.WholeOperation wholeOperationTemp = wholeOperationArr[playerIndex];
                    PlayerCtrlBase playerController = wholeOperationTemp.GetPlayerCtrl();
                    playerController.PlayCommand(playerActionDetails, onCurrentAnimationFinished);
                });

                // Each player's step is forwarded on its own to its command manager, keyed by the
                // player index.
                Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict =
                    new Dictionary<int, CommandOperationModel.OperationStepDetails>();

                operationStepDetailsDict.Add(i, operationStepDetailsArr[i]);
                RunCommandManagerCommands(operationStepDetailsDict);

                CommandDetails.CommandActions commandAction =
                    operationStepDetailsArr[i].actionBlocksAnswer.GetCommandAction();
                // The position is read before the move, and the map manager judges the action from
                // it.
                GameMapGeneralInfo.PlayerPositionAndDirection currentPos =
                    wholeOperationArr[i].GetPlayerCtrl().GetCurrentPos();

                // Loop, if and function blocks are steps no player plays: the map manager does not
                // answer them, so they end at once and count as this player's part of the step.
                if (CommandMapping.CheckIsPlayerActionType(commandAction))
                {
                    gameMapManager.CheckCommand(commandAction, currentPos, callback);
                }
                else
                {
                    onCurrentAnimationFinished.Invoke();
                }
            }
            else
            {
                // For the player who has already finished
                onCurrentAnimationFinished.Invoke();

                // The finished player's panel still receives a step at the shared step order with
                // no answer block, which keeps it in step with the others.
                Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict =
                    new Dictionary<int, CommandOperationModel.OperationStepDetails>();
                var stepDetails = new CommandOperationModel.OperationStepDetails(maxOperationStepOrder,
                    null, CommandManagerDetails.PanelType.MainPanel);
                operationStepDetailsDict.Add(i, stepDetails);
                RunCommandManagerCommands(operationStepDetailsDict);
            }
        }
    }
}
