/*
 * Drives a collaborative classroom coding panel's UI. It supplies the layout numbers the base
 * manager asks for, sizes and positions command blocks and their colliders by nesting depth, and
 * switches the run, stop, stand-by and pending-list objects on and off. Block layout flows from
 * the parent's depth (root, one or two loops/ifs) into width, x offset, tube-lock width and
 * collider size. A dragged block recurses through its children, one depth deeper each level.
 * ResetPanelRunningCommandDisplay scrolls every panel to the top and caches main-panel world
 * measurements that the scroll animation later reads. Per-panel highlight state lives in a
 * dictionary that is cleared when a run ends, and the main panel keeps a column of numeric index
 * labels in step with its child count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClassroomCommandUIManager : CommandUIManagerBase
{
#region Inspector & Variable
    [Space(10), Header("ClassroomCommandUIManager"), Space(5)]
    public GameObject commandUIObj = null;
    public Animator commandsReaderAnimator;
    public GameObject firstBarLine;
    public GameObject functionOneBarLine;
    public GameObject functionTwoBarLine;

    [Space(10)]
    public GameObject tempLoopIfContainer;
    public GameObject answerBlockContainer;
    public GameObject answerBlockAnswerContainer;

    public GameObject buttonsContainer;

    [Space(10), Header("Run Stop Button")]
    public GameObject runButton_Collaboration;
    public GameObject stopButton;

    [Space(10)]
    public Text commandsLimitText;
    public Text moveCommandsLimitText;

    public Text functionOneLimitText;
    public Text moveFunctionOneLimitText;

    public Text functionTwoLimitText;
    public Text moveFunctionTwoLimitText;

    [Space(10)]
    public ScrollRect mainParentScrollRect;
    public ScrollRect functionOneParentScrollRect;
    public ScrollRect functionTwoParentScrollRect;

    [Space(10)]
    public GameObject mainPanel;        //other panels are not necessary, since they don't have effect to main panel
    public RectTransform mainPanelScrollContentRectTrans;

    public GameObject functionOne;
    public GameObject functionTwo;

    [Space(10)]
    public RectTransform mainPanelCmdIndexTextAreaRectTrans;
    public GameObject cmdIndexTextTemplate;

    [Space(5),Header("Collaboration")]
    public GameObject[] collaborationCanvasObjects;

    [Space(5),Header("Pending Command List")]
    public GameObject pendingCmdDisplayAreaObj;
    public CRCollabPendingCommandListController pendingCmdListCtrl;

    [Space(5),Header("Stand By status")]
    public GameObject astronautCloseEye;
    public GameObject astronautOpenEye;
    public GameObject standByObj;

    [Space(5),Header("Localization")]
    public Text mainPanelMoveLabelText;
    public Text functionOnePanelMoveLabelText;
    public Text functionTwoPanelMoveLabelText;
    public Text runBtnText;
    public Text stopBtnText;
    public Text mainPanelStartLabelText;
    public Text functionOnePanelTitleText;
    public Text functionTwoPanelTitleText;
    public Text waitingForOthersText;
    public Text longPressToJoinText;
    public Text pendingCmdListMoveLabelText;
    public Text standByText;

    /// <summary>
    /// Holds the last block given an arrow highlight in each panel, so a new highlight switches off
    /// only that panel's previous one. Entries are added on first use and all are dropped by
    /// UnHighlightAllBlocks.
    /// </summary>
    private Dictionary<CommandManagerDetails.PanelType, LCActionBlocksAnswer> currentHighlightBlockDict = new Dictionary<CommandManagerDetails.PanelType, LCActionBlocksAnswer>();

    /// <summary>
    /// World-space measurements of the main panel, captured by GetMainPanelScrollValues.
    /// mainPanelTop is the panel's y with its scroll view at the top, and mainPanelBottom is that
    /// value minus the world height.
    /// </summary>
    private float mainPanelTop;
    private float mainPanelHeight;
    private float mainPanelHeightWorld;
    private float mainPanelBottom;

    /// <summary>
    /// Visible height of the main panel's parent mask in world units, plus an upper and a lower
    /// band, each 25% of it. A running block inside a band pins the scroll to the top or to the
    /// bottom.
    /// </summary>
    private float mainPanelMaskHeight;
    private float mainPanelUpperMask;
    private float mainPanelLowerMask;

    /// <summary>
    /// Index label layout: each label takes 40 units of height, and the label area is never shorter
    /// than 425 units. Labels are added or removed only once the main panel holds at least 8
    /// children (8 + 1 reaches 9).
    /// </summary>
    private const float CMD_INDEX_TEXT_OBJ_HEIGHT   = 40f;
    private const int CMD_INDEX_TEXT_COUNT_MIN      = 9;
    private const float CMD_INDEX_TEXT_AREA_HEIGHT_MIN = 425f;
#endregion

#region Abstract part: Get scaling constant
    /// <summary>
    /// Fraction of the mask height used for each scroll border band in GetMainPanelScrollValues; at
    /// 0.25, a mask 800 units tall gets a 200-unit band at the top and at the bottom.
    /// </summary>
    protected override float GetPanelSliderBorderPercentageInPlayMode()
    {
        return 0.25f;
    }

    /// <summary>
    /// Width of a root-level block. GetCommandWidth picks this, the one-layer or the two-layer
    /// width by BlockParent, and dragging subtracts the 30-unit buffer, so a dragged root block is
    /// 433 wide.
    /// </summary>
    protected override float GetLayerZeroCommandWidthInsidePanel()
    {
        return 463f;
    }

    protected override float GetLayerOneCommandWidthInsidePanel()
    {
        return 512f;
    }

    protected override float GetLayerTwoCommandWidthInsidePanel()
    {
        return 485f;
    }

    protected override float GetCommandPosXOffsetInRoot()
    {
        return 0f;
    }

    protected override float GetCommandYSpacingOffsetInRoot()
    {
        return 6f;
    }

    protected override float GetCommandBottomSpacingInRoot()
    {
        return 42f;
    }

    /// <summary>
    /// X offset for blocks nested in one loop or if (the next getter gives the two-layer offset).
    /// GetCommandPosXOffset adds half the 30-unit dragging buffer to these while dragging, giving
    /// -195 and -185.
    /// </summary>
    protected override float GetLayerOneCommandPosXOffsetInsideLoopIf()
    {
        return -210f;
    }

    protected override float GetLayerTwoCommandPosXOffsetInsideLoopIf()
    {
        return -200f;
    }

    protected override float GetCommandYSpacingOffsetInsideLoopIf()
    {
        return 8f;
    }

    /// <summary>
    /// Bottom spacing used for both nested depths by GetCommandBottomSpacing, against 42 at root.
    /// </summary>
    protected override float GetCommandBottomSpacingInsideLoopIf()
    {
        return 175f;
    }

    /// <summary>
    /// Tube-lock widths grow with depth (140, 174, 204). They are passed to AdjustTubeLock whenever
    /// a block is laid out in a panel or dragged while locked.
    /// </summary>
    protected override float GetLayerZeroCommandTubeLockWidth()
    {
        return 140f;
    }

    protected override float GetLayerOneCommandTubeLockWidth()
    {
        return 174f;
    }

    protected override float GetLayerTwoCommandTubeLockWidth()
    {
        return 204f;
    }

    /// <summary>
    /// Collider heights chosen by GetCommandColliderHeight: 34 for a block resting in a panel, 10
    /// while it is dragged.
    /// </summary>
    protected override float GetCommandBlockColliderInPanelHeight()
    {
        return 34f;
    }

    protected override float GetCommandBlockColliderDraggingHeight()
    {
        return 10f;
    }

    /// <summary>
    /// SetBlockCollider narrows Loop and If colliders by this buffer and shifts them down by the
    /// -60 y offset below.
    /// </summary>
    protected override float GetLoopIfCommandBlockColliderRightBuffer()
    {
        return 100f;
    }

    protected override float GetLoopIfCommandBlockColliderPosY()
    {
        return -60f;
    }

    protected override float GetCommandDraggingWidthBuffer()
    {
        return 30f;
    }

    /// <summary>
    /// Tolerance for CheckScrollRectValueSimilar: two scroll values count as equal when they differ
    /// by less than 0.01, so 0.995 matches 1 but 0.98 does not.
    /// </summary>
    protected override float GetScrollRectValueSimilarRange()
    {
        return 0.01f;
    }
#endregion

#region Abstract part: ShowRunButton, HideRunStopButton, ShowRunningCommandsBtn, ShowNotRunningCommandsBtn
    /// <summary>
    /// Shows the run button and hides the stop button. isEnableButton toggles the Button component
    /// itself, while isInteractable toggles only its interactable state.
    /// </summary>
    public override void ShowRunButton(bool isEnableButton = true, bool isInteractable = true)
    {
        runButton_Collaboration.SetActive(true);
        runButton_Collaboration.GetComponent<Button>().enabled = isEnableButton;
        runButton_Collaboration.GetComponent<Button>().interactable = isInteractable;
        stopButton.SetActive(false);
    }

    public override void HideRunStopButton()
    {
        runButton_Collaboration.SetActive(false);
        stopButton.SetActive(false);
    }

    /// <summary>
    /// During a run only the stop button is visible; the run button and the whole buttons container
    /// are hidden.
    /// </summary>
    public override void ShowRunningCommandsBtn()
    {
        stopButton.SetActive(true);
        runButton_Collaboration.SetActive(false);
        buttonsContainer.SetActive(false);
    }

    /// <summary>
    /// Restores the buttons container and hides stop, but leaves the run button's active state as
    /// it was; ShowRunButton is what reactivates it.
    /// </summary>
    public override void ShowNotRunningCommandsBtn()
    {
        buttonsContainer.SetActive(true);
        stopButton.SetActive(false);
    }
#endregion

#region Abstract part: OnLangChanged
    /// <summary>
    /// Builds a Text-to-key map for every localized label. Both function titles use the same key
    /// and are told apart only by the suffix arrays " 1" and " 2" handed to
    /// LanguageManager.SetWord. Every Text must be a distinct object, since Dictionary.Add throws
    /// on a duplicate key.
    /// </summary>
    protected override void OnLangChanged()
    {
        Dictionary<Text, string> compressDicTemp = new Dictionary<Text, string>();
        Dictionary<Text, string[]> suffixDicTemp = new Dictionary<Text, string[]>();
        
        compressDicTemp.Add(mainPanelMoveLabelText, "MOVE");
        compressDicTemp.Add(functionOnePanelMoveLabelText, "MOVE");
        compressDicTemp.Add(functionTwoPanelMoveLabelText, "MOVE");
        
        compressDicTemp.Add(runBtnText, "CR_READY_BTN");
        compressDicTemp.Add(stopBtnText, "STOP");
        compressDicTemp.Add(mainPanelStartLabelText, "START");
        compressDicTemp.Add(functionOnePanelTitleText, "FUNCTION_WITH_SUFFIX");
        compressDicTemp.Add(functionTwoPanelTitleText, "FUNCTION_WITH_SUFFIX");
        compressDicTemp.Add(waitingForOthersText, "WAITING_FOR_TEAMMATES");
        compressDicTemp.Add(longPressToJoinText, "CR_LONG_PRESS_TO_JOIN");

        suffixDicTemp.Add(functionOnePanelTitleText, new string[]{" 1"});
        suffixDicTemp.Add(functionTwoPanelTitleText, new string[]{" 2"});

        compressDicTemp.Add(pendingCmdListMoveLabelText, "MOVE");
        compressDicTemp.Add(standByText, "CR_STAND_BY");
        
        Singleton<LanguageManager>.instance.SetWord(compressDicTemp, suffixDicTemp, false);
    }
#endregion

#region Abstract part: GetMainPanelObject, GetContainerObject, CheckWhichPanelScrollRectExpands, GetFirstBarLine
    public override GameObject GetMainPanelObject()
    {
        return GetPanelObject(CommandManagerDetails.PanelType.MainPanel);
    }

    /// <summary>
    /// Maps a panel type to its scene object; any other type gives null.
    /// </summary>
    public override GameObject GetPanelObject(CommandManagerDetails.PanelType panelType)
    {
        switch(panelType)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                return mainPanel;
            case CommandManagerDetails.PanelType.FunctionOne:
                return functionOne;
            case CommandManagerDetails.PanelType.FunctionTwo:
                return functionTwo;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns true when the scroll view is at or near its top. That holds when the scrollbar size
    /// is about 1 (content fits, nothing to scroll) or the normalized position is about 1. For
    /// example, size 0.6 with position 0.995 is on top, while size 0.6 with position 0.5 is not.
    /// </summary>
    public override bool CheckIsPanelScrollRectOnTop(CommandManagerDetails.PanelType panelType)
    {
        ScrollRect parentRect = GetPanelScrollRect(panelType);
        float parentScrollbarSize = parentRect.verticalScrollbar.size;
        if (!CheckScrollRectValueSimilar(parentScrollbarSize, 1f))
        {
            float parentScrollbarNormPos = parentRect.verticalNormalizedPosition;
            if (!CheckScrollRectValueSimilar(parentScrollbarNormPos, 1f))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same mapping as GetPanelObject, but to each panel's ScrollRect; unknown types return null.
    /// </summary>
    private ScrollRect GetPanelScrollRect(CommandManagerDetails.PanelType panelType)
    {
        switch(panelType)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                return mainParentScrollRect;
            case CommandManagerDetails.PanelType.FunctionOne:
                return functionOneParentScrollRect;
            case CommandManagerDetails.PanelType.FunctionTwo:
                return functionTwoParentScrollRect;
            default:
                return null;
        }
    }
    
    private bool CheckScrollRectValueSimilar(float a, float b)
    {
        if(Mathf.Abs(a-b)<GetScrollRectValueSimilarRange())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the holder object for a container type; unmatched types give null.
    /// </summary>
    public override GameObject GetContainerObject(LCCommandManager.ContainerType containerType)
    {
        switch(containerType)
        {
            case LCCommandManager.ContainerType.TempLoopIf:
                return tempLoopIfContainer;
            case LCCommandManager.ContainerType.ActionBlock:
                return answerBlockContainer;
            case LCCommandManager.ContainerType.ActionBlockAnswer:
                return answerBlockAnswerContainer;
            default:
                return null;
        }
    }

    /// <summary>
    /// Plays a fade-out state from its beginning. Any panel type other than main or function one
    /// falls through to the function two animation.
    /// </summary>
    public override void HidePanel(CommandManagerDetails.PanelType panelToHide)
    {
        switch(panelToHide)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                commandsReaderAnimator.Play("CommandsReaderMain_FadeOut", -1, 0.0f);
                break;
            case CommandManagerDetails.PanelType.FunctionOne:
                commandsReaderAnimator.Play("CommandsReaderFunctionOne_FadeOut", -1, 0.0f);
                break;
            default:
                commandsReaderAnimator.Play("CommandsReaderFunctionTwo_FadeOut", -1, 0.0f);
                break;
        }
    }

    /// <summary>
    /// Plays the matching fade-in state from its beginning, with the same fallback to function two.
    /// </summary>
    public override void ShowPanel(CommandManagerDetails.PanelType panelToHide)
    {
        switch(panelToHide)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                commandsReaderAnimator.Play("CommandsReaderMain_FadeIn", -1, 0.0f);
                break;
            case CommandManagerDetails.PanelType.FunctionOne:
                commandsReaderAnimator.Play("CommandsReaderFunctionOne_FadeIn", -1, 0.0f);
                break;
            default:
                commandsReaderAnimator.Play("CommandsReaderFunctionTwo_FadeIn", -1, 0.0f);
                break;
        }
    }

    /// <summary>
    /// Function panels return their own bar line; every other type, including MainPanel, returns
    /// firstBarLine.
    /// </summary>
    public override GameObject GetFirstBarLine(CommandManagerDetails.PanelType panel)
    {
        if(panel == CommandManagerDetails.PanelType.FunctionOne)
        {
            return functionOneBarLine;
        }
        else if(panel == CommandManagerDetails.PanelType.FunctionTwo)
        {
            return functionTwoBarLine;
        }
        return firstBarLine;
    }
#endregion

#region  Abstract part: SetMainPanelCurrentStepCount
    /// <summary>
    /// Writes "count/limit" into the panel's counter, or just the count when the limit is -1, and
    /// turns it red only when a real limit is exceeded. For example, 12 with limit 10 shows "12/10"
    /// in red, 10 with limit 10 stays normal, and 12 with limit -1 shows "12" and is never red.
    /// Otherwise the main panel uses white and the function panels use the function brown color.
    /// </summary>
    public override void SetMainPanelCurrentStepCount(CommandManagerDetails.PanelType type, int currentCount, int limitCount)
    {
        switch(type)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                if(limitCount == -1)        //invoked only in Test Drive
                {
                    commandsLimitText.text = currentCount.ToString();
                }
                else
                {
                    commandsLimitText.text = currentCount + "/" + limitCount;
                }
                
                if(currentCount > limitCount && limitCount != -1)
                {
                    commandsLimitText.color = GameDataConstant.redColor;
                    // Only the main panel's move label is null-checked, so it may be left
                    // unassigned in the Inspector.
                    if(moveCommandsLimitText != null)
                    {
                        moveCommandsLimitText.color = GameDataConstant.redColor;
                    }
                }
                else
                {
                    commandsLimitText.color = Color.white;
                    if(moveCommandsLimitText != null)
                    {
                        moveCommandsLimitText.color = Color.white;
                    }
                }
                break;
            case CommandManagerDetails.PanelType.FunctionOne:
                if(limitCount == -1)
                {
                    functionOneLimitText.text = currentCount.ToString();
                }
                else
                {
                    functionOneLimitText.text = currentCount + "/" + limitCount;
                }
                
                if(currentCount > limitCount && limitCount != -1)
                {
                    functionOneLimitText.color = GameDataConstant.redColor;
                    moveFunctionOneLimitText.color = GameDataConstant.redColor;
                }
                else
                {
                    functionOneLimitText.color = GameDataConstant.functionBrownColor;
                    moveFunctionOneLimitText.color = GameDataConstant.functionBrownColor;
                }
                break;
            case CommandManagerDetails.PanelType.FunctionTwo:
                if(limitCount == -1)
                {
                    functionTwoLimitText.text = currentCount.ToString();
                }
                else
                {
                    functionTwoLimitText.text = currentCount + "/" + limitCount;
                }
                
                if(currentCount > limitCount && limitCount != -1)
                {
                    functionTwoLimitText.color = GameDataConstant.redColor;
                    moveFunctionTwoLimitText.color = GameDataConstant.redColor;
                }
                else
                {
                    functionTwoLimitText.color = GameDataConstant.functionBrownColor;
                    moveFunctionTwoLimitText.color = GameDataConstant.functionBrownColor;
                }
                break;
        }
    }
#endregion

#region Abstract part: AdjustInPanelBlockRectAndPos
    /// <summary>
    /// Tube-lock width for a nesting depth; any unmatched value uses the root width.
    /// </summary>
    private float GetCommandTubeLockWidth(CommandManagerDetails.BlockParent blockParent)
    {            
        switch(blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent: return GetLayerZeroCommandTubeLockWidth();
            case CommandManagerDetails.BlockParent.OneLoopOrIf: return GetLayerOneCommandTubeLockWidth();
            case CommandManagerDetails.BlockParent.TwoLoopOrIf: return GetLayerTwoCommandTubeLockWidth();
            default: return GetLayerZeroCommandTubeLockWidth();
        }
    }

    /// <summary>
    /// Same depth lookup for block width, with root as the fallback.
    /// </summary>
    private float GetCommandWidth(CommandManagerDetails.BlockParent blockParent)
    {
        switch(blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent: return GetLayerZeroCommandWidthInsidePanel();
            case CommandManagerDetails.BlockParent.OneLoopOrIf: return GetLayerOneCommandWidthInsidePanel();
            case CommandManagerDetails.BlockParent.TwoLoopOrIf: return GetLayerTwoCommandWidthInsidePanel();
            default: return GetLayerZeroCommandWidthInsidePanel();
        }
    }

    /// <summary>
    /// Layout height a block contributes: 34% of its rect height, rounded up. A height of 100 gives
    /// 34, and 101 gives 35 (34.34 rounded up).
    /// </summary>
    private float GetCommandHeight(float actualHeight)
    {
        return Mathf.CeilToInt(0.34f * actualHeight);
    }

    /// <summary>
    /// X offset of a block inside its parent for the given depth. Nested blocks being dragged move
    /// 15 units right (half the 30-unit dragging buffer), so depth one while dragging gives -210 +
    /// 15 = -195. Root blocks never get the shift.
    /// </summary>
    private float GetCommandPosXOffset(CommandManagerDetails.BlockParent blockParent, bool isDragging)
    {
        float posXOffset = 0f;
        float draggingWidthOffset = GetCommandDraggingWidthBuffer() * 0.5f;

        switch(blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent: posXOffset = GetCommandPosXOffsetInRoot(); break;
            case CommandManagerDetails.BlockParent.OneLoopOrIf: posXOffset = GetLayerOneCommandPosXOffsetInsideLoopIf(); break;
            case CommandManagerDetails.BlockParent.TwoLoopOrIf: posXOffset = GetLayerTwoCommandPosXOffsetInsideLoopIf(); break;
            default: posXOffset = GetCommandPosXOffsetInRoot(); break;
        }
        
        if(isDragging && blockParent != CommandManagerDetails.BlockParent.RootParent)
        {
            posXOffset += draggingWidthOffset;
        }

        return posXOffset;
    }

    /// <summary>
    /// Both nested depths share the same vertical spacing (8); only root differs (6).
    /// </summary>
    public override float GetCommandYSpacingOffset(CommandManagerDetails.BlockParent blockParent)
    {            
        switch(blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent: return GetCommandYSpacingOffsetInRoot();
            case CommandManagerDetails.BlockParent.OneLoopOrIf: return GetCommandYSpacingOffsetInsideLoopIf();
            case CommandManagerDetails.BlockParent.TwoLoopOrIf: return GetCommandYSpacingOffsetInsideLoopIf();
            default: return GetCommandYSpacingOffsetInRoot();
        }
    }
    
    public override float GetCommandBottomSpacing(CommandManagerDetails.BlockParent blockParent)
    {
        switch(blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent: return GetCommandBottomSpacingInRoot();
            case CommandManagerDetails.BlockParent.OneLoopOrIf: return GetCommandBottomSpacingInsideLoopIf();
            case CommandManagerDetails.BlockParent.TwoLoopOrIf: return GetCommandBottomSpacingInsideLoopIf();
            default: return GetCommandBottomSpacingInRoot();
        }
    }

    /// <summary>
    /// Uses a thinner collider while dragging (10) than when resting in a panel (34).
    /// </summary>
    private float GetCommandColliderHeight(bool isDragging)
    {
        if(isDragging)
        {
            return GetCommandBlockColliderDraggingHeight();
        }
        else
        {
            return GetCommandBlockColliderInPanelHeight();   
        }
    }
#endregion

#region Abstract part: SetCommandPanelRunningCommandDisplay, setPanelFinishedRunningCommandDisplay
    /// <summary>
    /// Order matters here. The scroll views go to the top first, so GetMainPanelScrollValues
    /// records the main panel's position at its top, which is the reference the scroll animation
    /// measures against.
    /// </summary>
    public override void ResetPanelRunningCommandDisplay()
    {
        ResetScrollsVerticalNormPos();
        GetMainPanelScrollValues();
    }

    public override void ResetScrollsVerticalNormPos()
    {
        // A normalized position of 1 is the top of a vertical ScrollRect.
        mainParentScrollRect.verticalNormalizedPosition = 1;
        functionOneParentScrollRect.verticalNormalizedPosition = 1;
        functionTwoParentScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Forwards the running step to the pending list, adding one to its stepOrder before passing it
    /// on.
    /// </summary>
    public override void SetPanelRunningCommandDisplay(CommandOperationModel.OperationStepDetails operationStepDetails)
    {
        pendingCmdListCtrl.LerpAndEnlargePendingCommandByIndex(operationStepDetails.stepOrder+1);
    }

    /// <summary>
    /// StopAllCoroutines halts every coroutine started on this component, including any scroll
    /// animation in progress, before the arrows are cleared.
    /// </summary>
    public override void SetPanelFinishedRunningCommandDisplay()
    {
        StopAllCoroutines();
        UnHighlightAllBlocks();
    }

    /// <summary>
    /// Caches world-space measurements of the main panel. The top comes from its position, the
    /// world height is rect height times lossy y scale, and the bottom is top minus that height.
    /// The mask is the panel's parent, with a 25% band at each end.
    /// </summary>
    private void GetMainPanelScrollValues()
    {
        mainPanelTop = mainPanel.transform.position.y;

        mainPanelHeight = mainPanel.GetComponent<RectTransform>().rect.height;
        mainPanelHeightWorld = mainPanelHeight * mainPanel.transform.lossyScale.y;

        mainPanelBottom = mainPanelTop-mainPanelHeightWorld;

        GameObject mainPanelMask = mainPanel.transform.parent.gameObject;
        mainPanelMaskHeight = mainPanelMask.GetComponent<RectTransform>().rect.height * mainPanelMask.transform.lossyScale.y;
        mainPanelUpperMask = mainPanelMaskHeight * GetPanelSliderBorderPercentageInPlayMode();
        mainPanelLowerMask = mainPanelMaskHeight * GetPanelSliderBorderPercentageInPlayMode();
    }

    /// <summary>
    /// Coroutine that scrolls the main panel so the running block stays in view, stepping 0.02 per
    /// frame toward a target normalized position. It does nothing when the content is no taller
    /// than the mask.
    /// </summary>
    private IEnumerator ShowMainPanelRunningCommandDisplayAnim(LCActionBlocksAnswer actionBlocksAnswer)
    {
        float mainPanelPosY = mainPanel.transform.position.y;
        // Removes the current scroll displacement (panel y now minus cached top), so the block's y
        // is compared as if the view were at the top.
        float blockPosY = actionBlocksAnswer.transform.position.y - (mainPanelPosY - mainPanelTop);
        float newScrollValue = 0;

        if(mainPanelHeightWorld > mainPanelMaskHeight)
        {
            //now the scroll rect is scrollable
            if(blockPosY >= (mainPanelTop - mainPanelUpperMask))
            {
                //don't scroll up
                newScrollValue = 1;
            }
            else if(blockPosY <= (mainPanelBottom + mainPanelLowerMask))
            {
                //don't scroll down
                newScrollValue = 0;
            }
            else
            {
                //normal case, scroll up or down
                float diffBlockPos = Mathf.Abs(mainPanelTop - mainPanelUpperMask - blockPosY);
                float diffBoundary = Mathf.Abs((mainPanelTop - mainPanelUpperMask) - (mainPanelBottom + mainPanelLowerMask));

                // Example: with top 0, bottom -20 and 2-unit bands, the inner range runs from -2
                // to -18, which is 16 units. A block at -6 is 4 units below the upper edge, giving
                // 1 - 4/16 = 0.75.
                newScrollValue = 1-(diffBlockPos/diffBoundary);
            }
            
            // The loops test with <= and >=, so each stops on the first frame the value has passed
            // the target, at most one 0.02 step beyond it.
            if(mainParentScrollRect.verticalNormalizedPosition<=newScrollValue)
            {
                while(mainParentScrollRect.verticalNormalizedPosition<=newScrollValue)
                {
                    mainParentScrollRect.verticalNormalizedPosition+=0.02f;
                    yield return null;
                }
            }
            else
            {
                while(mainParentScrollRect.verticalNormalizedPosition>=newScrollValue)
                {
                    mainParentScrollRect.verticalNormalizedPosition-=0.02f;
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Moves the arrow highlight within one panel. The panel's previous block, if any, is switched
    /// off before the current one is switched on and stored. Panels are tracked separately, so each
    /// can show its own arrow.
    /// </summary>
    private void HighlightBlock(CommandOperationModel.OperationStepDetails operationStepDetails)
    {
        LCActionBlocksAnswer currBlock = operationStepDetails.actionBlocksAnswer;

        CommandManagerDetails.PanelType panelType = operationStepDetails.panel;
        // The first use of a panel seeds a null entry, so the indexer lookup below cannot throw
        // KeyNotFoundException.
        if(!currentHighlightBlockDict.ContainsKey(panelType))
        {
            currentHighlightBlockDict.Add(panelType, null);
        }
        LCActionBlocksAnswer prevBlock = currentHighlightBlockDict[panelType];

        if(prevBlock!=null)
        {
            prevBlock.ShowArrowHighlight(false);
        }
        currBlock.ShowArrowHighlight(true);

        currentHighlightBlockDict[panelType] = currBlock;
    }

    /// <summary>
    /// Turns off every stored arrow and empties the map, so the next highlight in each panel has no
    /// previous block to switch off.
    /// </summary>
    private void UnHighlightAllBlocks()
    {
        foreach(KeyValuePair<CommandManagerDetails.PanelType, LCActionBlocksAnswer> entry in currentHighlightBlockDict)
        {
            entry.Value.ShowArrowHighlight(false);
        }
        currentHighlightBlockDict.Clear();
    }
#endregion

#region Abstract part: ResetPanelRunningCommandDisplay, SetCommandPanelRunningCommandDisplay
    /// <summary>
    /// Lays out a resting block: width by depth with its current height kept, x offset by depth
    /// (not dragging), the given local y, and tube lock by depth. It returns GetCommandHeight of
    /// the block's height, so a 100-tall block reports 34.
    /// </summary>
    public override float AdjustInPanelBlockRectAndPos(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent blockParent, float localPosY)
    {
        RectTransform blockRect = block.GetComponent<RectTransform>();

        blockRect.sizeDelta = new Vector2(GetCommandWidth(blockParent), blockRect.rect.height);
        block.transform.localPosition = new Vector3(GetCommandPosXOffset(blockParent, false), localPosY, 0f);
        block.AdjustTubeLock(GetCommandTubeLockWidth(blockParent));

        return GetCommandHeight(blockRect.rect.height);
    }

    /// <summary>
    /// Resizes a panel's content height to fit its commands while keeping the scroll position. The
    /// normalized position is saved first and restored last, since changing the content height
    /// would otherwise move it. For the main panel, the outer scroll content is resized too. When
    /// the index label area exists, the labels are also moved one step toward the panel's child
    /// count.
    /// </summary>
    public override void SetCommandPanelScrollRectSize(float commandsTotalHeight, CommandManagerDetails.PanelType panelType)
    {
        ScrollRect parentRect = GetPanelScrollRect(panelType);
        float parentScrollNormPosValue = parentRect.verticalNormalizedPosition;
        RectTransform commandPanelRect = GetPanelObject(panelType).GetComponent<RectTransform>();
        commandPanelRect.sizeDelta = new Vector2(commandPanelRect.rect.width, commandsTotalHeight);
        if(panelType == CommandManagerDetails.PanelType.MainPanel)
        {
            mainPanelScrollContentRectTrans.sizeDelta = new Vector2(mainPanelScrollContentRectTrans.rect.width, commandsTotalHeight);
            if(mainPanelCmdIndexTextAreaRectTrans != null)
            {
                UpdateDisplayCommandIndexTextByInPanelCommandCount(commandPanelRect.childCount);
            }
        }
        parentRect.verticalNormalizedPosition = parentScrollNormPosValue;
    }

    /// <summary>
    /// Resting layout: width by depth, anchors and pivot at the top-left corner (0,1), tube lock by
    /// depth, and the non-dragging collider.
    /// </summary>
    public override void SetInPanelBlockRectAndCollider(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent blockParent)
    {
        RectTransform blockRect = block.GetComponent<RectTransform>();
        blockRect.sizeDelta = new Vector2(GetCommandWidth(blockParent), blockRect.rect.height);

        blockRect.anchorMin = new Vector2(0, 1);
        blockRect.anchorMax = new Vector2(0, 1);
        blockRect.pivot = new Vector2(0, 1);

        block.AdjustTubeLock(GetCommandTubeLockWidth(blockParent));

        SetBlockCollider(block, false);
    }

    /// <summary>
    /// Prepares a block for dragging as if it sat at root. Its width shrinks by the 30-unit buffer
    /// (463 becomes 433), its anchors and pivot move to the bottom-right corner (1,0), and its
    /// collider switches to the dragging height. Its children are then resized one depth deeper.
    /// </summary>
    public override void SetStartDraggingBlockSizeAndAnchor(LCActionBlocksAnswer block, Vector3 startDraggingPos, bool isLocked)
    {
        CommandManagerDetails.BlockParent selfBlockParent = CommandManagerDetails.BlockParent.RootParent;
        RectTransform blockRect = block.GetComponent<RectTransform>();

        blockRect.sizeDelta = new Vector2(GetCommandWidth(selfBlockParent)-GetCommandDraggingWidthBuffer(), blockRect.rect.height);
        blockRect.anchorMin = new Vector2(1, 0);
        blockRect.anchorMax = new Vector2(1, 0);

        Vector2 targetPiv = new Vector2(1,0);
        Vector2 sizeDelta = blockRect.rect.size;
        // Computes the x shift caused by moving the pivot, using the old pivot before it is
        // overwritten. Going from pivot x 0 to 1 on a 433-wide block, pivDiff.x is -1 and
        // posOffset.x is -433; only x is used.
        Vector2 pivDiff = blockRect.pivot - targetPiv;
        Vector3 posOffset = new Vector3(pivDiff.x * sizeDelta.x, 0, 0);

        blockRect.pivot = targetPiv;

        SetBlockCollider(block, true);

        // Only locked blocks get the pivot correction. After being placed at startDraggingPos,
        // they move by -posOffset (433 units right in the example) and get their tube lock set to
        // the root width.
        if(isLocked)
        {
            block.transform.position = startDraggingPos;
            blockRect.localPosition -= posOffset;
            block.AdjustTubeLock(GetCommandTubeLockWidth(selfBlockParent));
        }
        else
        {
            block.transform.position = startDraggingPos;
        }

        SefChildrenLocalSize(block, selfBlockParent, isLocked);
    }

    /// <summary>
    /// Child depth is one deeper than the parent, capped at two: root becomes one, one becomes two,
    /// and two stays two. The foreach casts every direct child to LCActionBlocksAnswer, and each
    /// call recurses into that child's own children.
    /// </summary>
    private void SefChildrenLocalSize(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent selfBlockParent, bool isLocked)
    {
        List<CommandStructureBase> childrenList = block.GetCommandStructureChildList();             //direct children
        CommandManagerDetails.BlockParent childBlockParent = CommandManagerDetails.BlockParent.RootParent;

        switch(selfBlockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent: childBlockParent = CommandManagerDetails.BlockParent.OneLoopOrIf; break;
            case CommandManagerDetails.BlockParent.OneLoopOrIf: childBlockParent = CommandManagerDetails.BlockParent.TwoLoopOrIf; break;
            case CommandManagerDetails.BlockParent.TwoLoopOrIf: childBlockParent = CommandManagerDetails.BlockParent.TwoLoopOrIf; break;
        }

        foreach(LCActionBlocksAnswer childBlock in childrenList)
        {
           SetStartDraggingChildBlockSize(childBlock, childBlockParent, isLocked);
        }
    }

    /// <summary>
    /// Sets the dragging size of a nested block: depth width minus 30 (512 - 30 = 482 at depth
    /// one), and the x offset with the dragging shift, with y and z kept. The tube lock is set only
    /// when locked, and then the block's children are handled one depth deeper.
    /// </summary>
    private void SetStartDraggingChildBlockSize(LCActionBlocksAnswer childBlock, CommandManagerDetails.BlockParent blockParent, bool isLocked)
    {
        RectTransform childBlockRect = childBlock.GetComponent<RectTransform>();

        float newWidth = GetCommandWidth(blockParent) - GetCommandDraggingWidthBuffer();
        childBlockRect.sizeDelta = new Vector2(newWidth, childBlockRect.rect.height);

        childBlock.transform.localPosition = new Vector3(GetCommandPosXOffset(blockParent, true), childBlock.transform.localPosition.y, childBlock.transform.localPosition.z);
        if(isLocked)
        {
            childBlock.AdjustTubeLock(GetCommandTubeLockWidth(blockParent));
        }

        //set children's children
        SefChildrenLocalSize(childBlock, blockParent, isLocked);
    }

    /// <summary>
    /// Fits the box collider to the block's rect at its current pivot. Using center = size * (0.5 -
    /// pivot) keeps the box centered on the rect whatever the pivot is.
    /// </summary>
    public override void SetBlockCollider(LCActionBlocksAnswer block, bool isDragging)
    {
        RectTransform blockRect = block.GetComponent<RectTransform>();
        BoxCollider blockboxCollider = block.GetBoxCollider();

        Vector2 blockPivot = blockRect.pivot;

        if(block.GetCommandAction() == CommandDetails.CommandActions.Loop || block.GetCommandAction() == CommandDetails.CommandActions.If)
        {
            // Loop and If blocks get a box 100 units narrower; with width 463 and pivot x 0, the
            // box is 363 wide and centered at x 181.5. size.y * (1 - pivot.y) is the top edge
            // relative to the pivot, so the box center sits 60 units below the top edge.
            blockboxCollider.size = new Vector3(blockRect.sizeDelta.x-GetLoopIfCommandBlockColliderRightBuffer(), GetCommandColliderHeight(isDragging), blockboxCollider.size.z);
            blockboxCollider.center = new Vector3(
                (blockRect.sizeDelta.x-GetLoopIfCommandBlockColliderRightBuffer())*(0.5f-blockPivot.x),
                blockRect.sizeDelta.y*(1-blockPivot.y) + GetLoopIfCommandBlockColliderPosY(),
                0
            );
            
            // The block must carry an IWithChildActionBlockAnswer component. Its bottom collider
            // is disabled during a drag and, when resting, widened to the full block width and
            // re-enabled.
            BoxCollider childBlockBottomCollider = block.GetComponent<IWithChildActionBlockAnswer>().GetBottomBoxCollider();
            if(isDragging)
            {
                childBlockBottomCollider.enabled = false;
            }
            else
            {
                childBlockBottomCollider.size = new Vector3(blockRect.sizeDelta.x, childBlockBottomCollider.size.y, childBlockBottomCollider.size.z);
                childBlockBottomCollider.enabled = true;
            }
        }
        else
        {
            // Other blocks get a box centered on the rect at full width, 34 high at rest or 10
            // while dragging.
            blockboxCollider.center = new Vector3(
                blockRect.sizeDelta.x*(0.5f-blockPivot.x),
                blockRect.sizeDelta.y*(0.5f-blockPivot.y),
                0
            );
            blockboxCollider.size = new Vector3(blockRect.sizeDelta.x, GetCommandColliderHeight(isDragging), blockboxCollider.size.z);
        }
    }
#endregion

#region Collaboration part
    /// <summary>
    /// Passing isHidePanel false hides only collaborationCanvasObjects[1] and leaves the other
    /// entries as they are.
    /// </summary>
    public override void CollaborationReadyToStartSimulation()
    {
        SetCollaborationObjectsActive(false, false);
    }

    /// <summary>
    /// Returns to the editing state: the pending list and stand-by are hidden, and every
    /// collaboration canvas object is shown again.
    /// </summary>
    public override void CollaborationTryAgainButton()
    {
        pendingCmdDisplayAreaObj.SetActive(false);
        SetStandByObjectActive(false);
        SetCollaborationObjectsActive(true);
    }

    /// <summary>
    /// With isHidePanel true, every collaboration object is set to isActive; with false, only the
    /// element at index 1 is.
    /// </summary>
    private void SetCollaborationObjectsActive(bool isActive, bool isHidePanel = true)
    {
        if(isHidePanel)
        {
            for(int i=0;i<collaborationCanvasObjects.Length;i++)
            {
                collaborationCanvasObjects[i].SetActive(isActive);
            }
        }
        else
        {
            collaborationCanvasObjects[1].SetActive(isActive);
        }
    }

    public void SetCommandUIActive(bool isActive)
    {
        commandUIObj.SetActive(isActive);
    }

#endregion

#region Stand By UI, Pending Command List

    /// <summary>
    /// Stand-by shows the open-eye astronaut and the stand-by object.
    /// </summary>
    public void ShowStandByUI()
    {
        SetBackgroundAstronant(true);
        SetStandByObjectActive(true);
    }

    /// <summary>
    /// Exactly one of the two astronaut objects is active: isOpenEye true shows the open eye, and
    /// false shows the closed eye.
    /// </summary>
    private void SetBackgroundAstronant(bool isOpenEye)
    {
        astronautCloseEye.SetActive(!isOpenEye);
        astronautOpenEye.SetActive(isOpenEye);
    }

    private void SetStandByObjectActive(bool isActive)
    {
        standByObj.SetActive(isActive);
    }

    /// <summary>
    /// Passes the limit and the action list straight to the pending list controller.
    /// </summary>
    public void SetPendingCommandList(int maxCommandCount, List<CommandDetails.CommandActions> commandActionsList)
    {
        pendingCmdListCtrl.SetPendingCommandList(maxCommandCount, commandActionsList);
    }

    /// <summary>
    /// Running state: all collaboration canvas objects are hidden and the pending list area is
    /// shown.
    /// </summary>
    public void ShowRunningCommandsUI()
    {
        for(int i=0;i<collaborationCanvasObjects.Length;i++)
        {
            collaborationCanvasObjects[i].SetActive(false);
        }
        pendingCmdDisplayAreaObj.SetActive(true);
    }

#endregion


#region Command Index Text
    /// <summary>
    /// Adds one index label. An orderIndex below 1 means the next one, that is, the current label
    /// count + 1, so with 9 labels the new one reads 10. The area height becomes orderIndex * 40
    /// but never less than 425: 10 gives 425, and 12 gives 480.
    /// </summary>
    private void GenerateCommandIndexText(int orderIndex = 0)
    {
        if(orderIndex < 1)
        {
            orderIndex = GetLargestDisplayedCommandIndex() + 1;
        }

        GameObject commandIndexObj = Instantiate(cmdIndexTextTemplate);
        commandIndexObj.GetComponent<Text>().text = "" + orderIndex;
        commandIndexObj.transform.SetParent(mainPanelCmdIndexTextAreaRectTrans);
        commandIndexObj.transform.localScale = Vector3.one;
        commandIndexObj.transform.localPosition = Vector3.one;

        commandIndexObj.SetActive(true);

        SetCommandIndexTextAreaHeight(orderIndex * CMD_INDEX_TEXT_OBJ_HEIGHT);
    }

    /// <summary>
    /// Treats the number of label children as the largest shown index, which holds while labels are
    /// only added and removed at the end.
    /// </summary>
    private int GetLargestDisplayedCommandIndex()
    {
        return mainPanelCmdIndexTextAreaRectTrans.childCount;
    }

    private void SetCommandIndexTextAreaHeight(float heightToSet)
    {
        mainPanelCmdIndexTextAreaRectTrans.sizeDelta = new Vector2(mainPanelCmdIndexTextAreaRectTrans.rect.width, Mathf.Max(heightToSet, CMD_INDEX_TEXT_AREA_HEIGHT_MIN));
    }

    /// <summary>
    /// Removes the last label (child index count - 1) and shrinks the area to one label less, with
    /// a floor of 425. It does nothing when there is no area or no label. With 12 labels, it
    /// removes the 12th and sets the height to 440.
    /// </summary>
    private void RemoveLastCommandIndexFromArea()
    {
        if(mainPanelCmdIndexTextAreaRectTrans == null || mainPanelCmdIndexTextAreaRectTrans.transform.childCount < 1)
        {
            return;
        }

        int largestCmdIndex = GetLargestDisplayedCommandIndex();
        Destroy(mainPanelCmdIndexTextAreaRectTrans.transform.GetChild(largestCmdIndex - 1).gameObject);
        SetCommandIndexTextAreaHeight((largestCmdIndex - 1) * CMD_INDEX_TEXT_OBJ_HEIGHT);
    }

    /// <summary>
    /// Moves the label count one step per call toward the command count + 1. Below 8 commands
    /// nothing changes. With 10 commands, 9 labels gets label 10 added, 13 labels loses one (13 - 1
    /// &gt; 10), and 11 labels stays as it is.
    /// </summary>
    private void UpdateDisplayCommandIndexTextByInPanelCommandCount(int inPanelCmdCnt)
    {
        if(inPanelCmdCnt + 1 < CMD_INDEX_TEXT_COUNT_MIN)
        {
            return;
        }

        if(GetLargestDisplayedCommandIndex() - 1 > inPanelCmdCnt)   //remove
        {
            RemoveLastCommandIndexFromArea();
        }
        else if(GetLargestDisplayedCommandIndex() < inPanelCmdCnt + 1)    //create
        {
            GenerateCommandIndexText(0);
        }
    }
#endregion

#region Other
    /// <summary>
    /// After base setup, the stop button starts hidden but with its Button (found on itself or a
    /// child) interactable, so it responds once ShowRunningCommandsBtn shows it.
    /// </summary>
    public override void Init()
    {
        base.Init();

        stopButton.SetActive(false);
        stopButton.GetComponentInChildren<Button>().interactable = true;
    }
#endregion
}
