/*
 * Acts as one palette block for a single command action. Pressing it asks the command manager to
 * spawn an answer block, and drag events are then forwarded to that block until release. InitBlock
 * must run before any pointer event, since it supplies the command manager, the action and the
 * count limit. The spawned block is held in createdObject across OnPointerDown, OnBeginDrag,
 * OnDrag and PointerUp, and null there means no pick-up is active. A tap on a FunctionOne or
 * FunctionTwo block opens that function's panel instead of dropping a command.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LCActionBlocks : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Assigned only in InitBlock and dereferenced by every pointer handler, so InitBlock is a
    /// precondition for all of them.
    /// </summary>
    private CommandManagerBase commandManager;
    public LCActionBlocksUIManager lcActionBlocksUiManager;

    private CommandDetails.CommandActions commandAction;

    protected Camera uiCamera;
    private GameObject createdObject;
    
    public CommandDetails.CommandActions GetCommandAction()
    {
        return commandAction;
    }

    public void InitBlock(CommandDetails.CommandActions commandAction, int commandLimit, CommandManagerBase commandManager)
    {
        this.commandAction = commandAction;
        this.commandManager = commandManager;

        // Called after commandAction is stored, because SetCountLimit branches on it to hide the
        // counter for function blocks.
        SetCountLimit(commandLimit);
        
        Sprite actionBlockSprite = GameSceneAssetRef.Instance.GetActionBlockSprite(this.commandAction);
        
        if (actionBlockSprite != null)
        {
            lcActionBlocksUiManager.SetImageSprite(actionBlockSprite);
        }
        else
        {
            Debug.LogError("Command sprite missing");
        }

        uiCamera = GameSceneAssetRef.Instance.GetCameraForInteraction();
    }
    void Start()
    {
        createdObject = null;
    }

    //-----behavior-------
    protected int countLimit = -1;
    protected int countLimitMax = -1; // -1 is infinity

    /// <summary>
    /// Stores the remaining count and refreshes the label. Function blocks return at once, so their
    /// countLimit stays at -1. A negative count hides the label and marks the block as unlimited.
    /// </summary>
    private void SetCountLimit(int _count)
    {
        if (commandAction == CommandDetails.CommandActions.FunctionOne || commandAction == CommandDetails.CommandActions.FunctionTwo)
        {
            lcActionBlocksUiManager.HideLimitObject();
            return;
        }

        // countLimitMax is fixed on the first call only: a positive count becomes the ceiling, and
        // anything else becomes 999. Example: InitBlock with 3 gives max 3 and limit 3. InitBlock
        // with 0 gives max 999 and limit 0, which is shown as 0 and is not draggable.
        if (countLimitMax < 0)
        {
            if (_count > 0)
            {
                countLimitMax = _count;
            }
            else
            {
                countLimitMax = 999;

            }
        }

        countLimit = _count;

        // Example: InitBlock with -1 gives max 999 and limit -1. The label is hidden, and
        // CheckIfCanAddOrDeductLimit later refuses every change.
        if (countLimit < 0)
        {
            lcActionBlocksUiManager.HideLimitObject();
            return;
        }

        lcActionBlocksUiManager.SetCommandLimitText(_count);
    }

    /// <summary>
    /// Returns false for function blocks and for unlimited blocks (countLimit -1), so
    /// AddCountToLimit and DeductCountToLimit leave those untouched.
    /// </summary>
    private bool CheckIfCanAddOrDeductLimit()
    {
        bool canAdd = true;

        if (commandAction == CommandDetails.CommandActions.FunctionOne || commandAction == CommandDetails.CommandActions.FunctionTwo)
        {
            canAdd = false;
        }

        if (countLimit == -1)
        {
            canAdd = false;
        }

        return canAdd;
    }

    public void AddCountToLimit()
    {
        if (CheckIfCanAddOrDeductLimit() == true)
        {
            // Caps returns at the first-call ceiling. Example: with max 3 and limit 3, adding
            // gives 4 > 3, so only the message is printed.
            if (countLimit + 1 <= countLimitMax)
            {
                SetCountLimit(countLimit + 1);
            }
            else
            {
                print("Try add exceed limit");
            }
        }
    }

    public void DeductCountToLimit()
    {
        print("Deducted Countlimit");

        if (CheckIfCanAddOrDeductLimit() == true)
        {
            SetCountLimit(countLimit - 1);
        }
    }

    /// <summary>
    /// Written by CheckIsDraggable and read by MicroBehaviorLogGetCommand to choose which drag log
    /// overload to send.
    /// </summary>
    MicroBehaviourEnum.RejectedReason rejectedReason;
    /// <summary>
    /// Checks in order: an exhausted count (UsedUp), then the command manager's permission for this
    /// action, then any tutorial block (Tutorial_Get). A pass sets the reason back to None.
    /// </summary>
    public bool CheckIsDraggable()
    {
        bool result = true;
        //first check action block count limit
        if (countLimit == 0)
        {
            //new microbehaviorLog
            rejectedReason = MicroBehaviourEnum.RejectedReason.UsedUp;

            return false;
        }

        //then check whether extra panel all filled.
        if ( commandManager.CheckIsAbleToDragCommands(commandAction) == false)
        {
            return false;
        }
        if (GameDataCtx.isShowTutorial)
        {
            result = !LCInGameTutorial.instance.CheckIsBlockedActionBlockDragging(commandAction);
        }

        if (result == false)
        {
            rejectedReason = MicroBehaviourEnum.RejectedReason.Tutorial_Get;
        }
        else
        {
            rejectedReason = MicroBehaviourEnum.RejectedReason.None;
        }

        return result;
    }

    /// <summary>
    /// Sends one drag-command log carrying the action and the answer JSON of the main panel and
    /// both function panels. A rejected reason selects the overload that records it. Otherwise the
    /// plain log is sent and, during a tutorial, this action's tutorial flag is logged as well.
    /// </summary>
    private void MicroBehaviorLogGetCommand()
    {
        if (rejectedReason == MicroBehaviourEnum.RejectedReason.UsedUp)
        {
            Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(true,
                    commandAction, MicroBehaviourEnum.RejectedReason.UsedUp,
                    MicroBehaviourEnum.Panel.NotInPanel, 0, MicroBehaviourEnum.Panel.NotInPanel, 0,
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel), commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne), commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
            return;
        }

        if (rejectedReason == MicroBehaviourEnum.RejectedReason.Tutorial_Get)
        {
            Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(true,
                commandAction, MicroBehaviourEnum.RejectedReason.Tutorial_Get,
                MicroBehaviourEnum.Panel.NotInPanel, 0, MicroBehaviourEnum.Panel.NotInPanel, 0,
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel), commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne), commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
            return;
        }

        Singleton<MicroBehaviourManager>.instance.AddDragCommandLog(true,
            commandAction,
            MicroBehaviourEnum.Panel.NotInPanel, 0,
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel), commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne), commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));

        if (GameDataCtx.isShowTutorial)
        {
            MicroBehaviourEnum.Tutorial isTutorial = LCInGameTutorial.instance.GetCurrentActionBlockMicroBehaviourTutorialFlag(commandAction);
            if (isTutorial != MicroBehaviourEnum.Tutorial.None)
            {
                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(isTutorial, true);
            }
        }
    }

    /// <summary>
    /// True while a press on a function block still counts as a tap. OnBeginDrag clears it, and
    /// PointerUp uses it to choose between opening the panel and dropping the block.
    /// </summary>
    bool isClickCommand = false;
    /* Implementation for Drag */
    public void OnPointerDown(PointerEventData _EventData)
    {
        //if drag/draw any other action block
        if (commandManager.GetIsAnyCommandDragging() == true)
        {
            return;
        }
        // Only one block may be picked up at a time, and a used-up or blocked action spawns
        // nothing. createdObject then stays null, so the later drag and up events return early.
        if (CheckIsDraggable() == false)
        {
            return;
        }

        //write after check draggable
        if (commandAction != CommandDetails.CommandActions.FunctionOne && commandAction != CommandDetails.CommandActions.FunctionTwo)
        {
            // Ordinary commands are logged as soon as they are pressed. Function blocks wait for
            // OnBeginDrag, since a press that never drags is a tap that opens the panel, not a
            // pick-up.
            isClickCommand = false;
            MicroBehaviorLogGetCommand();
        }
        else
        {
            isClickCommand = true;
        }
        
        if (GameDataCtx.isShowTutorial)
        {
            // The tutorial can veto the pick-up here, before anything is spawned or the raycast
            // flag changes.
            if (LCInGameTutorial.instance.ActionBeforeActionBlockMovement(commandAction) == false)
            {
                return;
            }
        }

        // Stops this block's own image from catching raycasts while the spawned copy is dragged.
        // PointerUp restores it before its null check, so every release restores it.
        gameObject.GetComponent<Image>().raycastTarget = false;

        //spawn the pickedup Command

        createdObject = commandManager.CreateCommandActionAnswerBlock(commandAction, false);
        
        // If and Loop blocks need their own init: an empty condition list for If, and a loop count
        // of 1 for Loop.
        if (commandAction == CommandDetails.CommandActions.If)
        {
            createdObject.GetComponent<LCIfActionBlock>().InitIf(false, new SimpleJSON.JSONArray(), commandManager);
        }
        else if (commandAction == CommandDetails.CommandActions.Loop)
        {
            createdObject.GetComponent<LCLoopActionBlock>().InitLoop(1, false, commandManager);
        }

        //play command
        bool isFunction = false;
        if (commandAction == CommandDetails.CommandActions.FunctionOne || commandAction == CommandDetails.CommandActions.FunctionTwo)
        {
            isFunction = true;
        }

        Singleton<AudioManager>.instance.PlayClickCommand();

        createdObject.GetComponent<LCActionBlocksAnswer>().StartDrag(_EventData, false, isFunction);
    }
    

    public void OnBeginDrag(PointerEventData _EventData)
    {
        //prevention
        if (createdObject == null)
        {
            return;
        }
        // Once a function block moves, the press is no longer a tap. It is logged as a pick-up,
        // and PointerUp will drop it like any other command.
        if (commandAction == CommandDetails.CommandActions.FunctionOne || commandAction == CommandDetails.CommandActions.FunctionTwo)
        {
            isClickCommand = false;
            MicroBehaviorLogGetCommand();
        }
    }

    public void OnDrag(PointerEventData _EventData)
    {
        //prevention
        if (createdObject == null)
        {
            return;
        }

        createdObject.GetComponent<LCActionBlocksAnswer>().Dragging(_EventData);
    }

    public void OnPointerUp(PointerEventData _EventData)
    {
        PointerUp(true);
    }

    void PointerUp(bool isPlayReleaseSFX)
    {
        //set this back because in condition that change command (panel)
        gameObject.GetComponent<Image>().raycastTarget = true;

        //prevention
        if (createdObject == null)
        {
            return;
        }

        //really click command
        if (isClickCommand == true)
        {
            // Maps the function action to its panel type. MainPanel stays as the fallback, and
            // ClickOpenFunctionPanel rejects it.
            CommandManagerDetails.PanelType nonMainPanelType = CommandManagerDetails.PanelType.MainPanel;
            if (commandAction == CommandDetails.CommandActions.FunctionOne)
            {
                nonMainPanelType = CommandManagerDetails.PanelType.FunctionOne;
            }
            else if (commandAction == CommandDetails.CommandActions.FunctionTwo)
            {
                nonMainPanelType = CommandManagerDetails.PanelType.FunctionTwo;
            }
            ClickOpenFunctionPanel(nonMainPanelType);
            
            //delete the command created before opening
            createdObject.GetComponent<LCActionBlocksAnswer>().EndDrag(false, true);
            // The temporary block exists only for the press. It ends its drag without sound and is
            // destroyed once the panel request has been made.
            Destroy(createdObject);

            isClickCommand = false;
            
        }
        else
        {
            //drag the command there
            ReleaseDraggingCommand(isPlayReleaseSFX);
        }
        // Cleared on both paths, so any OnDrag or OnBeginDrag that arrives after release is
        // ignored.
        createdObject = null;
    }
    
    /// <summary>
    /// The tutorial may cancel the open. Only FunctionOne and FunctionTwo are logged and passed to
    /// OpenNonMainPanel; any other type logs an error and opens nothing.
    /// </summary>
    void ClickOpenFunctionPanel(CommandManagerDetails.PanelType panelType)
    {
        if (GameDataCtx.isShowTutorial)
        {
            if (LCInGameTutorial.instance.ActionBeforeOpenFunctionPanel(panelType) == false)
            {
                return;
            }
        }
        switch (panelType)
        {
            case CommandManagerDetails.PanelType.FunctionOne:
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "click_FunctionOne");
                break;
            case CommandManagerDetails.PanelType.FunctionTwo:
                Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "click_FunctionTwo");
                break;
            default:
                Debug.LogError("Should not go into this way: panelType = " + panelType.ToString() + " . Please check.");
                return;
        }

        commandManager.OpenNonMainPanel(panelType);
    }
    

    void ReleaseDraggingCommand(bool isPlayReleaseSFX)
    {
        // Logs the drop as drag_ plus the action name, for example drag_Loop, before the tutorial
        // hook and EndDrag run.
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "drag_" + commandAction.ToString());

        if (createdObject != null) 
        {
            if (GameDataCtx.isShowTutorial)
            {
                LCInGameTutorial.instance.ActionBeforeReleaseActionBlock(createdObject);
            }
            createdObject.GetComponent<LCActionBlocksAnswer>().EndDrag(isPlayReleaseSFX, false);
        }
    }

    void OnApplicationFocus(bool focus)
    {
        //false -> focus outside the app
        if (focus == false)
        {
            // Losing focus ends any press in progress without the release sound. This keeps a
            // picked-up block from being left attached to a pointer whose up event may not arrive.
            PointerUp(false);
        }
    }
}
