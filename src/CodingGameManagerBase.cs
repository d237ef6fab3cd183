/*
 * Abstract base for a coding game manager. It holds the map manager, the spawned player
 * controllers split by control type, and the command managers bound to in-control players, and
 * exposes the last awakened instance through Instance. Subclasses call Init, spawn players, call
 * ResetCommandManagers to pair each in-control player with an editor-assigned command manager, and
 * then call ResetCommandManagerAvailableAndPresetCommands to fill their panels.
 * StartRunningCommands and StopRunningCommands toggle the running flag and raise matching events,
 * while GameReady and GameFinished raise theirs; step-by-step running is left to the abstract
 * members. Map data can be fetched from the server and optionally written to a cache file with a
 * checksum record, or read back from such a file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Dallatix.Core;
using SimpleJSON;
using UnityEngine;

public abstract class CodingGameManagerBase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened manager.
    /// </summary>
    public static CodingGameManagerBase Instance;
    public GameMapManagerBase gameMapManager;
    protected bool isGameFinished;
    protected bool isRunningInControlPlayersCommands;
    protected bool isOnPause;

    /// <summary>
    /// Multiplier for animation speed, changed only by SetAnimSpeed; subclasses divide their delays
    /// by it.
    /// </summary>
    protected float animSpeed = 1f;

    // serializable
    public PlayerCtrlBase playerCtrlTemplate;
    public Transform playerCtrlContainer;
    protected Dictionary<int, PlayerCtrlBase> inControlPlayerCtrlDict = new Dictionary<int, PlayerCtrlBase>();
    protected Dictionary<int, PlayerCtrlBase> robotPlayerCtrlDict = new Dictionary<int, PlayerCtrlBase>();
    /// <summary>
    /// Controllers kept across SpawnPlayers calls. Slot i is reused for the i-th spawned player,
    /// and slots beyond the current count stay hidden.
    /// </summary>
    List<PlayerCtrlBase> playerCtrlPool = new List<PlayerCtrlBase>();
    protected List<PlayerCtrlBase> currentAllPlayerCtrlList = new List<PlayerCtrlBase>();
    /// <summary>
    /// Set by SpawnPlayers: the number of all spawned players, and the number of those with the
    /// in-control type.
    /// </summary>
    protected int currentInGamePlayerNo;
    protected int currentInControlPlayerNo;
    /// <summary>
    /// Managers bound to in-control players by ResetCommandManagers, in the dictionary's
    /// enumeration order.
    /// </summary>
    protected List<CommandManagerBase> currentInUseCommandManagerList = new List<CommandManagerBase>();
    /// <summary>
    /// ResetCommandManagers indexes this list by position, so it needs at least as many entries as
    /// there are in-control players.
    /// </summary>
    public List<CommandManagerBase> allCommandManagerList; //command managers to be added on editor

    private void Awake()
    {
        Instance = this;
    }

    public float GetAnimSpeed()
    {
        return animSpeed;
    }

    /// <summary>
    /// Level 2 gives 2.5. Level 1 and any other value fall to the default branch, which gives 1 in
    /// classroom multiplayer mode and 1.5 elsewhere; for example, level 3 gives 1.5 outside
    /// classroom multiplayer.
    /// </summary>
    public void SetAnimSpeed(int speedLevel)
    {
        switch (speedLevel)
        {
            case 1:
            default:
            {
                if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom &&
                    GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer)
                {
                    animSpeed = 1;
                }
                else
                {
                    animSpeed = 1.5f;
                }

                break;
            }
            case 2:
                animSpeed = 2.5f;
                break;
        }
    }

    public bool GetIsGameFinished()
    {
        return isGameFinished;
    }

    public bool GetIsRunningInControlPlayersCommands()
    {
        return isRunningInControlPlayersCommands;
    }


    /// <summary>
    /// Overrides call this first, so both flags start false before a new round is set up.
    /// </summary>
    public virtual void Init()
    {
        isGameFinished = false;
        isRunningInControlPlayersCommands = false;
    }

    //Need user to pass array as parameter
    protected virtual void StartRunningCommands(params object[] commandInfoArray)
    {
        // The flag is set before the event, so handlers already see the run as active.
        isRunningInControlPlayersCommands = true;
        if (startRunningInControlPlayersCommandsEvent != null)
            startRunningInControlPlayersCommandsEvent();
    }

    /// <summary>
    /// The base ignores both parameters; overrides use them to reset positions and save trials.
    /// </summary>
    protected virtual void StopRunningCommands(bool resetPosition, bool isSaveTrial)
    {
        isRunningInControlPlayersCommands = false;
        if (stopRunningInControlPlayersCommandsEvent != null)
            stopRunningInControlPlayersCommandsEvent();
    }

    /// <summary>
    /// Only the flag changes here; overrides add the actual stopping.
    /// </summary>
    public virtual void Pause()
    {
        isOnPause = true;
    }

    public virtual void UnPause()
    {
        isOnPause = false;
    }

    /// <summary>
    /// The base has nothing to clean up and just invokes the callback when one is given.
    /// </summary>
    public virtual void LeaveGameBeforeGameFinished(Action onCodingGameActionDone)
    {
        if (onCodingGameActionDone != null)
        {
            onCodingGameActionDone.Invoke();
        }
    }

    /// <summary>
    /// Every pooled controller is first stopped and hidden. The i-th entry then reuses pool slot i,
    /// or, past the pool's end, a new instance from the template that is added to the pool and
    /// placed under playerCtrlContainer. Each used controller is initialised, shown, counted and
    /// filed by control type, and a duplicate player id makes Dictionary.Add throw.
    /// </summary>
    protected virtual void SpawnPlayers(List<SpawnPlayerDetails> spawnPlayerDetailsList)
    {
        inControlPlayerCtrlDict.Clear();
        robotPlayerCtrlDict.Clear();
        currentAllPlayerCtrlList.Clear();

        currentInGamePlayerNo = 0;
        currentInControlPlayerNo = 0;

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

                playerCtrl.ShowPlayer();

                currentInGamePlayerNo++;

                // Control types other than these two are counted and kept only in
                // currentAllPlayerCtrlList.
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
    /// GameReady and GameFinished each raise their event only when a handler is subscribed.
    /// </summary>
    protected void GameReady()
    {
        if (gameReadyEvent != null)
            gameReadyEvent();
    }

    protected void GameFinished()
    {
        if (gameFinishedEvent != null)
            gameFinishedEvent();
    }

    /// <summary>
    /// Requests the chosen stage's question details, and on success takes the map from the
    /// response's "result" node. onFailure is handed straight to the request, and onSuccess may be
    /// null.
    /// </summary>
    protected void GetMapDataInfoFromServer(bool saveToFile, string saveFileFullPath, bool isChecksumRecordExist,
        Action<LCMapDataInfo> onSuccess, Action<AccountManager.ErrorType> onFailure)
    {
        Action<JSONNode> onSuccessRetrieveQuestionDetail = jsonNode =>
        {
            JSONNode mapNode = jsonNode["result"];
            LCMapDataInfo mapDataInfo = InitMapDataInfo(mapNode, saveToFile, saveFileFullPath, isChecksumRecordExist);
            if (onSuccess != null)
            {
                onSuccess(mapDataInfo);
            }
        };
        AccountManager.Instance.GetQuestionDetails(AccountManager.instance.ChosenStageId,
            onSuccessRetrieveQuestionDetail, onFailure);
    }

    /// <summary>
    /// Reads and parses the whole file; a missing file makes ReadAllText throw.
    /// </summary>
    protected LCMapDataInfo GetMapDataInfoByCacheFile(string cacheFileFullPath)
    {
        print("cacheFileFullPath ::::::::: " + cacheFileFullPath);
        return new LCMapDataInfo(JSON.Parse(File.ReadAllText(cacheFileFullPath)));
    }

    /// <summary>
    /// When saveToFile is set, the directory is created if needed and the map JSON is written. The
    /// stage's checksum record is then updated if it exists or inserted otherwise, both using
    /// GameDataCtx.chosenChecksum. The map info is built from the node in either case.
    /// </summary>
    private LCMapDataInfo InitMapDataInfo(JSONNode mapNode, bool saveToFile, string saveFileFullPath,
        bool isChecksumRecordExist)
    {
        print(mapNode);

        if (saveToFile)
        {
            string saveDirectoryPath = Path.GetDirectoryName(saveFileFullPath);
            if (!Directory.Exists(saveDirectoryPath))
            {
                Directory.CreateDirectory(saveDirectoryPath);
            }

            File.WriteAllText(saveFileFullPath, mapNode.ToString());
            if (isChecksumRecordExist == true)
            {
                Singleton<APICallHandler>.instance.UpdateChecksumById(AccountManager.instance.ChosenStageId,
                    GameDataCtx.chosenChecksum);
            }
            else
            {
                Singleton<APICallHandler>.instance.InsertChecksum(AccountManager.instance.ChosenStageId,
                    GameDataCtx.chosenChecksum);
            }
        }

        return new LCMapDataInfo(mapNode);
    }

    protected void StopAllPlayersAction()
    {
        foreach (PlayerCtrlBase playerCtrl in currentAllPlayerCtrlList)
        {
            playerCtrl.StopPlayerAction();
        }
    }

    protected void InitAllPlayersPos()
    {
        foreach (PlayerCtrlBase playerCtrl in currentAllPlayerCtrlList)
        {
            playerCtrl.SetPlayerToInitPos();
        }
    }

    /// <summary>
    /// Linear search by id; returns null when no controller has that id.
    /// </summary>
    protected PlayerCtrlBase GetPlayerCtrl(int playerId)
    {
        foreach (PlayerCtrlBase playerCtrl in currentAllPlayerCtrlList)
        {
            if (playerCtrl.GetPlayerId() == playerId)
            {
                return playerCtrl;
            }
        }

        return null;
    }

    /// <summary>
    /// Pairs dictionary entries with managers by position: the first entry gets
    /// allCommandManagerList[0], the second gets [1], and so on. The in-use list is cleared first,
    /// so a null dictionary leaves it empty. Ends by stopping every bound manager without saving a
    /// trial.
    /// </summary>
    protected void ResetCommandManagers(Dictionary<int, PlayerCtrlBase> playerCtrlDict)
    {
        currentInUseCommandManagerList.Clear();

        if (playerCtrlDict == null)
        {
            Debug.LogError("playerCtrlDict == null");
            return;
        }

        int index = 0;
        foreach (KeyValuePair<int, PlayerCtrlBase> playerKeyValue in playerCtrlDict)
        {
            allCommandManagerList[index].InitCommandManager(playerKeyValue.Key, playerKeyValue.Value);
            currentInUseCommandManagerList.Add(allCommandManagerList[index]);
            index++;
        }

        StopAllCommandManagerCommands(false);
    }

    /// <summary>
    /// Commands are removed from every panel in one frame, and limits, available commands and
    /// presets are applied on the next frame, after the yield. Start buttons end up off, and
    /// onFinished runs only after every manager has been configured.
    /// </summary>
    protected IEnumerator ResetCommandManagerAvailableAndPresetCommands(int mainPanelCommandLimit,
        List<CommandManagerDetails.CommandsAvailable> availableCommandList,
        JSONArray presetCommandJSONArray, bool isShowMainPanel = true, Action onFinished = null,
        bool isControllStartBtn = true)
    {
        foreach (CommandManagerBase cmdMgr in currentInUseCommandManagerList)
        {
            cmdMgr.RemoveAllCommandsFromAllPanel(isControllStartBtn);
            if (isShowMainPanel)
            {
                cmdMgr.ShowMainPanel();
            }
        }

        yield return null;

        foreach (CommandManagerBase cmdMgr in currentInUseCommandManagerList)
        {
            cmdMgr.SetCommandLimit(CommandManagerDetails.PanelType.MainPanel, mainPanelCommandLimit);
            cmdMgr.ShowCommandsForLevel(availableCommandList);
            cmdMgr.AddPresetCommands(presetCommandJSONArray);
            cmdMgr.SetStartButton(false);
        }

        if (onFinished != null)
        {
            onFinished.Invoke();
        }
    }

    /// <summary>
    /// Passes false as the first argument to every manager, together with isSaveTrial.
    /// </summary>
    protected void StopAllCommandManagerCommands(bool isSaveTrial)
    {
        foreach (CommandManagerBase cmdMgr in currentInUseCommandManagerList)
        {
            cmdMgr.StopRunningSimulation(false, isSaveTrial);
        }
    }

    public List<CommandManagerBase> GetAllInUseCommandManagers()
    {
        return currentInUseCommandManagerList;
    }

    /// <summary>
    /// Searches every editor-assigned manager, bound or not, and returns the first whose player id
    /// matches, or null if none does.
    /// </summary>
    public CommandManagerBase GetCommandManager(int playerId)
    {
        foreach (CommandManagerBase cmd in allCommandManagerList)
        {
            if (cmd.GetPlayerId() == playerId)
            {
                return cmd;
            }
        }

        return null;
    }

    /// <summary>
    /// Order follows currentInUseCommandManagerList, so index i holds the operation of the i-th
    /// bound manager.
    /// </summary>
    protected List<CommandOperationModel.WholeOperation> GetWholeOperationListByCommandManagers()
    {
        List<CommandOperationModel.WholeOperation> wholeOperationList =
            new List<CommandOperationModel.WholeOperation>();
        foreach (CommandManagerBase manager in currentInUseCommandManagerList)
        {
            CommandOperationModel.WholeOperation result = manager.GetCurrentWholeOperation();
            wholeOperationList.Add(result);
        }

        return wholeOperationList;
    }

    /// <summary>
    /// With one player, manager 0 wins and stops. In classroom multiplayer every manager stops and
    /// saves its trial; in any other mode they stop without saving.
    /// </summary>
    public void CommandManagersGameEnd()
    {
        if (this.currentInGamePlayerNo == 1)
        {
            currentInUseCommandManagerList[0].WinAndStopSimulation(true);
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom &&
                 GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer)
        {
            StopAllCommandManagerCommands(true);
        }
        else
        {
            StopAllCommandManagerCommands(false);
        }
    }

    /// <summary>
    /// Spawn input for one player: start position and facing, id, control type, and whether sound
    /// effects play.
    /// </summary>
    protected class SpawnPlayerDetails
    {
        public GameMapGeneralInfo.PlayerPositionAndDirection initPos;
        public int playerId;
        public PlayerCtrlEnum.ControlType controlType;
        public bool isPlaySFX;

        public SpawnPlayerDetails(GameMapGeneralInfo.PlayerPositionAndDirection initPos, int playerId,
            PlayerCtrlEnum.ControlType controlType, bool isPlaySFX)
        {
            this.initPos = initPos;
            this.playerId = playerId;
            this.controlType = controlType;
            this.isPlaySFX = isPlaySFX;
        }
    }

    protected abstract object[] GetPlayerAdditionalConfigArray(SpawnPlayerDetails spawnPlayerDetails);

    public abstract bool CheckIsAbleToDragCommands();
    public abstract void EndPointReached(int playerId);
    protected abstract void ResetCommandManagersToReadyToRunCommands();
    protected abstract void RunCommandManagerCommands(Dictionary<int, CommandOperationModel.OperationStepDetails> operationStepDetailsDict);

    protected abstract void CommandManagerFinishedRunAllCommands(int playerId);

    //=================Event================
    public event Action gameReadyEvent;
    public event Action gameFinishedEvent;

    /// <summary>
    /// Raised by StartRunningCommands and StopRunningCommands after the running flag changes.
    /// </summary>
    public event Action startRunningInControlPlayersCommandsEvent;
    public event Action stopRunningInControlPlayersCommandsEvent;
}
