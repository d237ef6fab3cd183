using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

public abstract class CommandManagerBase : MonoBehaviour
{
    protected int playerId = -1;
    protected PlayerCtrlBase playerCtrl;

    private List<BoxCollider> hitColliderOrderedList = new List<BoxCollider>();
    private List<BoxCollider> virtuallyAddedHitCollider = new List<BoxCollider>();
    protected bool isAnyCommandDragging = false;


    // Opened container check
    protected bool isWithChildBlockContainerOpened = false;
    protected IWithContainerActionBlockAnswer containerOpenedWithChildBlock;


    // Command panel related
    protected Dictionary<CommandManagerDetails.PanelType, CommandPanelStructure> panelStructureDict;

    protected Dictionary<CommandManagerDetails.PanelType, int> commandLimitDict = new Dictionary<CommandManagerDetails.PanelType, int>();
    protected Dictionary<CommandManagerDetails.PanelType, int> currentCommandCountDict = new Dictionary<CommandManagerDetails.PanelType, int>();

    protected LCActionBlocksAnswer cachedCommandToMove = null; // Only for re-try the simulation, keeping the command inside the panel.
    protected CommandStructureBase cachedCommandParent;  // Command parent
    protected int cachedCommandChildIndex = -1; // Command index in parent

    public int GetPlayerId()
    {
        return this.playerId;
    }

    public PlayerCtrlBase GetplayerCtrl()
    {
        return this.playerCtrl;
    }

    public bool GetIsAnyCommandDragging()
    {
        return this.isAnyCommandDragging;
    }

    public void SetIsAnyCommandDragging(bool isCommandDragging)
    {
        this.isAnyCommandDragging = isCommandDragging;
    }

