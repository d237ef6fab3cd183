/*
 * Walks the command blocks on the main panel and the two function panels in execution order,
 * handing out one block per call so a caller can run the program step by step. Two parallel stacks
 * hold the block visited at each nesting level and the panel entered for each function call, so
 * when a function's blocks run out the walk resumes after its call block. Loop, If and function
 * blocks are handed out as steps themselves before their bodies are entered, and If conditions are
 * asked of the player controller when reached.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Dallatix.Core;
public class CommandOperationModel
{
    public CommandOperationModel() { }

    /// <summary>
    /// Construct it, call GetNextOperationStepDetails until it returns null, and call
    /// ResetAndReadyOperation to run the program again from the start.
    /// </summary>
    public class WholeOperation{
        PlayerCtrlBase playerCtrl;
        Dictionary<CommandManagerDetails.PanelType, CommandPanelStructure> panelStructureDict;
        bool hasDoneAllOperation;
        int stepOrderCounter;
        /// <summary>
        /// Keyed by loop block instance, so one block reached through separate calls of a function
        /// shares a counter; entries are added at 0 when first checked.
        /// </summary>
        Dictionary<LCLoopActionBlock, int> loopCounterDict = new Dictionary<LCLoopActionBlock, int>();
        Stack currentStepStack; // List<LCActionBlocksAnswer>
        Stack currentPanelStack; // List<CommandManagerDetails.PanelType>

        public WholeOperation(PlayerCtrlBase playerCtrl, Dictionary<CommandManagerDetails.PanelType, CommandPanelStructure> panelStructureDict){
            this.playerCtrl = playerCtrl;
            this.panelStructureDict = panelStructureDict;
            ResetAndReadyOperation();
        }

        /// <summary>
        /// Counts blocks at every nesting level; a missing or null panel counts as 0.
        /// </summary>
        public int GetCommandCount(CommandManagerDetails.PanelType panel){
            if(!panelStructureDict.ContainsKey(panel) || panelStructureDict[panel] == null){
                return 0;
            }
            return panelStructureDict[panel].GetAllLevelChildCount();
        }

        public PlayerCtrlBase GetPlayerCtrl(){
            return playerCtrl;
        }

        // __PRIVATE__
        void ResetStepOrderCounter(){
            stepOrderCounter = 0;
        }

        void ResetAllLoopCounter(){
            loopCounterDict.Clear();
        }

        void ResetLoopCounter(LCLoopActionBlock loopActionBlock){
            if(loopCounterDict.ContainsKey(loopActionBlock)){
                loopCounterDict[loopActionBlock] = 0;
            }
        }

        /// <summary>
        /// Also run by the constructor; new stacks and cleared counters make the next step start
        /// from the main panel's first block.
        /// </summary>
        public void ResetAndReadyOperation(){
            // Set stepOrderCounter to 0
            ResetStepOrderCounter();
            // Clear Stack and Set First Element
            currentStepStack = new Stack();
            currentPanelStack = new Stack();

            // Reset all Loop loopCounterDict
            ResetAllLoopCounter();

            // Change to not finish yet.
            hasDoneAllOperation = false;
        }

        /// <summary>
        /// Step orders run 0,1,2 without gaps, since the counter rises only when a step is
        /// returned. Once the walk empties the stack, hasDoneAllOperation keeps this returning null
        /// until a reset.
        /// </summary>
        public OperationStepDetails GetNextOperationStepDetails(){
            // Check if all operation has been done.
            if(hasDoneAllOperation){
                return null;
            }

            if(currentStepStack.Count == 0){
                // Await First. Will load first child of mainPanel to stack first.
                CheckToSwitchPanelAndPushStepStack(CommandManagerDetails.PanelType.MainPanel);
            }else{
                // Pop to the outest level it can go.
                CheckAndPopPushStepStack(false);
            }

            // Check if all operation has been done. Again.
            if(currentStepStack.Count == 0){
                return null;
            }

            OperationStepDetails tempReturn = new OperationStepDetails(stepOrderCounter, (LCActionBlocksAnswer)currentStepStack.Peek(), (CommandManagerDetails.PanelType)currentPanelStack.Peek());

            stepOrderCounter ++;
            return tempReturn;
        }

        /// <summary>
        /// Forward mode decides where the top block leads; backward mode runs when a level has run
        /// out and the enclosing block is on top, and moves past it. The recursion stops once a
        /// block is pushed, a Loop is left on top, or the stack empties.
        /// </summary>
        void CheckAndPopPushStepStack(bool isBackwardTracking){
            // Check if all operation has been done.
            if(currentStepStack.Count == 0){
                Debug.Log("All command operation has been done.");
                hasDoneAllOperation = true;
                return;
            }

            LCActionBlocksAnswer currentElement = (LCActionBlocksAnswer)currentStepStack.Peek();
            if(!isBackwardTracking){ // NOT BACKWARD
                switch(currentElement.GetCommandAction()){
                    case CommandDetails.CommandActions.Loop:
                        // A loop of count 2 yields: loop block, body, loop block, body, loop
                        // block, next sibling, since the loop block is handed out before each
                        // counter check.
                        if(CheckStillLoop(currentElement.GetComponent<LCLoopActionBlock>())){
                            CheckPushFirstChildToStepStack(currentElement);
                        }else{
                            CheckPushNextElementToStepStack(currentElement, false);
                        }
                        break;
                    case CommandDetails.CommandActions.If:
                        if(CheckIfConditionTrue(currentElement.GetComponent<LCIfActionBlock>())){
                            CheckPushFirstChildToStepStack(currentElement);
                        }else{
                            // A false If goes through backward mode, which moves to its next
                            // sibling without entering the body.
                            CheckAndPopPushStepStack(true);
                        }
                        break;
                    case CommandDetails.CommandActions.FunctionOne:
                        CheckToSwitchPanelAndPushStepStack(CommandManagerDetails.PanelType.FunctionOne);
                        break;
                    case CommandDetails.CommandActions.FunctionTwo:
                        CheckToSwitchPanelAndPushStepStack(CommandManagerDetails.PanelType.FunctionTwo);
                        break;
                    default:
                        CheckPushNextElementToStepStack(currentElement, false);
                        break;
                }
            }else{ // BACKWARD
                switch(currentElement.GetCommandAction()){
                    // Leaving the Loop on top makes the next call run it forward again,
                    // re-checking its counter.
                    case CommandDetails.CommandActions.Loop:
                        // Do nothing. Go Out.
                        break;
                    case CommandDetails.CommandActions.FunctionOne:
                    case CommandDetails.CommandActions.FunctionTwo:
                        // The function panel has run out: pop the call block and its panel, then
                        // continue after the call in the caller's panel.
                        CheckPushNextElementToStepStack(currentElement, true);
                        break;
                    default:
                        CheckPushNextElementToStepStack(currentElement, false);
                        break;
                }
            }
        }

        void CheckPushFirstChildToStepStack(LCActionBlocksAnswer currentElement){
            LCActionBlocksAnswer anotherLevelFirstElement = (LCActionBlocksAnswer)currentElement.GetFirstCommandStructureChild();
            // An empty body counts as a finished body.
            if(anotherLevelFirstElement == null){
                CheckAndPopPushStepStack(true);
            }else{
                currentStepStack.Push(anotherLevelFirstElement);
            }
        }

        /// <summary>
        /// With no next sibling the parent is now on top and goes through backward mode. Pass true
        /// only when leaving a call block whose panel was pushed.
        /// </summary>
        void CheckPushNextElementToStepStack(LCActionBlocksAnswer currentElement, bool isNeedToPopPanelStack){
            currentStepStack.Pop();
            if(isNeedToPopPanelStack){
                currentPanelStack.Pop();
            }
            LCActionBlocksAnswer nextElement = (LCActionBlocksAnswer)currentElement.GetCommandStructureParent().GetNextCommandStructureChild(currentElement);
            if(nextElement == null){
                CheckAndPopPushStepStack(true);
            }else{
                currentStepStack.Push(nextElement);
            }
        }

        bool CheckIfConditionTrue(LCIfActionBlock ifActionBlock){
            return playerCtrl.CheckCurrentIfCondition(ifActionBlock.GetCurrentIfType());
        }

        /// <summary>
        /// Infinite loops skip the counter. For count 3 the counter goes 1, 2, 3 with true each
        /// time; the fourth check returns false and resets it to 0, so the loop runs fully again
        /// when reached later, as inside an outer loop.
        /// </summary>
        bool CheckStillLoop(LCLoopActionBlock loopActionBlock){
            if(loopActionBlock.GetIsCurrentlyLoopInfinitely()){
                return true;
            }else{
                if(!loopCounterDict.ContainsKey(loopActionBlock)){
                    loopCounterDict.Add(loopActionBlock, 0);
                }
                if(loopActionBlock.GetLoopCount() > loopCounterDict[loopActionBlock]){
                    loopCounterDict[loopActionBlock] ++;
                    return true;
                }else{
                    ResetLoopCounter(loopActionBlock);
                    return false;
                }
            }
        }

        /// <summary>
        /// MainPanel is read without a key check, so it must be present. A function panel missing
        /// from the dictionary is logged and its call block skipped; a null panel is handled as
        /// empty.
        /// </summary>
        void CheckToSwitchPanelAndPushStepStack(CommandManagerDetails.PanelType switchToPanel){
            CommandPanelStructure targetPanel;
            if(switchToPanel == CommandManagerDetails.PanelType.MainPanel){
                targetPanel = panelStructureDict[CommandManagerDetails.PanelType.MainPanel];
            }else{
                if(!panelStructureDict.ContainsKey(switchToPanel)){
                    Debug.LogError("otherPanelElementDict do not contain the panel (" + switchToPanel.ToString() + ") which it have been called. Please check.");
                    CheckPushNextElementToStepStack((LCActionBlocksAnswer)currentStepStack.Peek(), false);
                    return;
                }
                targetPanel = panelStructureDict[switchToPanel];
            }


            LCActionBlocksAnswer firstElement = null;
            if(targetPanel != null){
                firstElement = (LCActionBlocksAnswer)targetPanel.GetFirstCommandStructureChild();
            }
            if(firstElement == null){
                Debug.Log("No element for this panel : " + switchToPanel.ToString());
                // An empty function panel pushed no panel, so the walk moves on from the function block
                // without popping the caller's panel.
                if(switchToPanel == CommandManagerDetails.PanelType.MainPanel){
                    // The stack is still empty here, so backward mode marks the whole operation
                    // done.
                    CheckAndPopPushStepStack(true);
                }else{
                    CheckPushNextElementToStepStack((LCActionBlocksAnswer)currentStepStack.Peek(), false);
                }
            }else{
                currentStepStack.Push(firstElement);
                currentPanelStack.Push(switchToPanel);
            }
        }


    } 

    /// <summary>
    /// One step: its order number, the block to run and the panel holding it.
    /// </summary>
    public class OperationStepDetails{
        public int stepOrder;
        public LCActionBlocksAnswer actionBlocksAnswer;
        public CommandManagerDetails.PanelType panel;

        public OperationStepDetails(int stepOrder, LCActionBlocksAnswer actionBlocksAnswer, CommandManagerDetails.PanelType panel){
            this.stepOrder = stepOrder;
            this.actionBlocksAnswer = actionBlocksAnswer;
            this.panel = panel;
        }
    }

}
