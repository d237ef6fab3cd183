/*
 * Keeps the repeat count of a Loop block and runs the popup of count buttons. InitLoop stores the
 * manager, sets the count without logging and applies the lock. OpenLoopCounterPanel moves the
 * button container under the manager's temporary container. A button calls SetLoopCount, which
 * updates the label and stored count, closes the popup and logs. Counts 1 to 5 map to loop types,
 * and 999 means infinite and is shown as "∞". While a tutorial is shown, it can refuse both
 * setting a count and closing the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PrototypingTools;

/// <summary>
/// Attach to each command block in the 3 panels
/// </summary>
public class LCLoopActionBlock : MonoBehaviour, IWithChildActionBlockAnswer, IWithContainerActionBlockAnswer
{
    /// <summary>
    /// Container of each loop items container
    /// </summary>
    private CommandManagerBase commandManager;
    /// <summary>
    /// Parent of the node that stores the "CHILD" or "MAIN LOOP" of the structure
    /// </summary>
    public GameObject loopChildParent;
    /// <summary>
    /// Shows the count as a number, or "∞" for 999.
    /// </summary>
    public Text loopNumber;
    private bool levelOneStageEighteenLock = true;
    private bool levelTwoStageNineLock = true;

    /// <summary>
    /// Button Containers
    /// </summary>
    public GameObject loopButtonsContainer;
    /// <summary>
    /// Parent of buttons container
    /// </summary>
    public GameObject loopButtonsContainerParent;
    public GameObject bottomLine;

    public Image loopNumberImage;
    public GameObject loopNumberLock;
    private bool isLoopNumberLock = false;

    private bool needToAdjustContainer = false;

    /// <summary>
    /// Starts at 1; the value 999 stands for looping without end.
    /// </summary>
    private int loopCount = 1;

    public BoxCollider bottomCollider;

    public GameObject GetChildParent()
    {
        return loopChildParent;
    }

    public List<Transform> GetCurrentChildCommandList()
    {
        List<Transform> currentChildCommandList = new List<Transform>();

        foreach (Transform childCommand in loopChildParent.transform)
        {
            currentChildCommandList.Add(childCommand);
        }

        return currentChildCommandList;
    }

    /// <summary>
    /// If the tutorial refuses the close, the popup stays open and nothing is logged here;
    /// SetLoopCount has still stored the new count and logs it afterwards.
    /// </summary>
    public void CloseContainerPanel(bool isClosedByClick = true)
    {
        //cannot click container during tutorial before contacting dialog line 07
        if (GameDataCtx.isShowTutorial)
        {
            if (!LCInGameTutorial.instance.CheckCanCloseLoopContainer())
            {
                return;
            }
        }

        loopButtonsContainer.SetActive(false);
        commandManager.SetWithChildBlockContainerOpen(false, this);

        //adjust if needed
        if (needToAdjustContainer)
        {
            // Restores the top padding that OpenLoopCounterPanel changed to -540.
            GridLayoutGroup containerGroup = loopButtonsContainer.GetComponent<GridLayoutGroup>();
            containerGroup.padding.top = 105;
            needToAdjustContainer = false;
        }

        loopButtonsContainer.transform.SetParent(loopButtonsContainerParent.transform, true);

        //position is NOT reset, we need position for other panel's animation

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

    public int GetLoopCount()
    {
        return loopCount;
    }

    /// <summary>
    /// True only when the stored count is 999.
    /// </summary>
    public bool GetIsCurrentlyLoopInfinitely()
    {
        if (GetLoopCountByTypeEnum(GetLoopCount()) == CommandDetails.LoopTypeEnum.LoopCountInfinity)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any count other than 1 to 5 or 999 falls back to LoopCountOne. For example, a count of 7
    /// keeps loopCount 7 and shows "7", but is logged and reported as one.
    /// </summary>
    public CommandDetails.LoopTypeEnum GetLoopCountByTypeEnum(int loopCount)
    {
        switch (loopCount)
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
        }
        return CommandDetails.LoopTypeEnum.LoopCountOne;
    }

    /// <summary>
    /// The manager is stored before SetLoopCount because CloseContainerPanel uses it. The tutorial
    /// check still applies here and can refuse the initial count, which leaves the default of 1 and
    /// the label unchanged.
    /// </summary>
    public void InitLoop(int chosenLoopCount, bool setIsLocked, CommandManagerBase commandManager)
    {
        this.commandManager = commandManager;
        SetLoopCount(chosenLoopCount, false);
        SetIsLocked(setIsLocked);
    }

    public void SetLoopCount(int chosenLoopCount)
    {
        SetLoopCount(chosenLoopCount, true);
    }

    private void SetLoopCount(int chosenLoopCount, bool isCalledByClick)
    {
        //Tutorial checks
        if (GameDataCtx.isShowTutorial)
        {
            // A refused count changes nothing and keeps the popup open.
            if (!LCInGameTutorial.instance.ActionBeforeSetLoopCount(chosenLoopCount))
            {
                return;
            }
        }
        
        // The number is written first and then replaced by "∞" when the count is 999.
        loopNumber.text = chosenLoopCount + "";

        if (chosenLoopCount == 999)
        {
            loopNumber.text = "∞";
        }

        loopCount = chosenLoopCount;
        CloseContainerPanel(isCalledByClick);
        
        if (isCalledByClick)
        {
            int currentPositionInPanel = commandManager.GetCurrentPositionInPanel(gameObject);
            MicroBehaviourManager.Instance.AddLoopIfSpecialLog(
                GetLoopCountByTypeEnum(loopCount),
                commandManager.GetCurrentPanelInMicroBehaviorEquivalent(),
                currentPositionInPanel,
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
        }
    }

    public void OpenLoopCounterPanel()
    {
        // The popup cannot open while the count is locked or while the player's commands are
        // running.
        if (isLoopNumberLock || CodingGameManagerBase.Instance.GetIsRunningInControlPlayersCommands())
        {
            //return, prevent clicking on set loop
            return;
        }

        if (GameDataCtx.isShowTutorial && !LCInGameTutorial.instance.ActionBeforeOpenLoopContainer(transform))
        {
            return;
        }

        loopButtonsContainer.SetActive(true);
        commandManager.SetWithChildBlockContainerOpen(true, this);

        loopButtonsContainer.transform.SetParent(commandManager.GetTempLoopIfContainer().transform, true);

        Vector3 containerLocalPos = loopButtonsContainer.transform.localPosition;
        print("containerLocalPos :: " + containerLocalPos);
        // The threshold is -375, the same as for the If block, but the padding here becomes -540;
        // the flag makes CloseContainerPanel restore it to 105.
        if (containerLocalPos.y <= -375)
        {
            GridLayoutGroup containerGroup = loopButtonsContainer.GetComponent<GridLayoutGroup>();
            containerGroup.padding.top = -540;
            needToAdjustContainer = true;
        }

        commandManager.GetTempLoopIfContainer().SetActive(true);
        
        int currentPositionInPanel = commandManager.GetCurrentPositionInPanel(gameObject);
        MicroBehaviourManager.Instance.AddLoopIfSpecialLog(
            MicroBehaviourEnum.SpecialTarget.OpenLoopList,
            commandManager.GetCurrentPanelInMicroBehaviorEquivalent(),
            currentPositionInPanel,
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
    }

    public void SetIsLocked(bool _isLocked)
    {
        loopNumberLock.SetActive(_isLocked);
        isLoopNumberLock = _isLocked;
    }
}