    // Returns the youngest hit collider
    public BoxCollider GetLastHitCollider()
    {
        // The list is ordered oldest first, so the last element is the most recent hit. It returns
        // null when nothing is being touched.
        if (hitColliderOrderedList != null && hitColliderOrderedList.Count > 0)
        {
            return hitColliderOrderedList[hitColliderOrderedList.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// The container reference is kept only while the container is open. Closing it always clears
    /// the reference, whatever block is passed in.
    /// </summary>
    public void SetWithChildBlockContainerOpen(bool isOpen, IWithContainerActionBlockAnswer withChildBlock)
    {
        this.isWithChildBlockContainerOpened = isOpen;

        if (isOpen)
        {
            this.containerOpenedWithChildBlock = withChildBlock;
        }
        else
        {
            this.containerOpenedWithChildBlock = null;
        }
    }

    protected bool CheckIsWithChildBlock(Transform commandTransform)
    {
        LCActionBlocksAnswer actionBlocksAnswer = commandTransform.GetComponent<LCActionBlocksAnswer>();
        return CheckIsWithChildBlock(actionBlocksAnswer);
    }

    /// <summary>
    /// Returns false for a null answer, so calling this on a transform with no LCActionBlocksAnswer
    /// component is not an error.
    /// </summary>
    protected bool CheckIsWithChildBlock(LCActionBlocksAnswer actionBlocksAnswer)
    {
        if (actionBlocksAnswer == null)
        {
            return false;
        }

        if (CommandMapping.WithChildCommandActionList.Contains(actionBlocksAnswer.GetCommandAction()))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks whether the drop index a caller computed agrees with the block the pointer last
    /// touched. When dragging downward within the panel (targetNewPos &gt; originalPos), the new
    /// index must equal the hit block's index. Otherwise it must be one past it. For example,
    /// hitting the block at index 2 when dragging down means targetNewPos must be 2, and when
    /// dragging up (or from outside the panel, originalPos -1) it must be 3.
    /// </summary>
    public bool CheckIsCommandObjectPlacedAtCorrectPos(BoxCollider lastHitCollider, int originalPos, int targetNewPos)
    {
        if (lastHitCollider != null)
        {
            LCActionBlocksAnswer detectedCommand = lastHitCollider.GetComponent<LCActionBlocksAnswer>();
            if (detectedCommand != null)
            {
                // Command hit was another command(could be panel command) object
                if (targetNewPos > originalPos && originalPos != -1)
                {
                    if (detectedCommand.GetSelfCommandStructureChildIndex() == targetNewPos)
                    {
                        return true;
                    }
                }
                else // Dragging to up direction, replacing detected command's position
                {
                    if (detectedCommand.GetSelfCommandStructureChildIndex() + 1 == targetNewPos)
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Command hit was panel itself(no command object below the last drag position)
                // Check it's drag new index is 0
                if (targetNewPos == 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void SetCommandLimit(CommandManagerDetails.PanelType panelType, int commandLimit)
    {
        if (commandLimitDict.ContainsKey(panelType))
        {
            commandLimitDict[panelType] = commandLimit;
        }
        else
        {
            commandLimitDict.Add(panelType, commandLimit);
        }
    }

    /// <summary>
    /// Returns -1 when no limit has been set for the panel. CheckIfExceedCommandLimit treats -1 as
    /// unlimited, so a limit of -1 set through SetCommandLimit also means unlimited.
    /// </summary>
    protected int GetCommandLimit(CommandManagerDetails.PanelType panelType)
    {
        if (commandLimitDict.ContainsKey(panelType))
        {
            return commandLimitDict[panelType];
        }
        else
        {
            return -1;
        }
    }

    protected void SetCurrentCommandCount(CommandManagerDetails.PanelType panelType, int count)
    {
        if (currentCommandCountDict.ContainsKey(panelType))
        {
            currentCommandCountDict[panelType] = count;
        }
        else
        {
            currentCommandCountDict.Add(panelType, count);
        }
    }

    protected void ResetCurrentCommandCount()
    {
        currentCommandCountDict.Clear();
    }

    public int GetCurrentMainPanelCommandCount()
    {
        // Shorthand for the main panel's running count; it reads 0 until a count has been stored
        // for that panel.
        return GetCurrentCommandCount(CommandManagerDetails.PanelType.MainPanel);
    }

    /// <summary>
    /// Returns 0 for a panel with no stored count, so it matches the state after
    /// ResetCurrentCommandCount.
    /// </summary>
    protected int GetCurrentCommandCount(CommandManagerDetails.PanelType panelType)
    {
        if (currentCommandCountDict.ContainsKey(panelType))
        {
            return currentCommandCountDict[panelType];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns true when any panel with a stored count is above its limit. Panels that have never
    /// had a count set are not checked.
    /// </summary>
    protected bool CheckIfCurrentlyExceedCommandLimit()
    {
        foreach (KeyValuePair<CommandManagerDetails.PanelType, int> pair in currentCommandCountDict)
        {
            if (CheckIfExceedCommandLimit(pair.Key, pair.Value))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A limit of -1 means no limit has been set for the panel, so it never counts as exceeded. The
    /// limit itself is allowed: with a limit of 5, a count of 5 passes and a count of 6 fails.
    /// </summary>
    protected bool CheckIfExceedCommandLimit(CommandManagerDetails.PanelType panelType, int targetCount)
    {
        int limit = GetCommandLimit(panelType);

        if (limit == -1)
        {
            return false;
        }

        if (targetCount > limit)
        {
            return true;
        }

        return false;
    }

    protected void ConfirmAddCommand(LCActionBlocksAnswer commandToMove, CommandStructureBase moveToParent, int moveToChildIndexBaseOnNoTransferStatus, bool isStructureChanged = true)
    {
        // Any pending cached removal is dropped first, so that one stored position cannot later
        // restore a block that has already been placed again.
        ClearCommandCaching();

        // This is read before the transfer, because after TransferCommandStructure the parent
        // would always be set and the origin would be lost.
        bool isOriginallyFromCommandPanel = commandToMove.GetCommandStructureParent() != null;

        int moveToChildIndex = moveToChildIndexBaseOnNoTransferStatus;

        if(isStructureChanged)
        { 
            // Structure transfer will caused a difficult problem to handle
            // When handling caching command recovery, no matter the caching command was, 1. in another parent (move structure back by using caced parent) 
            // 2. in the same parent(implement insert at index and caculate for no transfer structure) all it requires is doing insert at child index
            // And even when transfering from a parent to another parent, the new parent is probably a panel itself, its child count will then be affected.
            moveToChildIndex = CommandStructureBase.TransferCommandStructure(commandToMove, moveToParent, moveToChildIndexBaseOnNoTransferStatus);
        }
        
        // The index used for display is the one returned by the transfer when the structure
        // changed. Otherwise it is the caller's index, which is already right for a restore from
        // the cache.
        DisplayAddCommand(commandToMove, moveToParent, moveToChildIndex, isOriginallyFromCommandPanel);
    }

    public void RemoveCommandWithCaching(LCActionBlocksAnswer commandToRemove)
    {
        // The parent and index must be saved before the display removal runs, so that
        // ResetCommandFromCaching can put the block back exactly where it was.
        SaveCommandCaching(commandToRemove);

        DisplayRemoveCommandWithCaching(commandToRemove);
    }

    public void ConfirmRemoveCommand(LCActionBlocksAnswer commandToRemove)
    {
        ClearCommandCaching();

        List<LCActionBlocksAnswer> removedCommandList = new List<LCActionBlocksAnswer>();

        // A command with no structure parent has never been placed in a panel, so only the command
        // itself is reported as removed.
        if (commandToRemove.GetCommandStructureParent() == null)
        {
            removedCommandList.Add(commandToRemove);

            DisplayConfirmRemoveCommand(removedCommandList, false);
        }
        else
        {
            // With a parent, the structure removal can return more than one block, such as a loop
            // together with its children. Every block it returns is reported as removed.
            List<CommandStructureBase> removedCommandStructureList = CommandStructureBase.RemoveCommandStructure(commandToRemove);

            if (removedCommandStructureList != null)
            {
                foreach (CommandStructureBase commandStructure in removedCommandStructureList)
                {
                    // This cast assumes every structure handed back by the removal is an
                    // LCActionBlocksAnswer. Any other type would throw an InvalidCastException
                    // here.
                    removedCommandList.Add((LCActionBlocksAnswer)commandStructure);
                }
            }

            DisplayConfirmRemoveCommand(removedCommandList, true);
        }
    }

    /// <summary>
    /// Restores the command stored by RemoveCommandWithCaching. It returns false when nothing is
    /// cached, either because nothing was removed or because a later add or confirmed removal
    /// cleared the cache.
    /// </summary>
    public bool ResetCommandFromCaching()
    {
        if (cachedCommandToMove == null)
        {
            return false;
        }

        // The structure is not transferred here (isStructureChanged is false), because the command
        // kept its parent link while it was only displayed as removed. Only the display is put
        // back at the cached index.
        ConfirmAddCommand(cachedCommandToMove, cachedCommandParent, cachedCommandChildIndex, false);

        return true;
    }

    /// <summary>
    /// Only one command is cached at a time, so a second cached removal overwrites the first and
    /// only the latest removal can be restored.
    /// </summary>
    private void SaveCommandCaching(LCActionBlocksAnswer actionBlockAnswer)
    {
        cachedCommandToMove = actionBlockAnswer;
        cachedCommandParent = actionBlockAnswer.GetCommandStructureParent();
        cachedCommandChildIndex = actionBlockAnswer.GetSelfCommandStructureChildIndex();
    }

    private void ClearCommandCaching()
    {
        cachedCommandToMove = null;
        cachedCommandParent = null;
        cachedCommandChildIndex = -1;
    }

    /// <summary>
    /// Matches the exact type only, so a subclass of CommandPanelStructure does not count as a
    /// panel here.
    /// </summary>
    protected bool CheckIsPanelStructure(CommandStructureBase commandStructure)
    {
        if (commandStructure.GetType() == typeof(CommandPanelStructure))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks the panel up by reference. A structure that is not in the dictionary falls back to
    /// MainPanel, so it cannot be told apart from the main panel.
    /// </summary>
    protected CommandManagerDetails.PanelType GetPanelTypeFromPanelStructure(CommandPanelStructure commandStructure)
    {
        foreach (KeyValuePair<CommandManagerDetails.PanelType, CommandPanelStructure> pair in panelStructureDict)
        {
            if (pair.Value == commandStructure)
            {
                return pair.Key;
            }
        }

        return CommandManagerDetails.PanelType.MainPanel;
    }

    /// <summary>
    /// Returns null when the panel type has no structure registered by ResetPanelStructure.
    /// </summary>
    public CommandPanelStructure GetCommandPanelStructureFromPanelType(CommandManagerDetails.PanelType panelType)
    {
        foreach (KeyValuePair<CommandManagerDetails.PanelType, CommandPanelStructure> pair in panelStructureDict)
        {
            if (pair.Key == panelType)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Any unlisted panel type maps to the main panel.
    /// </summary>
    protected MicroBehaviourEnum.Panel GetPanelInMicroBehaviorEquivalent(CommandManagerDetails.PanelType panelType)
    {
        switch (panelType)
        {
            case CommandManagerDetails.PanelType.FunctionOne:
                return MicroBehaviourEnum.Panel.Function1;

            case CommandManagerDetails.PanelType.FunctionTwo:
                return MicroBehaviourEnum.Panel.Function2;

            case CommandManagerDetails.PanelType.MainPanel:
            default:
                return MicroBehaviourEnum.Panel.Main;
        }
    }

    // Returns false if a newly dragging command should not be accessible, which happens when another block is snapped into a container that only takes one slot
    // For instance: second command into two steps loop
    public abstract bool CheckIsAbleToDragCommands(CommandDetails.CommandActions commandActyionToDrag);

    public abstract void CreateUserCommandActionAnswerBlock(CommandDetails.CommandActions commandActions, bool isLocked, CommandStructureBase moveToParent, int moveToIndex);

    // Force main panel to be shown when calling this function
    public abstract void ShowMainPanel();

    public abstract void OpenNonMainPanel(CommandManagerDetails.PanelType openPanelType);
    public abstract void CloseNonMainPanel(CommandManagerDetails.PanelType closePanelType);

    // Create a commandActionAnswerBlock(same with command in pool to be drop) and returns it
    public abstract GameObject CreateCommandActionAnswerBlock(CommandDetails.CommandActions commandAction, bool isLocked);

    public abstract void HideAllLineIndicator();

    // Move Structure and UI structure relation of a block and its child if any, make it stick to closest container by snapping depends the container's type,
    // Also handles any block highlight state in container
    // Be called from LCActionBlocksAnswer to handle highlighting and update position nicely when conditions are met
    public abstract void StickToContainer(LCActionBlocksAnswer draggingBlock);

    // Handle normal flow when ending a drag and drop
    public abstract void CommandDragEnd();

    // Adds a command to add(from command pool), to parent (can be a panel, a loop, a if), and its child index
    public abstract void DisplayAddCommand(LCActionBlocksAnswer commandToAdd, CommandStructureBase addToParent, int addToChildIndex, bool isOriginallyFromCommandPanel);

    // Displays the removal of a command whose position has been cached
    public abstract void DisplayRemoveCommandWithCaching(LCActionBlocksAnswer commandToRemove);

    // Displays the confirmed removal of the given commands
    public abstract void DisplayConfirmRemoveCommand(List<LCActionBlocksAnswer> commandToRemove, bool isOriginallyFromCommandPanel);

    // Set the rect transform of just dragging object, push the object to root panel (if it's not)
    public abstract void SetStartDraggingBlockSizeAndAnchor(LCActionBlocksAnswer block, Vector3 startDraggingPos, bool isLocked, bool isDisplayOutscreen = false);

    // Returns the current index in panel child, it's the command's siblings index among panel childs
    public abstract int GetCurrentPositionInPanel(GameObject commandButton);
    public abstract MicroBehaviourEnum.Panel GetCurrentPanelInMicroBehaviorEquivalent();

    // Func that handles show/hide start button(for red flash cue)
    public abstract void SetStartButton(bool isForceHideButton = false);

    //win and stop simulation
    public abstract void WinAndStopSimulation(bool isSaveTrial);

    // The results

    public abstract CommandManagerDetails.ResultTrialsJSON GetEntireGameResult();

    public abstract CommandManagerDetails.ResultStarConditionJson GetResultStarConditionJson();

    public abstract void RemoveAllCommandsFromAllPanel(bool isControllStartBtn = true);

    // ----------------------
    // COMMAND CONTROLLING
    // ----------------------

    public abstract void ResetAndReadyToRunCommands();

    // --------------
    // COMMAND RUN
    // --------------

    // Running by order index wise. 
    // The operation step is passed as param rather than a static class var, 
    // as static causes problem when running same command concatenated and concurrently(sound cue for repeated various actions)
    public abstract void RunCommand(CommandOperationModel.OperationStepDetails operationStepDetails);

    // To process extra events after running all commands and reaching the end, like win game sequence and so on
    public abstract void FinishedRunAllCommands();


    //------
    // STOP
    //------


    // Stop by x clicks on stop button, or by win automatically.
    public abstract void StopRunningSimulation(bool resetPosition, bool isSaveTrial);


    //------------------
    // ADD PRESET COMMANDS
    //------------------



    public abstract void AddPresetCommands(SimpleJSON.JSONArray presetCommands);

    //----------------------------
    // Command Limit Controls
    //----------------------------

    public abstract void ShowCommandsForLevel(List<CommandManagerDetails.CommandsAvailable> availableCommandList);

    public abstract CommandOperationModel.WholeOperation GetCurrentWholeOperation();

    // Add sub panel structures and set dictionary, also init the panel structure with zeros
    // If extra panel added, override this func as well to add their panel structure init(as structure is identical as all panels share CommandPanelStructure...)
    protected abstract void ResetPanelStructure();

    public abstract CommandManagerDetails.EntireAnswerJSON GetAnswerJson(CommandManagerDetails.PanelType panelToLoop);

    public abstract string GetAnswerJSONString(CommandManagerDetails.PanelType panelToLoop);

    //----------------
    // HIT COLLIDER
    //----------------

    // Usage: called from simulation class and LCCommand class on pointer down
    public virtual void InitCommandManager(int playerId, PlayerCtrlBase playerCtrl)
    {
        this.playerId = playerId;
        this.playerCtrl = playerCtrl;

        // Panel structures are rebuilt before hit tracking is cleared, so a re-initialised manager
        // starts with empty panels and no leftover hits.
        ResetPanelStructure();
        ClearHitCollider();
    }

    // The last hit one is the youngest
    // Usage: called by PlayerCtrl COLLIDER TRIGGERED detection
    public virtual void AddLastHitCollider(BoxCollider lastHitCollider, Vector3 justHitLastHitObjectPos)
    {
        // Clear any any virtual added collider to be prepared for adding justHitCollider
        RemoveVirtuallyAddedHitColliders();

        // Clear repeated dragging over, remove first if exists friendly: if A B C, A C B, B C cases
        if (hitColliderOrderedList.Contains(lastHitCollider))
        {
            hitColliderOrderedList.Remove(lastHitCollider);
        }

        hitColliderOrderedList.Add(lastHitCollider);
    }

    public virtual void RemoveHitCollider(BoxCollider hitCollider)
    {
        // Clear any any virtual added collider to be prepared for adding justHitCollider
        RemoveVirtuallyAddedHitColliders();

        if (hitColliderOrderedList.Contains(hitCollider))
        {
            hitColliderOrderedList.Remove(hitCollider);
        }
    }

    /// <summary>
    /// Both lists are cleared together. Otherwise stale virtual entries would later remove
    /// colliders added afterwards.
    /// </summary>
    public virtual void ClearHitCollider()
    {
        hitColliderOrderedList.Clear();
        virtuallyAddedHitCollider.Clear();
    }

    // To be used when an other collider detected but safe quit requires to take the (overlapping) collider as if it's the last hit collider
    // Removes the virtual added collider only when onTriggerExit and every onTriggerEnter! 
    protected void VirtuallyAddLastHitCollider(BoxCollider lastHitCollider)
    {
        RemoveVirtuallyAddedHitColliders();

        bool isAlreadyInList = false;
        if (hitColliderOrderedList.Contains(lastHitCollider))
        {
            isAlreadyInList = true;
            hitColliderOrderedList.Remove(lastHitCollider);
        }

        hitColliderOrderedList.Add(lastHitCollider);

        if (!isAlreadyInList)
        {
            virtuallyAddedHitCollider.Add(lastHitCollider);
        }
    }

    /// <summary>
    /// Removes only the colliders added virtually. A real collider that was re-added virtually was
    /// never recorded as virtual, so it stays in the list.
    /// </summary>
    private void RemoveVirtuallyAddedHitColliders()
    {
        foreach (BoxCollider virtuallyAddedCollider in virtuallyAddedHitCollider)
        {
            hitColliderOrderedList.Remove(virtuallyAddedCollider);
        }

        virtuallyAddedHitCollider.Clear();
    }

    //-------------------------------
    // Prefab Getter in scene object
    //-------------------------------

    public abstract GameObject GetTempLoopIfContainer();
    public abstract GameObject GetCommandsAnswerContainer();
}

public class CommandManagerDetails
{
    public class CommandsAvailable
    {
        public CommandDetails.CommandActions commandAction;
        public int limit;

        public CommandsAvailable(CommandDetails.CommandActions commandAction, int limit)
        {
            this.commandAction = commandAction;
            this.limit = limit;
        }

        public CommandsAvailable() { }
    }

    // Stands for block parent that need spacing adjust depending on its parent
    public enum BlockParent
    {
        RootParent, // Its child won't have a spacing adjustion
        OneLoopOrIf, // Loop and If blocks must be in a container inside the root, which is one layer of "inside loop/if"
        TwoLoopOrIf, // Loop and If blocks can also be inside loop/if another layer of "inside loop/if"
    };

    public enum PanelType
    {
        MainPanel, // For main panel
        FunctionOne, // For sub function panel
        FunctionTwo, // For sub function panel
    };

    /// <summary>
    /// Nesting stops at two layers. Asking for the layer below TwoLoopOrIf, or any unlisted value,
    /// returns TwoLoopOrIf again.
    /// </summary>
    public static BlockParent GetNextLevelBlockParent(BlockParent blockParent)
    {
        switch (blockParent)
        {
            case BlockParent.RootParent:
                return BlockParent.OneLoopOrIf;

            case BlockParent.OneLoopOrIf:
            default:
                return BlockParent.TwoLoopOrIf;
        }
    }

    [System.Serializable]
    public class EntireAnswerJSON
    {
        public List<AnswerJSON> answer;

        public EntireAnswerJSON()
        {
            answer = new List<AnswerJSON>();
        }

        /// <summary>
        /// Builds a flat answer with no loop counts, conditions or children. The order field is
        /// numbered from 1, so three actions get orders 1, 2 and 3. A null or empty list gives an
        /// empty answer rather than null.
        /// </summary>
        public EntireAnswerJSON(List<CommandDetails.CommandActions> commandActionOrderedList)
        {
            answer = new List<AnswerJSON>();

            if (commandActionOrderedList == null || commandActionOrderedList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < commandActionOrderedList.Count; i++)
            {
                // id is set to 0 as no more information needs to be stored for stimulus
                answer.Add(new AnswerJSON(id: 0, order: i + 1, actionId: (int)commandActionOrderedList[i], count: 0, condition: 0, child: null));
            }
        }

        /// <summary>
        /// This overload leaves the answer list null, unlike the other constructors, which always
        /// create it.
        /// </summary>
        public EntireAnswerJSON(CommandPanelStructure commandPanelStructure)
        {

        }
    }

    [System.Serializable]
    public class AnswerJSON
    {
        //id = id and order is exactly the same info.
        public int id;
        public int order;

        public int actionId;
        public int count;//loopCount
        public int condition;//ifCondition
        public List<AnswerJSON> child;

        public AnswerJSON() { }

        public AnswerJSON(int id, int order, int actionId, int count, int condition, List<AnswerJSON> child)
        {
            this.id = id;
            this.order = order;

            this.actionId = actionId;
            this.count = count;
            this.condition = condition;
            this.child = child;
        }

        public CommandDetails.CommandActions GetCommandActions()
        {
            return (CommandDetails.CommandActions)actionId;
        }

        public void SetActionId(CommandDetails.CommandActions commandAction)
        {
            this.actionId = (int)commandAction;
        }

        /// <summary>
        /// The numbers 1 to 5 and 999 map to loop types. Any other count, including 0, is read as a
        /// single loop.
        /// </summary>
        public CommandDetails.LoopTypeEnum GetLoopTypeEnum()
        {
            switch (count)
            {
                case 1:
                    return CommandDetails.LoopTypeEnum.LoopCountOne;

                case 2:
                    return CommandDetails.LoopTypeEnum.LoopCountTwo;

                case 3:
                    return CommandDetails.LoopTypeEnum.LoopCountThree;

                case 4:
                    return CommandDetails.LoopTypeEnum.LoopCountFour;

                case 5:
                    return CommandDetails.LoopTypeEnum.LoopCountFive;

                case 999:
                    return CommandDetails.LoopTypeEnum.LoopCountInfinity;

                default:
                    return CommandDetails.LoopTypeEnum.LoopCountOne;
            }
        }

        /// <summary>
        /// Conditions 1 to 4 map to if types. Any other value, including 0, is read as CanGoLeft.
        /// </summary>
        public CommandDetails.IfTypeEnum GetIfTypeEnum()
        {
            switch (condition)
            {
                case 1:
                    return CommandDetails.IfTypeEnum.GoodCrystal;

                case 2:
                    return CommandDetails.IfTypeEnum.CanGoLeft;

                case 3:
                    return CommandDetails.IfTypeEnum.CanGoRight;

                case 4:
                    return CommandDetails.IfTypeEnum.CantGoForward;

                default:
                    return CommandDetails.IfTypeEnum.CanGoLeft;
            }
        }
    }

    [System.Serializable]
    public class ResultTrialsJSON
    {
        public List<ResultTrialJSON> trialsList;

        public ResultTrialsJSON()
        {
            trialsList = new List<ResultTrialJSON>();
        }

        public void Clear()
        {
            trialsList.Clear();
        }

        /// <summary>
        /// Returns 0 when there are no trials or when every trial collected no stars.
        /// </summary>
        public int GetMaxStarCollected()
        {
            int maxStar = 0;

            foreach(ResultTrialJSON trial in trialsList)
            {
                if(trial.starCollected > maxStar)
                {
                    maxStar = trial.starCollected;
                }
            }

            return maxStar;
        }
    }

    [System.Serializable]
    public class ResultTrialJSON
    {
        public List<AnswerJSON> answer;

        public int starCollected;
        public int collectablesCollected;
        public int timeSpend;
        public int order;
    }

    [System.Serializable]
    public class CollaborationAnswerJson
    {
        public List<CollaborationPlayerCommands> playerCommands;
    }

    [System.Serializable]
    public class CollaborationPlayerCommands
    {
        public int amsID;
        public List<AnswerJSON> answers;
    }

    [System.Serializable]
    public class ResultStarConditionJson
    {
        public int numberOfCommands;
        /// <summary>
        /// Dictionary fields are not serialised by Unity's JsonUtility, so these two are left out
        /// if the object is serialised that way.
        /// </summary>
        public Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> loopConditionDict;
        public Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> ifConditionDict;
        public int functionOneCount;
        public int functionTwoCount;

        public ResultStarConditionJson(
            int numberOfCommands,
            Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> loopConditionDict,
            Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> ifConditionDict,
            int functionOneCount,
            int functionTwoCount)
        {
            this.numberOfCommands = numberOfCommands;
            this.loopConditionDict = loopConditionDict;
            this.ifConditionDict = ifConditionDict;
            this.functionOneCount = functionOneCount;
            this.functionTwoCount = functionTwoCount;
        }
    }
}

public abstract class CommandUIManagerBase : MonoBehaviour
{
    [Header("CommandUIManagerBase")]
    [Space(5)][Header("Function Images")]
    public Sprite functionOneBlockSprite;
    public Sprite functionOneBlockDimSprite;
    public Sprite functionTwoBlockSprite;
    public Sprite functionTwoBlockDimSprite;

    // ----------------------------
    // Default settings used by CommandUIManagerBase
    // ----------------------------
    // Panel in play mode, how much in extra space the second panel should occupy in percentage (from 0 to 1)
    protected abstract float GetPanelSliderBorderPercentageInPlayMode();
    // Root layer command block width
    protected abstract float GetLayerZeroCommandWidthInsidePanel();
    // Loop or If command block width
    protected abstract float GetLayerOneCommandWidthInsidePanel();
    // Loop or If command block width
    protected abstract float GetLayerTwoCommandWidthInsidePanel();
    // Command x offset inside root
    protected abstract float GetCommandPosXOffsetInRoot();
    // Command y spacing inside root
    protected abstract float GetCommandYSpacingOffsetInRoot(); 
    protected abstract float GetCommandBottomSpacingInRoot(); 
    // Loop/If child command x offset inside unit
    protected abstract float GetLayerOneCommandPosXOffsetInsideLoopIf(); 
    protected abstract float GetLayerTwoCommandPosXOffsetInsideLoopIf();
    // Loop/If child command y spacing inside unit
    protected abstract float GetCommandYSpacingOffsetInsideLoopIf();
    protected abstract float GetCommandBottomSpacingInsideLoopIf();

    // Every tube link should be from command's left pos to the child's left pos, which let different layer command width having different tube's link gap 
    // These other function are used to find the CommandTubeLink width
    protected abstract float GetLayerZeroCommandTubeLockWidth(); 
    protected abstract float GetLayerOneCommandTubeLockWidth();
    protected abstract float GetLayerTwoCommandTubeLockWidth();

    // Command Block BoxColliders are sized in a different rule, compare to the UI(which can have anchorMin setting to control its size by its parent and even more complex of a hierarchy/different parent rectTransform) 
    // To simplify the calculations, we force the collider to have its width in the same length as inside panel mode
    // And it's height changes with the commandYOffset variable, this default height value below is for a commandYOffset value at 256
    // Also if it's in a container(using tempLoopIfContainer), add the height for scrollView's small clippingRect
    protected abstract float GetCommandBlockColliderInPanelHeight();
    protected abstract float GetCommandBlockColliderDraggingHeight();
    // Control the BlockCollider size(for loop or if) to prevent too-early hit
    protected abstract float GetLoopIfCommandBlockColliderRightBuffer();
    protected abstract float GetLoopIfCommandBlockColliderPosY();
    // Control the BlockCollider size(for all dragging command) to prevent too-early hit
    protected abstract float GetCommandDraggingWidthBuffer();

    // Check normal pos value like: 0.08 and 1.0 (normally in the range of min: 0 max: 1)
    protected abstract float GetScrollRectValueSimilarRange();

    public abstract void ShowRunButton(bool isEnableButton = true, bool isInteractable = true);
    public abstract void HideRunStopButton();
    public abstract void ShowRunningCommandsBtn(); // show stop button
    public abstract void ShowNotRunningCommandsBtn(); // show run button
    protected abstract void OnLangChanged();
    /// <summary>
    /// Language-dependent text is applied once on Init. Subclasses that override this should call
    /// the base so the text is still set.
    /// </summary>
    public virtual void Init()
    {
        this.OnLangChanged();
    }

    public abstract GameObject GetMainPanelObject();

    public abstract GameObject GetPanelObject(CommandManagerDetails.PanelType panelType);
    public abstract bool CheckIsPanelScrollRectOnTop(CommandManagerDetails.PanelType panelType);
    public abstract GameObject GetContainerObject(LCCommandManager.ContainerType containerType);

    public abstract void HidePanel(CommandManagerDetails.PanelType panelToHide);
    public abstract void ShowPanel(CommandManagerDetails.PanelType panelToHide);

    public abstract GameObject GetFirstBarLine(CommandManagerDetails.PanelType panel);
    public abstract void SetMainPanelCurrentStepCount(CommandManagerDetails.PanelType type, int currentCount, int limitCount);
    public abstract float GetCommandYSpacingOffset(CommandManagerDetails.BlockParent blockParent);
    public abstract float GetCommandBottomSpacing(CommandManagerDetails.BlockParent blockParent);

    // ------------------------
    // UI and block update during running command events
    // ------------------------

    // Called at the end of running commands(or when stopping them)
    public abstract void ResetPanelRunningCommandDisplay();

    // Change panel scroll view to default so that the running commands can be visible
    public abstract void ResetScrollsVerticalNormPos();

    // Find the dynamic item pos inside main panel command list, and update the running command pointer halo icon based on the command action
    public abstract void SetPanelRunningCommandDisplay(CommandOperationModel.OperationStepDetails operationStepDetails);

    public abstract void SetPanelFinishedRunningCommandDisplay();

    // Return new child's blockRect.localPos.y
    public abstract float AdjustInPanelBlockRectAndPos(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent blockParent, float localPosY);

    // Finally refresh and set the panel scrollRect vertical fit (y size)
    // When a block is being dragging, a nove=well/root layer block should not need to scroll up/down
    // Yet when a child box in a parent is being dragging into a panel, we should still adjust the panel size to fit as we need it to show the scroll bar
    public abstract void SetCommandPanelScrollRectSize(float commandsTotalHeight, CommandManagerDetails.PanelType panelType);

    // Set blockRect and Collider depends on its commandAction & parent nature and child index
    public abstract void SetInPanelBlockRectAndCollider(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent blockParent);

    // Set the rect transform of just dragging object, push the object to root panel (if it's not)
    public abstract void SetStartDraggingBlockSizeAndAnchor(LCActionBlocksAnswer block, Vector3 startDraggingPos, bool isLocked);

    // Decides which collider and size to be used in draggging and out of dragging mode
    public abstract void SetBlockCollider(LCActionBlocksAnswer block, bool isDragging);

    public abstract void CollaborationReadyToStartSimulation();
    public abstract void CollaborationTryAgainButton();
}
