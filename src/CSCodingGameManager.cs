/*
 * Runs a single-player coding level: it loads the map data, spawns one player, sets up one command
 * manager, then runs the player's command program one block at a time. Map data is read from a
 * local JSON file or fetched from the server. In the player-game mode the server is used when the
 * stored checksum for the stage is missing or differs. Both paths end in
 * AfterGetMapDataInfoAction, which builds the map and calls GameReady. A run is a chain of
 * callbacks: RunNextCommandSuccessively sends out one step, and the map and the player's
 * animation-finished callback decide whether to continue, reset or end the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;
using Dallatix.Core;
using PL;
using UnityEngine.SceneManagement;

using AccountTypeEnum = GameModeEnum.AccountType;

public class CSCodingGameManager : CodingGameManagerBase
{
    /// <summary>
    /// Taken once in Init from CodingGameSceneManagerBase.Instance. Used for API retry handling,
    /// compass setup, drag checks and the crystal reset, so Init has to run before those paths.
    /// </summary>
    private CSGameSceneManager gameSceneManager;
    /// <summary>
    /// Copied from the scene manager's uiManager in Init.
    /// </summary>
    private CSGameSceneUIManager uiManager;
    /// <summary>
    /// Command size limit from the map data, kept so ResetCommandsAndPlayers can rebuild the panel
    /// with the same limit.
    /// </summary>
    private int mainPanelCommandLimit;

#region CommandManager Info
    /// <summary>
    /// Cached from the map data together with the preset commands below, so a reset can rebuild the
    /// panel without reloading the map.
    /// </summary>
    private List<CommandManagerDetails.CommandsAvailable> commandsAvailableList = new List<CommandManagerDetails.CommandsAvailable>();
    private JSONArray presetCommandJSONArray = new JSONArray();
#endregion
    /// <summary>
    /// True when Pause interrupted a running program. LeaveGameBeforeGameFinished then skips saving
    /// the command list; UnPause clears it.
    /// </summary>
    private bool isJustStoppedByPause = false;
    /// <summary>
    /// The only player slot used. It indexes the start position list and is the key into the
    /// controller and command-manager lookups.
    /// </summary>
    private const int PlayerId = 0;

    /// <summary>
    /// Set in InitCommandsAndPlayers and cast to CSPlayerController when the collider is switched
    /// on and off around a run.
    /// </summary>
    private PlayerCtrlBase currentInControlPlayerCtrl;
    private LCCommandManager currentInUseCommandManager;
    /// <summary>
    /// Set by ReachObstacle and cleared by ResetPlayerBySteppingIntoTrap. While it is set,
    /// StopAndResetGame ignores stop requests.
    /// </summary>
    private bool isReachObstacle = false;



    public LCCommandManager GetCurrentInUseCommandManager()
    {
        return currentInUseCommandManager;
    }

    /// <summary>
    /// Pause held after a loop or if block before the next step. It shrinks as animSpeed grows: for
    /// example, animSpeed 2 gives 0.2 / 2 = 0.1 seconds.
    /// </summary>
    private float GetTimeToHoldLoopIfRootAction()
    {
        return 0.2f / animSpeed;
    }

    /// <summary>
    /// Delay before the win sequence in CheckGameFinished, which is zero seconds.
    /// </summary>
    private float GetCheckGameFinishedWaitingTime()
    {
        return 0;
    }

    /// <summary>
    /// Common end of both loading paths. It is called directly after a cache read and passed as the
    /// callback for server fetches. GameReady comes last, after the map, player, commands, star
    /// conditions and compass are all set.
    /// </summary>
    private void AfterGetMapDataInfoAction(LCMapDataInfo mapDataInfo)
    {
        gameMapManager.InitMap(mapDataInfo);

        InitCommandsAndPlayers(mapDataInfo);
        LCStarConditionManager.instance.SetStarCondition(mapDataInfo.GetConditionJson());
        SetCompassAndBlockCameraDrag(mapDataInfo);

        GameReady();
    }

    /// <summary>
    /// Chooses the JSON source by game mode. Learning Center and Classroom always read a local file
    /// path. In the remaining mode, the checksum row for the stage decides: no row means a server
    /// fetch, a matching checksum means the cached file is read, and a different checksum means a
    /// server fetch with different flags.
    /// </summary>
    private void LoadMapDataInfo()
    {
        bool needToFoundCaheFile = false;
        string jsonCacheFilePath = null;

        //For get resources from svr error.
        //Re-try to get data from svr
        System.Action<AccountManager.ErrorType> getDataFailedAction = (errorType) =>
        {
            // The scene manager handles the error, and its callback re-runs LoadMapDataInfo from
            // the start, so the mode and checksum are checked again on each retry.
            gameSceneManager.APICallFailedAction(errorType, () =>
            {
                LoadMapDataInfo();
            });
        };

        //For practice in LC, either for generate new one and alos create cache, or read from cache
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            string questionMapDataFileName = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetQuestionMapDataJSONFileName(Singleton<AccountManager>.Instance.ChosenLevelId, Singleton<AccountManager>.Instance.ChosenChapterId, Singleton<AccountManager>.Instance.ChosenStageId);
            // Without a file name no path can be built, so loading stops here and
            // AfterGetMapDataInfoAction and GameReady are never reached.
            if (string.IsNullOrEmpty(questionMapDataFileName))
            {
                Debug.LogError("questionMapDataFileName is empty. Cannot generate map.");
                return;
            }

            jsonCacheFilePath = Path.Combine(FrameworkConstant.LocalJSONFileFolderPath, questionMapDataFileName);
            needToFoundCaheFile = true;

        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            jsonCacheFilePath = CreativeSpaceQuestionDetailPanelManager.GetCreativeSpaceQuestionJsonPath(GameDataCtx.SelectedCreativeSpaceQuestionUniqueId);
            needToFoundCaheFile = true; 

        }

        else
        {
            // For example, stage 12 gives persistentDataPath followed by
            // /Questions/question_12.json.
            jsonCacheFilePath = Application.persistentDataPath + "/Questions/question_" + Singleton<AccountManager>.Instance.ChosenStageId + ".json";

            //In player game
            //Read cache or get data from svr, decided by the checksum in db
            List<DataRow> resultList = Singleton<APICallHandler>.Instance.GetChecksumByQuestionId(Singleton<AccountManager>.instance.ChosenStageId);
            print("resultList :: " + resultList.Count);
            print("checksum :: " + GameDataCtx.chosenChecksum);
            if (resultList.Count == 0)
            {
                // does not exist in db
                print("doesnt exist in db");
                GetMapDataInfoFromServer(true, jsonCacheFilePath, false, AfterGetMapDataInfoAction, getDataFailedAction);
            }
            else if (resultList.Count > 0)
            {
                // does exist in db
                string checksumFromDB = resultList[0]["checksum"].ToString();
                // The checksum kept in GameDataCtx matches the stored one, so the cached file at
                // jsonCacheFilePath is read below instead of fetching.
                if (GameDataCtx.chosenChecksum == checksumFromDB)
                {
                    needToFoundCaheFile = true;
                }
                else
                {
                    GetMapDataInfoFromServer(false, jsonCacheFilePath, true, AfterGetMapDataInfoAction, getDataFailedAction);
                }
            }

        }


        // Set in every branch except the two server fetches, which finish through their own
        // callback instead.
        if (needToFoundCaheFile)
        {
            LCMapDataInfo mapDataInfo = GetMapDataInfoByCacheFile(jsonCacheFilePath);
            AfterGetMapDataInfoAction(mapDataInfo);
        }
    }

    /// <summary>
    /// Spawns only the entry at index PlayerId (0) as the in-control player; any further start
    /// positions are ignored. A null or empty list only logs an error, which leaves no controller
    /// for InitCommandsAndPlayers to find.
    /// </summary>
    private void InitPlayers(List<GameMapGeneralInfo.PlayerPositionAndDirection> playerPosList)
    {
        if (playerPosList != null && playerPosList.Count > 0)
        {
            SpawnPlayerDetails spawnPlayerDetails = new SpawnPlayerDetails(playerPosList[PlayerId], PlayerId, PlayerCtrlEnum.ControlType.InControl, true);
            SpawnPlayers(new List<SpawnPlayerDetails>() { spawnPlayerDetails });
        }
        else
        {
            Debug.LogError("No Player position in map data info. Please check.");
        }
    }

    private void SetCompassAndBlockCameraDrag(LCMapDataInfo mapDataInfo)
    {
        // The compass is shown only when AR mode is off.
        var isCompassActive = !mapDataInfo.GetIsArModeOn();
        gameSceneManager.SetCompassAndBlockCameraDrag(isCompassActive);
    }

    /// <summary>
    /// Order matters here. The player must be spawned before its controller is looked up and before
    /// ResetCommandManagers receives inControlPlayerCtrlDict. The first manager in the resulting
    /// list becomes the one in use. If no controller exists for PlayerId, the method returns before
    /// any command setup.
    /// </summary>
    private void InitCommandsAndPlayers(LCMapDataInfo mapDataInfo)
    {
        InitPlayers(mapDataInfo.GetPlayerStartPosList());

        if (inControlPlayerCtrlDict.ContainsKey(PlayerId))
        {
            currentInControlPlayerCtrl = inControlPlayerCtrlDict[PlayerId];
        }
        else
        {
            Debug.LogError("No player controller for player id : " + PlayerId + " . Please check.");
            return;
        }

        ResetCommandManagers(inControlPlayerCtrlDict);
        currentInUseCommandManager = (LCCommandManager)currentInUseCommandManagerList[0];

        mainPanelCommandLimit = mapDataInfo.GetCommandsSizeLimit();

        commandsAvailableList = mapDataInfo.GetCommandsAvailableList();
        presetCommandJSONArray = mapDataInfo.GetPresetCommands();

        // Panel setup runs as a coroutine, so it may complete after this method has returned.
        StartCoroutine(ResetCommandManagerAvailableAndPresetCommands(mainPanelCommandLimit, commandsAvailableList, presetCommandJSONArray));
    }

    /// <summary>
    /// Stops any running program, then rebuilds the panel from the cached limit, available commands
    /// and presets. onFinished is handed to the coroutine.
    /// </summary>
    public void ResetCommandsAndPlayers(System.Action onFinished = null)
    {
        StopRunningCommands();  //Already reset in the function
        StartCoroutine(ResetCommandManagerAvailableAndPresetCommands(mainPanelCommandLimit, commandsAvailableList, presetCommandJSONArray, true, onFinished));
    }

    public void ForceHideCommandPanelStartButton()
    {
        // Passes true to SetStartButton; StopRunningCommands passes false to show the run button
        // again.
        currentInUseCommandManager.SetStartButton(true);
    }

    /// <summary>
    /// Win sequence, started only once by EndPointReached: the winning sound, the player's end-game
    /// action, then GameFinished.
    /// </summary>
    IEnumerator CheckGameFinished()
    {
        yield return new WaitForSeconds(GetCheckGameFinishedWaitingTime());

        AudioManager.instance.PlayWinningAnimation();

        currentInControlPlayerCtrl.DoEndGameAction();

        GameFinished();
    }

    public void StopAndResetGame()
    {
        // Once the game has finished or the player is heading into an obstacle, stop requests are
        // ignored so the ending or death sequence isn't cut off.
        if(isGameFinished)
        {
            print("Game already finished. Cannot stop command.");
            return;
        }
        if(isReachObstacle)
        {
            print("Reaching obstacle. Going to die so cannot stop command.");
            return;
        }
        StopRunningCommands();
    }

#region Base Abstract Functions Override

    protected override object[] GetPlayerAdditionalConfigArray(SpawnPlayerDetails spawnPlayerDetails)
    {
        // Extra spawn configuration: the player id followed by two false flags.
        return new object[] { spawnPlayerDetails.playerId, false, false };  //For now only has one player
    }

    public override bool CheckIsAbleToDragCommands()
    {
        // Commands can't be dragged while the program runs, whatever the scene manager would
        // allow.
        if (isRunningInControlPlayersCommands)
        {
            return false;
        }

        return gameSceneManager.CheckIsAbleToDragCommands();
    }

    public override void EndPointReached(int playerId)
    {
        // isGameFinished is set before the coroutine starts, so repeated end-point reports start
        // the win sequence only once. The flag also stops RunNextCommandSuccessively from
        // advancing further.
        if (!isGameFinished)
        {
            isGameFinished = true;  //Only once time
            StartCoroutine(CheckGameFinished());
        }
    }

    protected override void ResetCommandManagersToReadyToRunCommands()
    {
        // Every manager in the list is cast to LCCommandManager; any other type there would throw
        // InvalidCastException.
        foreach (CommandManagerBase commandManager in currentInUseCommandManagerList)
        {
            ((LCCommandManager)commandManager).ResetAndReadyToRunCommands();
        }
    }

    protected override void RunCommandManagerCommands(Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict)
    {
        // A null dictionary runs nothing.
        if (operationStepDetailsDict == null)
        {
            return;
        }
        foreach (KeyValuePair<int, CommandOperationModel.OperationStepDetails> pair in operationStepDetailsDict)
        {
            CommandManagerBase commandManager = GetCommandManager(pair.Key);
            // Keys that have no command manager are skipped.
            if (commandManager)
            {
                commandManager.RunCommand(pair.Value);
            }
        }
    }

    protected override void CommandManagerFinishedRunAllCommands(int playerId)
    {
        CommandManagerBase commandManager = GetCommandManager(playerId);
        if (commandManager)
        {
            commandManager.FinishedRunAllCommands();
        }
    }
    /// <summary>
    /// gameSceneManager is cached only on the first call, but every call resets single-player mode
    /// and reloads the map data.
    /// </summary>
    public override void Init()
    {
        base.Init();

        if (gameSceneManager == null)
        {
            gameSceneManager = (CSGameSceneManager)CodingGameSceneManagerBase.Instance;
            uiManager = gameSceneManager.uiManager;
        }

        //Reset initial access
        GameDataCtx.isSinglePlayer = true;

        LoadMapDataInfo();
    }
    /// <summary>
    /// commandInfoArray[0] must be a WholeOperation. It is reset and every manager is readied
    /// before the first step runs. The player's collider is on for the whole run and is switched
    /// off again in StopRunningCommands.
    /// </summary>
    protected override void StartRunningCommands(params object[] commandInfoArray)
    {
        base.StartRunningCommands(commandInfoArray);
        ((CSPlayerController)currentInControlPlayerCtrl).SetColliderActive(true);

        CommandOperationModel.WholeOperation wholeOperation = (CommandOperationModel.WholeOperation)commandInfoArray[0];
        wholeOperation.ResetAndReadyOperation();

        ResetCommandManagersToReadyToRunCommands();

        //Run the first one
        RunNextCommandSuccessively(wholeOperation);
    }

    /// <summary>
    /// Returns early when nothing is running, so a second stop from Pause, the stop button or a bad
    /// crystal does nothing. With resetPosition, the players, the map objects and the crystal count
    /// go back to their start state.
    /// </summary>
    protected override void StopRunningCommands(bool resetPosition = true, bool isSaveTrial = true)
    {
        if (!isRunningInControlPlayersCommands)
        {
            print("Currently not running in control players commands. Do not need to stop running commands.");
            return;
        }

        base.StopRunningCommands(resetPosition, isSaveTrial);

        StopAllCommandManagerCommands(isSaveTrial);

        ((CSPlayerController)currentInControlPlayerCtrl).SetColliderActive(false);
        StopAllPlayersAction();
        
        if (resetPosition)
        {
            InitAllPlayersPos();

            //Reset objects in map
            ((CSGameMapManager)gameMapManager).ResetObjectsInMap();
            gameSceneManager.ResetCrystalCollected();
        }
        
        //Force Stop all command + show run button with the command manager's help (since already decide to start or stop)
        ((LCCommandManager)currentInUseCommandManagerList[0]).SetStartButton(false);
    }
    public override void Pause()
    {
        // Recorded before pausing and stopping, so it reflects whether a program was running at
        // the moment of the pause.
        isJustStoppedByPause = isRunningInControlPlayersCommands;
        base.Pause();

        StopRunningCommands();

    }

    public override void UnPause()
    {
        base.UnPause();

        isJustStoppedByPause = false;
    }

    public override void LeaveGameBeforeGameFinished(System.Action onCodingGameActionDone)
    {
        // After a pause that interrupted a run, the command list isn't saved. Otherwise the
        // panel's commands are saved back before the callback runs.
        if (!isJustStoppedByPause)
        {
            //Save the command back to list
            currentInUseCommandManager.SaveCommandToList();
        }
        if (onCodingGameActionDone != null)
        {
            onCodingGameActionDone();
        }
    }

    protected override void SpawnPlayers(List<SpawnPlayerDetails> spawnPlayerDetailsList)
    {
        base.SpawnPlayers(spawnPlayerDetailsList);
    }

    /// <summary>
    /// Ignored after the game ends or while a block is being dragged. Otherwise it logs the tap,
    /// picks the operation whose controller id equals PlayerId, and starts it.
    /// </summary>
    public void OnRunCommandBtnClick()
    {
        if(isGameFinished)
        {
            print("Game already finished. Cannot run command.");
            return;
        }
        if(currentInUseCommandManager.GetIsAnyCommandDragging())
        {
            print("Dragging command. Cannot run command.");
            return;
        }
        PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "run_commands");
        MicroBehaviourManager.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Run);
        
        //Run Command in command manager is true
        List<CommandOperationModel.WholeOperation> wholeOperationList = GetWholeOperationListByCommandManagers();

        CommandOperationModel.WholeOperation wholeOperation = null;

        foreach (CommandOperationModel.WholeOperation operation in wholeOperationList)
        {
            if (operation.GetPlayerCtrl().GetPlayerId() == PlayerId)
            {
                wholeOperation = operation;
                break;
            }
        }

        StartRunningCommands(wholeOperation);
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnStopCommandBtnClick()
    {
        StopAndResetGame();

        PLLogManager.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "stop_commands");
        MicroBehaviourManager.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Stop);
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Outcome of one step. It is set before or during the player's animation and acted on in the
    /// animation-finished callback.
    /// </summary>
    private enum PlayerAnimFinishStatus
    {
        GoNext,
        Stop,
        Reset,
        ReachedEndPoint
    }

    /// <summary>
    /// Runs one step and arranges for the next call: after a short sleep, straight away, or from
    /// the animation-finished callback. The chain ends when the game is finished, the run has been
    /// stopped, or GetNextOperationStepDetails returns null.
    /// </summary>
    private void RunNextCommandSuccessively(CommandOperationModel.WholeOperation wholeOperation)
    {
        Resources.UnloadUnusedAssets();

        if (isGameFinished)
        {
            return;
        }

        // A stop between steps ends the chain here, because pending sleeps and callbacks still
        // lead back into this method.
        if (!isRunningInControlPlayersCommands)
        {
            return;
        }

        CommandOperationModel.OperationStepDetails operationStepDetails = wholeOperation.GetNextOperationStepDetails();
        // No step left means the program ended without reaching the end point; the manager is told
        // that all commands have run.
        if (operationStepDetails == null)
        {
            print("All command has been run.");
            CommandManagerFinishedRunAllCommands(PlayerId);
            return;
        }

        Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict = new Dictionary<int, CommandOperationModel.OperationStepDetails>();
        operationStepDetailsDict.Add(PlayerId, operationStepDetails);
        RunCommandManagerCommands(operationStepDetailsDict);

        CommandDetails.CommandActions commandAction = operationStepDetails.actionBlocksAnswer.GetCommandAction();
        // Shared by both lambdas: the map callback writes it before PlayCommand, and the animation
        // callback reads it.
        PlayerAnimFinishStatus playerAnimFinishStatus = PlayerAnimFinishStatus.GoNext;
        System.Action onCurrentAnimationFinished = () =>
        {
            // The end-point check overrides whatever status the map set, so reaching the end point
            // wins even if a bad crystal was collected on the same move.
            if(wholeOperation.GetPlayerCtrl().GetCurrentPos().position == ((CSGameMapManager)gameMapManager).GetEndPointPosition())
            {
                playerAnimFinishStatus = PlayerAnimFinishStatus.ReachedEndPoint;
            }
            switch (playerAnimFinishStatus)
            {
                case PlayerAnimFinishStatus.GoNext:
                    RunNextCommandSuccessively(wholeOperation);
                    break;
                case PlayerAnimFinishStatus.Stop:   //No need
                    print("Somehow player cannot go to next step.");
                    CommandManagerFinishedRunAllCommands(PlayerId);
                    break;
                case PlayerAnimFinishStatus.Reset:
                    print("Somehow need to reset the run command operation.");
                    CommandManagerFinishedRunAllCommands(PlayerId);
                    StopRunningCommands();
                    break;
                case PlayerAnimFinishStatus.ReachedEndPoint:
                    print("player reached endpoint.");
                    EndPointReached(PlayerId);
                    break;
            }
        };


        // Loop and if blocks have no map check; the chain waits a short, speed-scaled time then
        // continues. Function calls go straight on to the function's first block.
        if (commandAction == CommandDetails.CommandActions.Loop
            || commandAction == CommandDetails.CommandActions.If)
        {
            StartCoroutine(RunNextCommandAfterSleep(GetTimeToHoldLoopIfRootAction(), wholeOperation));
        }
        else if(commandAction == CommandDetails.CommandActions.FunctionOne
            || commandAction == CommandDetails.CommandActions.FunctionTwo)
        {
            // Function blocks advance immediately with no wait.
            RunNextCommandSuccessively(wholeOperation);
        }
        else
        {
            // For all other actions, the map manager decides what happens at the current position
            // and the player animates it. A bad crystal makes the step end in Reset; anything else
            // ends in GoNext.
            System.Action<GameMapGeneralInfo.PlayerActionDetails> onPlayerGetActionFromMap = (playerActionDetails) =>
            {
                GameMapGeneralInfo.PlayerActionSituation playerActionSituation = playerActionDetails.situation;
                //The follow are actions gives in the target (currently only one target: crystals)
                if (playerActionSituation == GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal)
                {
                    playerAnimFinishStatus = PlayerAnimFinishStatus.Reset;
                }
                else
                {
                    playerAnimFinishStatus = PlayerAnimFinishStatus.GoNext;
                }
                wholeOperation.GetPlayerCtrl().PlayCommand(playerActionDetails, onCurrentAnimationFinished);
            };
            GameMapGeneralInfo.PlayerPositionAndDirection playerPosition = wholeOperation.GetPlayerCtrl().GetCurrentPos();
            gameMapManager.CheckCommand(commandAction, playerPosition, onPlayerGetActionFromMap);
        }
    }

    /// <summary>
    /// Delays the next step for the loop and if blocks. If a stop comes during the wait, the guards
    /// in RunNextCommandSuccessively end the chain.
    /// </summary>
    private IEnumerator RunNextCommandAfterSleep(float sleepSecond, CommandOperationModel.WholeOperation wholeOperation)
    {
        yield return new WaitForSeconds(sleepSecond);
        RunNextCommandSuccessively(wholeOperation);
    }

    public void ReachObstacle()
    {
        isReachObstacle = true;
    }

    /// <summary>
    /// Clears the flag first; otherwise StopAndResetGame, reached through OnStopCommandBtnClick,
    /// would refuse to stop.
    /// </summary>
    public void ResetPlayerBySteppingIntoTrap()
    {
        isReachObstacle = false;
        OnStopCommandBtnClick();
    }

    public bool CheckIsReachObstacle()
    {
        return isReachObstacle;
    }

    public void PrepareToShowSuggestedSolution(List<CommandDetails.CommandActions> suggestedSolutionCmdList)
    {
        // Clearing isGameFinished lets the suggested solution be placed and run after a finished
        // game, since the run button and the step chain both check this flag.
        isGameFinished = false;
        currentInUseCommandManager.ResetAndReadyToRunCommands();
        SetCommandToCmdPanel(suggestedSolutionCmdList);
    }

    /// <summary>
    /// Fills the main panel only when it is empty. Each block is appended at the current child
    /// count, so the list order is kept.
    /// </summary>
    private void SetCommandToCmdPanel(List<CommandDetails.CommandActions> commandActions)
    {
        if (commandActions == null)
            return;

        CommandPanelStructure commandPanelStructure = currentInUseCommandManager.GetCommandPanelStructureFromPanelType(CommandManagerDetails.PanelType.MainPanel);
        if (commandPanelStructure.GetAllLevelChildCount() > 0)    //Command panel already have command
            return;

        foreach (CommandDetails.CommandActions commandAction in commandActions)
        {
            currentInUseCommandManager.CreateUserCommandActionAnswerBlock(commandAction, false
                , commandPanelStructure, commandPanelStructure.GetAllLevelChildCount());
        }
    }
#endregion
}
