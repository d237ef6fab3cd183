/*
 * Handles one command block that the player drags into, around and out of the command panels.
 * InitBlock must run first: it stores the action, the owning command manager and the camera, sets
 * the icon and translated label, and applies the lock state. A pointer down passes several guards,
 * logs the pick-up and calls StartDrag, which removes the block from its panel into the manager's
 * cache and reparents it. Dragging then follows the pointer, while trigger callbacks record the
 * panel colliders being crossed. Pointer up calls EndDrag, and ReleaseCommandObjAction then sticks
 * the block into a panel, restores it from the cache or removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PrototypingTools;
using UnityEngine.SceneManagement;

/// <summary>
/// Attach to each command block in the 3 panels
/// </summary>
public class LCActionBlocksAnswer : CommandStructureBase, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// Set in InitBlock; every drag, collider and logging call goes through it, so any of them run
    /// before InitBlock throws a NullReferenceException.
    /// </summary>
    private CommandManagerBase commandManager;

    /// <summary>
    /// The main os this action block
    /// </summary>
    private CommandDetails.CommandActions commandAction;

    /// <summary>
    /// The direction line
    /// </summary>
    public GameObject line;

    /// <summary>
    /// The arrow highlight
    /// </summary>
    public GameObject arrowHighlight;

    /// <summary>
    /// Reference to the action image
    /// </summary>
    public Image actionImage;

    /// <summary>
    /// Reference to the action text
    /// </summary>
    public Text actionText;

    /// <summary>
    /// The parent of this object is shown only while the block is locked, and AdjustTubeLock
    /// changes its width.
    /// </summary>
    public GameObject tubeLock;
    /// <summary>
    /// A locked block keeps its X position while dragged, and releasing it outside a panel restores
    /// it instead of removing it.
    /// </summary>
    private bool isLocked = false;
    /// <summary>
    /// Captured at the end of StartDrag for a locked block; Dragging reuses it on every move so
    /// only Y and Z follow the pointer.
    /// </summary>
    private float lockedWorldPosXInMainPanel;
    private Camera uiCamera;
    /// <summary>
    /// True from StartDrag until EndDrag. The trigger callbacks, Dragging and EndDrag ignore events
    /// unless it is set.
    /// </summary>
    private bool isStartedDrag;

    /// <summary>
    /// Set by trigger colliders whose names contain "CommandsParent" or "1stChildCollider"; if
    /// either flag is true, a release counts as inside a panel.
    /// </summary>
    private bool enterContainer;
    private bool firstChildContainer;
    private bool isInitialized;

    /// <summary>
    /// Records whether the current drag began from a block already in a panel; it decides between
    /// restoring from the cache and removing on a refused release, and whether losing focus ends
    /// the drag.
    /// </summary>
    private bool isDragFromPanel;
    /// <summary>
    /// When false, the pointer and trigger callbacks return at once, so the block can only be
    /// displayed.
    /// </summary>
    private bool isInteractionActive;

    public void SetDraggingBool(bool isDragging)
    {
        isStartedDrag = isDragging;
    }

    public bool GetIsInsideCommandPanel()
    {
        // Either collider type is enough to count as inside a panel.
        return enterContainer || firstChildContainer;
    }

    public GameObject GetLineIndicator()
    {
        return line;
    }

    public BoxCollider GetBoxCollider()
    {
        // The component is looked up on every call, and the result is null if the object has no
        // BoxCollider.
        return gameObject.GetComponent<BoxCollider>();
    }

    public CommandDetails.CommandActions GetCommandAction()
    {
        return commandAction;
    }

    public CommandManagerBase GetContainingCommandManager()
    {
        return commandManager;
    }

    /// <summary>
    /// The manager and camera are stored before anything else because later steps and all drag
    /// handling depend on them; the lock and child-structure flags are applied last.
    /// </summary>
    public void InitBlock(CommandDetails.CommandActions commandAction, CommandManagerBase commandManager, bool isInteractionActive = true, bool isLocked = false)
    {
        this.commandAction = commandAction;

        // This camera converts pointer screen positions into world rays in StartDrag and Dragging.
        uiCamera = GameSceneAssetRef.Instance.GetCameraForInteraction();

        this.commandManager = commandManager;

        this.isInteractionActive = isInteractionActive;

        //Returns the values if it exist from the sprite file, else default
        Sprite spriteToUse = GameSceneAssetRef.Instance.GetActionAnswerBlockIconSprite(this.commandAction);

        // The shared icon is turned per action: Down is rotated 180 degrees about Z, Left 90 and
        // Right 270, and RotateLeft is flipped by 180 degrees about Y. Other actions keep the
        // image's current rotation.
        if (spriteToUse != null)
        {
            //Set the image
            actionImage.sprite = spriteToUse;

            //Rotate the sprite to match the direction
            switch (commandAction)
            {
                case CommandDetails.CommandActions.Down:
                    actionImage.transform.eulerAngles = new Vector3(0, 0, 180);
                    break;

                case CommandDetails.CommandActions.Left:
                    actionImage.transform.eulerAngles = new Vector3(0, 0, 90);
                    break;

                case CommandDetails.CommandActions.Right:
                    actionImage.transform.eulerAngles = new Vector3(0, 0, 270);
                    break;

                case CommandDetails.CommandActions.RotateLeft:
                    actionImage.transform.eulerAngles = new Vector3(0, 180, 0);
                    break;
            }
        }
        else
        {
            // A missing icon is reported only for actions other than Stop, Loop, If, FunctionOne
            // and FunctionTwo, which may have no icon.
            if (this.commandAction != CommandDetails.CommandActions.Stop &&
                this.commandAction != CommandDetails.CommandActions.Loop
                && this.commandAction != CommandDetails.CommandActions.If
                && this.commandAction != CommandDetails.CommandActions.FunctionOne
                && this.commandAction != CommandDetails.CommandActions.FunctionTwo)
            {
                Debug.LogError("Cannot find icon");
            }
        }

        if (actionText != null)
        {
            //Translate
            actionText.font = LanguageManager.Instance.GetFont();
            string word = LanguageManager.instance.GetWord(CommandMapping.CommandActionLangKeyDict[this.commandAction]);

            // Both function blocks share one word and get a suffix; for example, FunctionTwo shows
            // the word followed by " 2".
            if (this.commandAction == CommandDetails.CommandActions.FunctionOne)
            {
                word = word + " 1";
            }
            else if (this.commandAction == CommandDetails.CommandActions.FunctionTwo)
            {
                word = word + " 2";
            }

            actionText.text = word;
        }

        UpdateIsLocked(isLocked);
        // The block gets a child structure only when its action is in WithChildCommandActionList.
        SetWithChildStructure(CommandMapping.WithChildCommandActionList.Contains(this.commandAction));

        isInitialized = true;
    }

    public void ShowArrowHighlight(bool isShow)
    {
        arrowHighlight.SetActive(isShow);
    }

    /// <summary>
    /// The lock shows the tube lock's parent and makes the structure removable only while the block
    /// is unlocked.
    /// </summary>
    private void UpdateIsLocked(bool isLockedValue)
    {
        isLocked = isLockedValue;
        tubeLock.transform.parent.gameObject.SetActive(isLocked);
        SetStructureRemovable(!isLocked);
    }

    /// <summary>
    /// The manager's check always applies. While a tutorial is shown, the tutorial can also block
    /// this particular block.
    /// </summary>
    private bool CheckIsDraggable()
    {
        bool generalCheck = commandManager.CheckIsAbleToDragCommands(commandAction);

        //Is not in the 10th level of the main stage
        if (!GameDataCtx.isShowTutorial)
        {
            return generalCheck;
        }

        return generalCheck && !LCInGameTutorial.instance.CheckIsBlockedActionBlockAnswerDragging(this);
    }

    /// <summary>
    /// Makes the tube lock shorter to adapt to the with child width
    /// </summary>
    /// <param name="tubeLockWidth">Tube lock width.</param>
    public void AdjustTubeLock(float tubeLockWidth)
    {
        // An unlocked block is left untouched; for a locked one only the width changes and the
        // current height is kept.
        if (!isLocked)
        {
            return;
        }

        RectTransform tubeLockRectTransform = tubeLock.GetComponent<RectTransform>();
        tubeLockRectTransform.sizeDelta = new Vector2(tubeLockWidth, tubeLockRectTransform.sizeDelta.y);
    }

    /// <summary>
    /// A hit counts only during a drag and only for colliders on layers 8 or 9. Such a hit is
    /// recorded in the manager before the multiplayer filter runs, so the filter only keeps the
    /// container flags from being set.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!isInteractionActive)
        {
            return;
        }
        
        if (isStartedDrag)
        {
            //CHeck CommandPanelHitbox
            if (other.gameObject.layer == 8 || other.gameObject.layer == 9)
            {
                // The hit is stored with the block's current world position; the cast throws
                // InvalidCastException if a collider on these layers is not a BoxCollider.
                commandManager.AddLastHitCollider((BoxCollider)other, GetBoxCollider().transform.position);
                if (other.name.Contains("CommandsParent"))
                {
                    // In classroom multiplayer only the manager's main panel base collider sets
                    // enterContainer. The cast assumes the manager is a ClassroomCommandManager in
                    // this mode.
                    if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom &&
                        GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer)
                    {
                        //just main panel base collider is valid for multiplayer
                        if (other.GetComponent<BoxCollider>() !=
                            ((ClassroomCommandManager)commandManager).mainPanelBaseCollider)
                        {
                            return;
                        }
                    }

                    enterContainer = true;
                }
                else if (other.name.Contains("1stChildCollider"))
                {
                    if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom &&
                        GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer)
                    {
                        //just main panel top collider is valid for multiplayer
                        if (other.GetComponent<BoxCollider>() !=
                            ((ClassroomCommandManager)commandManager).mainPanelTopCollider)
                        {
                            return;
                        }
                    }

                    firstChildContainer = true;
                }
            }
        }
    }

    /// <summary>
    /// This mirrors OnTriggerEnter, except that the hit is removed and the flag cleared without the
    /// multiplayer collider filter.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (!isInteractionActive)
        {
            return;
        }
        if (isStartedDrag)
        {
            if (other.gameObject.layer == 8 || other.gameObject.layer == 9)
            {
                //Remove if exist
                commandManager.RemoveHitCollider((BoxCollider)other);
                if (other.name.Contains("CommandsParent"))
                {
                    enterContainer = false;
                }
                else if (other.name.Contains("1stChildCollider"))
                {
                    firstChildContainer = false;
                }
            }
        }
    }

    /// <summary>
    /// Played when is draged
    /// </summary>
    /// <param name="_EventData"></param>
    public void OnPointerDown(PointerEventData _EventData)
    {
        // The guards run in order: an inactive block, another drag already running (the manager's
        // shared flag set by StartDrag), and then CheckIsDraggable. Any failure returns without
        // logging or sound.
        if (!isInteractionActive)
        {
            return;
        }
        
        //Not available when something is dragging
        if (commandManager.GetIsAnyCommandDragging())
        {
            return;
        }
        
        //Blocked when all block command is called
        if (!CheckIsDraggable())
        {
            return;
        }

        // The position and answer JSON are read before StartDrag removes the block from its panel,
        // so the log holds the layout from before the pick-up.
        int currentPositionInPanel = commandManager.GetCurrentPositionInPanel(this.gameObject);
        MicroBehaviourManager.Instance.AddDragCommandLog(
            true,
            commandAction, 
            commandManager.GetCurrentPanelInMicroBehaviorEquivalent(), 
            currentPositionInPanel, 
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
            commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
        
        //tutorial check
        if (GameDataCtx.isShowTutorial)
        {
            //micro behaviour tutorial add
            MicroBehaviourEnum.Tutorial tutorialFlag = LCInGameTutorial.instance.GetActionBlockAnswerMicroBehaviourTutorialFlag(this);
            // A tutorial log is added only when the tutorial returns a flag other than None.
            if (tutorialFlag != MicroBehaviourEnum.Tutorial.None)
            {
                MicroBehaviourManager.Instance.AddTutorialLog(tutorialFlag, true);
            }
            
            //hide hand tutorial
            LCInGameTutorial.instance.CheckAndHideTutorialHandOnPointDownOverActionBlockAnswer(commandAction);
        }

        //Clicked first to order them
        StartDrag(_EventData, true);
        
        AudioManager.instance.PlayClickCommand();
    }

    public void OnDrag(PointerEventData _EventData)
    {
        if (!isInteractionActive)
        {
            return;
        }
        
        //Move the Command to the cursor position
        Dragging(_EventData);
    }

    /// <summary>
    /// EndDrag is asked to play the release sound; EndDrag itself returns at once if no drag was
    /// started.
    /// </summary>
    public void OnPointerUp(PointerEventData _EventData)
    {
        if (!isInteractionActive)
        {
            return;
        }

        //Release the Command
        EndDrag(true);
    }

    /// <summary>
    /// enterContainer starts true for a block picked up from a panel, so a release counts as inside
    /// the panel until a "CommandsParent" trigger exit clears it. Old hits are cleared so only
    /// colliders from this drag are used.
    /// </summary>
    public void StartDrag(PointerEventData _EventData, bool isInitiallyFromCommandPanel, bool isDisplayOutscreen = false)
    {
        enterContainer = isInitiallyFromCommandPanel;
        isDragFromPanel = isInitiallyFromCommandPanel;
        firstChildContainer = false;
        SetDraggingBool(true);
        commandManager.ClearHitCollider();
        
        if (isInitiallyFromCommandPanel)
        {
            // The block leaves the panel but is cached, so ResetCommandFromCaching can put it back
            // if the release is refused.
            commandManager.RemoveCommandWithCaching(this);
        }

        //z final should be 9.5
        Ray cursorRay = uiCamera.ScreenPointToRay(_EventData.position);
        // For example, a ray from (0,0,0) with direction (0,0,1) gives (0,0,9.5).
        Vector3 cursorFinalPos = cursorRay.origin + cursorRay.direction * 9.5f;
        
        //to prevent all locked command going out of array structure
        if (isLocked)
        {
            // The walk climbs GetSelfInLevel() minus 1 parents to reach the outermost structure
            // and takes its X. For example, level 3 makes two GetCommandStructureParent calls,
            // while level 1 or lower keeps the block's own X.
            int baseMostLevelOfSelf = GetSelfInLevel();
            CommandStructureBase iterateStructure = this;
            for (int i = baseMostLevelOfSelf; i > 1; i--)
            {
                iterateStructure = iterateStructure.GetCommandStructureParent();
            }

            float worldPosXHold = iterateStructure.transform.position.x;
            cursorFinalPos = new Vector3(worldPosXHold, cursorFinalPos.y, cursorFinalPos.z);
        }
        commandManager.SetStartDraggingBlockSizeAndAnchor(this, cursorFinalPos, isLocked, isDisplayOutscreen);

        if (isLocked)
        {
            // This is read after the manager has placed the block, so Dragging holds the X the
            // manager chose.
            lockedWorldPosXInMainPanel = transform.position.x;
        }
        
        if (isInitiallyFromCommandPanel)
        {
            // The true argument keeps the world position while moving the block under the answer
            // container.
            transform.SetParent(commandManager.GetCommandsAnswerContainer().transform, true);
        }
        
        // Until EndDrag clears this shared flag, OnPointerDown on any block of the same manager
        // returns early.
        commandManager.SetIsAnyCommandDragging(true);
    }

    public void Dragging(PointerEventData _EventData)
    {
        if (!isStartedDrag)
        {
            return;
        }

        //Get a ray from the screen position
        Ray cursorRay = uiCamera.ScreenPointToRay(_EventData.position);
        Debug.DrawRay(cursorRay.origin, cursorRay.direction * 10000, Color.green);
        //Get them into the Answer Box
        Vector3 cursorFinalPos = cursorRay.origin + cursorRay.direction * 9.5f;

        // A locked block only moves in Y and Z, with X held at the value captured in StartDrag.
        if (isLocked)
        {
            transform.position = new Vector3(lockedWorldPosXInMainPanel, cursorFinalPos.y, cursorFinalPos.z);
        }
        else
        {
            transform.position = cursorFinalPos;
        }
    }

    /// <summary>
    /// Both drag flags are cleared before the release logic, so a new drag can start at once. A
    /// dummy function click removes the block directly and skips the sound, ReleaseCommandObjAction
    /// and the CommandDragEnd call inside it.
    /// </summary>
    public void EndDrag(bool isPlayReleaseSFX, bool isDummyFunctionClick = false)
    {
        if (!isStartedDrag)
        {
            return;
        }

        SetDraggingBool(false);
        commandManager.SetIsAnyCommandDragging(false);
        
        //Drag no where basically, remove it, dummy function click always remove directly
        if (isDummyFunctionClick)
        {
            commandManager.ConfirmRemoveCommand(this);
            return;
        }
        
        AudioManager.instance.PlayReleaseCommand();

        //Iterate the List of the panel
        ReleaseCommandObjAction();
    }

    /// <summary>
    /// There are three outcomes: inside a panel, the block sticks (unless the tutorial refuses);
    /// outside and unlocked, it is removed and logged; outside and locked, it is restored from the
    /// cache. CommandDragEnd and the tutorial state update run after all three.
    /// </summary>
    private void ReleaseCommandObjAction()
    {
        if (GetIsInsideCommandPanel())
        {
            bool stickToContainer = true;
            if (GameDataCtx.isShowTutorial)
            {
                // Outside tutorials the block always sticks; during a tutorial the tutorial
                // decides.
                stickToContainer = LCInGameTutorial.instance.ActionBeforeAddToContainer(this);
            }

            if (stickToContainer)
            {
                commandManager.StickToContainer(this);
            }
            else
            {
                // After a tutorial refusal, a block picked up from a panel returns to its cached
                // place; any other block is removed and the refusal is logged.
                if (isDragFromPanel)
                {
                    commandManager.ResetCommandFromCaching();
                }
                else
                {
                    int currentPositionInPanel = 0;
                    MicroBehaviourEnum.Panel targetPanel = MicroBehaviourEnum.Panel.NotInPanel;
                    var lastHitCollider = commandManager.GetLastHitCollider();
                    GameObject containerObj = lastHitCollider != null ? lastHitCollider.gameObject : null;
                    if (containerObj != null)
                    {
                        GameObject containerParentObj = containerObj;
                        if (containerParentObj != null)
                        {
                            // The logged position is one past the hit object's position in the
                            // panel; for example, a hit object at position 2 logs 3. The target
                            // panel is logged as Main whenever any collider was hit.
                            currentPositionInPanel = commandManager.GetCurrentPositionInPanel(containerParentObj) + 1;
                        }
                        targetPanel = MicroBehaviourEnum.Panel.Main;
                    }
                    else
                    {
                        targetPanel = MicroBehaviourEnum.Panel.NotInPanel;
                    }

                    MicroBehaviourManager.Instance.AddDragCommandLog(
                        false,
                        commandAction,
                        MicroBehaviourEnum.RejectedReason.Tutorial_Put,
                        targetPanel,
                        0,
                        MicroBehaviourEnum.Panel.NotInPanel,
                        currentPositionInPanel,
                        commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                        commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                        commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
                    
                    commandManager.ConfirmRemoveCommand(this);
                }
            }
        }
        //Remove click
        else if (!isLocked)
        {
            // The block is removed before logging, so the answer JSON in the log already lacks it.
            commandManager.ConfirmRemoveCommand(this);
            
            MicroBehaviourManager.Instance.AddDragCommandLog(
                false,
                commandAction, 
                MicroBehaviourEnum.Panel.NotInPanel,
                0,
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.MainPanel),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionOne),
                commandManager.GetAnswerJson(CommandManagerDetails.PanelType.FunctionTwo));
            
            //handle tutorial UI
            if (GameDataCtx.isShowTutorial)
            {
                LCInGameTutorial.instance.ActionAfterRemoveFromContainer(this, isDragFromPanel);
            }
        }
        else
        {
            //Not suppose to be called by the way the system works, but as a safety net
            commandManager.ResetCommandFromCaching();

            //This is added to tutorial 1-05 so that it will enable the wait for tutorial details
            if (GameDataCtx.isShowTutorial)
            {
                // An extra tutorial step runs only for the two stage ids checked here and tutorial
                // state 1. It logs the throw flag that matches the program type (none for other
                // types) and then calls Tut_1_05_01.
                if (AccountManager.Instance.ChosenStageId == 6 || AccountManager.Instance.ChosenStageId == 418)
                {
                    if (LCInGameTutorial.instance.GetTutorialState() == 1)
                    {
                        if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        {
                            MicroBehaviourManager.Instance.AddTutorialLog(
                                MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Throw, true);
                        }
                        else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        {
                            MicroBehaviourManager.Instance.AddTutorialLog(
                                MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Throw, true);
                        }

                        LCInGameTutorial.instance.Tut_1_05_01();
                    }
                }
            }
        }

        // This runs for every release outcome of this method.
        commandManager.CommandDragEnd();
        
        //Tutorial things
        if (GameDataCtx.isShowTutorial)
        {
            LCInGameTutorial.instance.UpdateTutorialState();
        }
    }

    /// <summary>
    /// Returns true only when the manager's last hit collider belongs to an action block whose
    /// action equals the target. It returns false when nothing was hit, when the hit object has no
    /// LCActionBlocksAnswer, or when the action differs.
    /// </summary>
    public bool CheckIsStickIntoTargetContainer(CommandDetails.CommandActions targetCommandAction)
    {
        var lastHitCollider = commandManager.GetLastHitCollider();
        GameObject containerObj = lastHitCollider != null ? lastHitCollider.gameObject : null;
        
        if (containerObj != null)
        {
            LCActionBlocksAnswer hitActionBlockAnswer = containerObj.GetComponent<LCActionBlocksAnswer>();
            if (hitActionBlockAnswer != null)
            {
                if (hitActionBlockAnswer.GetCommandAction() == targetCommandAction)
                {
                    return true;
                }
            }
        }

        return false;
    }

    void OnApplicationFocus(bool focus)
    {
        // Losing focus ends a drag that started from a panel, without the release sound; drags
        // begun with isInitiallyFromCommandPanel false continue.
        if (!focus)
        {
            if (isStartedDrag && isDragFromPanel)
            {
                EndDrag(false);
            }
        }
    }
}
