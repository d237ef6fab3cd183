/*
 * Drives one classroom player's coding panels: a main panel and two function panels, each backed
 * by a CommandPanelStructure in panelStructureDict and shown through uiManager. During a drag, hit
 * colliders arrive through AddLastHitCollider, RemoveHitCollider and ClearHitCollider. Each of
 * these funnels into RefreshLastHitObjectAndLineIndicator, which settles on one collider and shows
 * its line indicator. On drop, StickToContainer turns that collider into a parent and child index
 * for ConfirmAddCommand, or removes the block. The Display* callbacks then reparent GameObjects,
 * and RefreshCommandPanel recomputes heights and counts for the focused panel. Answers,
 * star-condition tallies and trial records are built by walking panel transforms.
 * currentFocusPanel is shared state that most methods read, so it must be set before
 * panel-dependent calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dallatix.MathPlayground.Classroom.CoordinateGame;

/// <summary>
/// Classroom variant of CommandManagerBase; it layers panel switching, collaboration join and ready
/// flags, and result gathering on top of the base drag and hit-collider bookkeeping.
/// </summary>
public class ClassroomCommandManager : CommandManagerBase
{
    [Header("Script references")]
    public CommandUIManagerBase uiManager;
    /// <summary>
    /// Trial records appended by SaveCommandToList and emptied by ResetResultTrials during
    /// InitCommandManager; GetEntireGameResult hands out this same instance.
    /// </summary>
    private CommandManagerDetails.ResultTrialsJSON resultTrials = new CommandManagerDetails.ResultTrialsJSON();
    /// <summary>
    /// Supplies the star count, collectables and time spent that SaveCommandToList copies into each
    /// trial record.
    /// </summary>
    public LCStageResult stageResult;
    public CRCollabJoinButtonBehaviour joinBtn;

    /// <summary>
    /// The three top colliders mark the slot before a panel's first command and the three base
    /// colliders the empty area under its commands; CheckIsPanelTopCollider and
    /// CheckIsPanelBaseCollider compare against exactly these six.
    /// </summary>
    [Header("Collider")]
    public BoxCollider mainPanelTopCollider;
    public BoxCollider functionOnePanelTopCollider;
    public BoxCollider functionTwoPanelTopCollider;
    public BoxCollider mainPanelBaseCollider;
    public BoxCollider functionOnePanelBaseCollider;
    public BoxCollider functionTwoPanelBaseCollider;

    /// <summary>
    /// Panel that is visible and receives drops; it also selects the structure that
    /// RefreshCommandPanel, CalculateCommandCountOfCurrentFocusPanel and drop handling work on.
    /// </summary>
    private CommandManagerDetails.PanelType currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;
    /// <summary>
    /// Collider whose line indicator is currently lit, or null when none is;
    /// RefreshCurrentLineIndicator switches the old one off through this field before replacing it,
    /// so at most one indicator set by this manager stays on.
    /// </summary>
    private BoxCollider currentLineIndicatorBelongCollider = null;

    /// <summary>
    /// Set once DelayedTryShowCommandPanels has waited after joining; isClassroomModeReady is
    /// toggled by the Ready and Stop buttons.
    /// </summary>
    private bool isClassroomModeJoined = false;
    private bool isClassroomModeReady = false;

    /// <summary>
    /// Refuses any drag while a loop or if container is open. It also refuses function blocks while
    /// a function panel has focus, so FunctionOne or FunctionTwo cannot be placed inside a function
    /// panel by dragging. Every other case is decided by the game manager, or allowed when there is
    /// none.
    /// </summary>
    public override bool CheckIsAbleToDragCommands(CommandDetails.CommandActions commandActyionToDrag)
    {
        if (isWithChildBlockContainerOpened)
        {
            return false;
        }
        if (commandActyionToDrag == CommandDetails.CommandActions.FunctionOne || commandActyionToDrag == CommandDetails.CommandActions.FunctionTwo)
        {
            if (currentFocusPanel == CommandManagerDetails.PanelType.FunctionOne || currentFocusPanel == CommandManagerDetails.PanelType.FunctionTwo)
            {
                return false;
            }
        } 
        if (CodingGameManagerBase.Instance != null)
        {
            return CodingGameManagerBase.Instance.CheckIsAbleToDragCommands();
        } else
        {
            return true;
        }
    }

    public override void CreateUserCommandActionAnswerBlock(CommandDetails.CommandActions commandActions, bool isLocked, CommandStructureBase moveToParent, int moveToIndex)
    {
        // The new block goes straight through ConfirmAddCommand, so the base class decides
        // placement and then calls back into DisplayAddCommand.
        var newCommand = CreateCommandActionAnswerBlock(commandActions, isLocked).GetComponent<LCActionBlocksAnswer>();
        ConfirmAddCommand(newCommand, moveToParent, moveToIndex);
    }

    public override void ShowMainPanel()
    {
        // Switching only when focus differs avoids re-running the hide and delayed show on a panel
        // already shown; the function block dimming is refreshed either way.
        if (currentFocusPanel != CommandManagerDetails.PanelType.MainPanel)
        {
            SwitchCurrentPanel(CommandManagerDetails.PanelType.MainPanel);
        }
        UpdateFunctionsBlockSprite();
    }

    public override void OpenNonMainPanel(CommandManagerDetails.PanelType openPanelType)
    {
        if (openPanelType == CommandManagerDetails.PanelType.MainPanel)
        {
            UnityEngine.Debug.LogWarning("This method to to switch non main panel and you are trying to switch main panel. Return.");
            return;
        }
        // Any non-main panel other than FunctionOne is logged as Function2.
        if (openPanelType == CommandManagerDetails.PanelType.FunctionOne)
        {
            Singleton<MicroBehaviourManager>.instance.AddSwitchPanelLog(MicroBehaviourEnum.Panel.Function1);
        } else
        {
            Singleton<MicroBehaviourManager>.instance.AddSwitchPanelLog(MicroBehaviourEnum.Panel.Function2);
        }
        SwitchCurrentPanel(openPanelType);
        UpdateFunctionsBlockSprite();
    }

    public override void CloseNonMainPanel(CommandManagerDetails.PanelType closePanelType)
    {
        if (closePanelType == CommandManagerDetails.PanelType.MainPanel)
        {
            UnityEngine.Debug.LogWarning("This method to to close non main panel and you are trying to close main panel. Return.");
            return;
        }
        // The event name sent to the log manager is built from the panel closed, and the active
        // scene name is attached; the panel switch is then logged as a move to Main before the
        // main panel is shown.
        string panelName = "";
        if (closePanelType == CommandManagerDetails.PanelType.FunctionOne)
        {
            panelName = "close_FunctionOne";
        } else
        {
            panelName = "close_FunctionTwo";
        }
        Singleton<PLLogManager>.instance.logEvent("Button",
            PLLog.TouchEventType.TouchEventTypeTouchUp,
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, panelName);
        Singleton<MicroBehaviourManager>.instance.AddSwitchPanelLog(MicroBehaviourEnum.Panel.Main);
        ShowMainPanel();
    }

    /// <summary>
    /// HidePanel runs before the assignment, so it hides the panel losing focus. The show is
    /// delayed by 0.5 seconds and reads currentFocusPanel when it fires, so it shows whichever
    /// panel has focus at that moment.
    /// </summary>
    private void SwitchCurrentPanel(CommandManagerDetails.PanelType panelTypeToSwitchTo)
    {
        HidePanel();

        currentFocusPanel = panelTypeToSwitchTo;
        StartCoroutine(ShowPanel(0.5f));
    }

    private void HidePanel()
    {
        uiManager.HidePanel(currentFocusPanel);
    }

    private IEnumerator ShowPanel(float waitSecond)
    {
        yield return new WaitForSeconds(waitSecond);
        uiManager.ShowPanel(currentFocusPanel);
    }

    private void UpdateFunctionsBlockSprite()
    {
        bool dimFunctionOneBlock;
        // Both flags come from one comparison: on the main panel both function palette blocks are
        // undimmed, and in either function panel both are dimmed. This matches
        // CheckIsAbleToDragCommands refusing function blocks there.
        bool dimFunctionTwoBlock = dimFunctionOneBlock = currentFocusPanel != CommandManagerDetails.PanelType.MainPanel;

        // A missing palette block is skipped; a found one is cast to FunctionActionBlock, so the
        // FunctionOne and FunctionTwo palette prefabs must carry that type.
        var functionOneBlockScript = GetActionBlockScript(CommandDetails.CommandActions.FunctionOne);
        if (functionOneBlockScript != null)
        {
            ((FunctionActionBlock)functionOneBlockScript).SetImageToDim(dimFunctionOneBlock);
        }

        var functionTwoBlockScript = GetActionBlockScript(CommandDetails.CommandActions.FunctionTwo);
        if (functionTwoBlockScript != null)
        {
            ((FunctionActionBlock)functionTwoBlockScript).SetImageToDim(dimFunctionTwoBlock);
        }
    }

    public override GameObject CreateCommandActionAnswerBlock(CommandDetails.CommandActions commandAction, bool isLocked)
    {
        // The answer block is created under the ActionBlockAnswer container at this manager's
        // local position, initialised with the lock flag, and activated before callers parent it
        // into a panel.
        var instantiateActionBlockAnswer = Instantiate(GameSceneAssetRef.Instance.GetActionAnswerBlockPrefab(commandAction), 
            transform.localPosition, Quaternion.identity, uiManager.GetContainerObject(LCCommandManager.ContainerType.ActionBlockAnswer).transform);
        instantiateActionBlockAnswer.GetComponent<LCActionBlocksAnswer>().InitBlock(commandAction, this, true, isLocked);
        instantiateActionBlockAnswer.SetActive(true);

        return instantiateActionBlockAnswer;
    }

    private bool CheckIsPanelTopCollider(BoxCollider checkCollider)
    {
        if (checkCollider == mainPanelTopCollider || checkCollider == functionOnePanelTopCollider || checkCollider == functionTwoPanelTopCollider)
        {
            return true;
        }
        return false;
    }

    private bool CheckIsPanelBaseCollider(BoxCollider checkCollider)
    {
        if (checkCollider == mainPanelBaseCollider || checkCollider == functionOnePanelBaseCollider || checkCollider == functionTwoPanelBaseCollider)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Values outside the three listed panels fall back to the main panel's top collider;
    /// GetCurrentFocusPanelBasepCollider uses the same fallback for base colliders.
    /// </summary>
    private BoxCollider GetCurrentFocusPanelTopCollider()
    {
        switch (currentFocusPanel)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                return mainPanelTopCollider;
            case CommandManagerDetails.PanelType.FunctionOne:
                return functionOnePanelTopCollider;
            case CommandManagerDetails.PanelType.FunctionTwo:
                return functionTwoPanelTopCollider;
        }

        return mainPanelTopCollider;
    }

    private BoxCollider GetCurrentFocusPanelBasepCollider()
    {
        switch (currentFocusPanel)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                return mainPanelBaseCollider;
            case CommandManagerDetails.PanelType.FunctionOne:
                return functionOnePanelBaseCollider;
            case CommandManagerDetails.PanelType.FunctionTwo:
                return functionTwoPanelBaseCollider;
        }

        return mainPanelBaseCollider;
    }

    /// <summary>
    /// When the newest hit is a panel base collider, a more precise target replaces it. If an
    /// indicator is already lit, the same collider is kept, so the line does not jump. Otherwise
    /// the hit's Y picks the slot through ReassignLastHitObjectByPos, and without a Y the panel top
    /// is used. Any other hit is shown as it is.
    /// </summary>
    private void RefreshLastHitObjectAndLineIndicator(bool hasRefPosY, float refPosY = -1f)
    {
        var lastHitCollider = GetLastHitCollider();

        if (lastHitCollider == null)
        {
            HideAllLineIndicator();
        } else
        {
            if (CheckIsPanelBaseCollider(lastHitCollider))
            {
                if (currentLineIndicatorBelongCollider == null)
                {
                    if (hasRefPosY)
                    {
                        // ReassignLastHitObjectByPos starts its search at the focused panel's root
                        // structure.
                        ReassignLastHitObjectByPos(refPosY, panelStructureDict[currentFocusPanel]);
                    } else
                    {
                        VirtuallyAddLastHitCollider(GetCurrentFocusPanelTopCollider());
                    }
                } else
                {
                    VirtuallyAddLastHitCollider(currentLineIndicatorBelongCollider);
                }
            }

            // Runs for non-base hits too, so the indicator always follows whatever
            // GetLastHitCollider now returns.
            RefreshCurrentLineIndicator();
        }
    }

    private void RefreshCurrentLineIndicator()
    {
        // The previous indicator is switched off before the field is overwritten; a null result
        // from GetLastHitCollider is tolerated by SetLineIndicatorActive.
        if (currentLineIndicatorBelongCollider != null)
        {
            SetLineIndicatorActive(currentLineIndicatorBelongCollider, false);
        }
        currentLineIndicatorBelongCollider = GetLastHitCollider();
        SetLineIndicatorActive(currentLineIndicatorBelongCollider, true);
    }

    /// <summary>
    /// Maps a collider to an indicator in three ways. A panel top lights the focused panel's first
    /// bar line. A command's own collider lights that command's line indicator. A collider whose
    /// parent is a loop or if block lights that block's bottom indicator.
    /// </summary>
    private void SetLineIndicatorActive(BoxCollider hitCollider, bool isActive)
    {
        if (hitCollider == null)
        {
            return; //may have gone null suddenly
        }
        if (CheckIsPanelTopCollider(hitCollider))
        {
            uiManager.GetFirstBarLine(currentFocusPanel).SetActive(isActive);
        } else
        {
            var hostingCommand = hitCollider.GetComponent<LCActionBlocksAnswer>();
            if (hostingCommand != null)
            {
                // Blocks owned by a different command manager, as with another player's blocks in
                // the classroom, are left untouched.
                if (hostingCommand.GetContainingCommandManager() != this)
                {
                    return;
                }
                hostingCommand.GetLineIndicator().SetActive(isActive);
            } else
            {
                var parentWithChildCommand = hitCollider.transform.parent.GetComponent<IWithChildActionBlockAnswer>();
                if (parentWithChildCommand != null)
                {
                    if (parentWithChildCommand.GetActionBlocksAnswerComponent().GetContainingCommandManager() != this)
                    {
                        return;
                    }
                    parentWithChildCommand.GetBottomLineIndicatorObject().SetActive(isActive);
                }
            }
        }
    }

    public override void HideAllLineIndicator()
    {
        if (currentLineIndicatorBelongCollider != null)
        {
            SetLineIndicatorActive(currentLineIndicatorBelongCollider, false);
        }
        
        currentLineIndicatorBelongCollider = null;
    }

    /// <summary>
    /// Walks the structure's children top to bottom and keeps the last one whose collider sits at
    /// or above refWorldPosY. Example: child centers at Y 100, 60 and 20 with a ref of 45 keep the
    /// second child. If that child is a loop or if block, its bottom collider is chosen when it is
    /// still at or above 45; otherwise the search recurses into that block's children.
    /// </summary>
    private void ReassignLastHitObjectByPos (float refWorldPosY, CommandStructureBase commandStructureToCheck)
    {
        var allCommandInCurrentPanel = new List<CommandStructureBase>(commandStructureToCheck.GetCommandStructureChildList());

        // The block being dragged is skipped so its old slot cannot be chosen as a target.
        if (cachedCommandToMove != null && allCommandInCurrentPanel.Contains(cachedCommandToMove))
        {
            allCommandInCurrentPanel.Remove(cachedCommandToMove);
        }

        CommandStructureBase lastCommandBeforeRefPos = null;
        foreach (var comm in allCommandInCurrentPanel)
        {
            // The cast requires every child in the structure to be an LCActionBlocksAnswer.
            var lcComm = (LCActionBlocksAnswer)comm;

            var boxCollider = lcComm.GetBoxCollider();

            var topPos = GetColliderTopWorldPos(boxCollider).y;

            if (topPos >= refWorldPosY)
            {
                lastCommandBeforeRefPos = comm;
            } else
            {
                // Stops at the first child below the reference, relying on children being ordered
                // with descending world Y.
                break;
            }
        }

        // No child lies at or above the reference, so the slot is the very first one: the panel
        // top, or the loop or if block's own collider when searching inside it.
        if (lastCommandBeforeRefPos == null)
        {
            //set to first of panel
            if (CheckIsPanelStructure(commandStructureToCheck))
            {
                VirtuallyAddLastHitCollider(GetCurrentFocusPanelTopCollider());
            } else
            {
                VirtuallyAddLastHitCollider(((LCActionBlocksAnswer)commandStructureToCheck).GetBoxCollider());
            }
        } else
        {
            var lastComm = (LCActionBlocksAnswer)lastCommandBeforeRefPos;
            if (CheckIsWithChildBlock(lastComm))
            {
                var lastCommWithChild = lastCommandBeforeRefPos.GetComponent<IWithChildActionBlockAnswer>();

                if (GetColliderTopWorldPos(lastCommWithChild.GetBottomBoxCollider()).y >= refWorldPosY)
                {
                    VirtuallyAddLastHitCollider(lastCommWithChild.GetBottomBoxCollider());
                } else
                {
                    ReassignLastHitObjectByPos(refWorldPosY, lastCommandBeforeRefPos);
                }
            } else
            {
                VirtuallyAddLastHitCollider(lastComm.GetBoxCollider());
            }
        }
    }

    /// <summary>
    /// Returns the world position of the collider's center, transformed by its own transform; the
    /// comparisons above use only its Y.
    /// </summary>
    private Vector3 GetColliderTopWorldPos(BoxCollider boxCollider)
    {
        return boxCollider.transform.TransformPoint(boxCollider.center);
    }

    /// <summary>
    /// Resolves a drop from the last hit collider. With no hit, a block already inside a panel is
    /// left alone and any other block is removed. A panel top inserts at index 0, and a panel base
    /// appends. A command or a collider beside one inserts after it, or at index 0 inside a loop or
    /// if block. Too deep a nesting is rejected.
    /// </summary>
    public override void StickToContainer(LCActionBlocksAnswer draggingBlock)
    {
        var dragggingObj = draggingBlock.gameObject;

        var currentFocusPanelObject = uiManager.GetPanelObject(currentFocusPanel);
        var panelTransform = currentFocusPanelObject.transform;

        var lastHitObject = GetLastHitCollider();

        if (lastHitObject == null)
        {
            if (draggingBlock.GetComponent<LCActionBlocksAnswer>().GetIsInsideCommandPanel())
            {
                return;
            }
            ConfirmRemoveCommand(draggingBlock);
            return;
        } else
        {
            if (CheckIsPanelTopCollider(lastHitObject))
            {
                //is panel top
                ConfirmAddCommand(draggingBlock, panelStructureDict[currentFocusPanel], 0);
            } else if (CheckIsPanelBaseCollider(lastHitObject))
            {
                //is panel base
                var currentFocusPanelStructure = panelStructureDict[currentFocusPanel];
                // Appending uses the child count; a panel holding 3 commands places the block at
                // index 3.
                ConfirmAddCommand(draggingBlock, currentFocusPanelStructure, currentFocusPanelStructure.GetCommandStructureChildList().Count);
            } else
            {
                print("last hit commands::::" + lastHitObject);
                var lastHitCommand = lastHitObject.GetComponent<LCActionBlocksAnswer>();

                CommandStructureBase addToStructure;
                int addToChildIndex = 0;

                if (lastHitCommand != null)
                {
                    //if is with child command -> add to that child area
                    if (CheckIsWithChildBlock(lastHitCommand))
                    {
                        addToStructure = lastHitCommand;
                        addToChildIndex = 0;
                        
                    } else
                    {
                        //if it's not related block but a command - add to next spot that were occupied
                        addToStructure = lastHitCommand.GetCommandStructureParent();
                        // Example: a plain command at index 2 in its parent puts the dropped block
                        // at index 3 of that same parent.
                        addToChildIndex = lastHitCommand.GetSelfCommandStructureChildIndex() + 1;
                    }
                } else
                {
                    //if it's not a command, hit collider should be around a command
                    lastHitCommand = lastHitObject.transform.parent.GetComponent<LCActionBlocksAnswer>();

                    if (lastHitCommand == null)
                    {
                        //go backs to panel
                        ConfirmRemoveCommand(draggingBlock);
                        return;
                    }
                    
                    addToStructure = lastHitCommand.GetCommandStructureParent();
                    addToChildIndex = lastHitCommand.GetSelfCommandStructureChildIndex() + 1; //add to the next spot that were occupied
                }
            
                var inLevel = addToStructure.GetSelfInLevel();
                // CheckIfExceedMaxLevel is given the target structure's level, so the decision is
                // the dragged block's own limit at that depth.
                if (draggingBlock.CheckIfExceedMaxLevel(inLevel))
                {
                    print("Exceed Max Command Structure Level");
                    MicroBehaviorLogLoopInsideLoop(draggingBlock.gameObject);
                    // A rejected block goes back to its cached place when ResetCommandFromCaching
                    // succeeds, and is removed otherwise; either way the drag log at the end is
                    // skipped.
                    if (!ResetCommandFromCaching())
                    {
                        ConfirmRemoveCommand(draggingBlock);
                    }
                    return;
                } else
                {
                    ConfirmAddCommand(draggingBlock, addToStructure, addToChildIndex);
                }
            }
            
        }

        // Logged only for drops that reached an add, after ConfirmAddCommand, so all three panel
        // answers reflect the new layout.
        var currentPositionPanel = GetCurrentPositionInPanel(dragggingObj);
        Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(false, draggingBlock.GetCommandAction(),
           GetCurrentPanelInMicroBehaviorEquivalent(), currentPositionPanel,
           GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
           GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
           GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
    }

    public override void CommandDragEnd()
    {
        // ClearHitCollider is this class's override, so it also hides the line indicator; the
        // start button is then refreshed from the main panel count.
        isAnyCommandDragging = false;
        ClearHitCollider();
        SetStartButton(false);
    }

    public override void DisplayAddCommand(LCActionBlocksAnswer commandToAdd, CommandStructureBase addToParent, int addToChildIndex, bool isOriginallyFromCommandPanel)
    {
        // Parenting, indicator reset and relayout run in that order, so the layout includes the
        // new block.
        SetCommandToPanel(commandToAdd, addToParent, addToChildIndex);
        HideAllLineIndicator();
        RefreshCommandPanel();

        // A block that was already in a command panel was counted when first placed, so only
        // blocks arriving from elsewhere deduct from the palette limit.
        if (!isOriginallyFromCommandPanel)
        {
            FindAndMinusCommandLimit(commandToAdd.GetCommandAction());
        }
    }

    /// <summary>
    /// The transform parent is the panel object for a panel structure, or the loop or if block's
    /// child parent otherwise. worldPositionStays is false so the block adopts panel-local layout.
    /// The default index of -1 skips SetSiblingIndex, leaving the block where SetParent put it.
    /// </summary>
    private void SetCommandToPanel(LCActionBlocksAnswer command, CommandStructureBase addToParent, int addToChildIndex = -1)
    {
        Transform panelTransform;

        if (CheckIsPanelStructure(addToParent))
        {
            panelTransform = uiManager.GetPanelObject(GetPanelTypeFromPanelStructure((CommandPanelStructure)addToParent)).transform;
        } else
        {
            panelTransform = addToParent.GetComponent<IWithChildActionBlockAnswer>().GetChildParent().transform;
        }
        
        command.transform.SetParent(panelTransform, false);
        if (addToChildIndex > -1)
        {
            command.transform.SetSiblingIndex(addToChildIndex);
        }

        // Moves the placed block onto layer 9.
        command.gameObject.layer = 9; //ignoring layer: 9

        //count how many loops in level
        var inLevel = command.GetSelfInLevel();
        CommandManagerDetails.BlockParent inParent = CommandManagerDetails.BlockParent.RootParent;
        switch (inLevel)
        {
            case 2:
                inParent = CommandManagerDetails.BlockParent.OneLoopOrIf;
                break;
            case 3:
                inParent = CommandManagerDetails.BlockParent.TwoLoopOrIf;
                break;
        }

        uiManager.SetInPanelBlockRectAndCollider(command, inParent);
    }

    /// <summary>
    /// When a block is lifted out, the indicator is pointed at the slot it came from. With cached
    /// index 0 the target is the panel top, or the enclosing loop or if block's collider. With
    /// index 2 it is the child at index 1: its bottom collider if that child holds children, or its
    /// own collider otherwise.
    /// </summary>
    public override void DisplayRemoveCommandWithCaching(LCActionBlocksAnswer commandToRemove)
    {
        if (cachedCommandParent != null && cachedCommandChildIndex != -1)
        {
            //reset the lastHitCollider to the command before the cached command

            //just to make hit collider list not empty
            base.AddLastHitCollider(GetCurrentFocusPanelBasepCollider(), Vector3.zero);

            var lastChildIndexBeforeCachedCommandChildIndex = cachedCommandChildIndex - 1;

            if (lastChildIndexBeforeCachedCommandChildIndex < 0)
            {
                //has no command before cached command index
                if (CheckIsPanelStructure(cachedCommandParent))
                {
                    VirtuallyAddLastHitCollider(GetCurrentFocusPanelTopCollider());
                } else
                {
                    VirtuallyAddLastHitCollider(((LCActionBlocksAnswer)cachedCommandParent).GetBoxCollider());
                }
            } else
            {
                var actionBlockAnswerBeforeCachedCommand = cachedCommandParent.GetCommandStructureChildList()[lastChildIndexBeforeCachedCommandChildIndex];
                if (CheckIsWithChildBlock((LCActionBlocksAnswer)actionBlockAnswerBeforeCachedCommand))
                {
                    VirtuallyAddLastHitCollider(actionBlockAnswerBeforeCachedCommand.GetComponent<IWithChildActionBlockAnswer>().GetBottomBoxCollider());
                } else
                {
                    VirtuallyAddLastHitCollider(((LCActionBlocksAnswer)actionBlockAnswerBeforeCachedCommand).GetBoxCollider());
                }
            }
        }
        // Runs even without a cached place, which lights whatever GetLastHitCollider then returns.
        RefreshCurrentLineIndicator();

        // Relayout skips cachedCommandToMove inside RecursiveFixLoopChildPosition, so the gap
        // closes while the block is dragged.
        RefreshCommandPanel();
    }

    public override void DisplayConfirmRemoveCommand(List<LCActionBlocksAnswer> commandToRemove, bool isOriginallyFromCommandPanel)
    {
        // Collects children of removed loop or if blocks so they can be laid out again after their
        // container is destroyed.
        var withChildCommandList = new List<LCActionBlocksAnswer>();
        foreach (var command in commandToRemove)
        {
            // A block already queued as a rescued child but itself in the removal list is dropped
            // from the queue, since it is destroyed here.
            if (withChildCommandList.Contains(command))
            {
                withChildCommandList.Remove(command);
            }
            if (isOriginallyFromCommandPanel)
            {
                // Blocks removed from a command panel give their slot back to the palette limit.
                FindAndAddCommandLimit(command.GetCommandAction());
            }
            if (CheckIsWithChildBlock(command))
            {
                var childCommands = command.GetComponent<IWithChildActionBlockAnswer>().GetCurrentChildCommandList();
                foreach (var childCommand in childCommands)
                {
                    // Children are moved to the removed block's own transform parent, so they are
                    // not destroyed along with it.
                    childCommand.SetParent(command.transform.parent);
                    withChildCommandList.Add(childCommand.GetComponent<LCActionBlocksAnswer>());
                }
            }
            // Destroy is deferred, so detaching first takes the block out of its panel's transform
            // children straight away.
            command.transform.SetParent(null); //so that it's destroyed async
            Destroy(command.gameObject);
        }
        foreach (var child in withChildCommandList)
        {
            // Each rescued child is re-parented from its structure parent and index, which come
            // from the structure model, not from the transform move above.
            SetCommandToPanel(child, child.GetCommandStructureParent(), child.GetSelfCommandStructureChildIndex());
        }

        RefreshCommandPanel();
    }

    /// <summary>
    /// Returns the first palette block with a matching action, or null; every palette child must
    /// carry LCActionBlocks.
    /// </summary>
    private LCActionBlocks FindActionBlock(CommandDetails.CommandActions commandAction)
    {
        foreach (Transform child in uiManager.GetContainerObject(LCCommandManager.ContainerType.ActionBlock).transform)
        {
            var actionBlockScirpt = child.GetComponent<LCActionBlocks>();
            if (actionBlockScirpt.GetCommandAction() == commandAction)
            {
                return actionBlockScirpt;
            }
        }
        return null;
    }

    private void FindAndAddCommandLimit(CommandDetails.CommandActions commandAction)
    {
        var actionBlockScirpt = FindActionBlock(commandAction);
        if (actionBlockScirpt != null)
        {
            actionBlockScirpt.AddCountToLimit();
        }
    }

    private void FindAndMinusCommandLimit(CommandDetails.CommandActions commandAction)
    {
        var actionBlockScirpt = FindActionBlock(commandAction);
        if (actionBlockScirpt != null)
        {
            actionBlockScirpt.DeductCountToLimit();
        }
    }

    public override void SetStartDraggingBlockSizeAndAnchor(LCActionBlocksAnswer block, Vector3 startDraggingPos, bool isLocked, bool isDisplayOutscreen = false)
    {
        // With isDisplayOutscreen the block starts at this manager's world position instead of the
        // drag start.
        var tempPos = startDraggingPos;
        if (isDisplayOutscreen)
        {
            tempPos = this.gameObject.transform.position;
        }
        uiManager.SetStartDraggingBlockSizeAndAnchor(block, tempPos, isLocked);
    }

    /// <summary>
    /// Lays out only the focused panel; other panels keep their last layout until they gain focus,
    /// which is why AddPresetCommands cycles the focus.
    /// </summary>
    private void RefreshCommandPanel()
    {
        var currentCommandList = panelStructureDict[currentFocusPanel].GetCommandStructureChildList();
        var childBlockList = new List<LCActionBlocksAnswer>();

        foreach (var command in currentCommandList)
        {
            childBlockList.Add((LCActionBlocksAnswer)command);
        }
        // Children are copied into a new list because RecursiveFixLoopChildPosition removes the
        // dragged block from the list it receives.
        var scrollRectSize = RecursiveFixLoopChildPosition(childBlockList, CommandManagerDetails.BlockParent.RootParent);

        uiManager.SetCommandPanelScrollRectSize(scrollRectSize, currentFocusPanel);

        CalculateCommandCountOfCurrentFocusPanel();
    }

    /// <summary>
    /// Stacks blocks downward and returns the total height. Example: with a spacing offset of 10, a
    /// bottom spacing of 20 and two plain blocks 50 high, the first sits at -10 and the running
    /// size becomes 70. The second sits at -70, the size becomes 130, and 150 is returned. A loop
    /// or if block's height is replaced by its children's recursive total.
    /// </summary>
    private float RecursiveFixLoopChildPosition(List<LCActionBlocksAnswer> childBlockList, CommandManagerDetails.BlockParent blockParent)
    {
        if (cachedCommandToMove != null && childBlockList.Contains(cachedCommandToMove))
        {
            childBlockList.Remove(cachedCommandToMove);
        }

        var initialYSpacingOffset = uiManager.GetCommandYSpacingOffset(blockParent);
        var initialYBottomSpacing = uiManager.GetCommandBottomSpacing(blockParent);

        var fixedListSize = initialYSpacingOffset; //start with preset offset

        foreach (var command in childBlockList)
        {
            float commandRectHeight = 0;

            // Positions the block at the running offset; for loop or if blocks the returned height
            // is overwritten below.
            commandRectHeight = uiManager.AdjustInPanelBlockRectAndPos(command, blockParent, -fixedListSize);

            if (CheckIsWithChildBlock(command))
            {
                //loop or if
                var childCommandList = command.GetCommandStructureChildList();
                var childBlockListInLoopOrIf = new List<LCActionBlocksAnswer>();
                foreach (var childCommand in childCommandList)
                {
                    childBlockListInLoopOrIf.Add((LCActionBlocksAnswer)childCommand);
                }
                // The nested total uses the next level's spacing, and it becomes the container's
                // RectTransform height, so containers grow with their contents.
                commandRectHeight = RecursiveFixLoopChildPosition(childBlockListInLoopOrIf, CommandManagerDetails.GetNextLevelBlockParent(blockParent));

                //update size
                command.GetComponent<RectTransform>().sizeDelta = new Vector2(command.GetComponent<RectTransform>().rect.width, commandRectHeight);
            }

            fixedListSize += commandRectHeight + initialYSpacingOffset;
        }

        return fixedListSize + initialYBottomSpacing;
    }

    private void CalculateCommandCountOfCurrentFocusPanel()
    {
        // Counts commands at every nesting level and passes the count with the panel limit to the
        // step counter.
        var count = panelStructureDict[currentFocusPanel].GetAllLevelChildCount();
        SetCurrentCommandCount(currentFocusPanel, count);
        uiManager.SetMainPanelCurrentStepCount(currentFocusPanel, count, GetCommandLimit(currentFocusPanel));
    }

    public void ShowCommandUI()
    {
        ((ClassroomCommandUIManager)uiManager).SetCommandUIActive(true);
    }

    /// <summary>
    /// Counts nodes in depth-first order from the main panel, including the match, then subtracts
    /// one. Example: for main [A, Loop{B, C}, D], finding C counts A=1, Loop=2, B=3 and C=4, giving
    /// 3. An object not found yields the total node count minus one.
    /// </summary>
    public override int GetCurrentPositionInPanel(GameObject commandButton)
    {
        var traverseReturn = TraverseThroughParent(commandButton, uiManager.GetMainPanelObject().transform);
        return traverseReturn.count - 1;
    }

    public override MicroBehaviourEnum.Panel GetCurrentPanelInMicroBehaviorEquivalent()
    {
        return GetPanelInMicroBehaviorEquivalent(currentFocusPanel);
    }

    public override void SetStartButton(bool isForceHideButton = false)
    {
        if (isForceHideButton)
        {
            uiManager.HideRunStopButton();
            return;
        }

        // Forcing aside, the run button is shown only when the main panel holds at least one
        // command.
        if (GetCurrentMainPanelCommandCount() == 0)
        {
            uiManager.HideRunStopButton();
        } else
        {
            uiManager.ShowRunButton(true, true);
        }
    }

    public override void WinAndStopSimulation(bool isSaveTrial)
    {
        if (isSaveTrial)
        {
            SaveCommandToList();
        }
        // Also stops pending panel-show coroutines started by SwitchCurrentPanel, then marks the
        // run finished.
        StopAllCoroutines();
        FinishedRunAllCommands();
    }

    public override CommandManagerDetails.ResultTrialsJSON GetEntireGameResult()
    {
        return resultTrials;
    }

    public override CommandManagerDetails.ResultStarConditionJson GetResultStarConditionJson()
    {
        return new CommandManagerDetails.ResultStarConditionJson(
            GetCurrentMainPanelCommandCount(),
            GetLoopConditionList(),
            GetIfConditionList(),
            GetFunctionOneCount(),
            GetFunctionTwoCount()
            );
    }

    /// <summary>
    /// Done in a coroutine because Destroy is deferred; the relayout waits one frame so destroyed
    /// blocks are gone.
    /// </summary>
    public override void RemoveAllCommandsFromAllPanel(bool isControllStartBtn = true)
    {
        StartCoroutine(RemoveAllCommandsEnumator(isControllStartBtn));
    }

    public override void ResetAndReadyToRunCommands()
    {
        // Running always shows the main panel, so the running display is drawn there.
        if (currentFocusPanel != CommandManagerDetails.PanelType.MainPanel)
        {
            ShowMainPanel();
        }

        uiManager.ResetPanelRunningCommandDisplay();
        uiManager.ShowRunningCommandsBtn();
        uiManager.CollaborationReadyToStartSimulation();
    }

    public override void RunCommand(CommandOperationModel.OperationStepDetails operationStepDetails)
    {
        uiManager.SetPanelRunningCommandDisplay(operationStepDetails);
    }

    public override void FinishedRunAllCommands()
    {
        uiManager.SetPanelFinishedRunningCommandDisplay();
    }

    public override void StopRunningSimulation(bool resetPosition, bool isSaveTrial)
    {
        if (isSaveTrial)
        {
            SaveCommandToList();
        }

        FinishedRunAllCommands();
        uiManager.ShowNotRunningCommandsBtn();
        // The start button is refreshed only when the position is reset.
        if (resetPosition)
        {
            SetStartButton(false);
        }
    }

    /// <summary>
    /// Builds all presets into the main structure; function entries fill the function panels
    /// recursively. Since RefreshCommandPanel works on the focused panel only, focus is set to each
    /// panel in turn and ends on main.
    /// </summary>
    public override void AddPresetCommands(SimpleJSON.JSONArray presetCommands)
    {
        currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;
        CreatePresetCommandInsideLoop(panelStructureDict[CommandManagerDetails.PanelType.MainPanel], presetCommands);

        RefreshCommandPanel();

        currentFocusPanel = CommandManagerDetails.PanelType.FunctionOne;
        RefreshCommandPanel();

        currentFocusPanel = CommandManagerDetails.PanelType.FunctionTwo;
        RefreshCommandPanel();

        currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;
    }

    public override void ShowCommandsForLevel(List<CommandManagerDetails.CommandsAvailable> availableCommandList)
    {
        InitCommands(availableCommandList);
    }

    public override CommandOperationModel.WholeOperation GetCurrentWholeOperation()
    {
        return new CommandOperationModel.WholeOperation(GetplayerCtrl(), panelStructureDict);
    }

    protected override void ResetPanelStructure()
    {
        // First call adds three CommandPanelStructure components to this GameObject; later calls
        // only clear their children and unload unused assets.
        if (panelStructureDict == null)
        {
            panelStructureDict = new Dictionary<CommandManagerDetails.PanelType, CommandPanelStructure>();
            panelStructureDict.Add(CommandManagerDetails.PanelType.MainPanel, gameObject.AddComponent<CommandPanelStructure>());
            panelStructureDict.Add(CommandManagerDetails.PanelType.FunctionOne, gameObject.AddComponent<CommandPanelStructure>());
            panelStructureDict.Add(CommandManagerDetails.PanelType.FunctionTwo, gameObject.AddComponent<CommandPanelStructure>());
        }
        else
        {
            foreach (var panel in panelStructureDict.Values)
            {
                panel.ClearChildStructure();
            }

            Resources.UnloadUnusedAssets();
        }
    }

    public override CommandManagerDetails.EntireAnswerJSON GetAnswerJson(CommandManagerDetails.PanelType panelToLoop)
    {
        // Built from the panel's transforms rather than its structure, so this reflects what is
        // parented on screen.
        var currentPanel = uiManager.GetPanelObject(panelToLoop);
        var entireAnswer = new CommandManagerDetails.EntireAnswerJSON();

        entireAnswer.answer = CreateAnswer(currentPanel);

        return entireAnswer;
    }

    public override string GetAnswerJSONString(CommandManagerDetails.PanelType panelToLoop)
    {
        return JsonUtility.ToJson(GetAnswerJson(panelToLoop));
    }

    /// <summary>
    /// Numbers siblings from 1 at each level. Loops add their count and children, and ifs add their
    /// condition as an int and children. Every function block embeds the whole function panel's
    /// answer. Example: main [Move, F1] with F1 panel [Turn] gives Move order 1 and F1 order 2
    /// holding Turn order 1.
    /// </summary>
    private List<CommandManagerDetails.AnswerJSON> CreateAnswer(GameObject panelToLoop)
    {
        var order = 1;
        var answerList = new List<CommandManagerDetails.AnswerJSON>();
        foreach (Transform child in panelToLoop.transform)
        {
            var answerJson = new CommandManagerDetails.AnswerJSON();
            answerJson.order = order;
            // Every child of a walked panel must carry LCActionBlocksAnswer.
            var action = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();
            answerJson.SetActionId(action);

            if (action == CommandDetails.CommandActions.Loop)
            {
                answerJson.count = child.GetComponent<LCLoopActionBlock>().GetLoopCount();
                answerJson.child = CreateAnswer(child.GetComponent<LCLoopActionBlock>().loopChildParent);
            }
            if (action == CommandDetails.CommandActions.If)
            {
                answerJson.condition = (int)child.GetComponent<LCIfActionBlock>().GetCurrentIfType();
                answerJson.child = CreateAnswer(child.GetComponent<LCIfActionBlock>().ifChildParent);
            }
            if (action == CommandDetails.CommandActions.FunctionOne)
            {
                answerJson.child = CreateAnswer(uiManager.GetPanelObject(CommandManagerDetails.PanelType.FunctionOne));
            }
            if (action == CommandDetails.CommandActions.FunctionTwo)
            {
                answerJson.child = CreateAnswer(uiManager.GetPanelObject(CommandManagerDetails.PanelType.FunctionTwo));
            }

            answerList.Add(answerJson);
            order++;
        }

        return answerList;
    }

    public override GameObject GetTempLoopIfContainer()
    {
        return uiManager.GetContainerObject(LCCommandManager.ContainerType.TempLoopIf);
    }

    public override GameObject GetCommandsAnswerContainer()
    {
        return uiManager.GetContainerObject(LCCommandManager.ContainerType.ActionBlockAnswer);
    }

    public override void InitCommandManager(int playerId, PlayerCtrlBase playerCtrl)
    {
        // The base setup runs first, then trials are cleared, focus is reset to main and the
        // scroll positions and UI are reset.
        base.InitCommandManager(playerId, playerCtrl);
        ResetResultTrials();
        currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;
        uiManager.ResetScrollsVerticalNormPos();

        uiManager.Init();
    }

    public override void AddLastHitCollider(BoxCollider lastHitCollider, Vector3 justHitLastHitObjectPos)
    {
        base.AddLastHitCollider(lastHitCollider, justHitLastHitObjectPos);
        // A panel top collider only counts while that panel's scroll rect is at its top, so the
        // "insert first" slot works only when the first line is visible.
        if (CheckIsPanelTopCollider(lastHitCollider.GetComponent<BoxCollider>()) && !uiManager.CheckIsPanelScrollRectOnTop(currentFocusPanel))
        {
            base.RemoveHitCollider(lastHitCollider);
        }

        // The hit position's Y is passed so a base collider hit can be resolved to the nearest
        // command slot.
        RefreshLastHitObjectAndLineIndicator(true, justHitLastHitObjectPos.y);
    }

    public override void RemoveHitCollider(BoxCollider hitCollider)
    {
        base.RemoveHitCollider(hitCollider);

        // Without a Y reference, a remaining base collider hit resolves to the panel top or to the
        // currently lit collider.
        RefreshLastHitObjectAndLineIndicator(false);
    }

    public override void ClearHitCollider()
    {
        base.ClearHitCollider();
        RefreshLastHitObjectAndLineIndicator(false);
    }

    private void ResetResultTrials()
    {
        resultTrials.Clear();
    }

    /// <summary>
    /// Resets the collaboration UI and offers the run button again only if the main panel still
    /// holds commands.
    /// </summary>
    public void ClassroomMultiplayerTryAgainButton()
    {
        uiManager.CollaborationTryAgainButton();
        if (GetCurrentMainPanelCommandCount() > 0)
        {
            uiManager.ShowRunButton(true, true);
        }
    }

    private IEnumerator RemoveAllCommandsEnumator(bool isControllStartBtn = true)
    {
        foreach (Transform child in uiManager.GetPanelObject(CommandManagerDetails.PanelType.MainPanel).transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in uiManager.GetPanelObject(CommandManagerDetails.PanelType.FunctionOne).transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in uiManager.GetPanelObject(CommandManagerDetails.PanelType.FunctionTwo).transform)
        {
            Destroy(child.gameObject);
        }

        // Counts and structures are reset in the same frame as the Destroy calls, and the
        // indicator and layout are refreshed after the yield.
        ResetCurrentCommandCount();
        ResetPanelStructure();
        yield return null;
        HideAllLineIndicator();
        RefreshCommandPanel();
        if (isControllStartBtn)
        {
            SetStartButton(false);
        }
    }

    /// <summary>
    /// Each JSON entry's type is cast to an action, and its isLocked flag is read. Non-function
    /// blocks are appended in array order to addToParent, in both structure and transform. Loop and
    /// if entries recurse with their own block as the parent.
    /// </summary>
    private void CreatePresetCommandInsideLoop(CommandStructureBase addToParent, SimpleJSON.JSONArray commandsInsideTheLoop)
    {
        for (int i = 0; i < commandsInsideTheLoop.Count; i++)
        {
            var commandToAdd = commandsInsideTheLoop[i];
            var actionAsInt = commandToAdd["type"].AsInt;
            var action = (CommandDetails.CommandActions)actionAsInt;
            var isLocked = commandToAdd["isLocked"].AsBool;

            var instantiateActionBlockAnswer = CreateCommandActionAnswerBlock(action, isLocked);

            var commandScript = instantiateActionBlockAnswer.GetComponent<LCActionBlocksAnswer>();

            // Function blocks are skipped here because whether they appear in the current panel
            // depends on their inMain flag below.
            if (action != CommandDetails.CommandActions.FunctionOne && action != CommandDetails.CommandActions.FunctionTwo)
            {
                CommandStructureBase.TransferCommandStructure(commandScript, addToParent);
                SetCommandToPanel(commandScript, addToParent);
            }

            if (action == CommandDetails.CommandActions.Loop)
            {
                // isCountLocked is handed to InitLoop as its forever-loop argument.
                var loopCount = commandToAdd["count"].AsInt;
                var isForeverLoop = commandToAdd["isCountLocked"].AsBool;
                var loopScript = instantiateActionBlockAnswer.GetComponent<LCLoopActionBlock>();

                loopScript.InitLoop(loopCount, isForeverLoop, this);
                if (commandToAdd["commands"].Count > 0)
                {
                    CreatePresetCommandInsideLoop(commandScript, commandToAdd["commands"].AsArray);
                }
            } else if (action == CommandDetails.CommandActions.If)
            {
                var isConditionLocked = commandToAdd["isConditionLocked"].AsBool;
                var conditionList = commandToAdd["condition"].AsArray;
                var ifScript = instantiateActionBlockAnswer.GetComponent<LCIfActionBlock>();

                ifScript.InitIf(isConditionLocked, conditionList, this);
                if (commandToAdd["commands"].Count > 0)
                {
                    CreatePresetCommandInsideLoop(commandScript, commandToAdd["commands"].AsArray);
                }
            } else if (action == CommandDetails.CommandActions.FunctionOne)
            {
                // A function entry without inMain is destroyed as a block, yet its count still
                // sets the panel limit and its commands still fill the function panel.
                var isInMain = commandToAdd["inMain"].AsBool;
                if (!isInMain)
                {
                    instantiateActionBlockAnswer.transform.SetParent(null);
                    Destroy(instantiateActionBlockAnswer);
                } else
                {
                    CommandStructureBase.TransferCommandStructure(commandScript, addToParent);
                    SetCommandToPanel(commandScript, addToParent);
                }

                var maxCommandsUsedInFunctionOne = commandToAdd["count"].AsInt;
                SetCommandLimit(CommandManagerDetails.PanelType.FunctionOne, maxCommandsUsedInFunctionOne);

                var functionCommandsToAdd = commandToAdd["commands"].AsArray;
                // Function panel contents are always built into the panel structure itself,
                // whatever parent this call was given.
                CreatePresetCommandInsideLoop(panelStructureDict[CommandManagerDetails.PanelType.FunctionOne], functionCommandsToAdd);
            } else if (action == CommandDetails.CommandActions.FunctionTwo)
            {
                var isInMain = commandToAdd["inMain"].AsBool;
                if (!isInMain)
                {
                    instantiateActionBlockAnswer.transform.SetParent(null);
                    Destroy(instantiateActionBlockAnswer);
                } else
                {
                    CommandStructureBase.TransferCommandStructure(commandScript, addToParent);
                    SetCommandToPanel(commandScript, addToParent);
                }

                var maxCommandsUsedInFunctionTwo = commandToAdd["count"].AsInt;
                SetCommandLimit(CommandManagerDetails.PanelType.FunctionTwo, maxCommandsUsedInFunctionTwo);

                var functionCommandsToAdd = commandToAdd["commands"].AsArray;
                CreatePresetCommandInsideLoop(panelStructureDict[CommandManagerDetails.PanelType.FunctionTwo], functionCommandsToAdd);
            }
        }
    }

    /// <summary>
    /// Clears the palette, then orders the available commands by CommandMapping's display order.
    /// Only the first matching entry per mapped action is kept, and actions absent from the mapping
    /// are not shown. Each kept command gets a palette block with its limit.
    /// </summary>
    private void InitCommands(List<CommandManagerDetails.CommandsAvailable> commandsAvailable)
    {
        //remove command action prefabs
        foreach (Transform child in uiManager.GetContainerObject(LCCommandManager.ContainerType.ActionBlock).transform)
        {
            Destroy(child.gameObject);
        }

        var actionList = new List<CommandManagerDetails.CommandsAvailable>();

        foreach (var mappedCommandAction in CommandMapping.CommandActionListInGameSceneDisplayOrder)
        {
            foreach (var commandAvailableStruct in commandsAvailable)
            {
                if(commandAvailableStruct.commandAction == mappedCommandAction)
                {
                    actionList.Add(commandAvailableStruct);
                    break;
                }
            }
        }

        foreach (var commandCollectionToShow in actionList)
        {
            var actionEnum = commandCollectionToShow.commandAction;
            var actionLimit = commandCollectionToShow.limit;
            
            var actionBlockPrefab = GameSceneAssetRef.Instance.GetActionBlockPrefab(actionEnum);

            var instantiateActionBlock = Instantiate(actionBlockPrefab, Vector3.zero, Quaternion.identity, uiManager.GetContainerObject(LCCommandManager.ContainerType.ActionBlock).transform);
            var actionBlockScript = instantiateActionBlock.GetComponent<LCActionBlocks>();

            // Function palette blocks also get their normal and dim sprites, which
            // UpdateFunctionsBlockSprite switches between.
            if (actionEnum == CommandDetails.CommandActions.FunctionOne)
            {
                ((FunctionActionBlock)actionBlockScript).InitBlock(
                    actionEnum,
                    actionLimit,
                    this,
                    uiManager.functionOneBlockSprite,
                    uiManager.functionOneBlockDimSprite
                    );

            } else if (actionEnum == CommandDetails.CommandActions.FunctionTwo)
            {
                ((FunctionActionBlock)actionBlockScript).InitBlock(
                    actionEnum,
                    actionLimit,
                    this,
                    uiManager.functionTwoBlockSprite,
                    uiManager.functionTwoBlockDimSprite
                    );
            } else
            {
                actionBlockScript.InitBlock(actionEnum, actionLimit, this);
            }

            instantiateActionBlock.transform.localPosition = Vector3.zero;
            instantiateActionBlock.SetActive(true);
        }
    }

    /// <summary>
    /// Logs a drag rejected for nesting too deep. The position is taken from the nearest
    /// LCActionBlocksAnswer at or above the hovered collider, plus one.
    /// </summary>
    private void MicroBehaviorLogLoopInsideLoop(GameObject currentDraggingObject)
    {
        var currentDraggingObjectScript = currentDraggingObject.GetComponent<LCActionBlocksAnswer>();

        var currentPosition = 0;
        var dropLocationGameObject = GetLastHitCollider().gameObject;
        if (dropLocationGameObject != null)
        {
            var draggingOverObject = dropLocationGameObject.GetComponentInParent<LCActionBlocksAnswer>().gameObject;
            if (draggingOverObject != null)
            {
                currentPosition = GetCurrentPositionInPanel(draggingOverObject) + 1; //at least 1
            }
        }

        Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(false,
           currentDraggingObjectScript.GetCommandAction(), MicroBehaviourEnum.RejectedReason.TooMuchLayers, MicroBehaviourEnum.Panel.NotInPanel, 0,
           GetCurrentPanelInMicroBehaviorEquivalent(), currentPosition,
           GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
           GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
           GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
    }

    /// <summary>
    /// Records the main panel's answer with the stage results; order is the count of existing
    /// trials plus one, so the first trial gets order 1.
    /// </summary>
    public void SaveCommandToList()
    {
        var resultTrialJSON = new CommandManagerDetails.ResultTrialJSON();

        resultTrialJSON.answer = CreateAnswer(uiManager.GetMainPanelObject());
        resultTrialJSON.starCollected = stageResult.GetResultStarCount();
        resultTrialJSON.collectablesCollected = stageResult.GetTotalStars();
        resultTrialJSON.timeSpend = stageResult.GetTimeSpent();
        resultTrialJSON.order = resultTrials.trialsList.Count + 1;
        resultTrials.trialsList.Add(resultTrialJSON);
    }

    /// <summary>
    /// Starts the six loop types at zero use and tallies loops in the main panel tree, including
    /// those nested in ifs; function panels are not scanned.
    /// </summary>
    private Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> GetLoopConditionList()
    {
        var loopConditionList = new Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson>();
        loopConditionList.Add(CommandDetails.LoopTypeEnum.LoopCountOne, new LCStarConditionManager.LoopConditionJson(1));
        loopConditionList.Add(CommandDetails.LoopTypeEnum.LoopCountTwo, new LCStarConditionManager.LoopConditionJson(2));
        loopConditionList.Add(CommandDetails.LoopTypeEnum.LoopCountThree, new LCStarConditionManager.LoopConditionJson(3));
        loopConditionList.Add(CommandDetails.LoopTypeEnum.LoopCountFour, new LCStarConditionManager.LoopConditionJson(4));
        loopConditionList.Add(CommandDetails.LoopTypeEnum.LoopCountFive, new LCStarConditionManager.LoopConditionJson(5));
        loopConditionList.Add(CommandDetails.LoopTypeEnum.LoopCountInfinity, new LCStarConditionManager.LoopConditionJson(999));

        GetLoopCount(uiManager.GetMainPanelObject().transform, loopConditionList);
        return loopConditionList;
    }

    private void GetLoopCount(Transform parentBlock, Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> currentLoopConditionDict)
    {
        foreach (Transform child in parentBlock)
        {
            var action = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();

            if (action == CommandDetails.CommandActions.Loop)
            {
                var loopCount = child.GetComponent<LCLoopActionBlock>().GetLoopCount();
                // The loop count is cast straight to LoopTypeEnum, so each count must equal one of
                // the six keys added above.
                currentLoopConditionDict[(CommandDetails.LoopTypeEnum)loopCount].loopCommandCount++;

                GetLoopCount(child.GetComponent<LCLoopActionBlock>().loopChildParent.transform, currentLoopConditionDict);
            } 
            
            if (action == CommandDetails.CommandActions.If)
            {
                GetLoopCount(child.GetComponent<LCIfActionBlock>().ifChildParent.transform, currentLoopConditionDict);
            }
        }
    }

    /// <summary>
    /// Starts the four if types at zero use and tallies ifs in the main panel tree, nested ones
    /// included.
    /// </summary>
    private Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> GetIfConditionList()
    {
        var ifConditionList = new Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson>();
        ifConditionList.Add(CommandDetails.IfTypeEnum.GoodCrystal, new LCStarConditionManager.IfConditionJson(1));
        ifConditionList.Add(CommandDetails.IfTypeEnum.CanGoLeft, new LCStarConditionManager.IfConditionJson(2));
        ifConditionList.Add(CommandDetails.IfTypeEnum.CanGoRight, new LCStarConditionManager.IfConditionJson(3));
        ifConditionList.Add(CommandDetails.IfTypeEnum.CantGoForward, new LCStarConditionManager.IfConditionJson(4));

        GetIfCount(uiManager.GetMainPanelObject().transform, ifConditionList);
        return ifConditionList;
    }

    private void GetIfCount(Transform parentBlock, Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> currentIfConditionDict)
    {
        foreach (Transform child in parentBlock)
        {
            var action = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();

            if (action == CommandDetails.CommandActions.Loop)
            {
                GetIfCount(child.GetComponent<LCLoopActionBlock>().loopChildParent.transform, currentIfConditionDict);
            }

            if (action == CommandDetails.CommandActions.If)
            {
                var ifType = child.GetComponent<LCIfActionBlock>().GetCurrentIfType();
                // Indexes by the block's current if type, which must be one of the four keys added
                // above.
                currentIfConditionDict[ifType].ifCommandCount++;
                GetIfCount(child.GetComponent<LCIfActionBlock>().ifChildParent.transform, currentIfConditionDict);
            }
        }
    }

    private int GetFunctionOneCount()
    {
        return GetFunctionCount(uiManager.GetMainPanelObject(), CommandDetails.CommandActions.FunctionOne);
    }

    private int GetFunctionTwoCount()
    {
        return GetFunctionCount(uiManager.GetMainPanelObject(), CommandDetails.CommandActions.FunctionTwo);
    }

    /// <summary>
    /// Counts matching function blocks in the main panel, descending into loop and if children.
    /// </summary>
    private int GetFunctionCount(GameObject panelParent, CommandDetails.CommandActions actionToMatch)
    {
        var count = 0;
        foreach (Transform child in panelParent.transform)
        {
            var action = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();
            if (action == actionToMatch)
            {
                count++;
            }

            if (action == CommandDetails.CommandActions.Loop)
            {
                count += GetFunctionCount(child.GetComponent<LCLoopActionBlock>().loopChildParent, actionToMatch);
            }

            if (action == CommandDetails.CommandActions.If)
            {
                count += GetFunctionCount(child.GetComponent<LCIfActionBlock>().ifChildParent, actionToMatch);
            }
        }

        return count;
    }

    private LCActionBlocks GetActionBlockScript(CommandDetails.CommandActions commandAction)
    {
        foreach (Transform child in uiManager.GetContainerObject(LCCommandManager.ContainerType.ActionBlock).transform)
        {
            var actionBlockScirpt = child.GetComponent<LCActionBlocks>();
            if (actionBlockScirpt.GetCommandAction() == commandAction)
            {
                return actionBlockScirpt;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the nodes visited before and including the match, plus whether it was found; an
    /// unmatched subtree adds all its nodes to the count.
    /// </summary>
    private TraverseReturn TraverseThroughParent(GameObject commandButton, Transform panelParent)
    {
        var currentReturn = new TraverseReturn();
        var count = 0;
        foreach (Transform child in panelParent)
        {
            count++;
            if (child.gameObject == commandButton)
            {
                currentReturn.isFound = true;
                break;
            }
            else
            {
                Transform childParent = null;

                if (child.GetComponent<LCActionBlocksAnswer>().GetCommandAction() == CommandDetails.CommandActions.Loop)
                {
                    childParent = child.GetComponent<LCLoopActionBlock>().loopChildParent.transform;
                }
                else if (child.gameObject.GetComponent<LCActionBlocksAnswer>().GetCommandAction() == CommandDetails.CommandActions.If)
                {
                    childParent = child.GetComponent<LCIfActionBlock>().ifChildParent.transform;
                }

                if (childParent != null)
                {
                    var childParentTraverseReturn = new TraverseReturn();
                    // A found match in a nested block stops the outer loop too, so counting ends
                    // at the match.
                    childParentTraverseReturn = TraverseThroughParent(commandButton, childParent);

                    count += childParentTraverseReturn.count;
                    currentReturn.isFound = childParentTraverseReturn.isFound;

                    if (currentReturn.isFound)
                    {
                        break;
                    }
                }
            }
        }

        currentReturn.count = count;
        return currentReturn;
    }

    private class TraverseReturn
    {
        public int count;
        public bool isFound;
    }

    public bool GetIsClassroomModeReady()
    {
        return isClassroomModeReady;
    }

    public bool GetIsClassroomModeJoined()
    {
        return isClassroomModeJoined;
    }

    /// <summary>
    /// Hides the join button, shows the standby UI and starts the delayed panel reveal.
    /// </summary>
    public void JoinClassroomCollaborationGame()
    {
        joinBtn.HideButton();
        ((ClassroomCommandUIManager)uiManager).ShowStandByUI();
        StartCoroutine(DelayedTryShowCommandPanels());
    }

    private IEnumerator DelayedTryShowCommandPanels()
    {
        ((CRCollabPlayerController)playerCtrl).SetCharacterStartAnimatorEnable(true);
        playerCtrl.ShowPlayer();
        yield return new WaitForSeconds(2);
        // The joined flag is set before TryShowCommandPanels, so that call sees this player as
        // joined.
        isClassroomModeJoined = true;
        ((ClassroomCodingGameManager)CodingGameManagerBase.Instance).TryShowCommandPanels();
    }

    /// <summary>
    /// Lists only the main panel's top-level actions; commands nested in loops or ifs are not
    /// included.
    /// </summary>
    public void SetPendingCommandList(int maxCommandCount)
    {
        ((ClassroomCommandUIManager)uiManager).pendingCmdListCtrl.ResetPendingCommandList();

        var currentCommandActionList = new List<CommandDetails.CommandActions>();

        foreach (LCActionBlocksAnswer block in panelStructureDict[CommandManagerDetails.PanelType.MainPanel].GetCommandStructureChildList())
        {
            currentCommandActionList.Add(block.GetCommandAction());
        }

        ((ClassroomCommandUIManager)uiManager).pendingCmdListCtrl.SetPendingCommandList(maxCommandCount, currentCommandActionList);
    }

    public void OnClassroomModeReadyBtnClick()
    {
        // Ready is flagged before the game manager is asked to start, so that check can count this
        // player.
        isClassroomModeReady = true;
        uiManager.ShowRunningCommandsBtn();
        ((ClassroomGameSceneManager)CodingGameSceneManagerBase.Instance).tagManager.PopUpPlayerIsReadyTag(playerId);
        ((ClassroomCodingGameManager)CodingGameManagerBase.Instance).TryStartRunningCommandSimulation();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnClassroomModeStopBtnClick()
    {
        // Clears ready, restores the planning tag and buttons, and refreshes the run button from
        // the main panel count.
        isClassroomModeReady = false;
        ((ClassroomGameSceneManager)CodingGameSceneManagerBase.Instance).tagManager.PopUpPlanningCommandTag();
        uiManager.ShowNotRunningCommandsBtn();
        SetStartButton(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnCloseFunctionOnePanelBtnClick()
    {
        CloseNonMainPanel(CommandManagerDetails.PanelType.FunctionOne);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnCloseFunctionTwoPanelBtnClick()
    {
        CloseNonMainPanel(CommandManagerDetails.PanelType.FunctionTwo);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnTempLoopIfContainerBtnClick()
    {
        // Closes the open loop or if container when there is one; the confirm sound plays either
        // way.
        if (containerOpenedWithChildBlock != null)
        {
            containerOpenedWithChildBlock.CloseContainerPanel(true);
        }
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
