/*
 * Keeps the chosen condition of an If block and runs the popup of condition buttons. InitIf stores
 * the manager and lock state, shows the conditions allowed by the JSON, selects the first shown
 * one and translates the labels. OpenConditionPanel moves the button container under the manager's
 * shared temporary container and shows it. A button calls SetCondition, which stores the enum,
 * swaps the sprite, closes the popup and logs the change. Condition numbers run from 1 to 4 and
 * pick both the enum and the sprite at index number minus 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PrototypingTools;

/// <summary>
/// Attach to each command block in the 3 panels
/// </summary>
public class LCIfActionBlock : MonoBehaviour, IWithChildActionBlockAnswer, IWithContainerActionBlockAnswer
{
    /// <summary>
    /// Container of each if items container
    /// </summary>
    private CommandManagerBase commandManager;
    public GameObject ifItems;

    /// <summary>
    /// The children of this object's transform are the block's child commands, in hierarchy order.
    /// </summary>
    public GameObject ifChildParent;

    public Image ifImage;

    /// <summary>
    /// Button Containers
    /// </summary>
    public GameObject ifButtonsContainer;
    /// <summary>
    /// Parent of buttons container
    /// </summary>
    public GameObject ifButtonsContainerParent;

    /// <summary>
    /// Indexed by condition number minus 1, so it needs an entry for every condition number that
    /// can be chosen.
    /// </summary>
    public Sprite[] ifConditionImages;
    public GameObject bottomLine;

    /// <summary>
    /// Stays GoodCrystal until SetCondition runs.
    /// </summary>
    private CommandDetails.IfTypeEnum ifConditionEnum = CommandDetails.IfTypeEnum.GoodCrystal;

    public GameObject ifConditionLock;
    /// <summary>
    /// Set through SetIsLocked; while true, OpenConditionPanel does nothing.
    /// </summary>
    public bool isIfConditionLock = false;

    /// <summary>
    /// Remembers that OpenConditionPanel overrode the grid padding, so CloseContainerPanel can
    /// restore the top padding to 105.
    /// </summary>
    private bool needToAdjustContainer = false;

    /// <summary>
    /// A zip of all of the conditions based on hierarchy (only shows 4 if question is available for the stage)
    /// </summary>
    public GameObject[] conditionsObject;

    [Space(5)]
    [Header("Condition Texts")]
    public Text collectText;

    public Text leftOpenText;
    public Text rightOpenText;
    public Text cantForwardText;
    /// <summary>
    /// Once set, later ShowCondition calls only toggle which condition buttons are visible and keep
    /// the current condition.
    /// </summary>
    private bool isFirstConditionSet;

    public BoxCollider bottomCollider;


    public GameObject GetChildParent()
    {
        return ifChildParent;
    }

    /// <summary>
    /// The list is a new snapshot, so later changes to the hierarchy do not alter it.
    /// </summary>
    public List<Transform> GetCurrentChildCommandList()
    {
        List<Transform> currentChildCommandList = new List<Transform>();

        foreach (Transform childCommand in ifChildParent.transform)
        {
            currentChildCommandList.Add(childCommand);
        }

        return currentChildCommandList;
    }

    /// <summary>
    /// The popup is hidden, the manager is told it closed, the padding is restored, and the
    /// container goes back under its own parent with its local position reset to zero. Only a close
    /// by click is logged.
    /// </summary>
    public void CloseContainerPanel(bool isClosedByClick = true)
    {
        ifButtonsContainer.SetActive(false);
        commandManager.SetWithChildBlockContainerOpen(false, this);
        
        //adjust if needed
        if (needToAdjustContainer)
        {
            GridLayoutGroup containerGroup = ifButtonsContainer.GetComponent<GridLayoutGroup>();
            containerGroup.padding.top = 105;
            needToAdjustContainer = false;
        }

        ifButtonsContainer.transform.SetParent(ifButtonsContainerParent.transform, true);

        ifButtonsContainer.transform.localPosition = Vector3.zero;
        commandManager.GetTempLoopIfContainer().SetActive(false);
        
        if (isClosedByClick)
        {
            int currentPositionInPanel = commandManager.GetCurrentPositionInPanel(gameObject);
            MicroBehaviourManager.Instance.AddLoopIfSpecialLog(
                MicroBehaviourEnum.SpecialTarget.UnselectLoopIfList,
                commandManager.GetCurrentPanelInMicroBehaviorEquivalent(),
                currentPositionInPanel,
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
        }
    }

    public GameObject GetBottomLineIndicatorObject()
    {
        return bottomLine;
    }

    public BoxCollider GetBottomBoxCollider()
    {
        return bottomCollider;
    }

    public LCActionBlocksAnswer GetActionBlocksAnswerComponent()
    {
        return GetComponent<LCActionBlocksAnswer>();
    }

    public CommandDetails.IfTypeEnum GetCurrentIfType()
    {
        return ifConditionEnum;
    }

    /// <summary>
    /// Numbers 1 to 4 map in order; any other number falls back to GoodCrystal.
    /// </summary>
    private CommandDetails.IfTypeEnum GetConditionByTypeEnum(int conditionNum)
    {
        switch (conditionNum)
        {
            case 1:
                return CommandDetails.IfTypeEnum.GoodCrystal;
            case 2:
                return CommandDetails.IfTypeEnum.CanGoLeft;
            case 3:
                return CommandDetails.IfTypeEnum.CanGoRight;
            case 4:
                return CommandDetails.IfTypeEnum.CantGoForward;
        }
        return CommandDetails.IfTypeEnum.GoodCrystal;
    }

    /// <summary>
    /// The manager must be stored first, because PresetCondition leads to SetCondition and
    /// CloseContainerPanel, which both use it. No log is written during init.
    /// </summary>
    public void InitIf(bool isIfConditionLock, SimpleJSON.JSONArray conditionsArray, CommandManagerBase commandManager)
    {
        this.commandManager = commandManager;
        SetIsLocked(isIfConditionLock);
        
        PresetCondition(conditionsArray, false);
        SetConditionTexts();
    }

    private void SetConditionTexts()
    {
        // Dictionary.Add throws if two of these fields are the same Text or one is null, so all
        // four must be distinct and assigned.
        Dictionary<Text, string> textObjDict = new Dictionary<Text, string>();
        textObjDict.Add(collectText, "GOOD_CRYSTAL");
        textObjDict.Add(leftOpenText, "CAN_GO_LEFT");
        textObjDict.Add(rightOpenText, "CAN_GO_RIGHT");
        textObjDict.Add(cantForwardText, "CANT_GO_FORWARD");

        LanguageManager.Instance.SetWord(textObjDict);
    }

    public void SetCondition(int chosenConditionEnum)
    {
        // The public overload counts as a click, so the change and the close are both logged.
        SetCondition(chosenConditionEnum, true);
    }

    private void SetCondition(int chosenConditionEnum, bool isCalledByClick)
    {
        // For example, 3 gives CanGoRight and the sprite at index 2; 0 would index -1 and throw.
        ifConditionEnum = GetConditionByTypeEnum(chosenConditionEnum);
        ifImage.sprite = ifConditionImages[chosenConditionEnum - 1];
        CloseContainerPanel(isCalledByClick);
        
        if (isCalledByClick)
        {
            int currentPositionInPanel = commandManager.GetCurrentPositionInPanel(gameObject);
            MicroBehaviourManager.Instance.AddLoopIfSpecialLog(
                GetConditionByTypeEnum(chosenConditionEnum),
                commandManager.GetCurrentPanelInMicroBehaviorEquivalent(),
                currentPositionInPanel,
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
        }
    }

    public void PresetCondition(SimpleJSON.JSONArray conditionsArray, bool isCalledByClick)
    {
        ShowCondition(conditionsArray, isCalledByClick);
    }

    /// <summary>
    /// Display the right condition based on what the chosen condition given returns
    /// </summary>
    /// <param name="conditionsArray"></param>
    public void ShowCondition(SimpleJSON.JSONArray conditionsArray, bool isCalledByClick = true)
    {
        // Entry i drives conditionsObject[i], so conditionsObject needs at least as many entries
        // as the JSON array. For example, isShow values false, true, true select condition 2
        // (CanGoLeft).
        for (int i = 0; i < conditionsArray.Count; i++)
        {
            SimpleJSON.JSONNode thisConditionJsonNode = conditionsArray[i];
            conditionsObject[i].SetActive(thisConditionJsonNode["isShow"].AsBool);
            
            if (thisConditionJsonNode["isShow"].AsBool && !isFirstConditionSet)
            {
                SetCondition(i + 1, isCalledByClick);
                isFirstConditionSet = true;
            }
        }
    }
    
    public void OpenConditionPanel()
    {
        print("clicked ::: isifconditionlock :::" + isIfConditionLock);
        // The popup cannot open while the condition is locked or while the player's commands are
        // running.
        if (isIfConditionLock || CodingGameManagerBase.Instance.GetIsRunningInControlPlayersCommands())
        {
            //return, prevent clicking on set if
            return;
        }
        
        if (GameDataCtx.isShowTutorial && !LCInGameTutorial.instance.ActionBeforeOpenIfContainer())
        {
            return;
        }

        ifButtonsContainer.SetActive(true);

        commandManager.SetWithChildBlockContainerOpen(true, this);

        // The true argument keeps the world position, so the local Y checked next is measured
        // inside the temporary container.
        ifButtonsContainer.transform.SetParent(commandManager.GetTempLoopIfContainer().transform, true);

        // When the container sits at a local Y of -375 or below, the top padding becomes -365 and
        // the flag asks CloseContainerPanel to restore it.
        if (ifButtonsContainer.transform.localPosition.y <= -375)
        {
            GridLayoutGroup containerGroup = ifButtonsContainer.GetComponent<GridLayoutGroup>();
            containerGroup.padding.top = -365;
            needToAdjustContainer = true;
        }

        commandManager.GetTempLoopIfContainer().SetActive(true);
        
        int currentPositionInPanel = commandManager.GetCurrentPositionInPanel(gameObject);
        MicroBehaviourManager.Instance.AddLoopIfSpecialLog(
            MicroBehaviourEnum.SpecialTarget.OpenIfList,
            commandManager.GetCurrentPanelInMicroBehaviorEquivalent(),
            currentPositionInPanel,
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
    }

    public void SetIsLocked(bool _isIfConditionLock)
    {
        if (_isIfConditionLock)
        {
            ifConditionLock.SetActive(true);
        }
        else
        {
            ifConditionLock.SetActive(false);
        }

        isIfConditionLock = _isIfConditionLock;
    }
}
