/*
 * Runs a multiplayer collaborative coding stage. It loads map data from the server, spawns one
 * character for each non-observer user in the room and restores the command panel. When the server
 * sends a simulation payload holding every player's answers, it replays them in lockstep, and a
 * step only advances after every player has reported a finished animation or a skip. Players who
 * reach the end point lose their remaining commands. Once no player has commands left, it waits
 * briefly, then compares end-point arrivals with the player count to either report failure and
 * offer a retry, or finish the game. The ready, cancel and try-again buttons send the local answer
 * or rearrange moves through the game socket.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class CollaborationCodingGameManager : CodingGameManagerBase {

    private CollaborationGameSceneManager gameSceneManager;

    private CollaborationGameSceneUIManager uiManager;

    public LCStageResult stageResult;

    /// <summary>
    /// The delay shrinks as animations speed up: an animSpeed of 2 gives 0.25 seconds before the
    /// end-of-run check.
    /// </summary>
    private float GetCheckGameFinishedWaitingTime() {
        return 0.5f / animSpeed;
    }

    /// <summary>
    /// Number of players whose command lists arrived in the simulation payload, including players
    /// with empty lists; each step waits until this many completions have been counted.
    /// </summary>
    private int collaborationRunCommandPlayerNo;

    /// <summary>
    /// Reset at the start of every step and raised once per player, either when that player's
    /// animation finishes or when the player has no command at this step.
    /// </summary>
    private int collaborationRunCommandCounter;

    /// <summary>
    /// Reset when a run starts and raised on every EndPointReached call, including repeat calls for
    /// the same player; CheckGameFinished compares it with currentInGamePlayerNo.
    /// </summary>
    private int gameEndCounter;

    /// <summary>
    /// Used both as the ready-go canvas duration and as the delay before the first simulation step,
    /// so the replay starts when the countdown ends.
    /// </summary>
    private const float StartCollaborationSimulationWaitingTime = 3.2f;

    /// <summary>
    /// Set to the first in-use command manager after each map load, or null when there is none.
    /// </summary>
    private LCCommandManager currentInUseCommandManager;
    /// <summary>
    /// Players who hit the end point during the current step; the list is drained after each step,
    /// once all players have reported.
    /// </summary>
    private List<int> thisTurnReachedEndPointPlayerIds = new List<int>();

    /// <summary>
    /// The order matters: the map and players must exist before command managers are reset for the
    /// in-control players, and one of those managers is then picked for the local user.
    /// </summary>
    private void AfterGetMapDataInfoAction(LCMapDataInfo mapDataInfo) {
        gameMapManager.InitMap(mapDataInfo);
        InitPlayers(mapDataInfo.GetPlayerStartPosList());
        ResetCommandManagers(inControlPlayerCtrlDict);

        if (currentInUseCommandManagerList.Count > 0) {
            this.currentInUseCommandManager = (LCCommandManager)currentInUseCommandManagerList[0];
        } else {
            this.currentInUseCommandManager = null;
        }
        int commandsSizeLimit = mapDataInfo.GetCommandsSizeLimit();
        List<CommandManagerDetails.CommandsAvailable> commandsAvailableList = mapDataInfo.GetCommandsAvailableList();

        JSONArray presetCommandsJSONArray = mapDataInfo.GetPresetCommands();

        void AfterResetCommandManagerCommands () {
            // If the server still lists the local user as ready, for example after a reconnection,
            // the ready state is cancelled before the ready UI is rebuilt.
            foreach (int playerId in Singleton<LCGameSocket>.instance.GetUserReadyList().playerList) {
                if (playerId == Singleton<AccountManager>.instance.AmsId) {
                    CollaborationCancel();
                    print("User Ready status cancelled due to reconnection");
                }
            }

            SetPlayerReadyStatus();
            GameReady();
        }


        StartCoroutine(ResetCommandManagerAvailableAndPresetCommands(commandsSizeLimit, commandsAvailableList,
            presetCommandsJSONArray, true, AfterResetCommandManagerCommands));
    }

    private void LoadMapDataInfo() {
        // On failure the scene manager handles the error and is given a retry that calls
        // LoadMapDataInfo again; this method sets no limit on how often that can repeat.
        void CallFailedAction(AccountManager.ErrorType errorType) {
            gameSceneManager.APICallFailedAction(errorType, () => {
                LoadMapDataInfo();
            });
        }

        GetMapDataInfoFromServer(false, "", false,
            AfterGetMapDataInfoAction, CallFailedAction);
    }

    override protected object[] GetPlayerAdditionalConfigArray(SpawnPlayerDetails spawnPlayerDetails) {
        // The array holds the player id, whether that player is the local user, and a constant
        // true.
        bool isCurrentUser = false;
        if (spawnPlayerDetails.playerId == Singleton<AccountManager>.instance.AmsId)
        {
            isCurrentUser = true;
        }
        return new object[] {
            spawnPlayerDetails.playerId,
            isCurrentUser,
            true
        };
    }

    private void InitPlayers(List<GameMapGeneralInfo.PlayerPositionAndDirection> playerPosList) {
        if (playerPosList != null && playerPosList.Count > 0)
        {
            print("No of player ::: " + playerPosList.Count);

            List<SpawnPlayerDetails> spawnPlayerDetailsList = new List<SpawnPlayerDetails>();

            // Requires at least as many start positions as non-observer users, because a position
            // is indexed by the number of players added so far.
            var usersInRoomList = Singleton<LCGameSocket>.instance.GetUsersInRoomJson();
            for (int i = 0; i < usersInRoomList.Count; i++)
            {
                LCGameSocket.UsersInRoomJson usersInRoomJson = usersInRoomList[i];
                // Any role string that contains "observer" marks a spectator; if that is the local
                // user, the scene is switched to observer mode, and no character is spawned either
                // way.
                bool isObserver = usersInRoomJson.role.Contains("observer");
                if (isObserver)
                {
                    if (usersInRoomJson.amsID == Singleton<AccountManager>.instance.AmsId) {
                        gameSceneManager.SetIsObserver(true);
                    }
                    continue;
                }

                // Only the local user's character is in control and shows its start position;
                // every other user is driven as a robot from the server's answers.
                PlayerCtrlEnum.ControlType controlType = usersInRoomJson.amsID == Singleton<AccountManager>.instance.AmsId
                    ? PlayerCtrlEnum.ControlType.InControl
                    : PlayerCtrlEnum.ControlType.Robot;
                bool isInitPosVisible = controlType == PlayerCtrlEnum.ControlType.InControl;
                // Start tiles go to the players in room order; observers and the teacher take none.
                SpawnPlayerDetails spawnPlayerDetails = new SpawnPlayerDetails(playerPosList[spawnPlayerDetailsList.Count], usersInRoomJson.amsID, controlType, isInitPosVisible);
                spawnPlayerDetailsList.Add(spawnPlayerDetails);
            }

            SpawnPlayers(spawnPlayerDetailsList);
        }
        else
        {
            Debug.LogError("No Player position in map data info. Please check.");
        }
    }

    /// <summary>
    /// Every in-use manager is first marked finished and then made ready, so a manager left mid-run
    /// starts clean.
    /// </summary>
    override protected void ResetCommandManagersToReadyToRunCommands() {
        foreach (CommandManagerBase commandManager in currentInUseCommandManagerList) {
            commandManager.FinishedRunAllCommands();
            commandManager.ResetAndReadyToRunCommands();
        }
    }


    /// <summary>
    /// Runs only the local user's step, looked up under the local account id; a dictionary without
    /// that key would throw.
    /// </summary>
    override protected void RunCommandManagerCommands(Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict) {
        if (operationStepDetailsDict == null) {
            return;
        }
        currentInUseCommandManager.RunCommand(operationStepDetailsDict[Singleton<AccountManager>.instance.AmsId]);
    }

    override protected void CommandManagerFinishedRunAllCommands(int playerId) {
        // Does nothing when no command manager exists for the player.
        CommandManagerBase commandManager = GetCommandManager(playerId);
        if (commandManager) {
            commandManager.FinishedRunAllCommands();
        }
    }

    /// <summary>
    /// Dragging is refused while commands are running; otherwise the scene manager decides.
    /// </summary>
    override public bool CheckIsAbleToDragCommands() {
        if (this.isRunningInControlPlayersCommands) {
            return false;
        }
        return gameSceneManager.CheckIsAbleToDragCommands();

    }

    public override void Init() {
        // The scene and UI managers are cached on the first call only, then the buttons are reset
        // and map data is requested.
        base.Init();
        if (this.gameSceneManager == null) {
            this.gameSceneManager = (CollaborationGameSceneManager)CodingGameSceneManagerBase.Instance;
            uiManager = this.gameSceneManager.uiManager;
        }

        uiManager.ResetGameButtons();
        LoadMapDataInfo();

        // Skipped while no command manager has been chosen yet.
        if (currentInUseCommandManager != null) {
            currentInUseCommandManager.CollaborationTryAgainButton();
        }
    }

    override protected void StartRunningCommands(params object[] commandInfoArray) {
        base.StartRunningCommands(commandInfoArray);
        gameEndCounter = 0;

        int inControlPlayerId = this.GetInControlPlayerId();

        // The first argument must be a JSONObject; it is re-serialised so JsonUtility can map it
        // onto the answer type.
        CommandManagerDetails.CollaborationAnswerJson answerJSON =
            JsonUtility.FromJson<CommandManagerDetails.CollaborationAnswerJson>(
                ((JSONObject)commandInfoArray[0]).ToString());

        Dictionary<int, List<CommandDetails.CommandActions>> commandActionsListDict
            = new Dictionary<int, List<CommandDetails.CommandActions>>();
        foreach (var collaborationPlayerCommands in answerJSON.playerCommands) {
            List<CommandDetails.CommandActions> commandActionsList =
                GetCommandActionsListFromJson(collaborationPlayerCommands.answers);
            // Keyed by account id; a duplicate id in the payload makes Add throw.
            commandActionsListDict.Add(collaborationPlayerCommands.amsID, commandActionsList);
        }

        ResetCommandManagersToReadyToRunCommands();
        uiManager.ShowReadyGoCanvas(StartCollaborationSimulationWaitingTime);
        Singleton<AudioManager>.instance.PlayReadyGo();

        // The panel is filled only from the local user's list and only when it is empty, so the
        // step indices used later match the panel's blocks.
        SetCommandToPanel(commandActionsListDict);

        collaborationRunCommandPlayerNo = commandActionsListDict.Count;

        StartCoroutine(RunNextCommandAfterSleep(StartCollaborationSimulationWaitingTime,
            inControlPlayerId, commandActionsListDict, 0));
    }
    /// <summary>
    /// Returns the first key of the in-control dictionary, or -1 when it is null or empty.
    /// </summary>
    private int GetInControlPlayerId() {
        if (this.inControlPlayerCtrlDict != null && this.inControlPlayerCtrlDict.Count > 0) {
            foreach (int key in this.inControlPlayerCtrlDict.Keys) {
                return key;
            }
        }
        return -1;
    }

    public override void EndPointReached(int playerId) {
        // Arrivals after the game has finished are ignored.
        if (!isGameFinished) {
            gameEndCounter++;
            if (!thisTurnReachedEndPointPlayerIds.Contains(playerId)) {
                thisTurnReachedEndPointPlayerIds.Add(playerId);
            }
            print("EndPointReached:: playerId:: " + playerId);
        }
    }

    override protected void StopRunningCommands(bool resetPosition, bool isSaveTrial) {

        // Acts only during a run; otherwise it returns before anything is reset.
        if (!isRunningInControlPlayersCommands) {
            print("Currently not running in control players commands. Do not need to stop running commands.");
            return;
        }

        base.StopRunningCommands(resetPosition, isSaveTrial);

        StopAllCommandManagerCommands(isSaveTrial);
        StopAllPlayersAction();

        // A reset restores start positions, recreates map objects, rebuilds breakable tiles and
        // clears collected stars before the start button is updated.
        if (resetPosition) {
            InitAllPlayersPos();
            ((LCStageMapManager)gameMapManager).CreateObjectsInMap();
            ((LCStageMapManager)gameMapManager).ResetBreakableTile();
            gameSceneManager.ResetStarCollected();

            if (currentInUseCommandManager != null) {
                currentInUseCommandManager.SetStartButton(false);
            }
        }  
        
    }
    
    override protected void SpawnPlayers(List<SpawnPlayerDetails> spawnPlayerDetailsList) {
        base.SpawnPlayers(spawnPlayerDetailsList);
        if (spawnPlayerDetailsList != null) {
            // The local user's index in the spawn list is also the order in which users were
            // spawned, and that index selects the camera.
            int userIndex = spawnPlayerDetailsList.FindIndex((detail) => { return detail.playerId == Singleton<AccountManager>.Instance.AmsId; });

            if (userIndex > -1) {
                SpawnPlayerDetails currentUserSpawnDetail = spawnPlayerDetailsList[userIndex];
                // In ACG mode neither the player number nor the camera is set here.
                if (GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.ACG) {
                    Singleton<AccountManager>.instance.PlayerNumber = currentUserSpawnDetail.playerId;
                    ((CollaborationGameSceneManager)(CodingGameSceneManagerBase.Instance)).InitCamera(userIndex);
                }

            }
        }
    }




    /// <summary>
    /// Entry point for the server's simulation payload.
    /// </summary>
    public void StartCollaborationSimulation(JSONObject simulateJsonObject) {
        StartRunningCommands(simulateJsonObject);

    }

    private void CollaborationTryAgain() {
        // Moves are rearranged on the server first, then the run is stopped with a position reset
        // and without saving a trial.
        Singleton<LCGameSocket>.instance.ArrangeMoves();
        StopRunningCommands(true, false);

        if (currentInUseCommandManager != null) {
            currentInUseCommandManager.CollaborationTryAgainButton();
        }
        uiManager.SetTryAgainButtonActive(false);
    }

    /// <summary>
    /// Clears the ready UI and asks the server to rearrange moves; it is also used to drop a stale
    /// ready state after reconnection.
    /// </summary>
    public void CollaborationCancel() {
        uiManager.SetReadyUI(false);
        Singleton<LCGameSocket>.instance.ArrangeMoves();
    }

    public void SetPlayerReadyStatus() {
        // Everyone is marked not ready first; when the server list or its players are null, that
        // state stays.
        uiManager.SetAllPlayersNotReady();
        LCGameSocket.UserReadyList list = Singleton<LCGameSocket>.instance.GetUserReadyList();
        if (list != null && list.playerList != null) {
            foreach (int playerId in list.playerList) {
                if (Singleton<AccountManager>.instance.AmsId == playerId) {
                    uiManager.SetSelfReady();
                } else {
                    uiManager.SetOtherPlayerReady(playerId);
                }
            }
        }
    }
    

    public void SetPlayerConnectionStatus() {
        // All other players are marked disconnected, then only those in the online list are marked
        // connected; the list is used without a null check.
        uiManager.SetAllOtherPlayersDisconnected();
        LCGameSocket.OnlinePlayerList list = Singleton<LCGameSocket>.instance.GetUserOnlineList();

        foreach (int playerId in list.playerList) {
            uiManager.SetOtherPlayerConnected(playerId);
        }
        gameSceneManager.UpdateUsersOnlineStatus(list.playerList);
        
    }
    

    IEnumerator CheckGameFinished() {
        yield return new WaitForSeconds(GetCheckGameFinishedWaitingTime());

        // Success requires an end-point count of at least the player count: with 3 players and 2
        // arrivals, the try-again button shows and the server is told the simulation failed.
        if (gameEndCounter < currentInGamePlayerNo) {
            uiManager.SetTryAgainButtonActive(true);
            Singleton<LCGameSocket>.instance.CompleteSimulationFail();
        } else {
            Singleton<AudioManager>.instance.PlayWinningAnimation();
            foreach (PlayerCtrlBase playerCtrl in currentAllPlayerCtrlList) {
                playerCtrl.DoEndGameAction();
            }
            GameFinished();
        }
    }
    public void OnReadyBtnClick() {
        uiManager.SetReadyUI(true);
        // The main panel's answer is serialised and sent through LCStageResult.instance, not
        // through the stageResult field.
        string answerJson = this.currentInUseCommandManager.GetAnswerJSONString(
            CommandManagerDetails.PanelType.MainPanel);
        print("answerjson:::" + answerJson);
        LCStageResult.instance.SendCommandsToServer(answerJson);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnCancelReadyBtnClick() {
        CollaborationCancel();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnTryAgainBtnClick() {
        CollaborationTryAgain();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }


    /// <summary>
    /// With 3 players, the third call returns true and unlocks the next step.
    /// </summary>
    private bool AddCountAndCheckIfAllPlayerAnimFinished() {
        this.collaborationRunCommandCounter++;
        if (this.collaborationRunCommandCounter >= this.collaborationRunCommandPlayerNo) {
            return true;
        }
        return false;
    }

    private void RunNextCommandSuccessively(int inControlPlayerId,
        Dictionary<int, List<CommandDetails.CommandActions>> commandActionsListDict, int currentStepIndex) {
        // Unused assets are released before every step.
        Resources.UnloadUnusedAssets();
        if (isGameFinished) {
            return;
        }

        // The loop stops at the first player who still has a command at this index; if none does,
        // the run ends.
        bool isAnySuccessiveCommandLeft = false;
        foreach (KeyValuePair<int, List<CommandDetails.CommandActions>> keyValuePair in
            commandActionsListDict) {
            isAnySuccessiveCommandLeft = keyValuePair.Value.Count > currentStepIndex;
            if (isAnySuccessiveCommandLeft) {
                break;
            }
        }

        if (!isAnySuccessiveCommandLeft) {
            print("All command has been run.");
            StartCoroutine(CheckGameFinished());
            // The end-of-run check runs after its delay, while the local manager is told
            // immediately that all of its commands have run.
            CommandManagerFinishedRunAllCommands(inControlPlayerId);
            return;
        }

        this.collaborationRunCommandCounter = 0;

        // A local function so it can capture the dictionary and step index; the last player to
        // report moves the step on and recurses.
        void OnCurrentAnimationFinished () {
            if (AddCountAndCheckIfAllPlayerAnimFinished()) {
                currentStepIndex++;

                // Clearing the list of a player who reached the end makes every later step skip
                // that player.
                foreach (int playerId in thisTurnReachedEndPointPlayerIds) {
                    if (commandActionsListDict.ContainsKey(playerId)) {
                        commandActionsListDict[playerId].Clear();
                        if (playerId == inControlPlayerId) {
                            CommandManagerFinishedRunAllCommands(inControlPlayerId);
                        }
                    }
                }
                thisTurnReachedEndPointPlayerIds.Clear();

                RunNextCommandSuccessively(inControlPlayerId, commandActionsListDict, currentStepIndex);
            }
        }


        foreach (KeyValuePair<int, List<CommandDetails.CommandActions>> keyValuePair in
                 commandActionsListDict) {
            if (keyValuePair.Value.Count > currentStepIndex) {
                PlayerCtrlBase playerCtrl = GetPlayerCtrl(keyValuePair.Key);

                // Declared inside the loop so that each callback plays on its own player's
                // controller.
                void AfterNextPosPlayerAction (GameMapGeneralInfo.PlayerActionDetails playerActionDetails) {

                    playerCtrl.PlayCommand(playerActionDetails, OnCurrentAnimationFinished);
                }

                // For the local player, the main panel block at the same index is run, so the
                // panel must hold at least as many blocks as the local list.
                if (keyValuePair.Key == inControlPlayerId) {
                    CommandPanelStructure commandPanelStructure = currentInUseCommandManager.GetCommandPanelStructureFromPanelType(
                        CommandManagerDetails.PanelType.MainPanel);

                    CommandOperationModel.OperationStepDetails operationStepDetails =
                        new CommandOperationModel.OperationStepDetails(currentStepIndex,
                            commandPanelStructure.GetCommandStructureChildList()[currentStepIndex].GetComponent<LCActionBlocksAnswer>()
                            , CommandManagerDetails.PanelType.MainPanel);
                    Dictionary<int, CommandOperationModel.OperationStepDetails> dictionary = new Dictionary<int, CommandOperationModel.OperationStepDetails>();
                    dictionary.Add(inControlPlayerId, operationStepDetails);
                    RunCommandManagerCommands(dictionary);
                }

                CommandDetails.CommandActions commandActions = keyValuePair.Value[currentStepIndex];
                GameMapGeneralInfo.PlayerPositionAndDirection currentPlayerPos = playerCtrl.GetCurrentPos();
                // The map works out the action from the player's current position, and the
                // callback then plays it and reports completion.
                gameMapManager.CheckCommand(commandActions, currentPlayerPos, AfterNextPosPlayerAction);
            } else {
                // A player with no command at this step still counts once; with lists of 3 and 1
                // commands, at step 1 the shorter one counts here and the other counts when its
                // animation ends.
                OnCurrentAnimationFinished();
            }
        }
    }

    /// <summary>
    /// A null answer list gives an empty command list.
    /// </summary>
    private List<CommandDetails.CommandActions> GetCommandActionsListFromJson(List<CommandManagerDetails.AnswerJSON> answerJson) {
        List<CommandDetails.CommandActions> list = new List<CommandDetails.CommandActions>();
        if (answerJson != null) {
            for (int i = 0; i < answerJson.Count; i++) {
                list.Add(answerJson[i].GetCommandActions());
            }
        }
        return list;
    }

    IEnumerator RunNextCommandAfterSleep(float sleepSecond, int inControlPlayerId,
        Dictionary<int, List<CommandDetails.CommandActions>> commandActionsListDict, int currentStepIndex) {
        // Delays the first step until the ready-go countdown has finished.
        yield return new WaitForSeconds(sleepSecond);

        RunNextCommandSuccessively(inControlPlayerId, commandActionsListDict, currentStepIndex);
    }


    private void SetCommandToPanel(Dictionary<int, List<CommandDetails.CommandActions>> commandActionsListDict) {
        if (commandActionsListDict == null) {
            return;
        }

        CommandPanelStructure commandPanelStructure = currentInUseCommandManager.GetCommandPanelStructureFromPanelType(
            CommandManagerDetails.PanelType.MainPanel);

        // A panel that already holds blocks is left unchanged.
        if (commandPanelStructure.GetAllLevelChildCount() > 0) {
            return;
        }

        foreach (CommandDetails.CommandActions commandActions in
            commandActionsListDict[Singleton<AccountManager>.instance.AmsId]) {
            currentInUseCommandManager.CreateUserCommandActionAnswerBlock(commandActions, false,
                commandPanelStructure,
                commandPanelStructure.GetAllLevelChildCount());
        }
    }

    IEnumerator HideRunBtnCoroutine() {
        // Waits one frame before calling SetStartButton(true).
        yield return null;
        currentInUseCommandManager.SetStartButton(true);

    }
}
