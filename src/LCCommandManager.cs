/*
 * Runs the drag-and-drop coding panels of a block-programming game: a main panel and two function
 * panels, each backed by a CommandPanelStructure tree kept in the inherited panelStructureDict.
 * While a block is dragged, the base class collects hit colliders, and the overrides here turn the
 * latest hit into a concrete target whose line indicator is lit. On drop, StickToContainer
 * converts that target into a parent structure and child index for ConfirmAddCommand, whose
 * Display callbacks reparent the GameObjects and re-lay out the focused panel. Nearly every
 * layout, collider and indicator method reads currentFocusPanel, so panel changes go through
 * SwitchCurrentPanel. The same block hierarchy is walked to build answer JSON, saved trials and
 * star-condition tallies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Concrete command manager; panelStructureDict, the hit-collider list, the cached dragged block
/// and its old parent and index, and the command limits are inherited, and this class supplies the
/// panel-aware display and targeting on top of them.
/// </summary>
public class LCCommandManager : CommandManagerBase
{
    /// <summary>
    /// uiManager owns every panel, container, indicator and button object; stageResult and
    /// cSGameResult are only read when a trial is saved.
    /// </summary>
    [Header("Script references")]
    public CommandUIManagerBase uiManager;
    /// <summary>
    /// Source of trial statistics for every game mode except CreativeSpace.
    /// </summary>
    public LCStageResult stageResult;
    /// <summary>
    /// Source of trial statistics when the current mode is CreativeSpace.
    /// </summary>
    public CSGameResult cSGameResult;

    /// <summary>
    /// A top collider marks "insert at index 0 of this panel", and a base collider marks the empty
    /// area below the last block; both are recognised by reference comparison.
    /// </summary>
    [Header("Collider")]
    public BoxCollider mainPanelTopCollider;
    public BoxCollider functionOnePanelTopCollider;
    public BoxCollider functionTwoPanelTopCollider;

    public BoxCollider mainPanelBaseCollider;
    public BoxCollider functionOnePanelBaseCollider;
    public BoxCollider functionTwoPanelBaseCollider;

    #region Instance Var
    /// <summary>
    /// Panel that currently receives layout, indicators and drops; it starts as MainPanel and is
    /// reset to it by InitCommandManager and AddPresetCommands.
    /// </summary>
    private CommandManagerDetails.PanelType currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;

    /// <summary>
    /// Collider whose line indicator is currently shown, or null when none is shown;
    /// RefreshLastHitObjectAndLineIndicator reuses it to keep the indicator in place while the
    /// pointer is over a base collider.
    /// </summary>
    private BoxCollider currentLineIndicatorBelongCollider = null;
    #endregion

    //QL use
    private CommandManagerDetails.ResultTrialsJSON resultTrials = new CommandManagerDetails.ResultTrialsJSON();

    #region Override Method
    /// <summary>
    /// Refuses any drag while a with-child block container is open, and refuses dragging a function
    /// block while either function panel is focused; for example, FunctionOne dragged while
    /// FunctionTwo is focused returns false. Otherwise the game manager decides, if one exists.
    /// </summary>
    public override bool CheckIsAbleToDragCommands(CommandDetails.CommandActions commandActyionToDrag)
    {
        if (isWithChildBlockContainerOpened) return false;

        if (commandActyionToDrag == CommandDetails.CommandActions.FunctionOne
            || commandActyionToDrag == CommandDetails.CommandActions.FunctionTwo)
        {
            if (currentFocusPanel == CommandManagerDetails.PanelType.FunctionOne
                || currentFocusPanel == CommandManagerDetails.PanelType.FunctionTwo)
            {
                return false;
            }
        }

        if (CodingGameManagerBase.Instance != null)
        {
            if (!CodingGameManagerBase.Instance.CheckIsAbleToDragCommands()) return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the answer block and inserts it straight into the given parent at the given index,
    /// passing true as the last argument, the same value StickToContainer passes for drops.
    /// </summary>
    public override void CreateUserCommandActionAnswerBlock(CommandDetails.CommandActions commandActions, bool isLocked, CommandStructureBase moveToParent, int moveToIndex)
    {
        GameObject answerCommand = CreateCommandActionAnswerBlock(commandActions, isLocked);
        LCActionBlocksAnswer returnCommand = answerCommand.GetComponent<LCActionBlocksAnswer>();

        ConfirmAddCommand(returnCommand, moveToParent, moveToIndex, true);
    }

    /// <summary>
    /// The tutorial hook runs before any switching, and the switch is skipped when the main panel
    /// is already focused, so calling this from the main panel only refreshes the function block
    /// sprites.
    /// </summary>
    public override void ShowMainPanel()
    {
        if (GameDataCtx.isShowTutorial)
        {
            LCInGameTutorial.instance.ActionBeforeShowMainPanel();
        }

        // Avoids hiding and re-showing the main panel (and the 0.5 s delay) when it is already
        // focused.
        if (currentFocusPanel != CommandManagerDetails.PanelType.MainPanel)
        {
            SwitchCurrentPanel(CommandManagerDetails.PanelType.MainPanel);
        }

        UpdateFunctionsBlockSprite();
    }

    /// <summary>
    /// Only function panels are accepted here; the main panel has its own path through
    /// ShowMainPanel.
    /// </summary>
    public override void OpenNonMainPanel(CommandManagerDetails.PanelType openPanelType)
    {
        if (openPanelType == CommandManagerDetails.PanelType.MainPanel)
        {
            Debug.LogWarning("This method to to switch non main panel and you are trying to switch main panel. Return.");
            return;
        }

        //MicroBehaviour
        if (openPanelType == CommandManagerDetails.PanelType.FunctionOne)
        {
            // Any non-main value other than FunctionOne is logged as Function2.
            Singleton<MicroBehaviourManager>.instance.AddSwitchPanelLog(MicroBehaviourEnum.Panel.Function1);
        }
        else
        {
            Singleton<MicroBehaviourManager>.instance.AddSwitchPanelLog(MicroBehaviourEnum.Panel.Function2);
        }
        
        SwitchCurrentPanel(openPanelType);
        UpdateFunctionsBlockSprite();
    }

    /// <summary>
    /// Logs the close button, runs the tutorial hook, logs a switch to Main and then returns to the
    /// main panel through ShowMainPanel, which performs the actual switch and sprite update.
    /// </summary>
    public override void CloseNonMainPanel(CommandManagerDetails.PanelType closePanelType)
    {
        if (closePanelType == CommandManagerDetails.PanelType.MainPanel)
        {
            Debug.LogWarning("This method to to close non main panel and you are trying to close main panel. Return.");
            return;
        }

        //QL
        string btnText = "";
        // Any non-main value other than FunctionOne gets the FunctionTwo button label.
        if (closePanelType == CommandManagerDetails.PanelType.FunctionOne)
        {
            btnText = "close_FunctionOne";
        }
        else
        {
            btnText = "close_FunctionTwo";
        }
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            SceneManager.GetActiveScene().name, btnText);

        if (GameDataCtx.isShowTutorial)
        {
            LCInGameTutorial.instance.ActionBeforeCloseNonMainPanel(closePanelType);
        }

        //MicroBehaviour
        Singleton<MicroBehaviourManager>.instance.AddSwitchPanelLog(MicroBehaviourEnum.Panel.Main);

        ShowMainPanel();
    }

    /// <summary>
    /// Hides first because HidePanel reads currentFocusPanel, so it must run while the old panel is
    /// still the focus; the new panel is shown 0.5 s later by a coroutine.
    /// </summary>
    private void SwitchCurrentPanel(CommandManagerDetails.PanelType panelTypeToSwitchTo)
    {
        HidePanel();

        currentFocusPanel = panelTypeToSwitchTo;

        // ShowPanel reads currentFocusPanel when it resumes, not when it starts, so two quick
        // switches both show whichever panel is focused at that moment.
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

    /// <summary>
    /// Dims or undims the palette's two function blocks: both flags are true whenever a function
    /// panel is focused, so both images dim together, and both are restored on the main panel.
    /// </summary>
    private void UpdateFunctionsBlockSprite()
    {
        bool isFunctionOneTab = currentFocusPanel != CommandManagerDetails.PanelType.MainPanel;
        bool isFunctionTwoTab = currentFocusPanel != CommandManagerDetails.PanelType.MainPanel;

        // Either function block may be missing from this level's palette, in which case its update
        // is skipped; a found block is cast to FunctionActionBlock.
        LCActionBlocks functionOneActionBlockScript = GetActionBlockScript(CommandDetails.CommandActions.FunctionOne);
        if (functionOneActionBlockScript != null)
        {
            ((FunctionActionBlock)functionOneActionBlockScript).SetImageToDim(isFunctionOneTab);
        }

        LCActionBlocks functionTwoActionBlockScript = GetActionBlockScript(CommandDetails.CommandActions.FunctionTwo);
        if (functionTwoActionBlockScript != null)
        {
            ((FunctionActionBlock)functionTwoActionBlockScript).SetImageToDim(isFunctionTwoTab);
        }
    }

    /// <summary>
    /// Instantiates the action's answer prefab under the answer-block container at this manager's
    /// local position and initialises it with this manager, true and the lock flag; the caller
    /// decides where it is later attached.
    /// </summary>
    public override GameObject CreateCommandActionAnswerBlock(CommandDetails.CommandActions commandAction, bool isLocked)
    {
        GameObject returnCommand = Instantiate(GameSceneAssetRef.Instance.GetActionAnswerBlockPrefab(commandAction),
            this.transform.localPosition, Quaternion.identity, uiManager.GetContainerObject(ContainerType.ActionBlockAnswer).transform);

        LCActionBlocksAnswer actionBlockscriptToInit = returnCommand.GetComponent<LCActionBlocksAnswer>();
        actionBlockscriptToInit.InitBlock(commandAction, this, true, isLocked);

        return returnCommand;
    }

    /// <summary>
    /// Matches by reference against the three panel top colliders only; any other collider,
    /// including a block's inner bottom collider, returns false.
    /// </summary>
    private bool CheckIsPanelTopCollider(BoxCollider checkCollider)
    {
        if (checkCollider == mainPanelTopCollider || checkCollider == functionOnePanelTopCollider || checkCollider == functionTwoPanelTopCollider)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Matches by reference against the three panel base colliders.
    /// </summary>
    private bool CheckIsPanelBaseCollider(BoxCollider checkCollider)
    {
        if (checkCollider == mainPanelBaseCollider || checkCollider == functionOnePanelBaseCollider || checkCollider == functionTwoPanelBaseCollider)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the focused panel to its top collider; an unlisted enum value falls back to the main
    /// panel's collider.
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

    /// <summary>
    /// Maps the focused panel to its base collider, with the same fallback to the main panel.
    /// </summary>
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
    /// Turns the base class's latest hit into the target that is shown. A null hit hides the
    /// indicator. A base collider is virtually replaced: by the collider already showing an
    /// indicator if there is one, otherwise by a block found from refPosY, otherwise by the focused
    /// panel's top collider.
    /// </summary>
    private void RefreshLastHitObjectAndLineIndicator(bool hasRefPosY, float refPosY = -1)
    {
        BoxCollider lastHitCollider = GetLastHitCollider();

        if (lastHitCollider == null)
        {
            HideAllLineIndicator();
            return;
        }
        
        if (CheckIsPanelBaseCollider(lastHitCollider))
        {
            // With no indicator showing yet, the drop point is resolved by position when a y
            // reference exists (AddLastHitCollider), or falls back to "insert first" when it does
            // not (RemoveHitCollider, ClearHitCollider).
            if (currentLineIndicatorBelongCollider == null)
            {
                if (hasRefPosY)
                {
                    ReassignLastHitObjectByPos(refPosY, panelStructureDict[currentFocusPanel]);
                }
                else
                {
                    VirtuallyAddLastHitCollider(GetCurrentFocusPanelTopCollider());
                }
            }
            else
            {
                // Keeps the indicator on the same collider while the pointer stays over the panel
                // base.
                VirtuallyAddLastHitCollider(currentLineIndicatorBelongCollider);
            }
        }

        // Runs for every non-null hit, including ones just reassigned above, so the indicator
        // follows the final last hit.
        RefreshCurrentLineIndicator();
    }

    /// <summary>
    /// Turns off the previous indicator before reading the new last hit, so exactly one indicator
    /// is lit when the new hit is non-null.
    /// </summary>
    private void RefreshCurrentLineIndicator()
    {
        if (currentLineIndicatorBelongCollider != null)
        {
            SetLineIndicatorActive(currentLineIndicatorBelongCollider, false);
        }

        currentLineIndicatorBelongCollider = GetLastHitCollider();

        SetLineIndicatorActive(currentLineIndicatorBelongCollider, true);
    }

    /// <summary>
    /// Three collider kinds are handled: a panel top collider lights the focused panel's first bar
    /// line; a block's own collider lights that block's indicator; otherwise the collider is
    /// treated as the inner bottom collider of a with-child block, found through its parent
    /// transform. Null is ignored.
    /// </summary>
    private void SetLineIndicatorActive(BoxCollider hitCollider, bool isActive)
    {
        if (hitCollider == null) return;

        if (CheckIsPanelTopCollider(hitCollider))
        {
            uiManager.GetFirstBarLine(currentFocusPanel).SetActive(isActive);
            return;
        }

        LCActionBlocksAnswer actionBlockScript = hitCollider.GetComponent<LCActionBlocksAnswer>();
        if (actionBlockScript != null)
        {
            actionBlockScript.GetLineIndicator().SetActive(isActive);
        }
        else
        {
            // Reached for colliders without LCActionBlocksAnswer, such as a with-child block's
            // inner bottom collider; if the parent has no IWithChildActionBlockAnswer either,
            // nothing is shown.
            IWithChildActionBlockAnswer childActionBlockScript =
                hitCollider.transform.parent.GetComponent<IWithChildActionBlockAnswer>();

            if (childActionBlockScript != null)
            {
                childActionBlockScript.GetBottomLineIndicatorObject().SetActive(isActive);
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
    /// Finds where refWorldPosY falls inside a container and records it as a virtual hit, recursing
    /// into with-child blocks. Children are scanned top to bottom and the scan stops at the first
    /// whose collider centre lies below the reference; the last one scanned before that is the
    /// block to insert after. Example: centres at y 10, 6, 2 and reference 5 stop at 2, so the
    /// block at 6 is chosen.
    /// </summary>
    private void ReassignLastHitObjectByPos(float refWorldPosY, CommandStructureBase commandStructureToCheck)
    {
        // Copies the list so removing the dragged block does not change the structure's own child
        // list.
        List<CommandStructureBase> childStructureList = new List<CommandStructureBase>(commandStructureToCheck.GetCommandStructureChildList());

        // The dragged block is excluded so its cached old position cannot become its own insertion
        // target.
        if (cachedCommandToMove != null && childStructureList.Contains(cachedCommandToMove))
        {
            childStructureList.Remove(cachedCommandToMove);
        }

        CommandStructureBase refStructure = null;
        
        foreach (CommandStructureBase i in childStructureList)
        {
            // Every child of the structure is expected to be an LCActionBlocksAnswer.
            LCActionBlocksAnswer block = (LCActionBlocksAnswer)i;

            if (GetColliderTopWorldPos(block.GetBoxCollider()).y < refWorldPosY) break;

            refStructure = i;
        }

        // The reference lies above every child, so the insertion point is the start of the
        // container: the panel's top collider, or the with-child block's own collider, which
        // StickToContainer maps to child index 0 inside it.
        if (refStructure == null)
        {
            if (CheckIsPanelStructure(commandStructureToCheck))
            {
                VirtuallyAddLastHitCollider(GetCurrentFocusPanelTopCollider());
            }
            else
            {
                VirtuallyAddLastHitCollider(((LCActionBlocksAnswer)commandStructureToCheck).GetBoxCollider());
            }
            
            return;
        }

        LCActionBlocksAnswer refCommandAnswer = (LCActionBlocksAnswer)refStructure;

        // For a with-child block, the inner bottom collider decides: if its centre is at or above
        // the reference, the point is below the whole block and the drop goes after it; otherwise
        // the point is inside the block and the search recurses into its children.
        if (CheckIsWithChildBlock(refCommandAnswer))
        {
            //If the command is a "withChildBlock", check if the position is closer to topCollider or bottomCollider
            //This "IF" section is to decide pos is closer to bottom collider
            IWithChildActionBlockAnswer withChildCommandAnswer =
                refStructure.GetComponent<IWithChildActionBlockAnswer>();

            if (GetColliderTopWorldPos(withChildCommandAnswer.GetBottomBoxCollider()).y >= refWorldPosY)
            {
                VirtuallyAddLastHitCollider(withChildCommandAnswer.GetBottomBoxCollider());
            }
            else
            {
                ReassignLastHitObjectByPos(refWorldPosY, refStructure);
            }
        }
        else
        {
            VirtuallyAddLastHitCollider(refCommandAnswer.GetBoxCollider());
        }
    }

    /// <summary>
    /// Returns the collider's centre converted to world space; it is used for every position
    /// comparison in ReassignLastHitObjectByPos.
    /// </summary>
    private Vector3 GetColliderTopWorldPos(BoxCollider boxCollider)
    {
        return boxCollider.transform.TransformPoint(boxCollider.center);
    }

    /// <summary>
    /// Finalises a drop using the last hit collider. A null hit removes the block unless it reports
    /// being inside the command panel; a top collider inserts at index 0; a base collider appends
    /// to the focused panel; a block collider inserts after that block or, for with-child blocks,
    /// as their first child. Drops that would nest too deeply are rejected.
    /// </summary>
    public override void StickToContainer(LCActionBlocksAnswer draggingBlock)
    {
        GameObject draggingCommand = draggingBlock.gameObject;
        Transform panelParentToSet = uiManager.GetPanelObject(currentFocusPanel).transform;
        
        BoxCollider lastHitCollider = GetLastHitCollider();

        // Tutorial gate for two specific stage ids at tutorial state 1: a wrong position restores
        // the drag, logs a program-specific tip, replays the tutorial step and skips the whole
        // drop; a correct one advances the tutorial state and continues.
        if (GameDataCtx.isShowTutorial)
        {
            //If isSinglePlayer, test if Id = 6
            if (Singleton<AccountManager>.Instance.ChosenStageId == 6 || Singleton<AccountManager>.Instance.ChosenStageId == 418)
            {
                if (LCInGameTutorial.instance.GetTutorialState() == 1)
                {
                    if (!CheckIsCommandObjectPlacedAtCorrectPos(lastHitCollider, draggingBlock.GetSelfCommandStructureChildIndex(), 1))
                    {
                        print("wrong pos");

                        //micro
                        if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Throw, true);
                        }
                        else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Throw, true);
                        }
                        
                        ResetCommandFromCaching();
                        LCInGameTutorial.instance.Tut_1_05_01();
                        return;
                    }
                    else
                    {
                        print("correct pos");                        
                        LCInGameTutorial.instance.AddTutorialState();
                        LCInGameTutorial.instance.Tut_1_05_01();
                    }
                }
            }
        }

        // With no target, a block that reports being inside the command panel is left untouched
        // and the method returns before the tutorial hook and the drag log; any other block is
        // removed.
        if (lastHitCollider == null)
        {
            if (draggingBlock.GetComponent<LCActionBlocksAnswer>().GetIsInsideCommandPanel()) return;
            
            ConfirmRemoveCommand(draggingBlock);
        }
        else
        {
            if (CheckIsPanelTopCollider(lastHitCollider))
            {
                ConfirmAddCommand(draggingBlock, panelStructureDict[currentFocusPanel], 0, true);
            }
            else if (CheckIsPanelBaseCollider(lastHitCollider))
            {
                // Appending uses the current child count as the index; for example a panel with 4
                // children receives the block at index 4.
                CommandPanelStructure panel = panelStructureDict[currentFocusPanel];

                ConfirmAddCommand(draggingBlock, panel, panel.GetCommandStructureChildList().Count, true);
            }
            else
            {
                print("last hit commands::::" + lastHitCollider);

                CommandStructureBase structureToMoveTo;
                int structureMoveToIndex = 0;

                LCActionBlocksAnswer refAnswer = lastHitCollider.GetComponent<LCActionBlocksAnswer>();

                // A collider without LCActionBlocksAnswer is a with-child block's inner bottom
                // collider, so the drop goes into that block's own parent directly after it; for
                // example a loop at index 2 sends the block to index 3.
                if (refAnswer == null) //Inner bottom collider
                {
                    refAnswer = lastHitCollider.transform.parent.GetComponent<LCActionBlocksAnswer>();
                    structureToMoveTo = refAnswer.GetCommandStructureParent();
                    structureMoveToIndex = (refAnswer.GetSelfCommandStructureChildIndex() + 1);
                }
                else //Normal
                {
                    // Hitting a with-child block's own collider drops the block into it as child
                    // 0; hitting a plain block drops it into the same parent, one index after that
                    // block.
                    if (CheckIsWithChildBlock(refAnswer)) //If is "withChildBlock" --> we move inside that block
                    {
                        structureToMoveTo = refAnswer;
                        structureMoveToIndex = 0;
                    }
                    else //If is not "withChildBlock" --> we move to its current parent
                    {
                        structureToMoveTo = refAnswer.GetCommandStructureParent();
                        structureMoveToIndex = (refAnswer.GetSelfCommandStructureChildIndex() + 1);
                    }
                }

                // The level of the receiving structure is passed to the dragged block, which
                // decides whether its own nesting would go past the maximum.
                int levelToMoveTo = structureToMoveTo.GetSelfInLevel();

                if (draggingBlock.CheckIfExceedMaxLevel(levelToMoveTo))
                {
                    print("Exceed Max Command Structure Level");

                    // The rejected drop is logged before restoring, while the last hit collider is
                    // still set.
                    MicroBehaviorLogLoopInsideLoop(draggingBlock.gameObject);

                    // The block goes back to its cached position when one exists; otherwise it is
                    // deleted.
                    if (!ResetCommandFromCaching())
                    {
                        //Delete it directly
                        ConfirmRemoveCommand(draggingBlock);
                    }

                    return;
                }
                else
                {
                    ConfirmAddCommand(draggingBlock, structureToMoveTo, structureMoveToIndex, true);
                }
            }
        }
        if (GameDataCtx.isShowTutorial)
        {
            LCInGameTutorial.instance.ActionAfterStickToContainer(draggingCommand);
        }

        //MicroBehaviour
        int currentPositionInMainPanel = GetCurrentPositionInPanel(draggingCommand);
        // Every accepted drop is logged with the block's flattened position in the main panel and
        // the answer JSON of all three panels.
        Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(false, draggingBlock.GetCommandAction(), GetCurrentPanelInMicroBehaviorEquivalent(),
            currentPositionInMainPanel
            , GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
            GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
            GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo)
            );
    }

    /// <summary>
    /// ClearHitCollider also refreshes through the override, so an empty hit list hides the
    /// indicator; the run button is then re-evaluated because the command count may have changed.
    /// </summary>
    public override void CommandDragEnd()
    {
        isAnyCommandDragging = false;

        ClearHitCollider();

        SetStartButton();
    }

    /// <summary>
    /// Places the block, clears the indicator and re-lays out the focused panel. The palette limit
    /// for the action is deducted only when isOriginallyFromCommandPanel is false, while
    /// DisplayConfirmRemoveCommand adds it back only when the flag is true.
    /// </summary>
    public override void DisplayAddCommand(LCActionBlocksAnswer commandToAdd, CommandStructureBase addToParent, int addToChildIndex, bool isOriginallyFromCommandPanel)
    {
        SetCommandToPanel(commandToAdd, addToParent, addToChildIndex);

        HideAllLineIndicator();

        RefreshCommandPanel();

        if (!isOriginallyFromCommandPanel)
        {
            FindAndMinusCommandLimit(commandToAdd.GetCommandAction());
        }
    }

    /// <summary>
    /// Attaches a block's transform to the object that matches its structure parent: the panel
    /// object for a panel structure, otherwise the with-child block's child container. SetParent
    /// with false keeps local values, and the default index -1 leaves the block where SetParent put
    /// it.
    /// </summary>
    private void SetCommandToPanel(LCActionBlocksAnswer command, CommandStructureBase addToParent, int addToChildIndex = -1)
    {
        Transform commandPanelAddToParent;
        if (CheckIsPanelStructure(addToParent))
        {
            commandPanelAddToParent = uiManager.GetPanelObject(GetPanelTypeFromPanelStructure((CommandPanelStructure)addToParent)).transform;
        }
        else
        {
            commandPanelAddToParent = addToParent.GetComponent<IWithChildActionBlockAnswer>().GetChildParent().transform;
        }

        command.transform.SetParent(commandPanelAddToParent, false);

        if (addToChildIndex > -1)
        {
            command.transform.SetSiblingIndex(addToChildIndex);
        }

        // Sets the block's layer to 9.
        command.gameObject.layer = 9;
        
        // Level 2 maps to OneLoopOrIf and level 3 to TwoLoopOrIf; every other level, level 1
        // included, keeps RootParent sizing.
        int levelInParent = command.GetSelfInLevel();
        CommandManagerDetails.BlockParent blockParent = CommandManagerDetails.BlockParent.RootParent;

        switch (levelInParent)
        {
            case 2:
                blockParent = CommandManagerDetails.BlockParent.OneLoopOrIf;
                break;
            case 3:
                blockParent = CommandManagerDetails.BlockParent.TwoLoopOrIf;
                break;
        }

        uiManager.SetInPanelBlockRectAndCollider(command, blockParent);
    }

    /// <summary>
    /// When a panel block is picked up, keeps the indicator on the slot it came from. The base
    /// AddLastHitCollider is called directly so the override's position-based reassignment does not
    /// run. The base collider is then virtually replaced by the collider just before the cached
    /// index; cachedCommandChildIndex of -1 means nothing is cached.
    /// </summary>
    public override void DisplayRemoveCommandWithCaching(LCActionBlocksAnswer commandToRemove)
    {   
        if (cachedCommandParent != null && cachedCommandChildIndex != -1)
        {
            base.AddLastHitCollider(GetCurrentFocusPanelBasepCollider(), Vector3.zero);

            int indexBeforeRemoveCommand = cachedCommandChildIndex - 1;

            // Index 0 has no predecessor, so the slot is the container's start: the panel top
            // collider or the with-child parent's own collider.
            if (indexBeforeRemoveCommand < 0)
            {
                if (CheckIsPanelStructure(cachedCommandParent))
                {
                    VirtuallyAddLastHitCollider(GetCurrentFocusPanelTopCollider());
                }
                else
                {
                    VirtuallyAddLastHitCollider(((LCActionBlocksAnswer)cachedCommandParent).GetBoxCollider());
                }
            }
            else
            {
                CommandStructureBase beforeRemoveCommandStructure = cachedCommandParent.GetCommandStructureChildList()[indexBeforeRemoveCommand];

                // A preceding with-child block is represented by its inner bottom collider so the
                // indicator sits below its whole body, not at its first child.
                if (CheckIsWithChildBlock((LCActionBlocksAnswer)beforeRemoveCommandStructure))
                {
                    VirtuallyAddLastHitCollider(beforeRemoveCommandStructure.GetComponent<IWithChildActionBlockAnswer>().GetBottomBoxCollider());
                }
                else
                {
                    VirtuallyAddLastHitCollider(((LCActionBlocksAnswer)beforeRemoveCommandStructure).GetBoxCollider());
                }
            }
        }

        RefreshCurrentLineIndicator();
        RefreshCommandPanel();
    }

    /// <summary>
    /// Deletes the given blocks and gives back their palette limits when
    /// isOriginallyFromCommandPanel is true. Children of a deleted with-child block are moved to
    /// the deleted block's parent transform first so they survive the Destroy, and are then
    /// re-placed by their structure parent and index.
    /// </summary>
    public override void DisplayConfirmRemoveCommand(List<LCActionBlocksAnswer> commandToRemove, bool isOriginallyFromCommandPanel)
    {
        List<LCActionBlocksAnswer> newParentCommandToSet = new List<LCActionBlocksAnswer>();

        foreach (LCActionBlocksAnswer c in commandToRemove)
        {
            // A block that was lifted out of an earlier deleted parent is dropped from the
            // re-placement list because it is being destroyed itself.
            if (newParentCommandToSet.Contains(c)) newParentCommandToSet.Remove(c);

            if (isOriginallyFromCommandPanel)
            {
                FindAndAddCommandLimit(c.GetCommandAction());
            }

            if (CheckIsWithChildBlock(c))
            {
                List<Transform> getChildList = c.GetComponent<IWithChildActionBlockAnswer>().GetCurrentChildCommandList();

                for (int i = 0; i < getChildList.Count; i++)
                {
                    getChildList[i].SetParent(c.transform.parent);
                    newParentCommandToSet.Add(getChildList[i].GetComponent<LCActionBlocksAnswer>());
                }
            }

            // Unity destroys the object only at the end of the frame, so detaching it first keeps
            // transform walks in the same frame from finding it.
            c.transform.SetParent(null); //For destroy
            Destroy(c.gameObject);
        }

        // Re-placing runs after all deletions so each lifted child is parented according to the
        // structure's current view of its parent and index.
        foreach (LCActionBlocksAnswer c in newParentCommandToSet)
        {
            SetCommandToPanel(c, c.GetCommandStructureParent(), c.GetSelfCommandStructureChildIndex());
        }

        RefreshCommandPanel();
    }

    /// <summary>
    /// Linear search of the palette for the first block with the given action; returns null when
    /// the action is not offered. Each palette child must carry LCActionBlocks.
    /// </summary>
    private LCActionBlocks FindActionBlock(CommandDetails.CommandActions commandAction)
    {
        foreach (Transform child in uiManager.GetContainerObject(ContainerType.ActionBlock).transform)
        {
            LCActionBlocks actionBlockScript = child.GetComponent<LCActionBlocks>();
            if (actionBlockScript.GetCommandAction() == commandAction)
            {
                return actionBlockScript;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns one use to the palette block's limit; a no-op when the action is not in the palette.
    /// </summary>
    private void FindAndAddCommandLimit(CommandDetails.CommandActions commandAction)
    {
        LCActionBlocks actionBlockToFind = FindActionBlock(commandAction);

        if (actionBlockToFind != null)
        {
            actionBlockToFind.AddCountToLimit();
        }
    }

    /// <summary>
    /// Takes one use from the palette block's limit; a no-op when the action is not in the palette.
    /// </summary>
    private void FindAndMinusCommandLimit(CommandDetails.CommandActions commandAction)
    {
        LCActionBlocks actionBlockToFind = FindActionBlock(commandAction);

        if (actionBlockToFind != null)
        {
            actionBlockToFind.DeductCountToLimit();
        }
    }

    /// <summary>
    /// When isDisplayOutscreen is set, the block is placed at this manager's own world position
    /// instead of the drag start position.
    /// </summary>
    public override void SetStartDraggingBlockSizeAndAnchor(LCActionBlocksAnswer block, Vector3 startDraggingPos, bool isLocked, bool isDisplayOutscreen = false)
    {
        Vector3 setScriptPos = startDraggingPos;

        if (isDisplayOutscreen)
        {
            setScriptPos = base.gameObject.transform.position;
        }

        uiManager.SetStartDraggingBlockSizeAndAnchor(block, setScriptPos, isLocked);
    }

    /// <summary>
    /// Re-lays out only the focused panel, then sizes its scroll area to the returned height and
    /// updates its command count; callers that need another panel laid out must focus it first, as
    /// AddPresetCommands does.
    /// </summary>
    private void RefreshCommandPanel()
    {
        List<CommandStructureBase> commandStructureList = panelStructureDict[currentFocusPanel].GetCommandStructureChildList();
        List<LCActionBlocksAnswer> commandList = new List<LCActionBlocksAnswer>();

        foreach (CommandStructureBase c in commandStructureList)
        {
            commandList.Add((LCActionBlocksAnswer)c);
        }

        float topSpacing = RecursiveFixLoopChildPosition(commandList, CommandManagerDetails.BlockParent.RootParent);
        uiManager.SetCommandPanelScrollRectSize(topSpacing, currentFocusPanel);

        //Update command count for main panel
        CalculateCommandCountOfCurrentFocusPanel();
    }

    /// <summary>
    /// Lays blocks out top down and returns the height they use. Each block is placed at minus the
    /// running height, then the running height grows by the block height plus YSpacingOffset, and
    /// BottomSpacingOffset is added at the end. Example: spacing 10, bottom 5 and heights 40 and 30
    /// place blocks at -10 and -60 and return 105.
    /// </summary>
    private float RecursiveFixLoopChildPosition(List<LCActionBlocksAnswer> childBlockList, CommandManagerDetails.BlockParent blockParent)
    {
        // Mutates the passed list; callers build a fresh list, and the dragged block is left out
        // of the layout.
        if (cachedCommandToMove != null && childBlockList.Contains(cachedCommandToMove))
        {
            childBlockList.Remove(cachedCommandToMove);
        }

        float YSpacingOffset = uiManager.GetCommandYSpacingOffset(blockParent);
        float BottomSpacingOffset = uiManager.GetCommandBottomSpacing(blockParent);

        float runningHeight = YSpacingOffset;

        foreach (LCActionBlocksAnswer block in childBlockList)
        {
            //Initial blockHeight
            float blockHeight = 0;

            //Set the block's scriptSize & localPos in panel
            blockHeight = uiManager.AdjustInPanelBlockRectAndPos(block, blockParent, -runningHeight);

            //Check if block is withChildCommand, run loop if true
            if (CheckIsWithChildBlock(block))
            {
                List<CommandStructureBase> loopChildList = block.GetCommandStructureChildList();
                List<LCActionBlocksAnswer> answerChildList = new List<LCActionBlocksAnswer>();

                foreach (CommandStructureBase c in loopChildList)
                {
                    answerChildList.Add((LCActionBlocksAnswer)c);
                }

                blockHeight = RecursiveFixLoopChildPosition(answerChildList, 
                    CommandManagerDetails.GetNextLevelBlockParent(blockParent)
                    );

                block.GetComponent<RectTransform>().sizeDelta = new Vector2(block.GetComponent<RectTransform>().rect.width, blockHeight);
            }

            runningHeight += blockHeight + YSpacingOffset;
        }
        
        return runningHeight + BottomSpacingOffset;
    }

    //QLNEw
    private void CalculateCommandCountOfCurrentFocusPanel()
    {
        // Counts children at every nesting level of the focused panel, stores the count and shows
        // it against that panel's limit.
        int newCommandCount = panelStructureDict[currentFocusPanel].GetAllLevelChildCount();

        SetCurrentCommandCount(currentFocusPanel, newCommandCount);

        uiManager.SetMainPanelCurrentStepCount(currentFocusPanel, newCommandCount,
            GetCommandLimit(currentFocusPanel));
    }

    /// <summary>
    /// Requires uiManager to be an LCCommandUIManager.
    /// </summary>
    public void ShowCommandUI()
    {
        ((LCCommandUIManager)uiManager).SetCommandUIActive(true);
    }

    /// <summary>
    /// Returns the zero-based position of the block in the main panel flattened depth first,
    /// whatever panel is focused. Example: main holding Loop(A, B) then C counts Loop 1, A 2, B 3,
    /// C 4, so C is at 3. A block that is not found yields the total count minus one.
    /// </summary>
    public override int GetCurrentPositionInPanel(GameObject commandButton)
    {
        Transform panelParent = uiManager.GetMainPanelObject().transform;
        TraverseReturn returnValue = TraverseThroughParent(commandButton, panelParent);
        
        return returnValue.count - 1;
    }

    public override MicroBehaviourEnum.Panel GetCurrentPanelInMicroBehaviorEquivalent()
    {
        return GetPanelInMicroBehaviorEquivalent(currentFocusPanel);
    }

    /// <summary>
    /// Hides the run button on a forced hide or an empty main panel. In single-player modes other
    /// than ARBoardGame and CreativeSpace it also hides while AR mode has no tracked board;
    /// otherwise the button is enabled unless the tutorial blocks it and is flagged by whether the
    /// command limits are respected. Every other mode shows it fully enabled.
    /// </summary>
    public override void SetStartButton(bool isForceHideButton = false)
    {
        if (isForceHideButton)
        {
            uiManager.HideRunStopButton();
            return;
        }

        //Store count (length of main panel childCount)
        if (GetCurrentMainPanelCommandCount() == 0)
        {
            uiManager.HideRunStopButton();
            return;
        }

        //isSinglePlayer false means Multi and no need to use ARModeManager to check. Multi mode has its own logic to check ARModeManager
        //If is CreativeMode, we need to overwrite this part 
        if (GameDataCtx.isSinglePlayer && GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.ARBoardGame
            && GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.CreativeSpace)
        {
            // Single-player scenes are expected to run a SingleModeGameSceneManager.
            SingleModeGameSceneManager singleModeGameSceneManager = (SingleModeGameSceneManager)CodingGameSceneManagerBase.Instance;

            ////AR Mode
            if (singleModeGameSceneManager.arModeManager.GetIsARMode()
                && !singleModeGameSceneManager.arModeManager.GetIsTrackerFound()) //If inAR and not found the board, hide the button
            {
                uiManager.HideRunStopButton();
                
                return;
            }

            //non Quick Play
            bool isCommandCountAmongLimit = !CheckIfCurrentlyExceedCommandLimit();

            if (GameDataCtx.isShowTutorial)
            {
                bool enableRunButton = !LCInGameTutorial.instance.CheckIsBlockedRunButton();

                uiManager.ShowRunButton(enableRunButton, isCommandCountAmongLimit);
            }
            else
            {
                uiManager.ShowRunButton(true, isCommandCountAmongLimit);
            }
        }
        else
        {
            //For multiPlayer mode
            uiManager.ShowRunButton(true, true);
        }
    }
    
    /// <summary>
    /// Optionally saves the trial, then stops every coroutine on this behaviour, including pending
    /// panel shows and command clearing, before the running display is finished.
    /// </summary>
    public override void WinAndStopSimulation(bool isSaveTrial)
    {
        if (isSaveTrial)
        {
            SaveCommandToList();
        }
            
        StopAllCoroutines();
        FinishedRunAllCommands();
    }

    public override CommandManagerDetails.ResultTrialsJSON GetEntireGameResult()
    {
        // Returns the same list object that SaveCommandToList appends to; it is cleared by
        // InitCommandManager.
        return this.resultTrials;
    }

    public override CommandManagerDetails.ResultStarConditionJson GetResultStarConditionJson()
    {
        // Bundles the main panel command count, loop and If tallies and the number of function
        // blocks placed in the main panel.
        return new CommandManagerDetails.ResultStarConditionJson(GetCurrentMainPanelCommandCount(), GetLoopConditionList(), GetIfConditionList(), GetFunctionOneCount(), GetFunctionTwoCount());
    }

    //QLTutorial Use
    public override void RemoveAllCommandsFromAllPanel(bool isControllStartBtn = true)
    {
        // Runs as a coroutine because the cleanup has to wait one frame before relaying out.
        StartCoroutine(RemoveAllCommandsEnumator(isControllStartBtn));
    }

    public override void ResetAndReadyToRunCommands()
    {
        //QLTutorial
        if (currentFocusPanel != CommandManagerDetails.PanelType.MainPanel)
        {
            ShowMainPanel();
        }

        uiManager.ResetPanelRunningCommandDisplay();

        uiManager.ShowRunningCommandsBtn();

        // Multiplayer adds a collaboration step before the simulation starts.
        if (!GameDataCtx.isSinglePlayer)
        {
            uiManager.CollaborationReadyToStartSimulation();
        }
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
        //Start button to original stage
        if (isSaveTrial)
        {
            SaveCommandToList();
        }

        FinishedRunAllCommands();

        uiManager.ShowNotRunningCommandsBtn();

        if (resetPosition)
        {
            SetStartButton();
        }
    }

    public override void AddPresetCommands(SimpleJSON.JSONArray presetCommands)
    {
        // Builds the main panel tree and, through function entries, the function panel trees, then
        // lays out each panel by temporarily focusing it, since RefreshCommandPanel lays out only
        // the focused panel. Focus ends on the main panel without going through
        // SwitchCurrentPanel, so no panel is hidden or shown.
        currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;

        //Create in main panel
        CreatePresetCommandInsideLoop(panelStructureDict[CommandManagerDetails.PanelType.MainPanel],
            //This panel is used to add commands to.
            presetCommands);

        //Refresh to display this panel
        RefreshCommandPanel();

        //FunctionOne panel
        currentFocusPanel = CommandManagerDetails.PanelType.FunctionOne;
        //Refresh to load up newly created stuffs
        RefreshCommandPanel();

        //FunctionTwo panel
        currentFocusPanel = CommandManagerDetails.PanelType.FunctionTwo;
        //Refresh to load up newly created stuffs
        RefreshCommandPanel();

        currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;
    }

    public override void ShowCommandsForLevel(List<CommandManagerDetails.CommandsAvailable> availableCommandList)
    {
        // Rebuilds the palette from the level's available commands.
        InitCommands(availableCommandList);
    }

    public override CommandOperationModel.WholeOperation GetCurrentWholeOperation()
    {
        // Hands the player controller and all three panel structures to the operation model.
        return new CommandOperationModel.WholeOperation(GetplayerCtrl(), panelStructureDict);
    }
    
    protected override void ResetPanelStructure()
    {
        // The first call creates the three panel structures as components on this GameObject and
        // returns before unloading; later calls only clear their children and then unload unused
        // assets.
        if (panelStructureDict == null)
        {
            panelStructureDict = new Dictionary<CommandManagerDetails.PanelType, CommandPanelStructure>();
            panelStructureDict.Add(CommandManagerDetails.PanelType.MainPanel, this.gameObject.AddComponent<CommandPanelStructure>());
            panelStructureDict.Add(CommandManagerDetails.PanelType.FunctionOne, this.gameObject.AddComponent<CommandPanelStructure>());
            panelStructureDict.Add(CommandManagerDetails.PanelType.FunctionTwo, this.gameObject.AddComponent<CommandPanelStructure>());
            return;
        }
        else
        {
            foreach (CommandPanelStructure s in panelStructureDict.Values)
            {
                s.ClearChildStructure();
            }
        }

        Resources.UnloadUnusedAssets();
    }

    //QL use : Answer
    public override CommandManagerDetails.EntireAnswerJSON GetAnswerJson(CommandManagerDetails.PanelType panelToLoop)
    {
        // Builds the answer from the panel's transform children, not from the panel structure.
        GameObject commandPanel = uiManager.GetPanelObject(panelToLoop);

        return new CommandManagerDetails.EntireAnswerJSON()
        {
            answer = CreateAnswer(commandPanel)
        };

    }

    public override string GetAnswerJSONString(CommandManagerDetails.PanelType panelToLoop)
    {
        // Serialises the answer with Unity's JsonUtility.
        return JsonUtility.ToJson(GetAnswerJson(panelToLoop));
    }

    /// <summary>
    /// Walks a container's transforms and returns one entry per child with a one-based order that
    /// restarts at each level. Loops add their count, Ifs their condition as an int, and both add
    /// their children; a function block embeds the whole function panel's answer, so it repeats per
    /// use. Example: main [Move, Loop 2 [Turn]] gives order 1 Move, order 2 Loop count 2 with child
    /// order 1 Turn.
    /// </summary>
    private List<CommandManagerDetails.AnswerJSON> CreateAnswer(GameObject panelToLoop)
    {
        int index = 1;
        List<CommandManagerDetails.AnswerJSON> returnList = new List<CommandManagerDetails.AnswerJSON>();

        foreach (Transform child in panelToLoop.transform)
        {
            CommandManagerDetails.AnswerJSON answerToAdd = new CommandManagerDetails.AnswerJSON();
            answerToAdd.order = index;

            CommandDetails.CommandActions actionId = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();

            answerToAdd.SetActionId(actionId);

            if (actionId == CommandDetails.CommandActions.Loop)
            {
                answerToAdd.count = child.GetComponent<LCLoopActionBlock>().GetLoopCount();
                answerToAdd.child = CreateAnswer(child.GetComponent<LCLoopActionBlock>().loopChildParent);
            }
            else if (actionId == CommandDetails.CommandActions.If)
            {
                answerToAdd.condition = (int)child.GetComponent<LCIfActionBlock>().GetCurrentIfType();
                answerToAdd.child = CreateAnswer(child.GetComponent<LCIfActionBlock>().ifChildParent);
            }
            else if (actionId == CommandDetails.CommandActions.FunctionOne)
            {
                answerToAdd.child = CreateAnswer(uiManager.GetPanelObject(CommandManagerDetails.PanelType.FunctionOne));
            }
            else if (actionId == CommandDetails.CommandActions.FunctionTwo)
            {
                answerToAdd.child = CreateAnswer(uiManager.GetPanelObject(CommandManagerDetails.PanelType.FunctionTwo));
            }

            returnList.Add(answerToAdd);
            
            index++;
        }

        return returnList;
    }

    //QLSP_Preset
    public override GameObject GetTempLoopIfContainer()
    {
        // Container shown while a loop or If block is opened for editing.
        return uiManager.GetContainerObject(ContainerType.TempLoopIf);
    }

    //QLSP_Preset
    public override GameObject GetCommandsAnswerContainer()
    {
        return uiManager.GetContainerObject(ContainerType.ActionBlockAnswer);
    }

    public override void InitCommandManager(int playerId, PlayerCtrlBase playerCtrl)
    {
        // Base initialisation runs first; the saved trials are then cleared and focus is set to
        // the main panel without any panel switch animation.
        base.InitCommandManager(playerId, playerCtrl);

        ResetResultTrials();

        currentFocusPanel = CommandManagerDetails.PanelType.MainPanel;

        uiManager.ResetScrollsVerticalNormPos();
        uiManager.Init();
    }

    public override void AddLastHitCollider(BoxCollider lastHitCollider, Vector3 justHitLastHitObjectPos)
    {
        // The base list is updated first so the refresh below sees the new hit.
        base.AddLastHitCollider(lastHitCollider, justHitLastHitObjectPos);
        
        //If we scrolled down the panel, we can no longer drag to its topCollider
        if (CheckIsPanelTopCollider(lastHitCollider.GetComponent<BoxCollider>()) 
            && !uiManager.CheckIsPanelScrollRectOnTop(currentFocusPanel))
        {
            // A panel scrolled away from its top can no longer take drops at its top collider, so
            // the hit is withdrawn again.
            base.RemoveHitCollider(lastHitCollider);
        }

        // The hit's y is passed so a base-collider hit can be resolved to a block by position.
        RefreshLastHitObjectAndLineIndicator(true, justHitLastHitObjectPos.y);
    }

    public override void RemoveHitCollider(BoxCollider hitCollider)
    {
        // No position is available here, so a base-collider hit without an indicator falls back to
        // the panel top collider.
        base.RemoveHitCollider(hitCollider);
        
        RefreshLastHitObjectAndLineIndicator(false);
    }

    public override void ClearHitCollider()
    {
        // Same refresh as RemoveHitCollider; with the list empty, the indicator is hidden.
        base.ClearHitCollider();

        RefreshLastHitObjectAndLineIndicator(false);
    }
    #endregion


    //Personal Method
    private void ResetResultTrials()
    {
        // Empties the trial list returned by GetEntireGameResult.
        resultTrials.Clear();
    }

    //...........................................Collaboration......................
    public void CollaborationTryAgainButton()
    {
        // Shows the run button fully enabled when the main panel has commands; otherwise it is
        // left in its current state rather than hidden.
        uiManager.CollaborationTryAgainButton();

        //If there are any commands on our Main Panel, make the run button "available" again
        //Reference from "SetStartButton()" --> we dont want to show again, e.g. press stop / unhide it while DSA waiting for commands
        if (GetCurrentMainPanelCommandCount() > 0)
        {
            uiManager.ShowRunButton(true, true);
        }
    }

    #region IEnumerable Method    
    /// <summary>
    /// Destroys every block in all three panels, resets the counts and panel structures, then waits
    /// one frame before relaying out and refreshing the run button.
    /// </summary>
    private IEnumerator RemoveAllCommandsEnumator(bool isControllStartBtn = true)
    {
        // Destroy is deferred to the end of the frame, so the blocks are still children during
        // these loops.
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

        ResetCurrentCommandCount();
        ResetPanelStructure();

        //For hasChild commands to call "Start" method to add to its panelStructure (parent)
        yield return null;

        // Only the focused panel is relaid out here.
        HideAllLineIndicator();
        RefreshCommandPanel();

        if (isControllStartBtn)
        {
            SetStartButton();
        }
    }

    /// <summary>
    /// Builds blocks from preset JSON into addToParent. Each entry gives its action from "type" and
    /// its lock from "isLocked"; non-function blocks are appended to the structure and placed.
    /// Loops read "count" and "isCountLocked", Ifs read "isConditionLocked" and "condition", and
    /// both recurse into "commands". A null or empty array does nothing.
    /// </summary>
    private void CreatePresetCommandInsideLoop(CommandStructureBase addToParent, SimpleJSON.JSONArray commandsInsideTheLoop)
    {
        if (commandsInsideTheLoop == null || commandsInsideTheLoop.Count <= 0) return;

        for (int i = 0; i < commandsInsideTheLoop.Count; i++)
        {
            SimpleJSON.JSONNode command = commandsInsideTheLoop[i];

            CommandDetails.CommandActions commandAction = (CommandDetails.CommandActions)command["type"].AsInt;
            bool isLocked = command["isLocked"].AsBool;

            GameObject createCommand = CreateCommandActionAnswerBlock(commandAction, isLocked);
            LCActionBlocksAnswer convertCommand = createCommand.GetComponent<LCActionBlocksAnswer>();

            // Function blocks are not attached here because whether they appear at all depends on
            // their "inMain" flag below.
            if (commandAction != CommandDetails.CommandActions.FunctionOne
                && commandAction != CommandDetails.CommandActions.FunctionTwo)
            {
                CommandStructureBase.TransferCommandStructure(convertCommand, addToParent, -1);
                SetCommandToPanel(convertCommand, addToParent);
            }
            
            if (commandAction == CommandDetails.CommandActions.Loop)
            {
                createCommand.GetComponent<LCLoopActionBlock>().InitLoop(command["count"].AsInt, command["isCountLocked"].AsBool, this);

                if (command["commands"].Count > 0)
                {
                    CreatePresetCommandInsideLoop(convertCommand, command["commands"].AsArray);
                }
            }
            else if (commandAction == CommandDetails.CommandActions.If)
            {
                createCommand.GetComponent<LCIfActionBlock>().InitIf(command["isConditionLocked"].AsBool, command["condition"].AsArray, this);

                if (command["commands"].Count > 0)
                {
                    CreatePresetCommandInsideLoop(convertCommand, command["commands"].AsArray);
                }
            }
            else if (commandAction == CommandDetails.CommandActions.FunctionOne)
            {
                // A function entry with "inMain" false is only a carrier for the function panel's
                // contents, so its block is destroyed; in both cases its "count" sets the function
                // panel's limit and its "commands" fill the function panel, whatever addToParent
                // is.
                if (!command["inMain"].AsBool)
                {
                    createCommand.transform.SetParent(null);
                    Destroy(createCommand);
                }
                else
                {
                    CommandStructureBase.TransferCommandStructure(convertCommand, addToParent, -1);
                    SetCommandToPanel(convertCommand, addToParent);
                }

                SetCommandLimit(CommandManagerDetails.PanelType.FunctionOne, command["count"].AsInt);
                CreatePresetCommandInsideLoop(panelStructureDict[CommandManagerDetails.PanelType.FunctionOne], command["commands"].AsArray);
            }
            else if (commandAction == CommandDetails.CommandActions.FunctionTwo)
            {
                // Same handling as FunctionOne, applied to the second function panel.
                if (!command["inMain"].AsBool)
                {
                    createCommand.transform.SetParent(null);
                    Destroy(createCommand);
                }
                else
                {
                    CommandStructureBase.TransferCommandStructure(convertCommand, addToParent, -1);
                    SetCommandToPanel(convertCommand, addToParent);
                }

                SetCommandLimit(CommandManagerDetails.PanelType.FunctionTwo, command["count"].AsInt);
                CreatePresetCommandInsideLoop(panelStructureDict[CommandManagerDetails.PanelType.FunctionTwo], command["commands"].AsArray);
            }
        }
    }

    /// <summary>
    /// Rebuilds the palette: old palette blocks are destroyed, the available commands are reordered
    /// by the fixed display order, and each one is instantiated and initialised with its limit.
    /// Actions missing from the display order are skipped, and when an action is listed twice, only
    /// its first entry is used.
    /// </summary>
    private void InitCommands(List<CommandManagerDetails.CommandsAvailable> commandsAvailable)
    {
        foreach (Transform child in uiManager.GetContainerObject(ContainerType.ActionBlock).transform)
        {
            Destroy(child.gameObject);
        }

        List<CommandManagerDetails.CommandsAvailable> orderByList = new List<CommandManagerDetails.CommandsAvailable>();

        foreach (CommandDetails.CommandActions displayOrder in CommandMapping.CommandActionListInGameSceneDisplayOrder)
        {
            foreach (CommandManagerDetails.CommandsAvailable commandAvailable in commandsAvailable)
            {
                if (commandAvailable.commandAction == displayOrder)
                {
                    orderByList.Add(commandAvailable);
                    break;
                }
            }
        }

        foreach (CommandManagerDetails.CommandsAvailable commandAvailable in orderByList)
        {
            CommandDetails.CommandActions commandAction = commandAvailable.commandAction;

            // The old children are destroyed only at frame end, so the new blocks are appended
            // after them in the container.
            GameObject prefab = Instantiate(GameSceneAssetRef.Instance.GetActionBlockPrefab(commandAction), Vector3.zero, Quaternion.identity, uiManager.GetContainerObject(ContainerType.ActionBlock).transform);
            LCActionBlocks script = prefab.GetComponent<LCActionBlocks>();

            // Function blocks also receive their normal and dim sprites, which
            // UpdateFunctionsBlockSprite switches between.
            if (commandAction == CommandDetails.CommandActions.FunctionOne)
            {
                ((FunctionActionBlock)script).InitBlock(commandAction, commandAvailable.limit, this, uiManager.functionOneBlockSprite, uiManager.functionOneBlockDimSprite);
            }
            else if (commandAction == CommandDetails.CommandActions.FunctionTwo)
            {
                ((FunctionActionBlock)script).InitBlock(commandAction, commandAvailable.limit, this, uiManager.functionTwoBlockSprite, uiManager.functionTwoBlockDimSprite);
            }
            else
            {
                script.InitBlock(commandAction, commandAvailable.limit, this);
            }

            // Position is reset after initialisation so the block sits at the container origin.
            prefab.transform.localPosition = Vector3.zero;
        }
    }
    #endregion

    #region MicroBehavior    
    /// <summary>
    /// Logs a drop rejected for nesting too deep, together with the position just after the block
    /// that owns the last hit collider (GetComponentInParent also checks the collider's own object,
    /// so an inner bottom collider resolves to its with-child block) and the answer JSON of all
    /// three panels.
    /// </summary>
    private void MicroBehaviorLogLoopInsideLoop(GameObject currentDraggingObject)
    {
        //Id
        LCActionBlocksAnswer command = currentDraggingObject.GetComponent<LCActionBlocksAnswer>();

        int getPosition = 0;

        GameObject lastHitObject = GetLastHitCollider().gameObject;
        if (lastHitObject != null)
        {
            //Who blocked it
            GameObject blockedByObject = lastHitObject.GetComponentInParent<LCActionBlocksAnswer>().gameObject;
            if (blockedByObject != null)
            {
                // Reports the slot just after the owning block, in the main panel's flattened
                // depth-first numbering.
                getPosition = GetCurrentPositionInPanel(blockedByObject) + 1;
            }
        }

        Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(false, command.GetCommandAction(), 
            MicroBehaviourEnum.RejectedReason.TooMuchLayers, 
            MicroBehaviourEnum.Panel.NotInPanel, 0, 
            GetCurrentPanelInMicroBehaviorEquivalent(), 
            getPosition,
            GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
            GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
            GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
    }
    #endregion

    //QLUseToSaveAnAttempt
    #region QL Details
    public void SaveCommandToList()
    {
        // Appends one trial built from the main panel's answer, with a one-based order equal to
        // the number of earlier trials plus one. Stars, collectables and time come from
        // cSGameResult in CreativeSpace and from stageResult otherwise.
        CommandManagerDetails.ResultTrialJSON trialResultToAdd = new CommandManagerDetails.ResultTrialJSON();
        trialResultToAdd.answer = CreateAnswer(uiManager.GetMainPanelObject());
        trialResultToAdd.order = resultTrials.trialsList.Count + 1;

        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.CreativeSpace)
        {
            trialResultToAdd.starCollected = cSGameResult.GetResultStarCount();
            trialResultToAdd.collectablesCollected = cSGameResult.GetTotalStars();
            trialResultToAdd.timeSpend = cSGameResult.GetTimeSpent();
        }
        else
        {
            trialResultToAdd.starCollected = stageResult.GetResultStarCount();
            trialResultToAdd.collectablesCollected = stageResult.GetTotalStars();
            trialResultToAdd.timeSpend = stageResult.GetTimeSpent();
        }
        
        resultTrials.trialsList.Add(trialResultToAdd);
    }

    /// <summary>
    /// Starts with one entry per loop type so every type appears even when unused, then tallies the
    /// loops of the main panel.
    /// </summary>
    private Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> GetLoopConditionList()
    {
        Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> returnDict = new Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson>();

        //Init every dict
        returnDict.Add(CommandDetails.LoopTypeEnum.LoopCountOne, new LCStarConditionManager.LoopConditionJson(1));

        returnDict.Add(CommandDetails.LoopTypeEnum.LoopCountTwo, new LCStarConditionManager.LoopConditionJson(2));

        returnDict.Add(CommandDetails.LoopTypeEnum.LoopCountThree, new LCStarConditionManager.LoopConditionJson(3));

        returnDict.Add(CommandDetails.LoopTypeEnum.LoopCountFour, new LCStarConditionManager.LoopConditionJson(4));

        returnDict.Add(CommandDetails.LoopTypeEnum.LoopCountFive, new LCStarConditionManager.LoopConditionJson(5));

        // The value 999 is passed as given to this entry.
        returnDict.Add(CommandDetails.LoopTypeEnum.LoopCountInfinity, new LCStarConditionManager.LoopConditionJson(999));

        GetLoopCount(uiManager.GetMainPanelObject().transform, returnDict);

        return returnDict;
    }

    /// <summary>
    /// Counts loops in the main panel depth first through loop and If bodies; function blocks are
    /// not followed into their panels.
    /// </summary>
    private void GetLoopCount(Transform parentBlock, Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> currentLoopConditionDict)
    {
        foreach (Transform child in parentBlock)
        {
            CommandDetails.CommandActions commandAction = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();

            if (commandAction == CommandDetails.CommandActions.Loop)
            {
                int loopCount = child.GetComponent<LCLoopActionBlock>().GetLoopCount();

                // The loop count is cast straight to LoopTypeEnum, so it has to match the value of
                // one of the six keys added above; otherwise the dictionary indexer throws
                // KeyNotFoundException.
                currentLoopConditionDict[(CommandDetails.LoopTypeEnum)loopCount].loopCommandCount++;

                GetLoopCount(child.GetComponent<LCLoopActionBlock>().loopChildParent.transform, currentLoopConditionDict);
            }

            if (commandAction == CommandDetails.CommandActions.If)
            {
                GetLoopCount(child.GetComponent<LCIfActionBlock>().ifChildParent.transform, currentLoopConditionDict);
            }
        }
    }

    /// <summary>
    /// Starts with one entry per If type, then tallies the If blocks of the main panel.
    /// </summary>
    private Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> GetIfConditionList()
    {
        Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> returnDict = new Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson>();

        //Init every dict
        returnDict.Add(CommandDetails.IfTypeEnum.GoodCrystal, new LCStarConditionManager.IfConditionJson(1));

        returnDict.Add(CommandDetails.IfTypeEnum.CanGoLeft, new LCStarConditionManager.IfConditionJson(2));

        returnDict.Add(CommandDetails.IfTypeEnum.CanGoRight, new LCStarConditionManager.IfConditionJson(3));

        returnDict.Add(CommandDetails.IfTypeEnum.CantGoForward, new LCStarConditionManager.IfConditionJson(4));
        
        GetIfCount(uiManager.GetMainPanelObject().transform, returnDict);

        return returnDict;
    }

    /// <summary>
    /// Counts If blocks depth first through loop and If bodies, keyed by each block's current
    /// condition type, which must be one of the four keys added above.
    /// </summary>
    private void GetIfCount(Transform parentBlock, Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson> currentIfConditionDict)
    {
        foreach (Transform child in parentBlock)
        {
            CommandDetails.CommandActions commandAction = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();

            if (commandAction == CommandDetails.CommandActions.Loop)
            {
                GetIfCount(child.GetComponent<LCLoopActionBlock>().loopChildParent.transform, currentIfConditionDict);
            }

            if (commandAction == CommandDetails.CommandActions.If)
            {
                CommandDetails.IfTypeEnum ifCommandCountEnum
                    = child.GetComponent<LCIfActionBlock>().GetCurrentIfType();

                currentIfConditionDict[ifCommandCountEnum].ifCommandCount++;
                
                GetIfCount(child.GetComponent<LCIfActionBlock>().ifChildParent.transform, currentIfConditionDict);
            }
        }
    }

    /// <summary>
    /// Counts FunctionOne blocks placed in the main panel, including nested ones.
    /// </summary>
    private int GetFunctionOneCount()
    {
        return GetFunctionCount(uiManager.GetMainPanelObject(), CommandDetails.CommandActions.FunctionOne);
    }

    private int GetFunctionTwoCount()
    {
        return GetFunctionCount(uiManager.GetMainPanelObject(), CommandDetails.CommandActions.FunctionTwo);
    }

    /// <summary>
    /// Counts blocks matching actionToMatch in a container and, recursively, in loop and If bodies;
    /// function panels are not entered, so a function that is used inside another function is not
    /// counted.
    /// </summary>
    private int GetFunctionCount(GameObject panelParent, CommandDetails.CommandActions actionToMatch)
    {
        int countFunctionStructure = 0;

        foreach (Transform child in panelParent.transform)
        {
            CommandDetails.CommandActions commandAction = child.GetComponent<LCActionBlocksAnswer>().GetCommandAction();

            if (commandAction == actionToMatch)
            {
                countFunctionStructure++;
            }

            if (commandAction == CommandDetails.CommandActions.Loop)
            {
                countFunctionStructure += GetFunctionCount(child.GetComponent<LCLoopActionBlock>().loopChildParent, actionToMatch);
            }
            
            if (commandAction == CommandDetails.CommandActions.If)
            {
                countFunctionStructure += GetFunctionCount(child.GetComponent<LCIfActionBlock>().ifChildParent, actionToMatch);
            }
        }

        return countFunctionStructure;
    }
    #endregion

    #region Inner Class
    /// <summary>
    /// Result of TraverseThroughParent: number of blocks visited and whether the target was
    /// reached.
    /// </summary>
    private class TraverseReturn
    {
        public int count = 0;
        public bool isFound = false;
    }

    /// <summary>
    /// Selects which container object uiManager.GetContainerObject returns.
    /// </summary>
    public enum ContainerType
    {
        TempLoopIf = 0,
        ActionBlock = 1,
        ActionBlockAnswer = 2,
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Same search as FindActionBlock: first palette block with the action, or null.
    /// </summary>
    private LCActionBlocks GetActionBlockScript(CommandDetails.CommandActions commandAction)
    {
        foreach (Transform child in uiManager.GetContainerObject(ContainerType.ActionBlock).transform)
        {
            LCActionBlocks actionBlockScript = child.GetComponent<LCActionBlocks>();
            if (actionBlockScript.GetCommandAction() == commandAction)
            {
                return actionBlockScript;
            }
        }

        return null;
    }

    /// <summary>
    /// Counts blocks depth first, including the target, and stops once the target is reached; a
    /// loop or If counts itself and then everything walked inside it.
    /// </summary>
    private TraverseReturn TraverseThroughParent(GameObject commandButton, Transform panelParent)
    {
        TraverseReturn traverseReturn = new TraverseReturn();

        int count = 0;

        foreach (Transform child in panelParent)
        {
            count++;

            if (child.gameObject == commandButton)
            {
                traverseReturn.isFound = true;
            }
            else
            {
                Transform nextChild = null;
                LCActionBlocksAnswer actionBlockScripts = child.GetComponent<LCActionBlocksAnswer>();
                // Only loop and If bodies are entered; any other block counts as one.
                if (actionBlockScripts.GetCommandAction() == CommandDetails.CommandActions.Loop)
                {
                    nextChild = child.GetComponent<LCLoopActionBlock>().loopChildParent.transform;
                }
                else if (child.gameObject.GetComponent<LCActionBlocksAnswer>().GetCommandAction()
                    == CommandDetails.CommandActions.If)
                {
                    nextChild = child.GetComponent<LCIfActionBlock>().ifChildParent.transform;
                }
                if (nextChild != null)
                {
                    TraverseReturn nextTraverseReturn = new TraverseReturn();
                    nextTraverseReturn = TraverseThroughParent(commandButton, nextChild);
                    count += nextTraverseReturn.count;

                    // The nested result overwrites the flag, which can only be false at this point
                    // since the scan stops as soon as it becomes true.
                    traverseReturn.isFound = nextTraverseReturn.isFound;
                }
            }

            if (traverseReturn.isFound)
            {
                break;
            }
        }

        traverseReturn.count = count;

        return traverseReturn;
    }
    #endregion

    #region Button Trigger Method    
    /// <summary>
    /// Button handler that closes the first function panel.
    /// </summary>
    public void OnCloseFunctionOnePanelBtnClick()
    {
        CloseNonMainPanel(CommandManagerDetails.PanelType.FunctionOne);
    }

    /// <summary>
    /// Button handler that closes the second function panel.
    /// </summary>
    public void OnCloseFunctionTwoPanelBtnClick()
    {
        CloseNonMainPanel(CommandManagerDetails.PanelType.FunctionTwo);
    }

    /// <summary>
    /// Closes the opened loop or If container when one is open, passing true; otherwise does
    /// nothing.
    /// </summary>
    public void OnTempLoopIfContainerBtnClick()
    {
        if (containerOpenedWithChildBlock != null)
        {
            containerOpenedWithChildBlock.CloseContainerPanel(true);
        }
    }
    #endregion
}
