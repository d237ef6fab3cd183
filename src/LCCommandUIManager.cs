/*
 * Drives the command-programming panel UI on top of CommandUIManagerBase. Its overrides supply the
 * layout constants the base class asks for, and it applies them to command block widths,
 * positions, tube locks and box colliders at three depths: root, one loop/if in, and two loop/if
 * in. Blocks resting in a panel use a top-left anchor and pivot. A dragged block is switched to a
 * bottom-right anchor and pivot, narrowed by the drag buffer, and its nested children are resized
 * recursively. For a run, ResetPanelRunningCommandDisplay comes first: it scrolls all panels to
 * the top and caches the main panel's world geometry. Each SetPanelRunningCommandDisplay step then
 * scrolls toward the executing block and moves a per-panel highlight, and
 * SetPanelFinishedRunningCommandDisplay stops every coroutine and clears the highlights. It also
 * toggles run and stop buttons by player mode, updates step-limit counters, plays panel fade
 * animations and fills localized labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LCCommandUIManager : CommandUIManagerBase
{
    [Space(10)]
    [Header("LCCommandUIManager")]
    [Space(5)]
    public GameObject commandUIObj;
    /// <summary>
    /// Plays the FadeIn and FadeOut states chosen in ShowPanel and HidePanel, so those state names
    /// must exist in its controller.
    /// </summary>
    public Animator commandsReaderAnimator;
    /// <summary>
    /// Returned by GetFirstBarLine for the main panel and for any panel type other than the two
    /// function panels.
    /// </summary>
    public GameObject firstBarLine;
    public GameObject functionOneBarLine;
    public GameObject functionTwoBarLine;

    [Space(10)]
    public GameObject tempLoopIfContainer;
    public GameObject answerBlockContainer;
    public GameObject answerBlockAnswerContainer;
    public GameObject buttonsContainer;

    [Space(10)]
    [Header("Run Stop Button")]
    public GameObject runButton_Single;
    public Text runButtonText_Single;
    public Image runButtonImage_Single;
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
    /// <summary>
    /// Start edits this copy of the main scrollbar's ColorBlock and writes it back, because
    /// ColorBlock is a struct and changing the copy alone would leave the scrollbar unchanged.
    /// </summary>
    private ColorBlock scrollBarColor;

    [Space(10)]
    public GameObject mainPanel;
    public GameObject functionOne;
    public GameObject functionTwo;

    [Header("Customize value")]
    public float layerZeroCmdWidhtInsidePanel = 463;
    /// <summary>
    /// Collider height for blocks resting in a panel. GetCommandColliderHeight chooses between this
    /// and collDragHeight by drag state.
    /// </summary>
    public float collInPanelHeight = 100;
    public float collDragHeight = 10;
    /// <summary>
    /// X offset for root-level blocks. Unlike the loop/if layers, it gets no half-buffer added
    /// while dragging (see GetCommandPosXOffset).
    /// </summary>
    public float cmdXPosOffsetInRt = -208;
    /// <summary>
    /// Added below the commands in every panel, not only the main one, when
    /// SetCommandPanelScrollRectSize sizes the content.
    /// </summary>
    public float cmdBottomSpacingInRoot = 40;

    // Collaboration
    [Space(5)]
    [Header("Collaboration")]
    public GameObject[] collaborationCanvasObjects;

    // Localization
    [Space(5)]
    [Header("Localization")]
    public Text mainPanelMoveLabelText;
    public Text functionOnePanelMoveLabelText;
    public Text functionTwoPanelMoveLabelText;
    public Text runBtnText;
    public Text stopBtnText;
    public Text mainPanelStartLabelText;
    public Text functionOnePanelTitleText;
    public Text functionTwoPanelTitleText;

    // other
    private Dictionary<CommandManagerDetails.PanelType, LCActionBlocksAnswer> currentHighlightBlockDict = new Dictionary<CommandManagerDetails.PanelType, LCActionBlocksAnswer>();
    /// <summary>
    /// World-space geometry of the main panel and its mask. GetMainPanelScrollValues caches these
    /// at the start of a run and ShowMainPanelRunningCommandDisplayAnim reads them, so they only
    /// hold meaningful values after ResetPanelRunningCommandDisplay has run.
    /// </summary>
    private float mainPanelTop;
    private float mainPanelHeight;
    private float mainPanelHeightWorld;
    private float mainPanelBottom;
    private float mainPanelMaskHeight;
    private float mainPanelUpperMask;
    private float mainPanelLowerMask;

    /// <summary>
    /// Fraction of the mask height at each end that counts as already in view. With a 400-unit
    /// mask, a block within 100 units of the top scrolls to 1 and one within 100 units of the
    /// bottom scrolls to 0.
    /// </summary>
    protected override float GetPanelSliderBorderPercentageInPlayMode() { return 0.25f; }

    protected override float GetLayerZeroCommandWidthInsidePanel() { return layerZeroCmdWidhtInsidePanel; }
    /// <summary>
    /// 463 - 12 - 26 = 425, the width of blocks one level inside a loop or if.
    /// </summary>
    protected override float GetLayerOneCommandWidthInsidePanel() { return 463 - 12 - 26; }//425;
    protected override float GetLayerTwoCommandWidthInsidePanel() { return 398; }

    protected override float GetCommandPosXOffsetInRoot() { return cmdXPosOffsetInRt; }
    protected override float GetCommandYSpacingOffsetInRoot() { return 12; }
    protected override float GetCommandBottomSpacingInRoot() { return cmdBottomSpacingInRoot; }

    protected override float GetLayerOneCommandPosXOffsetInsideLoopIf() { return -210; }
    protected override float GetLayerTwoCommandPosXOffsetInsideLoopIf() { return -200; }
    protected override float GetCommandYSpacingOffsetInsideLoopIf() { return 8; }
    protected override float GetCommandBottomSpacingInsideLoopIf() { return 175; }

    protected override float GetLayerZeroCommandTubeLockWidth() { return 140; }
    /// <summary>
    /// Tube lock widths grow with depth: 140 at root, 174 one level in and 204 two levels in.
    /// </summary>
    protected override float GetLayerOneCommandTubeLockWidth() { return 140 + 34; }
    protected override float GetLayerTwoCommandTubeLockWidth() { return 140 + 64; }

    protected override float GetCommandBlockColliderInPanelHeight() { return collInPanelHeight; }
    protected override float GetCommandBlockColliderDraggingHeight() { return collDragHeight; }

    protected override float GetLoopIfCommandBlockColliderRightBuffer() { return 100; }
    protected override float GetLoopIfCommandBlockColliderPosY() { return -60; }
    protected override float GetCommandDraggingWidthBuffer() { return 30; }

    /// <summary>
    /// Tolerance for CheckScrollRectValueSimilar: |0.995 - 1| = 0.005 counts as equal, while |0.98
    /// - 1| = 0.02 does not.
    /// </summary>
    protected override float GetScrollRectValueSimilarRange() { return 0.01f; }

    private void Start()
    {
        // Makes the disabled colour match the normal one, so the scrollbar looks unchanged when
        // ShowRunningCommandsBtn makes it non-interactable during a run.
        scrollBarColor = mainParentScrollRect.verticalScrollbar.colors;
        scrollBarColor.disabledColor = scrollBarColor.normalColor;
        mainParentScrollRect.verticalScrollbar.colors = scrollBarColor;
    }

    /// <summary>
    /// Shows the run button for the current player mode and always hides the stop button.
    /// isEnableButton toggles the Button component itself, while isInteractable toggles its
    /// interactable state and, in single player, the text and image tint.
    /// </summary>
    public override void ShowRunButton(bool isEnableButton = true, bool isInteractable = true)
    {
        if (GameDataCtx.isSinglePlayer)
        {
            runButton_Single.SetActive(true);
            runButton_Single.GetComponent<Button>().enabled = isEnableButton;
            runButton_Single.GetComponent<Button>().interactable = isInteractable;

            // Interactable buttons get full white. In Classroom mode a GameManager fade coroutine
            // also starts with the dimmed and full alpha values, in the opposite order in the else
            // branch. These coroutines run on this component, so StopAllCoroutines in
            // SetPanelFinishedRunningCommandDisplay ends them too.
            if (isInteractable)
            {
                runButtonText_Single.color = GameDataConstant.whiteColor;
                runButtonImage_Single.color = GameDataConstant.whiteColor;
                // classmode animation
                if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
                    StartCoroutine(GameManager.FadeInOutCoroutine(0.5294118f, 1f, 0.4705882f, runButton_Single, null, null));
            }
            else
            {
                // White with the reduced alpha, the same value passed to the Classroom fade below.
                runButtonText_Single.color = new Color(1f, 1f, 1f, 0.5294118f);
                runButtonImage_Single.color = new Color(1f, 1f, 1f, 0.5294118f);
                // classmode animation
                if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
                    StartCoroutine(GameManager.FadeInOutCoroutine(1f, 0.5294118f, 0.4705882f, runButton_Single, null, null));
            }
        }
        else
        {
            // Collaboration only toggles the button; no tint or fade is applied.
            runButton_Collaboration.SetActive(true);
            runButton_Collaboration.GetComponent<Button>().enabled = isEnableButton;
            runButton_Collaboration.GetComponent<Button>().interactable = isInteractable;
        }
        stopButton.SetActive(false);

        // Unlocks the scrollbar that ShowRunningCommandsBtn made non-interactable.
        mainParentScrollRect.verticalScrollbar.interactable = true;
    }

    public override void HideRunStopButton()
    {
        runButton_Single.SetActive(false);
        runButton_Collaboration.SetActive(false);
        stopButton.SetActive(false);

        mainParentScrollRect.verticalScrollbar.interactable = true;
    }

    public override void ShowRunningCommandsBtn()
    {
        // The stop button appears in single player or Classroom mode. Otherwise only the buttons
        // container is hidden and the run button keeps its current state.
        if (GameDataCtx.isSinglePlayer || GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            stopButton.SetActive(true);
            runButton_Single.SetActive(false);
        }
        buttonsContainer.SetActive(false);

        // Stays locked for the run while ShowMainPanelRunningCommandDisplayAnim moves the main
        // scroll position itself. ShowNotRunningCommandsBtn, ShowRunButton, HideRunStopButton and
        // Init unlock it.
        mainParentScrollRect.verticalScrollbar.interactable = false;
    }

    public override void ShowNotRunningCommandsBtn()
    {
        buttonsContainer.SetActive(true);
        stopButton.SetActive(false);

        mainParentScrollRect.verticalScrollbar.interactable = true;
    }

    protected override void OnLangChanged()
    {
        // dict maps each label to its localization key, and dict2 adds suffix arguments, which
        // lets both function titles share FUNCTION_WITH_SUFFIX yet end in 1 and 2. Dictionary.Add
        // throws on a null or repeated key, so every label field used here must be assigned and
        // distinct.
        Dictionary<Text, string> dict = new Dictionary<Text, string>();
        Dictionary<Text, string[]> dict2 = new Dictionary<Text, string[]>();
        dict.Add(mainPanelMoveLabelText, "MOVE");
        dict.Add(functionOnePanelMoveLabelText, "MOVE");
        dict.Add(functionTwoPanelMoveLabelText, "MOVE");
        dict.Add(runBtnText, "RUN");
        dict.Add(stopBtnText, "STOP");
        dict.Add(mainPanelStartLabelText, "START");
        dict.Add(functionOnePanelTitleText, "FUNCTION_WITH_SUFFIX");
        dict.Add(functionTwoPanelTitleText, "FUNCTION_WITH_SUFFIX");
        dict2.Add(functionOnePanelTitleText, new string[] { " 1" });
        dict2.Add(functionTwoPanelTitleText, new string[] { " 2" });

        Singleton<LanguageManager>.instance.SetWord(dict, dict2, false);
    }

    public override GameObject GetMainPanelObject()
    {
        return GetPanelObject(CommandManagerDetails.PanelType.MainPanel);
    }

    public override GameObject GetPanelObject(CommandManagerDetails.PanelType panelType)
    {
        switch (panelType)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                return mainPanel;
            case CommandManagerDetails.PanelType.FunctionOne:
                return functionOne;
            case CommandManagerDetails.PanelType.FunctionTwo:
                return functionTwo;
            // Any panel type other than the three listed yields null.
            default:
                return null;
        }
    }

    public override bool CheckIsPanelScrollRectOnTop(CommandManagerDetails.PanelType panelType)
    {
        ScrollRect scrollRect = GetPanelScrollRect(panelType);
        // A scrollbar size near 1 means the content fits in the view, so the panel counts as on
        // top whatever its position. Otherwise the normalized position must be within 0.01 of 1:
        // with size 0.6, position 0.995 gives true and 0.9 gives false.
        float size = scrollRect.verticalScrollbar.size;
        if (!CheckScrollRectValueSimilar(size, 1))
        {
            float normalPosition = scrollRect.verticalNormalizedPosition;
            if (!CheckScrollRectValueSimilar(normalPosition, 1))
                return false;
        }
        return true;
    }

    private ScrollRect GetPanelScrollRect(CommandManagerDetails.PanelType panelType)
    {
        switch (panelType)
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
        if (Mathf.Abs(a - b) < GetScrollRectValueSimilarRange())
            return true;
        return false;
    }

    public override GameObject GetContainerObject(LCCommandManager.ContainerType containerType)
    {
        switch (containerType)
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
    /// The default branch plays the FunctionTwo fade for FunctionTwo and for any other panel type.
    /// Layer -1 lets the Animator find the state by name on any layer, and normalized time 0 starts
    /// it from the beginning.
    /// </summary>
    public override void HidePanel(CommandManagerDetails.PanelType panelToHide)
    {
        switch (panelToHide)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                commandsReaderAnimator.Play("CommandsReaderMain_FadeOut", -1, 0);
                break;
            case CommandManagerDetails.PanelType.FunctionOne:
                commandsReaderAnimator.Play("CommandsReaderFunctionOne_FadeOut", -1, 0);
                break;
            default:
                commandsReaderAnimator.Play("CommandsReaderFunctionTwo_FadeOut", -1, 0);
                break;
        }
    }

    /// <summary>
    /// Mirrors HidePanel with the FadeIn states; despite the parameter name, the given panel is the
    /// one shown.
    /// </summary>
    public override void ShowPanel(CommandManagerDetails.PanelType panelToHide)
    {
        switch (panelToHide)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                commandsReaderAnimator.Play("CommandsReaderMain_FadeIn", -1, 0);
                break;
            case CommandManagerDetails.PanelType.FunctionOne:
                commandsReaderAnimator.Play("CommandsReaderFunctionOne_FadeIn", -1, 0);
                break;
            default:
                commandsReaderAnimator.Play("CommandsReaderFunctionTwo_FadeIn", -1, 0);
                break;
        }
    }

    public override GameObject GetFirstBarLine(CommandManagerDetails.PanelType panel)
    {
        if (panel == CommandManagerDetails.PanelType.FunctionOne)
            return functionOneBarLine;
        else if (panel == CommandManagerDetails.PanelType.FunctionTwo)
            return functionTwoBarLine;
        else
            return firstBarLine;
    }

    /// <summary>
    /// Writes the step counter for the given panel, with -1 meaning no limit. Current 7 with limit
    /// -1 shows 7; current 12 with limit 10 shows 12/10 in red; 10/10 keeps the normal colour,
    /// because only exceeding the limit turns it red. Nothing changes in CreativeMode or for other
    /// panel types.
    /// </summary>
    public override void SetMainPanelCurrentStepCount(CommandManagerDetails.PanelType type, int currentCount, int limitCount)
    {
        switch (type)
        {
            case CommandManagerDetails.PanelType.MainPanel:
                if (GameConfig.GameMode != GameConfigEnum.GameMode.CreativeMode)
                {
                    if (limitCount == -1)
                        commandsLimitText.text = currentCount.ToString();
                    else
                        commandsLimitText.text = currentCount + "/" + limitCount;

                    if (currentCount > limitCount && limitCount != -1)
                    {
                        commandsLimitText.color = GameDataConstant.redColor;
                        // The main panel's move label is null-checked, but the function panels'
                        // move labels are coloured without a check and so must be assigned.
                        if (moveCommandsLimitText != null)
                            moveCommandsLimitText.color = GameDataConstant.redColor;
                    }
                    else
                    {
                        // The main panel's normal colour is blue; the function panels use
                        // functionBrownColor.
                        commandsLimitText.color = GameDataConstant.blueColor;
                        if (moveCommandsLimitText != null)
                            moveCommandsLimitText.color = GameDataConstant.blueColor;
                    }
                }
                break;
            case CommandManagerDetails.PanelType.FunctionOne:
                if (GameConfig.GameMode != GameConfigEnum.GameMode.CreativeMode)
                {
                    if (limitCount == -1)
                        functionOneLimitText.text = currentCount.ToString();
                    else
                        functionOneLimitText.text = currentCount + "/" + limitCount;

                    if (currentCount > limitCount && limitCount != -1)
                    {
                        functionOneLimitText.color = GameDataConstant.redColor;
                        moveFunctionOneLimitText.color = GameDataConstant.redColor;
                    }
                    else
                    {
                        functionOneLimitText.color = GameDataConstant.functionBrownColor;
                        moveFunctionOneLimitText.color = GameDataConstant.functionBrownColor;
                    }
                }
                break;
            case CommandManagerDetails.PanelType.FunctionTwo:
                if (GameConfig.GameMode != GameConfigEnum.GameMode.CreativeMode)
                {
                    if (limitCount == -1)
                        functionTwoLimitText.text = currentCount.ToString();
                    else
                        functionTwoLimitText.text = currentCount + "/" + limitCount;

                    if (currentCount > limitCount && limitCount != -1)
                    {
                        functionTwoLimitText.color = GameDataConstant.redColor;
                        moveFunctionTwoLimitText.color = GameDataConstant.redColor;
                    }
                    else
                    {
                        functionTwoLimitText.color = GameDataConstant.functionBrownColor;
                        moveFunctionTwoLimitText.color = GameDataConstant.functionBrownColor;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Both this lookup and GetCommandWidth fall back to the root layer for any value outside the
    /// three listed.
    /// </summary>
    private float GetCommandTubeLockWidth(CommandManagerDetails.BlockParent blockParent)
    {
        switch (blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent:
                return GetLayerZeroCommandTubeLockWidth();
            case CommandManagerDetails.BlockParent.OneLoopOrIf:
                return GetLayerOneCommandTubeLockWidth();
            case CommandManagerDetails.BlockParent.TwoLoopOrIf:
                return GetLayerTwoCommandTubeLockWidth();
        }
        return GetLayerZeroCommandTubeLockWidth();
    }
    private float GetCommandWidth(CommandManagerDetails.BlockParent blockParent)
    {
        switch (blockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent:
                return GetLayerZeroCommandWidthInsidePanel();
            case CommandManagerDetails.BlockParent.OneLoopOrIf:
                return GetLayerOneCommandWidthInsidePanel();
            case CommandManagerDetails.BlockParent.TwoLoopOrIf:
                return GetLayerTwoCommandWidthInsidePanel();
        }
        return GetLayerZeroCommandWidthInsidePanel();
    }
    /// <summary>
    /// Picks the layer's X offset and, for nested blocks being dragged, adds half the 30-unit drag
    /// buffer: -210 + 15 = -195 one level in and -200 + 15 = -185 two levels in. This pairs with
    /// the full 30 taken off the width in SetStartDraggingChildBlockSize.
    /// </summary>
    private float GetCommandPosXOffset(CommandManagerDetails.BlockParent blockParent, bool isDragging)
    {
        float result = 0f;
        float draggingBufferX = GetCommandDraggingWidthBuffer() / 2;
        switch (blockParent)
        {
            case CommandManagerDetails.BlockParent.OneLoopOrIf:
                result = GetLayerOneCommandPosXOffsetInsideLoopIf();
                break;
            case CommandManagerDetails.BlockParent.TwoLoopOrIf:
                result = GetLayerTwoCommandPosXOffsetInsideLoopIf();
                break;
            default:
                result = GetCommandPosXOffsetInRoot();
                break;
        }
        // Root-level blocks keep the plain root offset even while dragging.
        if (isDragging && blockParent != CommandManagerDetails.BlockParent.RootParent)
            result += draggingBufferX;
        return result;
    }

    /// <summary>
    /// Both nested depths share the same spacing: 8 between commands here and 175 as bottom spacing
    /// in GetCommandBottomSpacing. Root uses 12 and cmdBottomSpacingInRoot.
    /// </summary>
    public override float GetCommandYSpacingOffset(CommandManagerDetails.BlockParent blockParent)
    {
        switch (blockParent)
        {
            case CommandManagerDetails.BlockParent.OneLoopOrIf:
            case CommandManagerDetails.BlockParent.TwoLoopOrIf:
                return GetCommandYSpacingOffsetInsideLoopIf();
            default:
                return GetCommandYSpacingOffsetInRoot();
        }
    }

    public override float GetCommandBottomSpacing(CommandManagerDetails.BlockParent blockParent)
    {
        switch (blockParent)
        {
            case CommandManagerDetails.BlockParent.OneLoopOrIf:
            case CommandManagerDetails.BlockParent.TwoLoopOrIf:
                return GetCommandBottomSpacingInsideLoopIf();
            default:
                return GetCommandBottomSpacingInRoot();
        }
    }

    private float GetCommandColliderHeight(bool isDragging)
    {
        if (isDragging)
            return GetCommandBlockColliderDraggingHeight();
        else
            return GetCommandBlockColliderInPanelHeight();
    }

    /// <summary>
    /// Order matters here. All panels are scrolled to the top first, so the main panel geometry
    /// cached next is measured at scroll position 1, the reference the running animation compares
    /// against.
    /// </summary>
    public override void ResetPanelRunningCommandDisplay()
    {
        ResetScrollsVerticalNormPos();
        GetMainPanelScrollValues();
    }

    public override void ResetScrollsVerticalNormPos()
    {
        mainParentScrollRect.verticalNormalizedPosition = 1f;
        functionOneParentScrollRect.verticalNormalizedPosition = 1f;
        functionTwoParentScrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Only main-panel steps auto-scroll; function-panel steps just move their highlight. Each
    /// main-panel step starts a new scroll coroutine.
    /// </summary>
    public override void SetPanelRunningCommandDisplay(CommandOperationModel.OperationStepDetails operationStepDetails)
    {
        if (operationStepDetails.panel == CommandManagerDetails.PanelType.MainPanel)
        {
            StartCoroutine(ShowMainPanelRunningCommandDisplayAnim(operationStepDetails.actionBlocksAnswer));
        }
        HighlightBlock(operationStepDetails);
    }

    public override void SetPanelFinishedRunningCommandDisplay()
    {
        // Stops every coroutine on this component, including pending scroll animations and any
        // Classroom fades started by ShowRunButton, then removes all highlights.
        StopAllCoroutines();
        UnHighlightAllBlocks();
    }

    private void GetMainPanelScrollValues()
    {
        // Works in world units. The panel's position y is stored as its top, and the rect height
        // is scaled by lossyScale, so bottom = top - scaled height.
        mainPanelTop = mainPanel.transform.position.y;
        mainPanelHeight = mainPanel.GetComponent<RectTransform>().rect.height;
        mainPanelHeightWorld = mainPanelHeight * mainPanel.transform.lossyScale.y;
        mainPanelBottom = mainPanelTop - mainPanelHeightWorld;
        // The panel's parent serves as the mask. Its scaled height sets the visible range and,
        // through the 25% border, the upper and lower margins.
        GameObject panelMask = mainPanel.transform.parent.gameObject;
        mainPanelMaskHeight = panelMask.GetComponent<RectTransform>().rect.height * panelMask.transform.lossyScale.y;

        float borderPercentage = GetPanelSliderBorderPercentageInPlayMode();
        mainPanelUpperMask = mainPanelMaskHeight * borderPercentage;
        mainPanelLowerMask = mainPanelMaskHeight * borderPercentage;
    }

    private IEnumerator ShowMainPanelRunningCommandDisplayAnim(LCActionBlocksAnswer actionBlocksAnswer)
    {
        // The panel's current y minus the cached top is how far it has scrolled since caching.
        // Subtracting that from the block's y puts the block back in the unscrolled frame measured
        // by GetMainPanelScrollValues.
        float panelCenter = mainPanel.transform.position.y;
        float yPos = actionBlocksAnswer.transform.position.y - (panelCenter - mainPanelTop);
        float newScrollValue = 0f;

        // Scrolls only when the panel is taller than its mask; otherwise the coroutine ends at
        // once.
        if (mainPanelHeightWorld > mainPanelMaskHeight)
        {
            // Maps the block's height to a normalized target: above the upper margin gives 1,
            // below the lower margin gives 0, and in between a linear value. With top 1000, bottom
            // 200 and 100-unit margins the band runs from 900 to 300 (b = 600); a block at 600
            // gives a = 300 and s = 1 - 0.5 = 0.5.
            if (yPos >= mainPanelTop - mainPanelUpperMask)
                newScrollValue = 1f;
            else if (yPos <= mainPanelBottom + mainPanelLowerMask)
                newScrollValue = 0f;
            else
            {
                float a = Mathf.Abs(mainPanelTop - mainPanelUpperMask - yPos);
                float b = Mathf.Abs(mainPanelTop - mainPanelUpperMask - (mainPanelBottom + mainPanelLowerMask));
                float s = 1 - (a / b);
                newScrollValue = s;
            }

            // Steps 0.02 per frame toward the target and stops only after passing it, so the final
            // position can overshoot by up to one step.
            if (mainParentScrollRect.verticalNormalizedPosition <= newScrollValue)
            {
                while (mainParentScrollRect.verticalNormalizedPosition <= newScrollValue)
                {
                    mainParentScrollRect.verticalNormalizedPosition += 0.02f;
                    yield return null;
                }
            }
            else
            {
                while (mainParentScrollRect.verticalNormalizedPosition >= newScrollValue)
                {
                    mainParentScrollRect.verticalNormalizedPosition -= 0.02f;
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Each panel keeps its own highlighted block, so the main and function panels can each show
    /// their current step. The panel's previous block is unhighlighted before the new one is
    /// highlighted and stored.
    /// </summary>
    private void HighlightBlock(CommandOperationModel.OperationStepDetails operationStepDetails)
    {
        LCActionBlocksAnswer blocksAnswer = operationStepDetails.actionBlocksAnswer;
        CommandManagerDetails.PanelType panel = operationStepDetails.panel;
        // On the first step in a panel, seeds the entry with null so the lookup below cannot
        // throw.
        if (!currentHighlightBlockDict.ContainsKey(panel))
            currentHighlightBlockDict.Add(panel, null);
        // remove highlight from old
        LCActionBlocksAnswer oldHighlightBlock = currentHighlightBlockDict[panel];
        if (oldHighlightBlock != null)
            oldHighlightBlock.ShowArrowHighlight(false);
        // highlight new
        blocksAnswer.ShowArrowHighlight(true);

        currentHighlightBlockDict[panel] = blocksAnswer;
    }
    private void UnHighlightAllBlocks()
    {
        // Clearing afterwards means the next run starts with no stored blocks and no stale
        // unhighlight calls.
        foreach (var v in currentHighlightBlockDict)
        {
            v.Value.ShowArrowHighlight(false);
        }
        currentHighlightBlockDict.Clear();
    }

    /// <summary>
    /// Lays out one block inside a panel. It sets the local position to the depth's X offset and
    /// the given Y, changes the width for the depth while keeping the height, sizes the tube lock,
    /// and returns the block's height.
    /// </summary>
    public override float AdjustInPanelBlockRectAndPos(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent blockParent, float localPosY)
    {
        RectTransform rectTransform = block.GetComponent<RectTransform>();
        float newWidth = GetCommandWidth(blockParent);
        float heightY = rectTransform.rect.height;

        float newPosX = GetCommandPosXOffset(blockParent, false);
        block.transform.localPosition = new Vector3(newPosX, localPosY, 0);

        rectTransform.sizeDelta = new Vector2(newWidth, heightY);
        block.AdjustTubeLock(GetCommandTubeLockWidth(blockParent));

        return rectTransform.rect.height;
    }

    /// <summary>
    /// Resizes the panel content to the commands' height plus the root bottom spacing for every
    /// panel type, for example 800 + 40 = 840. Changing the content height can move the normalized
    /// position, so the old value is written back afterwards.
    /// </summary>
    public override void SetCommandPanelScrollRectSize(float commandsTotalHeight, CommandManagerDetails.PanelType panelType)
    {
        ScrollRect scrollRect = GetPanelScrollRect(panelType);
        float oldNorPosValue = scrollRect.verticalNormalizedPosition;
        RectTransform panelRect = GetPanelObject(panelType).GetComponent<RectTransform>();

        panelRect.sizeDelta = new Vector2(panelRect.rect.width, commandsTotalHeight + GetCommandBottomSpacingInRoot());
        scrollRect.verticalNormalizedPosition = oldNorPosValue;
    }

    public override void SetInPanelBlockRectAndCollider(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent blockParent)
    {
        // width
        RectTransform rectTransform = block.GetComponent<RectTransform>();
        float newWidth = GetCommandWidth(blockParent);

        rectTransform.sizeDelta = new Vector2(newWidth, rectTransform.rect.height);

        // anchor
        rectTransform.anchorMin = new Vector2(0, 1);
        rectTransform.anchorMax = new Vector2(0, 1);
        rectTransform.pivot = new Vector2(0, 1);

        // TubeLock
        block.AdjustTubeLock(GetCommandTubeLockWidth(blockParent));

        SetBlockCollider(block, false);
    }

    /// <summary>
    /// A dragged block is always sized as root level, whatever depth it came from: with the default
    /// width that is 463 - 30 = 433.
    /// </summary>
    public override void SetStartDraggingBlockSizeAndAnchor(LCActionBlocksAnswer block, Vector3 startDraggingPos, bool isLocked)
    {
        CommandManagerDetails.BlockParent selfParent = CommandManagerDetails.BlockParent.RootParent;

        RectTransform rectTransform = block.GetComponent<RectTransform>();
        // width
        float newWidth = GetCommandWidth(selfParent) - GetCommandDraggingWidthBuffer();
        rectTransform.sizeDelta = new Vector2(newWidth, rectTransform.rect.height);

        // anchor
        rectTransform.anchorMin = new Vector2(1, 0);
        rectTransform.anchorMax = new Vector2(1, 0);
        Vector2 anchor = new Vector2(1, 0);
        Vector2 size = rectTransform.rect.size;
        // deltaPivot is taken from the pivot before the pivot changes below. From the in-panel
        // pivot (0, 1) it is (-1, 1). posDelta keeps only x, and size is read after the width
        // change, so a 433-wide block gives -433.
        Vector2 deltaPivot = rectTransform.pivot - anchor;
        Vector3 posDelta = new Vector3(deltaPivot.x * size.x, 0f, 0f);

        rectTransform.pivot = new Vector2(1, 0);

        // collider
        SetBlockCollider(block, true);

        // locked
        if (isLocked)
        {
            // A locked block is placed at the drag start and then shifted right by its full width,
            // so with the pivot now on the right edge its left edge still sits at
            // startDraggingPos; only x is compensated. An unlocked block puts the new bottom-right
            // pivot at the start position directly and keeps its tube lock.
            block.transform.position = startDraggingPos;
            rectTransform.localPosition -= posDelta;
            block.AdjustTubeLock(GetCommandTubeLockWidth(selfParent));
        }
        else
        {
            block.transform.position = startDraggingPos;
        }

        // Resizes nested children recursively, each one depth deeper than this block.
        SefChildrenLocalSize(block, selfParent, isLocked);
    }

    private void SefChildrenLocalSize(LCActionBlocksAnswer block, CommandManagerDetails.BlockParent selfBlockParent, bool isLocked)
    {
        // Children go one level deeper than their parent, capped at TwoLoopOrIf, so grandchildren
        // of a dragged block use layer-two sizes. The foreach casts each CommandStructureBase to
        // LCActionBlocksAnswer and throws InvalidCastException for any other type.
        List<CommandStructureBase> children = block.GetCommandStructureChildList();
        CommandManagerDetails.BlockParent childBlockParent = CommandManagerDetails.BlockParent.RootParent;
        switch (selfBlockParent)
        {
            case CommandManagerDetails.BlockParent.RootParent:
                childBlockParent = CommandManagerDetails.BlockParent.OneLoopOrIf;
                break;
            case CommandManagerDetails.BlockParent.OneLoopOrIf:
                childBlockParent = CommandManagerDetails.BlockParent.TwoLoopOrIf;
                break;
            case CommandManagerDetails.BlockParent.TwoLoopOrIf:
                childBlockParent = CommandManagerDetails.BlockParent.TwoLoopOrIf;
                break;
        }
        foreach (LCActionBlocksAnswer child in children)
        {
            SetStartDraggingChildBlockSize(child, childBlockParent, isLocked);
        }
    }
    private void SetStartDraggingChildBlockSize(LCActionBlocksAnswer childBlock, CommandManagerDetails.BlockParent blockParent, bool isLocked)
    {
        // Narrows the child by the 30-unit buffer and moves it to the dragging X offset for its
        // depth, keeping its Y and Z. Tube locks change only for locked drags, and the recursion
        // ends at blocks with no children.
        RectTransform rectTransform = childBlock.GetComponent<RectTransform>();
        float newWidth = GetCommandWidth(blockParent) - GetCommandDraggingWidthBuffer();
        rectTransform.sizeDelta = new Vector2(newWidth, rectTransform.rect.height);

        // pos by parent layer
        childBlock.transform.localPosition = new Vector3(GetCommandPosXOffset(blockParent, true), childBlock.transform.localPosition.y, childBlock.transform.localPosition.z);

        if (isLocked)
            childBlock.AdjustTubeLock(GetCommandTubeLockWidth(blockParent));

        SefChildrenLocalSize(childBlock, blockParent, isLocked);
    }

    public override void SetBlockCollider(LCActionBlocksAnswer block, bool isDragging)
    {
        // Treats sizeDelta as the block size, which holds while both anchors sit on one point, as
        // both setup methods leave them.
        var rectTransform = block.GetComponent<RectTransform>();
        var boxCollider = block.GetBoxCollider();
        var pivot = rectTransform.pivot;

        if (block.GetCommandAction() == CommandDetails.CommandActions.Loop || block.GetCommandAction() == CommandDetails.CommandActions.If)
        {
            // Loop and If blocks get a collider 100 narrower than the block, centred 60 below the
            // top edge. With pivot (0, 1) and width 463 that is size 363 and centre (181.5, -60).
            // With the drag pivot (1, 0) and width 433 it is size 333 and centre (-166.5, height -
            // 60).
            boxCollider.size = new Vector3(rectTransform.sizeDelta.x - GetLoopIfCommandBlockColliderRightBuffer(), GetCommandColliderHeight(isDragging), boxCollider.size.z);
            boxCollider.center = new Vector3((rectTransform.sizeDelta.x - GetLoopIfCommandBlockColliderRightBuffer()) * (0.5f - pivot.x), rectTransform.sizeDelta.y * (1f - pivot.y) + GetLoopIfCommandBlockColliderPosY(), 0);
            BoxCollider bottomBoxCollider = block.GetComponent<IWithChildActionBlockAnswer>().GetBottomBoxCollider();
            // The bottom collider is switched off while dragging; in a panel it spans the block's
            // full width.
            if (isDragging)
            {
                bottomBoxCollider.enabled = false;
            }
            else
            {
                bottomBoxCollider.size = new Vector3(rectTransform.sizeDelta.x, bottomBoxCollider.size.y, bottomBoxCollider.size.z);
                bottomBoxCollider.enabled = true;
            }
        }
        else
        {
            // Other blocks get a collider centred on the rect at full width; only its height
            // depends on drag state.
            boxCollider.center = new Vector3(rectTransform.sizeDelta.x * (0.5f - pivot.x), rectTransform.sizeDelta.y * (0.5f - pivot.y), 0);
            boxCollider.size = new Vector3(rectTransform.sizeDelta.x, GetCommandColliderHeight(isDragging), boxCollider.size.z);
        }
    }

    public override void CollaborationReadyToStartSimulation()
    {
        // Toggles only the element at index 1 of collaborationCanvasObjects, so the array needs at
        // least two entries. CollaborationTryAgainButton shows every entry again.
        SetCollaborationObjectsActive(false, false);
    }

    public override void CollaborationTryAgainButton()
    {
        SetCollaborationObjectsActive(true);
    }

    private void SetCollaborationObjectsActive(bool isActive, bool isHidePanel = true)
    {
        if (isHidePanel)
        {
            foreach (var v in collaborationCanvasObjects)
            {
                v.SetActive(isActive);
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

    public override void Init()
    {
        // After base initialization, the stop button starts hidden but clickable and the main
        // scrollbar is usable.
        base.Init();
        
        stopButton.SetActive(false);
        mainParentScrollRect.verticalScrollbar.interactable = true;
        stopButton.GetComponentInChildren<Button>().interactable = true;
    }
}
