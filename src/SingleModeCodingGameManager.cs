/*
 * Runs a single-player coding puzzle. Init loads the map description from a cached file or from
 * the server, builds the map, spawns one controlled player with id 0, binds its command manager
 * and fills the inventory and preset commands. The run button hands that player's whole operation
 * to RunNextCommandSuccessively, which steps one block at a time and re-enters itself after each
 * player animation, after a short hold for loop and if blocks, or at once for function calls.
 * Reaching the end point, stopping, pausing or collecting a bad crystal ends the chain through the
 * inherited isGameFinished and isRunningInControlPlayersCommands flags, which nearly every entry
 * point checks first.
 */
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SingleModeCodingGameManager : CodingGameManagerBase
{
    private SingleModeGameSceneManager gameSceneManager;
    private SingleModeGameSceneUIManager uiManager;
    public LCStageResult stageResult;

    /// <summary>
    /// Set from the map in InitCommandsAndPlayers and kept, so ResetCommandsAndPlayers can rebuild
    /// the same starting inventory and presets without loading the map again.
    /// </summary>
    private int mainPanelCommandLimit;
    private List<CommandManagerDetails.CommandsAvailable> commandsAvailableList = new List<CommandManagerDetails.CommandsAvailable>();
    private JSONArray presetCommandJSONArray = new JSONArray();

    /// <summary>
    /// True when Pause interrupted a running program. In that case Pause has already called
    /// StopRunningCommands with isSaveTrial true, and LeaveGameBeforeGameFinished then skips
    /// SaveCommandToList.
    /// </summary>
    private bool isJustStoppedByPause;

    /// <summary>
    /// The only player is spawned with this id, and it is the key used for inControlPlayerCtrlDict,
    /// currentInUseCommandManagerList and every step dictionary built below.
    /// </summary>
    private const int PlayerId = 0;
    private PlayerCtrlBase currentInControlPlayerCtrl;
    private LCCommandManager currentInUseCommandManager;

    public LCCommandManager GetCurrentInUseCommandManager()
    {
        return this.currentInUseCommandManager;
    }

    #region Init

    private float GetTimeToHoldLoopIfRootAction()
    {
        return 0.2f / animSpeed;
    }

    /// <summary>
    /// Delay before the win sequence, scaled by animation speed: 0.5 / 2 = 0.25 s at animSpeed 2,
    /// 0.5 s at animSpeed 1.
    /// </summary>
    private float GetCheckGameFinishedWaitingTime()
    {
        return .5f / animSpeed;
    }
    
    // Load map
    private void AfterGetMapDataInfoAction(LCMapDataInfo mapDataInfo) 
    {
        // Init the map
        gameMapManager.InitMap(mapDataInfo);
        // Init the commands and players
        InitCommandsAndPlayers(mapDataInfo);

        // get the star condition from map
        LCStarConditionManager.instance.SetStarCondition(mapDataInfo.GetConditionJson());
        
        // Runs after the map, players and star conditions exist. The same path is used
        // synchronously for cached files and as the server callback, and GameReady comes last.
        SetEnableARFeature(mapDataInfo);
        SetCompassAndBlockCameraDrag(mapDataInfo);
        LCInGameTutorial.instance.InitTutorial();
        GameReady();
    }
    
    /// <summary>
    /// Chooses where the map comes from by game mode. LearningCenter and Classroom always read a
    /// cached file. Other modes compare the stored checksum first and may fetch from the server; in
    /// that case AfterGetMapDataInfoAction is passed as the callback and getInfoFromCacheFile stays
    /// false. On an API failure the scene manager receives LoadMapDataInfo itself as the retry
    /// action.
    /// </summary>
    private void LoadMapDataInfo()
    {
        bool getInfoFromCacheFile = false;
        string fileName = null;
        
        System.Action<AccountManager.ErrorType> APICallFailedAction = (AccountManager.ErrorType errorType) =>
        {
            gameSceneManager.APICallFailedAction(errorType, LoadMapDataInfo);
        };
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            var questionMapDataFileName = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetQuestionMapDataJSONFileName(
                Singleton<AccountManager>.Instance.ChosenLevelId,
                Singleton<AccountManager>.Instance.ChosenChapterId,
                Singleton<AccountManager>.Instance.ChosenStageId);

            // Without a file name the method returns before any map is built, so GameReady is not
            // called.
            if (string.IsNullOrEmpty(questionMapDataFileName))
            {
                Debug.LogError(
                    "questionMapDataFileName is empty. Cannot generate map. ChosenLevelId: " +
                    Singleton<AccountManager>.Instance.ChosenLevelId + " ChosenChapterId: " +
                    Singleton<AccountManager>.Instance.ChosenChapterId + " ChosenStageId: " +
                    Singleton<AccountManager>.Instance.ChosenStageId);
                return;
            }

            fileName =
                System.IO.Path.Combine(FrameworkConstant.LocalJSONFileFolderPath, questionMapDataFileName);

            getInfoFromCacheFile = true;
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.CreativeSpace)
            {
                fileName = CreativeSpaceQuestionDetailPanelManager.GetCreativeSpaceQuestionJsonPath(GameDataCtx.SelectedCreativeSpaceQuestionUniqueId);
            }
            else if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion)
            {
                fileName = TextbookDownloadManager.GetJsonFilResourcerPath(
                    GameDataCtx.SelectedClassroomQuestionDetails.uuid,
                        GameDataCtx.SelectedClassroomQuestionDetails.uuid + ".json");
            }

            getInfoFromCacheFile = true;
        }
        else
        {
            // The cached file is keyed by stage id under persistentDataPath. With no database row
            // the map is fetched from the server. A row whose checksum differs from
            // GameDataCtx.chosenChecksum also triggers a fetch, with different flags. A matching
            // checksum reads the cached file.
            fileName = Application.persistentDataPath + "/Questions/question_" + Singleton<AccountManager>.Instance.ChosenStageId + ".json";

            List<DataRow> resultList = Singleton<APICallHandler>.Instance.GetChecksumByQuestionId(Singleton<AccountManager>.instance.ChosenStageId);

            print("resultList :: " + resultList.Count);
            print("checksum :: " + GameDataCtx.chosenChecksum);

            if (resultList.Count == 0)
            {
                // there is no data in database
                print("doesnt exist in db");
                GetMapDataInfoFromServer(true, fileName, false, AfterGetMapDataInfoAction, APICallFailedAction);
            }
            else if (resultList.Count > 0)
            {
                // Only the first row's checksum column is compared, as a string.
                string dbChecksum = resultList[0]["checksum"].ToString();
                if (GameDataCtx.chosenChecksum == dbChecksum)
                {

                    getInfoFromCacheFile = true;
                }
                else
                {
                    //call jsondata again from cf url
                    GetMapDataInfoFromServer(false, fileName, true, AfterGetMapDataInfoAction, APICallFailedAction);
                }
            }
        }

        if (getInfoFromCacheFile)
        {
            // Reads the file synchronously and continues straight into map setup.
            LCMapDataInfo mapDataInfo = GetMapDataInfoByCacheFile(fileName);
            AfterGetMapDataInfoAction(mapDataInfo);
            
        }
    }

    /// <summary>
    /// Only the first start position is used, even if the list holds more. It is spawned as the
    /// in-control player with PlayerId. A null or empty list spawns nothing, so
    /// InitCommandsAndPlayers then takes its missing-controller branch and returns.
    /// </summary>
    private void InitPlayers(List<GameMapGeneralInfo.PlayerPositionAndDirection> playerPosList)
    {
        // get the only one player pos from map
        if (playerPosList != null && playerPosList.Count > 0)
        {
            var spawnPlayerDetails =
                new SpawnPlayerDetails(playerPosList[0], PlayerId, PlayerCtrlEnum.ControlType.InControl,
                    isPlaySFX: true);
            SpawnPlayers(new List<SpawnPlayerDetails>(){spawnPlayerDetails});
            
        }
        else
        {
            Debug.LogError("No Player position in map data info. Please check.");
        }
    }

    /// <summary>
    /// AR is enabled only when all three hold: the device supports the feature, the mode is
    /// LearningCenter, and the map's AR flag is on. Every other combination passes false.
    /// </summary>
    private void SetEnableARFeature(LCMapDataInfo mapDataInfo)
    {
        var isArModeOn = false;
        if (GameManager.GetIsSupportARFeature())
        {
            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
            {
                isArModeOn = mapDataInfo.GetIsArModeOn();
            }
            else
            {
                isArModeOn = false;
            }
        }
        else
        {
            isArModeOn = false;
        }

        gameSceneManager.SetEnableARFeature(isArModeOn);
    }

    /// <summary>
    /// Unlike SetEnableARFeature, this uses only the map's AR flag. Camera drag is blocked whenever
    /// that flag is off, regardless of device support or game mode.
    /// </summary>
    private void SetCompassAndBlockCameraDrag(LCMapDataInfo mapDataInfo)
    {
        var blockCameraDrag = !mapDataInfo.GetIsArModeOn();
        gameSceneManager.SetCompassAndBlockCameraDrag(blockCameraDrag);
    }

    private void InitCommandsAndPlayers(LCMapDataInfo mapDataInfo)
    {
        // Spawn all players, number of players depends on the data in PlayerInfoJSONArray
        InitPlayers(mapDataInfo.GetPlayerStartPosList());

        // Player 0 must be in control
        if (inControlPlayerCtrlDict.ContainsKey(PlayerId))
        {
            currentInControlPlayerCtrl = inControlPlayerCtrlDict[PlayerId];
        }
        else
        {
            Debug.LogError("No player controller for player id : " + PlayerId + " . Please check.");
            return;
        }

        // ResetCommandManager, depends on number of players
        // Ready to run commands, depends on number of players/commandManager
        // Bind command manager with player in control
        ResetCommandManagers(inControlPlayerCtrlDict);

        // set Commands Available Which Appear In Inventory
        // set preset commands
        // Main command manager only apply if there is player in control
        
        currentInUseCommandManager = (LCCommandManager) currentInUseCommandManagerList[PlayerId];
        
        // Cached in fields for later resets by ResetCommandsAndPlayers.
        mainPanelCommandLimit = mapDataInfo.GetCommandsSizeLimit();
        commandsAvailableList = mapDataInfo.GetCommandsAvailableList();
        presetCommandJSONArray = mapDataInfo.GetPresetCommands();

        // Runs as a coroutine. Any work past its first yield finishes after this method, and after
        // GameReady in AfterGetMapDataInfoAction, has returned.
        StartCoroutine(ResetCommandManagerAvailableAndPresetCommands(mainPanelCommandLimit, commandsAvailableList, presetCommandJSONArray, true, null, true));
    }

    /// <summary>
    /// Stops any run with a position reset and trial save, which does nothing if nothing is
    /// running. It then rebuilds the inventory and presets from the cached map values, and
    /// onFinished is handed to the coroutine.
    /// </summary>
    public void ResetCommandsAndPlayers(System.Action onFinished = null)
    {
        StopRunningCommands(resetPosition: true, isSaveTrial: true);
        StartCoroutine(ResetCommandManagerAvailableAndPresetCommands(mainPanelCommandLimit, commandsAvailableList,
            presetCommandJSONArray, true, onFinished, true));
    }

    public void ForceHideCommandPanelStartButton()
    {
        currentInUseCommandManager.SetStartButton(true);
    }

    /// <summary>
    /// Does nothing once the game is finished. When the AR base is hidden mid-game, a running
    /// program is stopped with a reset. Without ARKit support, all base objects are also hidden.
    /// </summary>
    public void UpdateByARStatus(bool isGameBaseShown)
    {
        if (isGameBaseShown)
        {
            currentInUseCommandManager.SetStartButton(false);
        }
        else
        {
            // reset map shattered and crystal switch
            // Need to reset all the command
            if (!isGameFinished)
            {
                if(isRunningInControlPlayersCommands)
                    StopRunningCommands(true, true);

                currentInUseCommandManager.SetStartButton(true);

                if (!GameUtil.IsSupportedARKit())
                    ((LCStageMapManager) gameMapManager).SetAllBaseObjectsVisible(false, true);
            }
        }
    }
    #endregion

    /// <summary>
    /// Waits GetCheckGameFinishedWaitingTime, then plays the win audio and the player's end-game
    /// action before calling GameFinished.
    /// </summary>
    private IEnumerator CheckGameFinished()
    {
        yield return new WaitForSeconds(GetCheckGameFinishedWaitingTime());
        Singleton<AudioManager>.instance.PlayWinningAnimation();
        currentInControlPlayerCtrl.DoEndGameAction();
        GameFinished();
    }
    
    /// <summary>
    /// Passes the player id followed by two fixed false values to the base spawn configuration.
    /// </summary>
    protected override object[] GetPlayerAdditionalConfigArray(SpawnPlayerDetails spawnPlayerDetails)
    {
        return new object[]
        {
            spawnPlayerDetails.playerId,
            false,
            false
        };
    }

    /// <summary>
    /// Dragging is refused while the program runs; otherwise the scene manager decides.
    /// </summary>
    public override bool CheckIsAbleToDragCommands()
    {
        // Editor can not drag commands when running commands
        if (isRunningInControlPlayersCommands)
        {
            return false;
        }

        return gameSceneManager.CheckIsAbleToDragCommands();
    }

    #region Command Manager
    /// <summary>
    /// isGameFinished is set before the coroutine starts, so further calls during the wait start no
    /// second win sequence. RunNextCommandSuccessively also returns early from then on, so stepping
    /// stops. The playerId argument is not used.
    /// </summary>
    public override void EndPointReached(int playerId)
    {
        if (!isGameFinished)
        {
            isGameFinished = true;
            // Game finished, go to score screen

            StartCoroutine(CheckGameFinished());
        }
    }

    /// <summary>
    /// Each manager is cast to LCCommandManager; a manager of another type would throw
    /// InvalidCastException here.
    /// </summary>
    protected override void ResetCommandManagersToReadyToRunCommands()
    {
        foreach (CommandManagerBase commandManager in currentInUseCommandManagerList)
        {
            ((LCCommandManager)commandManager).ResetAndReadyToRunCommands();
        }
    }

    /// <summary>
    /// A null dictionary is ignored. Keys without a command manager are skipped; Unity's object
    /// truth test also treats destroyed managers as missing.
    /// </summary>
    protected override void RunCommandManagerCommands(Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict)
    {
        if(operationStepDetailsDict == null) return;
        
        foreach (var keyValuePair in operationStepDetailsDict)
        {
            var commandManagerBase = GetCommandManager(keyValuePair.Key);
            if (commandManagerBase)
            {
                commandManagerBase.RunCommand(keyValuePair.Value);
            }
        }
    }

    protected override void CommandManagerFinishedRunAllCommands(int playerId)
    {
        CommandManagerBase commandManagerBase = GetCommandManager(playerId);
        
        if (commandManagerBase)
        {
            commandManagerBase.FinishedRunAllCommands();
        }
    }
    #endregion
    
    #region Connect with outside manager
    /// <summary>
    /// The scene manager and UI manager are looked up only on the first call, but every call
    /// reloads the map.
    /// </summary>
    public override void Init()
    {
        base.Init();

        if (gameSceneManager == null)
        {
            gameSceneManager = (SingleModeGameSceneManager) CodingGameSceneManagerBase.Instance;
            uiManager = gameSceneManager.uiManager;
        }
        GameDataCtx.isSinglePlayer = true;
        LoadMapDataInfo();
    }

    /// <summary>
    /// commandInfoArray[0] must be a WholeOperation. The operation and all command managers are
    /// reset before the first step. Stepping proceeds only if isRunningInControlPlayersCommands is
    /// true after the base call, because RunNextCommandSuccessively checks it.
    /// </summary>
    protected override void StartRunningCommands(params object[] commandInfoArray)
    {
        base.StartRunningCommands(commandInfoArray);
        ((LCPlayerController)currentInControlPlayerCtrl).SetColliderActive(true);

        var wholeOperation = (CommandOperationModel.WholeOperation) commandInfoArray[0];
        wholeOperation.ResetAndReadyOperation();

        ResetCommandManagersToReadyToRunCommands();

        RunNextCommandSuccessively(wholeOperation);
    }

    /// <summary>
    /// Returns early when nothing is running, so Pause, the stop button and resets can call it
    /// unconditionally. With resetPosition the players return to their start positions, map objects
    /// are recreated, breakable tiles are restored and the collected stars are cleared.
    /// </summary>
    protected override void StopRunningCommands(bool resetPosition, bool isSaveTrial)
    {
        if (!isRunningInControlPlayersCommands)
        {
            print("Currently not running in control players commands. Do not need to stop running commands.");
            return;
        }

        base.StopRunningCommands(resetPosition, isSaveTrial);
        
        // Stop command manager first. Command cannot be run again in between. 
        StopAllCommandManagerCommands(isSaveTrial);

        ((LCPlayerController) currentInControlPlayerCtrl).SetColliderActive(false);

        // Stop all players and reset position
        StopAllPlayersAction();

        if (resetPosition)
        {
            InitAllPlayersPos();
            
            ((LCStageMapManager)gameMapManager).CreateObjectsInMap();
            ((LCStageMapManager)gameMapManager).ResetBreakableTile();
            gameSceneManager.ResetStarCollected();
        }
    }
    #endregion
    
    #region Button Functions

    /// <summary>
    /// The running flag is captured before base.Pause and StopRunningCommands run, since it records
    /// whether a program was interrupted.
    /// </summary>
    public override void Pause()
    {
        isJustStoppedByPause = isRunningInControlPlayersCommands;
        
        base.Pause();
        
        StopRunningCommands(true, true);
    }

    public override void UnPause()
    {
        base.UnPause();
        
        isJustStoppedByPause = false;
    }

    /// <summary>
    /// Saves the current commands only when Pause did not interrupt a run. The callback is invoked
    /// in both cases.
    /// </summary>
    public override void LeaveGameBeforeGameFinished(System.Action onCodingGameActionDone = null)
    {
        if (!isJustStoppedByPause)
        {
            currentInUseCommandManager.SaveCommandToList();
        }
        
        onCodingGameActionDone?.Invoke();
    }
    #endregion
    
    /// <summary>
    /// Only forwards to the base implementation.
    /// </summary>
    protected override void SpawnPlayers(List<SpawnPlayerDetails> spawnPlayerDetailsList)
    {
        base.SpawnPlayers(spawnPlayerDetailsList);
    }

    /// <summary>
    /// Refuses to run after the game is finished or while a block is being dragged. Otherwise it
    /// logs the action, picks the operation whose player id is PlayerId from all managers'
    /// operations, and starts it.
    /// </summary>
    public void OnRunCommandBtnClick()
    {
        if (isGameFinished)
        {
            print("Game already finished. Cannot run command.");
            return;
        }

        if (currentInUseCommandManager.GetIsAnyCommandDragging())
        {
            print("Dragging command. Cannot run command.");
            return;
        }

        LCInGameTutorial.instance.ActionBeforeRunStopCommand();

        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            SceneManager.GetActiveScene().name, "run_commands");
        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Run);

        List<CommandOperationModel.WholeOperation> operationList = GetWholeOperationListByCommandManagers();

        CommandOperationModel.WholeOperation currentOperation = null;
        
        foreach (var v in operationList)
        {
            if (v.GetPlayerCtrl().GetPlayerId() == PlayerId)
            {
                currentOperation = v;
                break;
            }
        }
        StartRunningCommands(currentOperation);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Stops with a position reset and trial save, then sets the start button to false; nothing
    /// happens once the game is finished.
    /// </summary>
    public void OnStopCommandBtnClick()
    {
        if (isGameFinished)
        {
            print("Game already finished. Cannot stop command.");
            return;
        }
        
        LCInGameTutorial.instance.ActionBeforeRunStopCommand();
        
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            SceneManager.GetActiveScene().name, "stop_commands");
        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.Stop);
        StopRunningCommands(true, true);
        currentInUseCommandManager.SetStartButton(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// Written by the action-check callback before the animation plays and read when the animation
    /// ends. GoNext continues stepping. Stop only reports the run finished. Reset reports it
    /// finished and then stops with a position reset.
    /// </summary>
    private enum PlayerAnimFinishStatus
    {
        GoNext,
        Stop,
        Reset
    }

    /// <summary>
    /// Drives the program as a callback chain instead of a loop, and unloads unused assets on each
    /// step. The early returns are how a stop, a pause or a finish ends the chain: pending
    /// animation callbacks and delayed coroutines still re-enter, but they return here. For
    /// example, with Move, Loop, Move: the first Move checks, animates and re-enters; Loop holds,
    /// then re-enters; the second Move animates; the next call gets null and reports the run
    /// finished.
    /// </summary>
    private void RunNextCommandSuccessively(CommandOperationModel.WholeOperation wholeOperation)
    {
        Resources.UnloadUnusedAssets();
        
        if(isGameFinished) return;
        
        if(!isRunningInControlPlayersCommands) return;
        
        var nextCommandInfo = wholeOperation.GetNextOperationStepDetails();

        // if can not get next command -> all command run successively.
        if (nextCommandInfo == null)
        {
            print("All command has been run.");
            CommandManagerFinishedRunAllCommands(PlayerId);
            return;
        }

        // Holds a single entry, because only PlayerId ever runs commands.
        var operationStepDetailsDict = new Dictionary<int, CommandOperationModel.OperationStepDetails>();
        operationStepDetailsDict.Add(PlayerId, nextCommandInfo);

        // Mainly need to kick off the run next command after delay
        RunCommandManagerCommands(operationStepDetailsDict);
        
        var command = nextCommandInfo.actionBlocksAnswer.GetCommandAction();
        
        // A fresh local for each step, captured by both closures below, so each step's callback
        // reads only its own status.
        PlayerAnimFinishStatus playerAnimFinishStatus = PlayerAnimFinishStatus.GoNext;

        System.Action onCurrentAnimationFinished = delegate
        {
            switch (playerAnimFinishStatus)
            {
                case PlayerAnimFinishStatus.GoNext:
                    RunNextCommandSuccessively(wholeOperation);
                    break;
                case PlayerAnimFinishStatus.Stop:
                    print("Somehow player cannot go to next step.");
                    CommandManagerFinishedRunAllCommands(PlayerId);
                    break;
                case PlayerAnimFinishStatus.Reset:
                    print("Somehow need to reset the run command operation.");
                    CommandManagerFinishedRunAllCommands(PlayerId);
                    StopRunningCommands(true, true);
                    break;
            }
        };

        switch (command)
        {
            case CommandDetails.CommandActions.Loop:
            case CommandDetails.CommandActions.If:
                // Loop and if blocks are not played by the player. The next step starts after a
                // fixed hold of 0.2 / animSpeed seconds, for example 0.1 s at animSpeed 2.
                StartCoroutine(RunNextCommandAfterSleep(GetTimeToHoldLoopIfRootAction(), wholeOperation));
                break;
            case CommandDetails.CommandActions.FunctionOne:
            case CommandDetails.CommandActions.FunctionTwo:
                // A function call is not played by the player. The next step (the function's
                // first block) runs at once, with no delay, in the same call stack.
                RunNextCommandSuccessively(wholeOperation);
                break;
            default:
                System.Action<GameMapGeneralInfo.PlayerActionDetails> onActionCheckedAction = delegate(GameMapGeneralInfo.PlayerActionDetails playerActionDetails)
                {
                    var situation = playerActionDetails.situation;
                    
                    // Collecting a bad crystal still plays the animation; the run is then reported
                    // finished and stopped with a position reset.
                    if (situation == GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal)
                    {
                        playerAnimFinishStatus = PlayerAnimFinishStatus.Reset;
                    }
                    else
                    {
                        playerAnimFinishStatus = PlayerAnimFinishStatus.GoNext;
                    }
                    
                    wholeOperation.GetPlayerCtrl().PlayCommand(playerActionDetails, onCurrentAnimationFinished);
                };
                
                var currentPos = wholeOperation.GetPlayerCtrl().GetCurrentPos();
                gameMapManager.CheckCommand(command, currentPos, onActionCheckedAction);
                break;
        }
    }

    /// <summary>
    /// After the wait it re-enters RunNextCommandSuccessively, whose finished and running checks
    /// drop the step if the run ended during the hold.
    /// </summary>
    private IEnumerator RunNextCommandAfterSleep(float sleepSecond, CommandOperationModel.WholeOperation wholeOperation)
    {
        yield return new WaitForSeconds(sleepSecond);
        RunNextCommandSuccessively(wholeOperation);
    }
}
