/*
 * Gates player input while an in-game tutorial runs. Each public method reads the chosen stage id
 * from AccountManager and the mode from GameConfig, then uses per-stage tutorial counters to
 * decide whether an action may go ahead: opening or closing a loop container, setting a loop
 * count, pressing run, dragging a palette block or a placed block, or resetting. Several checks
 * also move the tutorial forward when the player does the expected thing, by advancing a counter
 * and calling the next step method, so calling them has side effects. The specificLoopLock field
 * links the MERS loop checks: opening sets it, a correct loop count clears it, and the close check
 * reads it. Stages that are not listed, and any other game mode, fall through to the permissive
 * default.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using PersistentContent;

public partial class LCInGameTutorial : MonoBehaviour
{
    #region Micro Behaviour
    /// <summary>
    /// Runs before a loop container opens; false keeps it shut. On stages 299/10 the "open the
    /// loop" step is state 2, and on 105/440 it is state 5. Hitting that step advances the state
    /// before the step method runs, so that method sees the new state. Other states are refused or
    /// allowed according to each stage's rule below. On MERS stages 102 and 163 the check instead
    /// drives the stage's own counter and specificLoopLock.
    /// </summary>
    public bool ActionBeforeOpenLoopContainer(Transform loopActionBlockTransform)
    {
        // Starts as true, so a stage or mode with no rule never blocks opening.
        bool isAllowToOpen = true;
        // The stage id alone picks the rule set. LearningCenter and MERS use separate id sets, and
        // a LearningCenter pair such as 105/440 shares one rule.
        int stageId = AccountManager.instance.ChosenStageId;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 299)
            {
                // Only state 2 opens and advances here. Any later state that is still before
                // completion is refused, so after the open step the loop can't be reopened by
                // another route until the flow is done.
                if (GetTutorialState() == 2)
                {
                    AddTutorialState();
                    Tut_1_07_02();
                }
                else if (!GetIsTutorialFlowCompleted())
                {
                    isAllowToOpen = false; //prevent use eanother method to open loop
                }
            }
            else if (stageId == 10)
            {
                // Same rule as stage 299: state 2 opens and advances, and any other state before
                // completion is refused.
                if (GetTutorialState() == 2)
                {
                    AddTutorialState();
                    Tut_1_07_02();
                }
                else if (!GetIsTutorialFlowCompleted())
                {
                    isAllowToOpen = false; //prevent use eanother method to open loop
                }
            }
            else if (stageId == 105 || stageId == 440)
            {
                // Here only states below 5 are refused. For example, state 6 matches neither
                // branch, so it returns true even if the flow is not yet complete. This differs
                // from 299/10.
                if (GetTutorialState() == 5)
                {
                    AddTutorialState();
                    Tut_2_05_02();
                }
                else if(GetTutorialState() < 5)
                {
                    isAllowToOpen = false; //prevent use eanother method to open loop
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            // Stage 102 uses its own counter, not the shared tutorial state, and never refuses an
            // open. At 0 or 1 it raises specificLoopLock, which makes CheckCanCloseLoopContainer
            // keep the container open. It then sets the counter to 2 so that later opens skip this
            // block.
            if(stageId == 102)
            {
                if(GetLevelOneStageEighteenState() <= 1)
                {
                    specificLoopLock = true;
                    SetLevelOneStageEighteenState(2);
                    LevelEighteenTutorial();
                }
            }
            else if(stageId == 105)
            {
                // Mirrors the LearningCenter 105/440 rule: state 5 advances, and below 5 is
                // refused.
                if (GetTutorialState() == 5)
                {
                    AddTutorialState();
                    Tut_2_05_02();
                }
                else if (GetTutorialState() < 5)
                {
                    isAllowToOpen = false; //prevent use eanother method to open loop
                }
            }
            else if(stageId == 163 && GetLevelTwoStageNineState() < 5)
            {
                // While the counter is below 5, only the loop block that sits at sibling index 1
                // under its parent may open. Any other loop block is refused. Opening the right
                // one sets the counter to 2 and shows the next tutorial step.
                if(loopActionBlockTransform.GetSiblingIndex() != 1)
                {
                    print("dont open, force close for tutorial");
                    isAllowToOpen = false; //prevent use eanother method to open loop
                }
                else
                {
                    SetLevelTwoStageNineState(2);
                    LevelTwoStageNineTutorial();
                }
            }
        }

        return isAllowToOpen;
    }

    /// <summary>
    /// Runs when the player picks a loop count; false rejects the pick. On the count step (state 4
    /// for 299/10, state 7 for 105/440) only the taught count passes. A correct pick advances the
    /// state and shows the next step, and every other state accepts any count. This pairs with
    /// CheckCanCloseLoopContainer, which keeps the container open during that same step.
    /// </summary>
    public bool ActionBeforeSetLoopCount(int chosenLoopCount)
    {
        // Starts as true, so counts are free outside the listed steps.
        bool isAllowToSet = true;
        int stageId = AccountManager.instance.ChosenStageId;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 299)
            {
                // Example: at state 4 a count of 2 returns false and the state stays at 4, so the
                // player can try again. A count of 4 advances the state past 4 and runs
                // Tut_1_07_02, which also ends the close lock for this stage.
                if (GetTutorialState() == 4)
                {
                    if (chosenLoopCount != 4)
                    {
                        isAllowToSet = false;
                    }
                    else
                    {
                        AddTutorialState();
                        Tut_1_07_02();
                    }
                }
            }
            else if (stageId == 10)
            {
                // Same rule as stage 299: at state 4, only a count of 4 is accepted.
                if (GetTutorialState() == 4)
                {
                    if (chosenLoopCount != 4)
                    {
                        isAllowToSet = false;
                    }
                    else
                    {
                        AddTutorialState();
                        Tut_1_07_02();
                    }
                }
            }
            else if (stageId == 105 || stageId == 440)
            {
                // On these stages the step is state 7 and the required count is 3.
                if (GetTutorialState() == 7)
                {
                    if (chosenLoopCount != 3)
                    {
                        isAllowToSet = false;
                    }
                    else
                    {
                        AddTutorialState();
                        Tut_2_05_02();
                    }
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if(stageId == 102)
            {
                // No counter is checked, so on stage 102 any count other than 4 is refused every
                // time this runs. Accepting 4 shows the next step, calls SetStartButton(false) on
                // the command manager, and clears specificLoopLock so the container may close.
                if(chosenLoopCount != 4)
                {
                    isAllowToSet = false;
                }
                else
                {
                    LevelEighteenTutorial();
                    commandManager.SetStartButton(false);
                    specificLoopLock = false;
                }
            }
            else if(stageId == 105)
            {
                // Mirrors the LearningCenter 105/440 rule: at state 7 only 3 is accepted.
                if (GetTutorialState() == 7)
                {
                    if (chosenLoopCount != 3)
                    {
                        isAllowToSet = false;
                    }
                    else
                    {
                        AddTutorialState();
                        Tut_2_05_02();
                    }
                }
            }
            else if(stageId == 163 && GetLevelTwoStageNineState() <= 3)
            {
                // Applies only while the stage counter is 3 or less; only 3 passes. On success the
                // counter becomes 4 and the lock is cleared, which releases both conditions that
                // CheckCanCloseLoopContainer tests for this stage.
                if(chosenLoopCount != 3)
                {
                    isAllowToSet = false;
                }
                else
                {
                    SetLevelTwoStageNineState(4);
                    LevelTwoStageNineTutorial();
                    specificLoopLock = false;
                }
            }
        }

        return isAllowToSet;
    }

    /// <summary>
    /// Returns true when the run button must stay blocked. Each listed stage blocks until its
    /// tutorial counter reaches the step where running is taught, and a few stages check the
    /// program the player has built instead. Unlisted stages and other modes return false.
    /// </summary>
    public bool CheckIsBlockedRunButton()
    {
        int stageId = AccountManager.Instance.ChosenStageId;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 289 || stageId == 289)
            {
                // States 0 to 10 block; from 11 on, running is allowed.
                if (GetTutorialState() < 11)
                {
                    return true;
                }
            }
            else if (stageId == 290 || stageId == 290)
            {
                // States below 4 block running.
                if (GetTutorialState() < 4)
                {
                    return true;
                }
            }
            else if (stageId == 50 || stageId == 363)
            {
                // This depends on the program, not on a counter. With 0 or 1 commands in the main
                // panel run stays blocked, so at least two commands are needed.
                if(commandManager.GetCurrentMainPanelCommandCount() <= 1)
                {
                    return true;
                }
            }
            else if (stageId == 86 || stageId == 364)
            {
                // Blocks only when the counter is exactly 3; values before and after 3 let run
                // through.
                if(GetLevelOneStageTwoState() == 3)
                {
                    return true;
                }
            }
            else if (stageId == 87 || stageId == 365)
            {
                // Counter values below 3 block.
                if(GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if(stageId == 6 || stageId == 418)
            {
                // Blocks only at states 0 and 1.
                if(GetTutorialState() < 2)
                {
                    return true;
                }
            }
            else if(stageId == 11)
            {
                if (GetTutorialState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 155)
            {
                // Same program-size rule as 50/363: at least two main-panel commands are needed.
                if (commandManager.GetCurrentMainPanelCommandCount() <= 1)
                {
                    return true;
                }
            }
            else if (stageId == 156)
            {
                if (GetLevelOneStageTwoState() == 3)
                {
                    return true;
                }
            }
            else if (stageId == 157)
            {
                if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if(stageId == 105 || stageId == 440)
            {
                // These are two gates in order. The shared state must pass 8, and then the stage's
                // own counter must reach 2. For example, state 9 with a counter of 1 still blocks.
                if(GetTutorialState() <= 8)
                {
                    return true;
                }
                else if (GetLevelOneStageTwentyOneState() < 2) 
                {
                    return true;
                }
            }
            else if (stageId == 182 || stageId == 495)
            {
                // The stage counter must reach 4 before run is allowed.
                if (GetLevelTwoStageTwentyEightState() < 4) 
                {
                    return true;
                }
            }
            else if ((stageId == 184 || stageId == 497) && GetTutorialState() < 3)
            {
                // The state test is part of the branch condition, so on these stages a state of 3
                // or more simply falls to the final false.
                return true;
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (stageId == 97)
            {
                // Blocks only while the counter equals 1.
                if (GetLevelOneStageThirteenState() == 1)
                {
                    return true;
                }
            }
            else if (stageId == 102)
            {
                // Counter values 0 to 3 block; run opens at 4, after the loop-count step has moved
                // the counter.
                if (GetLevelOneStageEighteenState() < 4)
                {
                    return true;
                }
            }
            else if (stageId == 163) 
            {
                // Blocks through counter 4, the same window in which ActionBeforeOpenLoopContainer
                // limits which loop may open (counter below 5).
                if (GetLevelTwoStageNineState() <= 4)
                { 
                    return true;
                }
            }
            else if (stageId == 164)
            {
                // Counter values below 3 block.
                if (GetLevelTwoStageTenState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 181)
            {
                // Stage 181 is gated by GetLevelOneStageThirtyFiveState, the same counter that
                // gates stage 119 in the drag checks.
                if (GetLevelOneStageThirtyFiveState() < 2)
                {
                    return true;
                }
            }
        }

        // Unlisted stage or mode: run is never blocked here.
        return false;
    }

    /// <summary>
    /// Runs before a palette block with the given action is dragged into the program; true refuses
    /// the drag. The rules combine the tutorial state, the action type and the number of main-panel
    /// commands, so only the block the current step asks for can be placed. Some MERS branches also
    /// activate TempLoopForTutorial when an allowed drag matches.
    /// </summary>
    public bool CheckIsBlockedActionBlockDragging(CommandDetails.CommandActions commandAction)
    {
        int stageId = AccountManager.instance.ChosenStageId;
        // The count is read once at the start, so every branch compares against the panel as it
        // stood when the check began.
        int currentCommandCount = commandManager.GetCurrentMainPanelCommandCount();

        //only specify tutorial state allow N block
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 289 || stageId == 289)
            {
                // State 1 allows only Forward, state 2 allows only RotateRight, and states 3 to 10
                // refuse every block. State 0, and 11 or more, allow anything.
                if (GetTutorialState() == 1 && commandAction != CommandDetails.CommandActions.Forward)
                {
                    return true;
                }
                else if (GetTutorialState() == 2 && commandAction != CommandDetails.CommandActions.RotateRight) //micro 5
                {
                    return true;
                }
                else if (GetTutorialState() > 2 && GetTutorialState() < 11)
                {
                    return true;
                }
            }
            else if (stageId == 290 || stageId == 290)
            {
                // States below 5 refuse all drags.
                if (GetTutorialState() < 5)
                {
                    return true;
                }
            }
            else if (stageId == 50 || stageId == 363)
            {
                // Only Up may be dragged, and not when the panel holds exactly 2 commands. So the
                // first and second Up are accepted, and a third Up (count 2) is refused.
                if (commandAction != CommandDetails.CommandActions.Up)
                {
                    return true;
                }
                else if (currentCommandCount == 2)
                {
                    return true;
                }
            }

            else if (stageId == 86 || stageId == 364)
            {
                // Every drag is refused until the counter passes 3.
                if (GetLevelOneStageTwoState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 87 || stageId == 365)
            {
                // At counter 1 only Up may be dragged. At counter 2 only Up is allowed, and only
                // while the panel holds 0 or 1 commands. From 3 on, drags are free.
                if (GetLevelOneStageThreeState() == 1 && commandAction != CommandDetails.CommandActions.Up)
                {
                    return true;
                }
                else if (GetLevelOneStageThreeState() == 2 && (commandAction != CommandDetails.CommandActions.Up || currentCommandCount > 1))
                {
                    return true;
                }
            }
            else if (stageId == 88 || stageId == 366)
            {
                // States up to 3 refuse all drags.
                if (GetTutorialState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 1 || stageId == 383)
            {
                // States up to 3 refuse all drags.
                if (GetTutorialState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 11)
            {
                // State 1 allows only Loop and state 2 allows only Forward; any other state allows
                // everything.
                if (GetTutorialState() == 1 && commandAction != CommandDetails.CommandActions.Loop)
                {
                    return true;
                }
                else if (GetTutorialState() == 2 && commandAction != CommandDetails.CommandActions.Forward)
                {
                    return true;
                }
            }
            else if (stageId == 360)
            {
                // Up to state 3 only RotateLeft passes. States 4 to 6 refuse everything, and state
                // 7 and above are free.
                if (GetTutorialState() <= 3)
                {
                    if (commandAction != CommandDetails.CommandActions.RotateLeft)
                    {
                        return true;
                    }
                }
                else if (GetTutorialState() > 3 && GetTutorialState() < 7)
                {
                    return true;
                }
            }
            else if (stageId == 81)
            {
                // States up to 2 refuse all drags.
                if (GetTutorialState() <= 2)
                {
                    return true;
                }
            }
            else if (stageId == 155)
            {
                // Same pattern as 50/363 with Forward: a third Forward, dragged when the panel
                // holds 2 commands, is refused.
                if (commandAction != CommandDetails.CommandActions.Forward)
                {
                    return true;
                }
                else if (currentCommandCount == 2) 
                {
                    return true;
                }
            }
            else if (stageId == 156)
            {
                // Every drag is refused until the counter passes 3.
                if (GetLevelOneStageTwoState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 157)
            {
                // At counter 1 the order is enforced by panel size: the first block must be
                // RotateLeft and the second Forward. With 2 or more commands neither inner test
                // matches and the drag is allowed, because this if/else skips the counter-below-3
                // branch. Counter 2 refuses everything.
                if (GetLevelOneStageThreeState() == 1)
                {
                    if (currentCommandCount == 0 && commandAction != CommandDetails.CommandActions.RotateLeft)
                    {
                        return true;
                    }
                    else if (currentCommandCount == 1 && commandAction != CommandDetails.CommandActions.Forward)
                    {
                        return true;
                    }
                }
                else if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 8)
            {
                // States up to 3 refuse all drags.
                if (GetTutorialState() <= 3)
                {
                    return true;
                }
            }



            else if (stageId == 105 || stageId == 440)
            {
                // Up to state 2 only Loop passes, and state 3 only RotateRight. States 4 to 8
                // refuse everything, and state 9 and above are free.
                if (GetTutorialState() <= 2)
                {
                    if (commandAction != CommandDetails.CommandActions.Loop)
                    {
                        return true;
                    }
                }
                else if (GetTutorialState() == 3)
                {
                    if (commandAction != CommandDetails.CommandActions.RotateRight)
                    {
                        return true;
                    }
                }
                else if (GetTutorialState() >= 4 && GetTutorialState() <= 8)
                {
                    return true;
                }
            }

            else if (stageId == 182 || stageId == 495)
            {
                // Two counters are checked in order, and the first match wins. RotateLeft is
                // required at tutorial state 3 or when the stage counter is 3. States 4 and 5
                // refuse everything otherwise.
                if (GetTutorialState() == 3 && commandAction != CommandDetails.CommandActions.RotateLeft)//my board will follow the tips 
                {
                    return true;
                }
                else if (GetLevelTwoStageTwentyEightState() == 3 && commandAction != CommandDetails.CommandActions.RotateLeft) //fireworks
                {
                    return true;
                }// only specify tutorial state allow N block
                else if (GetTutorialState() > 3 && GetTutorialState() < 6)
                {
                    return true;
                }

            }
            else if (stageId == 184 || stageId == 497)
            {
                // States up to 2 refuse all drags.
                if (GetTutorialState() <= 2)
                {
                    return true;
                }
            } // only specify tutorial state allow N block
            else if (stageId == 206 || stageId == 520)
            {
                // Up to state 3 only FunctionOne passes. After that, state 5 refuses everything,
                // and state 7 only FunctionOne. States 4, 6, 8 and 9 fall to the below-10 branch
                // and are refused, and state 10 and above are free.
                if (GetTutorialState() <= 3)
                {
                    if (commandAction != CommandDetails.CommandActions.FunctionOne)
                    {
                        return true;
                    }
                }
                else 
                {
                    if (GetTutorialState() == 5)
                    {
                        return true;
                    }
                    else if (GetTutorialState() == 7)
                    {
                        if (commandAction != CommandDetails.CommandActions.FunctionOne)
                        {
                            return true;
                        }
                    }
                    else if (GetTutorialState() < 10)
                    {
                        return true;
                    }
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {


            //only specify tutorial state allow N block
            if (stageId == 50) 
            {
                // Same rule as LearningCenter 50/363: only Up, and not when the panel already
                // holds 2 commands.
                if (commandAction != CommandDetails.CommandActions.Up)
                {
                    return true;
                }
                else if (currentCommandCount == 2)
                {
                    return true;
                }
            }

            else if (stageId == 86)
            {
                if (GetLevelOneStageTwoState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 87)
            {
                // Same counter-1 and counter-2 rules as LearningCenter 87/365.
                if (GetLevelOneStageThreeState() == 1 && commandAction != CommandDetails.CommandActions.Up)
                {
                    return true;
                }
                else if (GetLevelOneStageThreeState() == 2 && (commandAction != CommandDetails.CommandActions.Up || currentCommandCount > 1))
                {
                    return true;
                }
            }
            else if (stageId == 88)
            {
                if (GetTutorialState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 105)
            {
                // Same state windows as LearningCenter 105/440.
                if (GetTutorialState() <= 2)
                {
                    if (commandAction != CommandDetails.CommandActions.Loop)
                    {
                        return true;
                    }
                }
                else if (GetTutorialState() == 3)
                {
                    if (commandAction != CommandDetails.CommandActions.RotateRight)
                    {
                        return true;
                    }
                }
                else if (GetTutorialState() >= 4 && GetTutorialState() <= 8)
                {
                    return true;
                }
            }

            else if (stageId == 119)
            {
                // While the counter is below 2 only Loop may be dragged. A Loop dropped when the
                // panel holds exactly one command also activates TempLoopForTutorial, and the drag
                // is still allowed. Counts 0 or 2 and above allow Loop without activating it.
                if (GetLevelOneStageThirtyFiveState() < 2)
                {
                    if (commandAction != CommandDetails.CommandActions.Loop)
                    {
                        return true;
                    }
                    else if (currentCommandCount == 1)
                    {
                        TempLoopForTutorial.SetActive(true);
                    }
                }
            }

            else if (stageId == 155)
            {
                // Same Forward rule as the LearningCenter stage 155.
                if (commandAction != CommandDetails.CommandActions.Forward)
                {
                    return true;
                }
                else if (currentCommandCount == 2)
                {
                    return true;
                }
            }
            else if (stageId == 156)
            {
                if (GetLevelOneStageTwoState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 157)
            {
                // Same ordering as LearningCenter 157: RotateLeft first, then Forward, while the
                // counter is 1.
                if (GetLevelOneStageThreeState() == 1)
                {
                    if (currentCommandCount == 0 && commandAction != CommandDetails.CommandActions.RotateLeft)
                    {
                        return true;
                    }
                    else if (currentCommandCount == 1 && commandAction != CommandDetails.CommandActions.Forward)
                    {
                        return true;
                    }
                }
                else if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 164)
            {
                // While the counter is below 3 the panel size sets the expected block. At count 0
                // only Loop passes, and at counts 1 and 2 only Forward. At count 1 an accepted
                // Forward also activates TempLoopForTutorial; the refusal returns first, so a
                // wrong block leaves it hidden. Count 3 and above allow anything.
                if (GetLevelTwoStageTenState() < 3)
                {
                    if(currentCommandCount == 0)
                    {
                        if (commandAction != CommandDetails.CommandActions.Loop)
                        {
                            return true;
                        }
                    }
                    else if (currentCommandCount == 1)
                    {
                        if (commandAction != CommandDetails.CommandActions.Forward)
                        {
                            return true;
                        }
                        TempLoopForTutorial.SetActive(true);
                    }
                    else if (currentCommandCount == 2)
                    {
                        if (commandAction != CommandDetails.CommandActions.Forward)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (stageId == 181)
            {
                // Same rule and TempLoopForTutorial side effect as stage 119, driven by the same
                // counter.
                if (GetLevelOneStageThirtyFiveState() < 2)
                {
                    if (commandAction != CommandDetails.CommandActions.Loop)
                    {
                        return true;
                    }
                    else if (currentCommandCount == 1)
                    {
                        TempLoopForTutorial.SetActive(true);
                    }
                }
            }
            else if (stageId == 182)
            {
                // Same two-counter rule as LearningCenter 182/495.
                if (GetTutorialState() == 3 && commandAction != CommandDetails.CommandActions.RotateLeft) // my board will follow the tips 
                {
                    return true;
                }
                else if (GetLevelTwoStageTwentyEightState() == 3 && commandAction != CommandDetails.CommandActions.RotateLeft) //fireworks
                {
                    return true;
                }// only specify tutorial state allow N block
                else if (GetTutorialState() > 3 && GetTutorialState() < 6)
                {
                    return true;
                }

            }
            else if (stageId == 184)
            {
                // States up to 2 refuse all drags.
                if (GetTutorialState() <= 2)
                {
                    return true;
                }
            } // only specify tutorial state allow N block
            else if (stageId == 206)
            {
                // The stage counter is checked first, so up to 8 only FunctionOne passes whatever
                // the tutorial state is. Once it passes 8, states up to 3 allow only FunctionOne,
                // state 5 refuses everything, and state 7 allows only FunctionOne. Every other
                // state is free, because no below-10 gate exists here.
                if (GetLevelTwoStageFiftyTwoState() <= 8)
                {
                    if (commandAction != CommandDetails.CommandActions.FunctionOne)
                    {
                        return true;
                    }
                }
                else if (GetTutorialState() <= 3)
                {
                    if (commandAction != CommandDetails.CommandActions.FunctionOne)
                    {
                        return true;
                    }
                }
                else
                {
                    if (GetTutorialState() == 5)
                    {
                        return true;
                    }
                    else if (GetTutorialState() == 7)
                    {
                        if (commandAction != CommandDetails.CommandActions.FunctionOne)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        // Unlisted stage or mode: the drag is allowed.
        return false;
    }

    /// <summary>
    /// Decides whether a block already placed in the program may be dragged; true refuses it. The
    /// action is read from the placed block, and MERS stage 97 also checks the block's child index
    /// in its command structure. Stages 50/363, MERS 50 and MERS 102 refuse every such drag
    /// whatever the state.
    /// </summary>
    public bool CheckIsBlockedActionBlockAnswerDragging(LCActionBlocksAnswer actionBlockAnswer)
    {
        var commandAction = actionBlockAnswer.GetCommandAction();

        int stageId = AccountManager.Instance.ChosenStageId;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 289 || stageId == 289)
            {
                int tutotialState = GetTutorialState();
                // At state 8 only a RotateRight block may move. States below 8, and 9 to 11,
                // refuse everything, and 12 and above are free. For example, state 8 with
                // RotateRight fails both tests and returns false.
                if (tutotialState == 8 && commandAction != CommandDetails.CommandActions.RotateRight)
                {
                    return true;
                }
                else if (tutotialState < 8 || (tutotialState > 8 && tutotialState < 12))
                {
                    return true;
                }

            }
            else if (stageId == 299)
            {
                // Placed blocks stay fixed until the whole tutorial flow is complete.
                if (!GetIsTutorialFlowCompleted())
                {
                    return true;
                }
            }
            else if (stageId == 50 || stageId == 363)
            {
                return true;
            }

            else if (stageId == 86 || stageId == 364)
            {
                // Counter values below 3 keep placed blocks fixed.
                if (GetLevelOneStageTwoState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 87 || stageId == 365)
            {
                if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 6 || stageId == 418)
            {
                // Up to state 3 only Collect blocks may move; other actions are fixed.
                if (GetTutorialState() <= 3 && commandAction != CommandDetails.CommandActions.Collect)
                {
                    return true;
                }
            }
            else if (stageId == 10)
            {
                // Same as stage 299: fixed until the flow completes.
                if (!GetIsTutorialFlowCompleted())
                {
                    return true;
                }
            }

            else if (stageId == 360)
            {
                // States below 7 refuse moving any placed block.
                if (GetTutorialState() < 7)
                {
                    return true;
                }
            }
            else if (stageId == 81)
            {
                if (GetTutorialState() <= 2)
                {
                    return true;
                }
            }

            else if (stageId == 156)
            {
                if (GetLevelOneStageTwoState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 157)
            {
                if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }


            else if (stageId == 105 || stageId == 440)
            {
                // A stage counter of 1 refuses even after the shared state passes 8. Otherwise
                // states up to 8 refuse.
                if (GetLevelOneStageTwentyOneState() == 1)
                {
                    return true;
                }
                else if (GetTutorialState() <= 8)
                {
                    return true;
                }
            }


            else if (stageId == 182 || stageId == 495)
            {
                // States below 6 refuse.
                if (GetTutorialState() < 6)
                {
                    return true;
                }
            }
            else if (stageId == 184 || stageId == 497) 
            {
                if (GetTutorialState() <= 2)
                {
                    return true;
                }
            }
            else if ((stageId == 206 || stageId == 520) && GetTutorialState() < 10)
            {
                // The state test is in the branch condition, so state 10 and above fall through to
                // false.
                return true;
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (stageId == 50)
            {
                return true;
            }
            else if (stageId == 86)
            {
                if (GetLevelOneStageTwoState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 87)
            {
                if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 97)
            {
                // While the counter is 1, only the placed block at child index 1 can be moved.
                if (GetLevelOneStageThirteenState() == 1 && actionBlockAnswer.GetSelfCommandStructureChildIndex() != 1)
                {
                    return true;
                }
            }
            else if (stageId == 102)
            {
                return true;
            }

            else if (stageId == 105)
            {
                if (GetLevelOneStageTwentyOneState() == 1)
                {
                    return true;
                }
                else if (GetTutorialState() <= 8)
                {
                    return true;
                }
            }

            else if (stageId == 119)
            {
                // Counter values below 2 keep placed blocks fixed.
                if (GetLevelOneStageThirtyFiveState() < 2)
                {
                    return true;
                }
            }

            else if (stageId == 156)
            {
                if (GetLevelOneStageTwoState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 157)
            {
                if (GetLevelOneStageThreeState() < 3)
                {
                    return true;
                }
            }
            else if (stageId == 163)
            {
                // Placed blocks stay fixed through counter 3; they become movable once the
                // loop-count step sets the counter to 4.
                if (GetLevelTwoStageNineState() <= 3)
                {
                    return true;
                }
            }
            else if (stageId == 164)
            {
                // Counter values up to 2 refuse.
                if (GetLevelTwoStageTenState() <= 2)
                {
                    return true;
                }
            }


            else if (stageId == 182)
            {
                if (GetTutorialState() < 6)
                {
                    return true;
                }
            }
            else if (stageId == 184)
            {
                if (GetTutorialState() <= 2)
                {
                    return true;
                }
            }
            else if (stageId == 206 && GetLevelTwoStageFiftyTwoState() <= 7)
            {
                // The counter is in the branch condition; values of 7 or less refuse every move.
                return true;
            }
        }

        // Unlisted stage or mode: placed blocks can move.
        return false;
    }

    /// <summary>
    /// Runs when the pointer goes down on a placed block and hides levelOneTutorialHand on stages
    /// where the hand points at one. Stage 289 hides it only for RotateRight at state 8, the one
    /// case its answer-drag check allows. Stages 86/364, 6/418 and 156 hide it on any press, and
    /// MERS 97 only while its counter is 1. It never shows the hand.
    /// </summary>
    public void CheckAndHideTutorialHandOnPointDownOverActionBlockAnswer(CommandDetails.CommandActions commandAction)
    {
        int stageId = AccountManager.Instance.ChosenStageId;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 289 || stageId == 289)
            {
                if (commandAction == CommandDetails.CommandActions.RotateRight && GetTutorialState() == 8)
                {
                    levelOneTutorialHand.SetActive(false);
                }
            }
            else if (stageId == 86 || stageId == 364)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (stageId == 6 || stageId == 418) 
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (stageId == 156)
            {
                levelOneTutorialHand.SetActive(false);
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (stageId == 86)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (stageId == 97)
            {
                if (GetLevelOneStageThirteenState() == 1)
                {
                    levelOneTutorialHand.SetActive(false);
                }
            }
            else if (stageId == 156)
            {
                levelOneTutorialHand.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns whether the program may be reset. A completed flow allows it on every stage in both
    /// modes. Before completion only the listed LearningCenter steps allow it: 289 at state 10, and
    /// 87/365 and 157 at counter 2. MERS has no branch, so every MERS stage and every unlisted
    /// stage refuse until completion.
    /// </summary>
    public bool CheckCanResetCommand()
    {
        if (GetIsTutorialFlowCompleted())
        {
            return true;
        }

        int stageId = AccountManager.Instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 289 || stageId == 289)
            {
                if (GetTutorialState() == 10)
                {
                    return true;
                }
            }
            else if (stageId == 87 || stageId == 365)
            {
                if (GetLevelOneStageThreeState() == 2)
                {
                    return true;
                }
            }
            else if (stageId == 157)
            {
                if (GetLevelOneStageThreeState() == 2)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false to keep a loop container open during the count step. The LearningCenter states
    /// used here (4 for 299/10, 7 for 105/440) are exactly those at which ActionBeforeSetLoopCount
    /// demands a specific count. A correct count advances the state, and closing is then allowed
    /// again.
    /// </summary>
    public bool CheckCanCloseLoopContainer()
    {
        int stageId = AccountManager.instance.ChosenStageId;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 299)
            {
                if (GetTutorialState() == 4)
                {
                    return false;
                }
            }
            else if (stageId == 10)
            {
                if (GetTutorialState() == 4)
                {
                    return false;
                }
            }
            else if (stageId == 105 || stageId == 440)
            {
                if (GetTutorialState() == 7)
                {
                    return false;
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if(stageId == 102)
            {
                // Stage 102 relies only on the lock that ActionBeforeOpenLoopContainer sets and
                // that a count of 4 clears.
                if(specificLoopLock)
                {
                    return false;
                }
            }
            else if(stageId == 105)
            {
                if (GetTutorialState() == 7)
                {
                    return false;
                }
            }
            else if(stageId == 163)
            {
                // Both conditions must hold. ActionBeforeSetLoopCount sets the counter to 4 and
                // clears the lock together, and either change alone releases the container.
                if(specificLoopLock && GetLevelTwoStageNineState() < 4)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Maps a dragged action to a MicroBehaviourEnum.Tutorial flag when the drag matches the
    /// expected tutorial step, and returns None otherwise. In LearningCenter some stages also pick
    /// a variant by program type: Explorer or HourOfCode on 289, FullVersion or LearningKit on
    /// several others. A program type not listed for that stage falls through to None. MERS returns
    /// a single variant per step.
    /// </summary>
    public MicroBehaviourEnum.Tutorial GetCurrentActionBlockMicroBehaviourTutorialFlag(CommandDetails.CommandActions commandAction)
    {
        // The program type is consulted only in LearningCenter branches.
        LCEnum.ProgramType currentProgramType = AccountManager.Instance.LCSelectedProgramType;
        int stageId = AccountManager.instance.ChosenStageId;

        int currentCommandCount = commandManager.GetCurrentMainPanelCommandCount();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (stageId == 289 || stageId == 289)
            {
                if (GetTutorialState() == 1 && commandAction == CommandDetails.CommandActions.Forward)
                {
                    if (currentProgramType == LCEnum.ProgramType.Explorer)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_1F_Get;
                    }
                    else if (currentProgramType == LCEnum.ProgramType.HourOfCode)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_1F_Get;
                    }
                }
                else if (GetTutorialState() == 2 && commandAction == CommandDetails.CommandActions.RotateRight)
                {
                    if (currentProgramType == LCEnum.ProgramType.Explorer)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_2TR_Get;
                    }
                    else if (currentProgramType == LCEnum.ProgramType.HourOfCode)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_2TR_Get;
                    }
                }
            }
            else if (stageId == 50 || stageId == 363)
            {
                if (commandAction == CommandDetails.CommandActions.Up && GetLevelOneStageOneState() == 1)
                {
                    // An empty panel gives the first-Up flag, and any other count, including 2 or
                    // more, gives the second. For example, count 0 with FullVersion returns
                    // InGame_10101_1N_Get.
                    if (currentCommandCount == 0)
                    {
                        if (currentProgramType == LCEnum.ProgramType.FullVersion)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_10101_1N_Get;
                        }
                        else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_LK0101_1N_Get;
                        }
                    }
                    else
                    {
                        if (currentProgramType == LCEnum.ProgramType.FullVersion)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_10101_2N_Get;
                        }
                        else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_LK0101_2N_Get;
                        }
                    }
                }
            }
            else if (stageId == 87 || stageId == 365)
            {
                if (commandAction == CommandDetails.CommandActions.Up && GetLevelOneStageThreeState() == 1)
                {
                    // Same count split as stage 50/363: 0 gives the first flag, and anything else
                    // the second.
                    if (currentCommandCount == 0)
                    {
                        if (currentProgramType == LCEnum.ProgramType.FullVersion)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_10103_1N_Get;
                        }
                        else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_LK0103_1N_Get;
                        }
                    }
                    else
                    {
                        if (currentProgramType == LCEnum.ProgramType.FullVersion)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_10103_2N_Get;
                        }
                        else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                        {
                            return MicroBehaviourEnum.Tutorial.InGame_LK0103_2N_Get;
                        }
                    }
                }
            }
            else if (stageId == 11)
            {
                if (commandAction == CommandDetails.CommandActions.Loop && GetTutorialState() == 1)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_1LP_Get;
                }
                else if (commandAction == CommandDetails.CommandActions.Forward && GetTutorialState() == 2)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_2F_Get;
                }
            }
            else if (stageId == 360)
            {
                if (commandAction == CommandDetails.CommandActions.RotateLeft && GetTutorialState() == 3)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_10801_Tip03_TL_Get;
                }
            }

            else if (stageId == 155)
            {
                // Count 0 gives the first flag and count 1 the second. Count 2 and above match
                // neither and return None.
                if (commandAction == CommandDetails.CommandActions.Forward && GetLevelOneStageOneState() == 1)
                {
                    if (currentCommandCount == 0)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20101_1F_Get;
                    }
                    else if (currentCommandCount == 1)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20101_2F_Get;
                    }
                }
            }
            else if (stageId == 157)
            {
                // The flag follows the shared tutorial state and the action alone. The panel count
                // is not consulted here, unlike the drag check for this stage.
                if (GetTutorialState() == 1)
                {
                    if (commandAction == CommandDetails.CommandActions.RotateLeft)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Get;
                    }
                    else if (commandAction == CommandDetails.CommandActions.Forward)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20103_2F_Get;
                    }
                }
            }

            else if (stageId == 105 || stageId == 440)
            {
                if (commandAction == CommandDetails.CommandActions.Loop && GetTutorialState() == 2)
                {
                    // HourOfCode or Explorer on this stage returns None because only FullVersion
                    // and LearningKit are mapped.
                    if (currentProgramType == LCEnum.ProgramType.FullVersion)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Get;
                    }
                    else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_LP_Get;
                    }
                }
                else if (commandAction == CommandDetails.CommandActions.RotateRight && GetTutorialState() == 3)
                {
                    if (currentProgramType == LCEnum.ProgramType.FullVersion)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Get;
                    }
                    else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_TR_Get;
                    }
                }
            }

            else if (stageId == 182 || stageId == 495)
            {
                if (commandAction == CommandDetails.CommandActions.RotateLeft && GetTutorialState() == 3)
                {
                    if (currentProgramType == LCEnum.ProgramType.FullVersion)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Get;
                    }
                    else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03_TL_Get;
                    }
                }
            }

            else if (stageId == 206 || stageId == 520)
            {
                if (commandAction == CommandDetails.CommandActions.FunctionOne && GetTutorialState() == 7)
                {
                    if (currentProgramType == LCEnum.ProgramType.FullVersion)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Get;
                    }
                    else if (currentProgramType == LCEnum.ProgramType.LearningKit)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Get;
                    }
                }
            }

        }
        else if(GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            

            
            if (stageId == 50)
            {
                if (commandAction == CommandDetails.CommandActions.Up && GetLevelOneStageOneState() == 1)
                {
                    // MERS ignores program type: count 0 gives the first flag, and any other count
                    // the second.
                    if (currentCommandCount == 0)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_10101_1N_Get;
                    }
                    else
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_10101_2N_Get;
                    }
                }
            }
            else if (stageId == 87)
            {
                if (commandAction == CommandDetails.CommandActions.Up && GetLevelOneStageThreeState() == 1)
                {
                    if (currentCommandCount == 0)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_10103_1N_Get;
                    }
                    else
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_10103_2N_Get;
                    }
                }
            }

            else if (stageId == 105)
            {

                if (commandAction == CommandDetails.CommandActions.Loop && GetTutorialState() == 2)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Get;
                }
                else if (commandAction == CommandDetails.CommandActions.RotateRight && GetTutorialState() == 3)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Get;
                }
            }

            else if (stageId == 155) 
            {
                if (commandAction == CommandDetails.CommandActions.Forward && GetLevelOneStageOneState() == 1)
                {
                    // Count 0 gives the first flag, count 1 the second, and higher counts return
                    // None.
                    if (currentCommandCount == 0)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20101_1F_Get;
                    }
                    else if (commandManager.GetCurrentMainPanelCommandCount() == 1)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20101_2F_Get;
                    }
                }
            }
            else if (stageId == 157) 
            {
                if (GetTutorialState() == 1)
                {
                    if (commandAction == CommandDetails.CommandActions.RotateLeft)
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Get;
                    }
                    else if (commandAction == CommandDetails.CommandActions.Forward) 
                    {
                        return MicroBehaviourEnum.Tutorial.InGame_20103_2F_Get;
                    }
                }
            } 


            else if(stageId == 182)
            {
                if (commandAction == CommandDetails.CommandActions.RotateLeft && GetTutorialState() == 3)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Get;
                }
            }

            else if (stageId == 206)
            {
                if (commandAction == CommandDetails.CommandActions.FunctionOne && GetTutorialState() == 7)
                {
                    return MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Get;
                }
            }
            

        }

        // No matching stage, step or action: no tutorial flag.
        return MicroBehaviourEnum.Tutorial.None;
    }
    #endregion
}
