/*
 * Tutorial hooks for the in-game command editor. Each public method is called around one user
 * action: adding or removing an action block, run/stop, reset, speed change, releasing a dragged
 * block, sticking a block into a container, opening or closing a function panel, showing the main
 * panel, or opening an If container. Each checks GameConfig.GameMode, the chosen stage ID and the
 * current tutorial step, and may then advance the step, re-run that stage's Tut_... or Level...
 * routine, and write a MicroBehaviourManager tutorial log whose enum is picked by the selected
 * program type. The bool-returning hooks also tell the caller whether to let the action go
 * through. The hooks share state through the tutorial-step getters and setters, commandManager,
 * and TempLoopForTutorial, which ActionBeforeReleaseActionBlock records and
 * ActionBeforeAddToContainer hides when a placement is refused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// LC: InGame中所有ActionBlocks與Button相關的教學流程判定
/// </summary>
public partial class LCInGameTutorial : MonoBehaviour
{
    /// <summary>
    /// Decides whether a block dropped onto the command panel may stay there; returns true to show
    /// it and false to refuse it. Along the way it picks at most one log entry into
    /// temp_SelectMoveStepWhichMethod, and that entry is written once at the end. Some branches
    /// also advance the tutorial step or re-run a tutorial routine. Stages and modes not listed
    /// fall through with true and no log.
    /// </summary>
    public bool ActionBeforeAddToContainer(LCActionBlocksAnswer actionBlockAnswer)
    {
        // Starts as accepted; only the position and container checks below, and the stage-289
        // step-8 case, can turn it to false.
        bool isShowActionBlockInPanel = true;
        CommandDetails.CommandActions actionType = actionBlockAnswer.GetCommandAction();
        LCEnum.ProgramType chosen_PgmType = Singleton<AccountManager>.Instance.LCSelectedProgramType;
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        // Number of blocks in the main panel as read at call time. The branches treat 0 as the
        // first placement and 1 as the second, and only the second gets a position check.
        int currPanel_ActionBlockCnt = commandManager.GetCurrentMainPanelCommandCount();
        // None is the sentinel for "nothing to log"; the final check skips AddTutorialLog while it
        // is still None.
        MicroBehaviourEnum.Tutorial temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.None;
        // Only LearningCenter and MERS modes have rules; any other mode returns true without
        // logging.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 289)
            {
                if (actionType == CommandDetails.CommandActions.Forward)
                {
                    // Example: stage 289, Forward, step 1, empty panel, Explorer program.
                    // Tip1_1F_Put is picked, the step is advanced, and Tut_E_01_01 re-runs; the
                    // block is accepted. Any other step or count changes nothing, and the block is
                    // still accepted.
                    if (GetTutorialState() == 1 && currPanel_ActionBlockCnt== 0)
                    {
                        // Program types other than Explorer and HourOfCode leave the tag at None,
                        // so nothing is logged, but the step still advances.
                        if (chosen_PgmType == LCEnum.ProgramType.Explorer)
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_1F_Put;
                        else if (chosen_PgmType == LCEnum.ProgramType.HourOfCode)
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_1F_Put;

                        AddTutorialState();
                        Tut_E_01_01();
                    }
                }
                else if (actionType == CommandDetails.CommandActions.RotateRight)
                {
                    // The second step of stage 289 expects RotateRight as the second block, so the
                    // count must already be 1.
                    if (GetTutorialState() == 2 && currPanel_ActionBlockCnt == 1)
                    {
                        // Checks the last collider the drag hit against this block's child index
                        // and slot 1. The result becomes the return value, so a RotateRight
                        // dropped in the wrong slot is refused.
                        isShowActionBlockInPanel = commandManager.CheckIsCommandObjectPlacedAtCorrectPos(commandManager.GetLastHitCollider(), actionBlockAnswer.GetSelfCommandStructureChildIndex(), 1);
                        if (isShowActionBlockInPanel)
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.Explorer)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_2TR_Put;
                            else if (chosen_PgmType == LCEnum.ProgramType.HourOfCode)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_2TR_Put;

                            // The step advances only on a correct placement. Tut_E_01_01 below
                            // re-runs either way, so a wrong drop shows the same step's hint
                            // again.
                            AddTutorialState();
                        }
                        Tut_E_01_01();
                    }
                    else if (GetTutorialState() == 8)
                    {
                        // At step 8 a RotateRight is logged and then refused, and the step is not
                        // advanced here. ActionAfterRemoveFromContainer is what advances stage 289
                        // from step 8 when a RotateRight is removed.
                        if (chosen_PgmType == LCEnum.ProgramType.Explorer)
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4_TR_Put;
                        else if (chosen_PgmType == LCEnum.ProgramType.HourOfCode)
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4_TR_Put;

                        isShowActionBlockInPanel = false;
                        Tut_E_01_01();
                    }
                }
            }
            else if (chosen_stageID == 50 || chosen_stageID == 363)
            {
                // Stages 50 and 363 use GetLevelOneStageOneState instead of GetTutorialState. This
                // branch only logs and position-checks; it neither advances a state nor re-runs a
                // routine.
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageOneState() == 1)
                    {
                        // The first Up block is logged with no position check.
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_1N_Put;
                            else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0101_1N_Put;
                        }
                        else if (currPanel_ActionBlockCnt == 1)
                        {
                            // The second Up block must land in slot 1. Otherwise it is refused
                            // and, because the tag stays None, nothing is logged.
                            isShowActionBlockInPanel = commandManager.CheckIsCommandObjectPlacedAtCorrectPos(commandManager.GetLastHitCollider(), actionBlockAnswer.GetSelfCommandStructureChildIndex(), 1);
                            if (isShowActionBlockInPanel)
                            {
                                if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_2N_Put;
                                else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0101_2N_Put;
                            }
                        }
                    }
                }
            }
            else if (chosen_stageID == 87 || chosen_stageID == 365)
            {
                // Same shape as stages 50/363, but the state test is "< 2", so a state of 0 also
                // takes these branches.
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageThreeState() < 2)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_1N_Put;
                            else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0103_1N_Put;
                        }
                        else if (currPanel_ActionBlockCnt == 1)
                        {
                            isShowActionBlockInPanel = commandManager.CheckIsCommandObjectPlacedAtCorrectPos(commandManager.GetLastHitCollider(), actionBlockAnswer.GetSelfCommandStructureChildIndex(), 1);
                            if (isShowActionBlockInPanel)
                            {
                                if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_2N_Put;
                                else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0103_2N_Put;
                            }
                        }
                    }
                }
            }
            else if (chosen_stageID == 11)
            {
                // Stage 11 logs a Loop at step 1 and a Forward at step 2. The Forward tag is
                // chosen before the container check below, so it is logged even if that check
                // refuses the block.
                if (actionType == CommandDetails.CommandActions.Loop && GetTutorialState() == 1)
                {
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_1LP_Put;
                }
                else if (actionType == CommandDetails.CommandActions.Forward && GetTutorialState() == 2)
                {
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_2F_Put;
                }

                // At step 2 any block, of any action type, must stick into a Loop container. If it
                // does not, the line indicators and the temporary loop are hidden and Tut_1_07_03
                // re-runs.
                if (GetTutorialState() == 2)
                {
                    isShowActionBlockInPanel = actionBlockAnswer.CheckIsStickIntoTargetContainer(CommandDetails.CommandActions.Loop);
                    if (!isShowActionBlockInPanel)
                    {
                        commandManager.HideAllLineIndicator();
                        // TempLoopForTutorial is set only by ActionBeforeReleaseActionBlock under
                        // stage and step conditions, so it can be null here.
                        if (TempLoopForTutorial != null)
                            TempLoopForTutorial.SetActive(false);
                        Tut_1_07_03();
                    }
                }
            }
            else if (chosen_stageID == 360)
            {
                // Stage 360 at step 3 requires the block to go into an If container; otherwise it
                // is refused and Tut_1_08_01 re-runs. No log is chosen here.
                if (GetTutorialState() == 3)
                {
                    isShowActionBlockInPanel = actionBlockAnswer.CheckIsStickIntoTargetContainer(CommandDetails.CommandActions.If);
                    if (!isShowActionBlockInPanel)
                    {
                        commandManager.HideAllLineIndicator();
                        Tut_1_08_01();
                    }
                }
            }
            else if (chosen_stageID == 155)
            {
                // Same first/second placement rule as stages 50/363, but for Forward blocks and
                // with no program-type split in the log tag.
                if (actionType == CommandDetails.CommandActions.Forward)
                {
                    if (GetLevelOneStageOneState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_1F_Put;
                        }
                        else if (currPanel_ActionBlockCnt == 1)
                        {
                            isShowActionBlockInPanel = commandManager.CheckIsCommandObjectPlacedAtCorrectPos(commandManager.GetLastHitCollider(), actionBlockAnswer.GetSelfCommandStructureChildIndex(), 1);
                            if (isShowActionBlockInPanel)
                            {
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_2F_Put;
                            }
                        }
                    }
                }
            }
            else if (chosen_stageID == 157)
            {
                // At state 1 a RotateLeft is logged without any count or position check. A Forward
                // is logged only when it is the second block and lands in slot 1.
                if (GetLevelOneStageThreeState() == 1)
                {
                    if (actionType == CommandDetails.CommandActions.RotateLeft)
                    {
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Put;
                    }
                    else if (actionType == CommandDetails.CommandActions.Forward && currPanel_ActionBlockCnt == 1)
                    {
                        isShowActionBlockInPanel = commandManager.CheckIsCommandObjectPlacedAtCorrectPos(commandManager.GetLastHitCollider(), actionBlockAnswer.GetSelfCommandStructureChildIndex(), 1);
                        if (isShowActionBlockInPanel)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_2F_Put;
                        }
                    }
                }
            }
            else if (chosen_stageID == 105 || chosen_stageID == 440)
            {
                // At step 3 blocks must go inside a Loop. The step-2 Loop placement is logged in
                // ActionAfterStickToContainer rather than here.
                if(GetTutorialState() == 3)
                {
                    isShowActionBlockInPanel = actionBlockAnswer.CheckIsStickIntoTargetContainer(CommandDetails.CommandActions.Loop);
                    if (!isShowActionBlockInPanel)
                    {
                        commandManager.HideAllLineIndicator();
                        if (TempLoopForTutorial != null)
                            TempLoopForTutorial.SetActive(false);
                        Tut_2_05_02();
                    }
                }
                
            }
            else if (chosen_stageID == 182 || chosen_stageID == 495)
            {
                // Same If-container rule as stage 360, re-running Tut_3_04_01 when the block is
                // refused.
                if (GetTutorialState() == 3)
                {
                    isShowActionBlockInPanel = actionBlockAnswer.CheckIsStickIntoTargetContainer(CommandDetails.CommandActions.If);
                    if (!isShowActionBlockInPanel)
                    {
                        commandManager.HideAllLineIndicator();
                        Tut_3_04_01();
                    }
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            // MERS mirrors the LearningCenter rules for a subset of stages, using the
            // FullVersion-style tags with no program-type split and mostly without position
            // checks.
            if (chosen_stageID == 50)
            {
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageOneState() == 1)
                    {
                        // Only the first Up block is logged in MERS for stage 50; a second one is
                        // accepted without a log.
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_1N_Put;
                        }
                    }
                }
            }
            else if (chosen_stageID == 87)
            {
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageThreeState() < 2)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_1N_Put;
                        }
                    }
                }
            }
            else if (chosen_stageID == 105)
            {
                if (GetTutorialState() == 3)
                {
                    isShowActionBlockInPanel = actionBlockAnswer.CheckIsStickIntoTargetContainer(CommandDetails.CommandActions.Loop);
                    if (!isShowActionBlockInPanel)
                    {
                        commandManager.HideAllLineIndicator();
                        if (TempLoopForTutorial != null)
                            TempLoopForTutorial.SetActive(false);
                        Tut_2_05_02();
                    }
                }
            }
            else if (chosen_stageID == 155)
            {
                if (actionType == CommandDetails.CommandActions.Forward)
                {
                    if (GetLevelOneStageOneState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_1F_Put;
                        }
                        else if (currPanel_ActionBlockCnt == 1)
                        {
                            // Unlike the LearningCenter path, the second Forward is logged and
                            // accepted without a position check.
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_2F_Put;
                        }
                    }
                }
            }
            else if (chosen_stageID == 157)
            {
                if (GetLevelOneStageThreeState() == 1)
                {
                    if (actionType == CommandDetails.CommandActions.RotateLeft)
                    {
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Put;
                    }
                    else if (actionType == CommandDetails.CommandActions.Forward)
                    {
                        // Any Forward at state 1 is logged, whatever the panel count.
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_2F_Put;
                    }
                }
            }
            else if (chosen_stageID == 182)
            {
                // Stage 182 at step 3 must stick into an If container; otherwise it is refused and
                // Tut_3_04_01 re-runs.
                if (GetTutorialState() == 3)
                {
                    isShowActionBlockInPanel = actionBlockAnswer.CheckIsStickIntoTargetContainer(CommandDetails.CommandActions.If);
                    if (!isShowActionBlockInPanel)
                    {
                        commandManager.HideAllLineIndicator();
                        Tut_3_04_01();
                    }
                }
            }
            

            // After the per-stage rules, MERS applies a second check to these stage, count and
            // state combinations. It can refuse a block even after a branch above picked a log
            // tag. Example: stage 164 with 2 blocks in the panel and LevelTwoStageTen state 2
            // enters this check; the same stage with 2 blocks and state 1 does not.
            if((chosen_stageID == 105 && currPanel_ActionBlockCnt == 1 && GetLevelOneStageTwentyOneState() == 1) ||
                (chosen_stageID == 164 && currPanel_ActionBlockCnt == 1 && GetLevelTwoStageTenState() == 1) ||
                (chosen_stageID == 164 && currPanel_ActionBlockCnt == 2 && GetLevelTwoStageTenState() == 2) ||
                (chosen_stageID == 119 && currPanel_ActionBlockCnt == 1 && GetLevelOneStageThirtyFiveState() == 1) || 
                (chosen_stageID == 181 && currPanel_ActionBlockCnt == 1 && GetLevelOneStageThirtyFiveState() == 1))
            {
                var lastHitCollider = commandManager.GetLastHitCollider();
                // A drop that hit no collider is refused and the indicators are hidden (else
                // branch below).
                GameObject lastHitObject = lastHitCollider != null ? lastHitCollider.gameObject : null;
                if (lastHitObject != null)
                {
                    LCActionBlocksAnswer actionBlockAswer = lastHitObject.GetComponent<LCActionBlocksAnswer>();
                    // If the hit object is itself a Loop block, or has no LCActionBlocksAnswer
                    // component, the current result is kept unchanged.
                    if (actionBlockAswer != null && actionBlockAswer.GetCommandAction() != CommandDetails.CommandActions.Loop)
                    {
                        string targetParentObjName = actionBlockAswer.transform.parent.name;
                        string lastHitObjName = actionBlockAswer.name;
                        // A hit on a non-loop block is accepted only when that block's parent name
                        // contains "Loop" and its own name does not contain "BottomCollider". In
                        // effect the new block must go inside a loop, not below its bottom edge.
                        if (targetParentObjName.Contains("Loop") == false || lastHitObjName.Contains("BottomCollider"))
                        {
                            isShowActionBlockInPanel = false;
                            commandManager.HideAllLineIndicator();
                        }
                    }
                }
                else
                {
                    isShowActionBlockInPanel = false;
                    commandManager.HideAllLineIndicator();
                }
            }
        }


        // Logging does not depend on the return value, so a refused placement whose branch already
        // picked a tag is still logged.
        if (temp_SelectMoveStepWhichMethod != MicroBehaviourEnum.Tutorial.None)
            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(temp_SelectMoveStepWhichMethod);


        return isShowActionBlockInPanel;
    }

    /// <summary>
    /// Runs after a block is removed from a container. isDragFromPanel separates a block dragged
    /// out of the panel from one dropped from the left-hand area. Only the stage-289 step-8 rule
    /// runs for both kinds; every later rule runs only when isDragFromPanel is false.
    /// </summary>
    public void ActionAfterRemoveFromContainer(LCActionBlocksAnswer actionBlockAnswer, bool isDragFromPanel)
    {
        //目前有成功移除Action Block的條件只有:
        //從Panel_1上的ActionBlocks移除
        //由左側區域直接拖曳到Container上
        CommandDetails.CommandActions actionType = actionBlockAnswer.GetCommandAction();
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 289)
            {
                // Pairs with the step-8 refusal in ActionBeforeAddToContainer: the RotateRight
                // that is refused on add moves stage 289 to the next step when it is removed.
                if (actionType == CommandDetails.CommandActions.RotateRight && GetTutorialState() == 8)
                {
                    AddTutorialState();
                    Tut_E_01_01();
                }
            }
        }

        // Blocks removed from the panel stop here, with no Throw log and no tutorial re-run.
        if (isDragFromPanel)
            return;
        LCEnum.ProgramType chosen_PgmType = Singleton<AccountManager>.Instance.LCSelectedProgramType;
        int currPanel_ActionBlockCnt = commandManager.GetCurrentMainPanelCommandCount();
        MicroBehaviourEnum.Tutorial temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.None;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 289)
            {
                // Throw tags mirror the Put tags of the add hook. Tut_E_01_01 re-runs without
                // advancing the step, so the same hint shows again.
                if (GetTutorialState() == 1 && actionType == CommandDetails.CommandActions.Forward)
                {
                    if (chosen_PgmType == LCEnum.ProgramType.Explorer)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_1F_Throw;
                    else if (chosen_PgmType == LCEnum.ProgramType.HourOfCode)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_1F_Throw;

                    Tut_E_01_01();
                }
                else if (GetTutorialState() == 2 && actionType == CommandDetails.CommandActions.RotateRight)
                {
                    if (chosen_PgmType == LCEnum.ProgramType.Explorer)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_2TR_Throw;
                    else if (chosen_PgmType == LCEnum.ProgramType.HourOfCode)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_2TR_Throw;

                    Tut_E_01_01();
                }
            }
            else if (chosen_stageID == 50 || chosen_stageID == 363)
            {
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageOneState() == 1)
                    {
                        // Unlike the add hook, the else branch below catches any non-zero count,
                        // not only 1.
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_1N_Throw;
                            else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0101_1N_Throw;
                        }
                        else
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_2N_Throw;
                            else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0101_2N_Throw;
                        }
                    }
                }
            }
            else if (chosen_stageID == 87 || chosen_stageID == 365)
            {
                // Here the state must equal 1, while the add hook for the same stages accepts any
                // state below 2.
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageThreeState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_1N_Throw;
                            else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0103_1N_Throw;
                        }
                        else
                        {
                            if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_2N_Throw;
                            else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                                temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0103_2N_Throw;
                        }
                    }
                }
            }
            else if (chosen_stageID == 11)
            {
                // Stage 11 logs a Loop at step 1 and a Forward at step 2.
                if (actionType == CommandDetails.CommandActions.Loop && GetTutorialState() == 1)
                {
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_1LP_Throw;
                }
                else if (actionType == CommandDetails.CommandActions.Forward && GetTutorialState() == 2)
                {
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_2F_Throw;
                }
                // Tut_1_07_03 re-runs for every step up to 2, whatever the block type or log tag.
                if (GetTutorialState() <= 2)
                    Tut_1_07_03();
            }
            else if (chosen_stageID == 360)
            {
                if (GetTutorialState() == 3)
                {
                    // Stage 360 logs the same TL_Throw entry for any block type removed at step 3.
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10801_Tip03_TL_Throw;
                    Tut_1_08_01();
                }
            }
            else if (chosen_stageID == 155)
            {
                if (actionType == CommandDetails.CommandActions.Forward)
                {
                    if (GetLevelOneStageOneState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_1F_Throw;
                        }
                        else if (currPanel_ActionBlockCnt == 1)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_2F_Throw;
                        }
                    }
                }
            }
            else if (chosen_stageID == 157)
            {
                if (GetLevelOneStageThreeState() == 1)
                {
                    if (actionType == CommandDetails.CommandActions.RotateLeft)
                    {
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Throw;
                    }
                    else if (actionType == CommandDetails.CommandActions.Forward)
                    {
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_2F_Throw;
                    }
                }
            }
            else if (chosen_stageID == 105 || chosen_stageID == 440)
            {
                // Stages 105/440 re-run Tut_2_05_02 first, then pick the LP tag at step 2 or the
                // TR tag at step 3, according to the program type.
                if (GetTutorialState() == 2)
                {
                    Tut_2_05_02();
                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Throw;
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_LP_Throw;
                }
                else if (GetTutorialState() == 3)
                {
                    Tut_2_05_02();
                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Throw;
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_TR_Throw;
                }
            }
            else if (chosen_stageID == 182 || chosen_stageID == 495)
            {
                if (GetTutorialState() == 3)
                {
                    Tut_3_04_01();
                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Throw;
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03_TL_Throw;
                }
            }
            else if (chosen_stageID == 206 || chosen_stageID == 520)
            {
                // Stages 206/520 at step 7 use the same F1_Throw tags that
                // ActionBeforeOpenFunctionPanel writes when it refuses to open the panel.
                if (GetTutorialState() == 7)
                {
                    Tut_3_06_02();
                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Throw;
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Throw;
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            // MERS repeats these throw rules for the shared stage IDs, with no program-type split.
            if (chosen_stageID == 50)
            {
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageOneState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_1N_Throw;
                        }
                        else
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10101_2N_Throw;
                        }
                    }
                }
            }
            else if (chosen_stageID == 87)
            {
                if (actionType == CommandDetails.CommandActions.Up)
                {
                    //記錄上移看是在什麼教學流程下觸發跟做哪些變更
                    if (GetLevelOneStageThreeState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_1N_Throw;
                        }
                        else
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_10103_2N_Throw;
                        }
                    }
                }
            }
            else if (chosen_stageID == 105)
            {
                if (GetTutorialState() == 2)
                {
                    Tut_2_05_02();
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Throw;
                }
                else if (GetTutorialState() == 3)
                {
                    Tut_2_05_02();
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Throw;
                }
            }
            else if (chosen_stageID == 155)
            {
                if (actionType == CommandDetails.CommandActions.Forward)
                {
                    if (GetLevelOneStageOneState() == 1)
                    {
                        if (currPanel_ActionBlockCnt == 0)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_1F_Throw;
                        }
                        else if (currPanel_ActionBlockCnt == 1)
                        {
                            temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20101_2F_Throw;
                        }
                    }
                }
            }
            else if (chosen_stageID == 157)
            {
                if (GetLevelOneStageThreeState() == 1)
                {
                    if (actionType == CommandDetails.CommandActions.RotateLeft)
                    {
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Throw;
                    }
                    else if (actionType == CommandDetails.CommandActions.Forward)
                    {
                        temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_20103_2F_Throw;
                    }
                }
            }
            else if (chosen_stageID == 182)
            {
                if (GetTutorialState() == 3)
                {
                    Tut_3_04_01();
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Throw;
                }
            }
            else if (chosen_stageID == 206)
            {
                if (GetTutorialState() == 7)
                {
                    Tut_3_06_02();
                    temp_SelectMoveStepWhichMethod = MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Throw;
                }
            }
        }

        // At most one entry is logged per call, whichever branch picked it.
        if (temp_SelectMoveStepWhichMethod != MicroBehaviourEnum.Tutorial.None)
            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(temp_SelectMoveStepWhichMethod);
    }

    /// <summary>
    /// Runs before the run/stop command; only LearningCenter stages react. No step is checked here,
    /// so stage 289 advances its step on every press. Stages 155 and 156 reuse the start-button
    /// handlers of stages 50/363 and 86/364, and stages 299 and 10 both re-run Tut_1_07_02.
    /// </summary>
    public void ActionBeforeRunStopCommand()
    {
        int chosen_stageID = Singleton<AccountManager>.Instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 289)
            {
                AddTutorialState();
                Tut_E_01_01();
            }
            else if (chosen_stageID == 299)
            {
                Tut_1_07_02();
            }
            else if (chosen_stageID == 50 || chosen_stageID == 363)
            {
                LevelOneStageOneTutorialStartButtonClick();
            }
            else if (chosen_stageID == 86 || chosen_stageID == 364)
            {
                LevelOneStageTwoTutorialStartButtonClick();
            }
            else if (chosen_stageID == 10)
            {
                Tut_1_07_02();
            }
            else if (chosen_stageID == 155)
            {
                LevelOneStageOneTutorialStartButtonClick();
            }
            else if (chosen_stageID == 156)
            {
                LevelOneStageTwoTutorialStartButtonClick();
            }
        }
    }

    /// <summary>
    /// Runs before the reset command, in LearningCenter mode only. Stage 289 at step 10 writes its
    /// reset log directly, without the temporary tag, then advances and re-runs Tut_E_01_01.
    /// </summary>
    public void ActionBeforeResetCommand()
    {
        LCEnum.ProgramType chosen_PgmType = Singleton<AccountManager>.Instance.LCSelectedProgramType;
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 289)
            {
                if (GetTutorialState() == 10)
                {
                    if (chosen_PgmType == LCEnum.ProgramType.Explorer)
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip5_Reset);
                    else if (chosen_PgmType == LCEnum.ProgramType.HourOfCode)
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip5_Reset);

                    AddTutorialState();
                    Tut_E_01_01();
                }
            }
            else if (chosen_stageID == 87 || chosen_stageID == 365)
            {
                // Stages 87/365 and 157 call UpdateTutorialState only while the
                // level-one-stage-three state is exactly 2; any other state leaves reset without
                // tutorial effect.
                if (GetLevelOneStageThreeState() == 2)
                {
                    UpdateTutorialState();
                }
            }
            else if (chosen_stageID == 157)
            {
                if (GetLevelOneStageThreeState() == 2)
                {
                    UpdateTutorialState();
                }
            }
        }
    }

    /// <summary>
    /// Runs after the playback speed changes. Stage 290 advances on every change with no step
    /// check. The other stages log a fast-forward entry at step 3 and re-run their routine without
    /// advancing the step.
    /// </summary>
    public void ActionAfterChangeSpeed()
    {
        int chosen_stageID = Singleton<AccountManager>.Instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 290)
            {
                AddTutorialState();
                Tut_E_01_02();
            }
            else if (chosen_stageID == 88 || chosen_stageID == 366)
            {
                if (GetTutorialState() == 3)
                {
                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10104_Tip02_FF);
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip02_FF);

                    Tut_1_01_04();
                }
            }
            else if (chosen_stageID == 8)
            {
                if (GetTutorialState() == 3)
                {
                    // Stage 8 writes a single FF tag with no program-type check.
                    Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20104_Tip02_FF);
                    Tut_2_01_04();
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (chosen_stageID == 88)
            {
                if (GetTutorialState() == 3)
                {
                    Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10104_Tip02_FF);
                    Tut_1_01_04();
                }
            }
        }
    }

    /// <summary>
    /// Remembers the block just created by a drag as TempLoopForTutorial when the panel is empty at
    /// the matching stage and step. ActionBeforeAddToContainer can then hide that block when the
    /// next placement is refused. A null object returns at once, and unmatched cases leave the
    /// previous value in place.
    /// </summary>
    public void ActionBeforeReleaseActionBlock(GameObject createdObject)
    {
        if (createdObject == null){

            return;
        }

        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        int currPanel_ActionBlockCnt = commandManager.GetCurrentMainPanelCommandCount();
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 11)
            {
                if (currPanel_ActionBlockCnt == 0 && GetTutorialState() == 1)
                {
                    TempLoopForTutorial = createdObject;
                }
            }
            else if (chosen_stageID == 105 || chosen_stageID == 440)
            {
                if (currPanel_ActionBlockCnt == 0 && GetTutorialState() == 2)
                {
                    TempLoopForTutorial = createdObject;
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (chosen_stageID == 105)
            {
                if (currPanel_ActionBlockCnt == 0 && GetTutorialState() == 2)
                {
                    TempLoopForTutorial = createdObject;
                }
            }
            else if (chosen_stageID == 119)
            {
                // The MERS stages 119, 164 and 181 record the block whenever the panel is empty,
                // without a step check; these are stages named in the loop-placement check of the
                // add hook.
                if (currPanel_ActionBlockCnt == 0)
                {
                    TempLoopForTutorial = createdObject;
                }
            }
            else if (chosen_stageID == 164)
            {
                if (currPanel_ActionBlockCnt == 0)
                {
                    TempLoopForTutorial = createdObject;
                }
            }
            else if (chosen_stageID == 181)
            {
                if (currPanel_ActionBlockCnt == 0)
                {
                    TempLoopForTutorial = createdObject;
                }
            }
        }
    }

    /// <summary>
    /// Runs after a dragged block sticks into a container. In LearningCenter mode it advances the
    /// step for the listed stage and step pairs and re-runs the stage routine; in MERS it handles
    /// stage 97's ordering rule.
    /// </summary>
    public void ActionAfterStickToContainer(GameObject draggingObject)
    {
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        int currPanel_ActionBlockCnt = commandManager.GetCurrentMainPanelCommandCount();
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            LCEnum.ProgramType chosen_PgmType = Singleton<AccountManager>.Instance.LCSelectedProgramType;
            if (chosen_stageID == 11)
            {
                // Both step 1 (the Loop) and step 2 (the block inside it) advance stage 11, so two
                // successful sticks move it from step 1 to step 3.
                if (GetTutorialState() == 1 || GetTutorialState() == 2)
                {
                    AddTutorialState();
                    Tut_1_07_03();
                }
            }
            else if (chosen_stageID == 360)
            {
                if (GetTutorialState() == 3)
                {
                    AddTutorialState();
                    Tut_1_08_01();
                }
            }
            else if (chosen_stageID == 105 || chosen_stageID == 440)
            {
                // Steps 2 and 3 both advance stages 105/440, but only the step-2 stick writes the
                // LP_Put log.
                if (GetTutorialState() == 2 || GetTutorialState() == 3)
                {
                    if (GetTutorialState() == 2)
                    {
                        if (chosen_PgmType == LCEnum.ProgramType.FullVersion)
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Put);
                        else if (chosen_PgmType == LCEnum.ProgramType.LearningKit)
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_LP_Put);
                    }

                    AddTutorialState();
                    Tut_2_05_02();
                }
            }
            else if (chosen_stageID == 182 || chosen_stageID == 495)
            {
                if (GetTutorialState() == 3)
                {
                    AddTutorialState();
                    Tut_3_04_01();
                }
            }
            else if (chosen_stageID == 206 || chosen_stageID == 520)
            {
                // Step 7 of stages 206/520 advances here; at that same step
                // ActionBeforeOpenFunctionPanel refuses to open the function panel.
                if (GetTutorialState() == 7)
                {
                    AddTutorialState();//App獨有的教學流程 password輸入惆廚會有 面板開啟 與 拖入loop兩個動作 因此拖入loop的動作要等用戶輸入完密碼並關閉密碼面板後才會有正常回應
                    Tut_3_06_02();
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (chosen_stageID == 97) 
            {
                if (GetLevelOneStageThirteenState() == 1)
                {
                    // At state 1 a block that lands first in its parent moves the state to 2. Any
                    // other position is forced to sibling index 1, the second place in the
                    // parent's child order, and the state stays at 1.
                    if (draggingObject.transform.GetSiblingIndex()==0)
                    {
                        SetLevelOneStageThirteenState(2);
                    }
                    else
                        draggingObject.transform.SetSiblingIndex(1);
                }
            }
        }
            

    }

    /// <summary>
    /// Returns whether the function panel may open. Once GetIsTutorialFlowCompleted is true it
    /// always allows it, and only the FunctionOne panel is ever refused.
    /// </summary>
    public bool ActionBeforeOpenFunctionPanel(CommandManagerDetails.PanelType panelType)
    {
        if (GetIsTutorialFlowCompleted())
            return true;

        bool isPanelCanBeOpen = true;
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;

        if (panelType == CommandManagerDetails.PanelType.FunctionOne)
        {
            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
            {
                if (chosen_stageID == 206 || chosen_stageID == 520)
                {
                    // At step 7 the panel stays shut: the routine re-runs and the F1_Throw entry
                    // is logged, the same one the removal hook writes for these stages.
                    if (GetTutorialState() == 7)
                    {
                        Tut_3_06_02();

                        if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Throw);
                        else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Throw);

                        isPanelCanBeOpen = false;
                    }
                }
            }
            else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
            {
                if (chosen_stageID == 206)
                {
                    // MERS stage 206 uses its own state: at 3 it moves to 4, runs the routine and
                    // lets the panel open; at 8 it runs the routine and refuses.
                    if (GetLevelTwoStageFiftyTwoState() == 3)
                    {
                        SetLevelTwoStageFiftyTwoState(4);
                        LevelTwoStageFiftyTwo();
                    }
                    else if (GetLevelTwoStageFiftyTwoState() == 8)
                    {
                        LevelTwoStageFiftyTwo();
                        isPanelCanBeOpen = false;
                    }
                }
            }
        }

        return isPanelCanBeOpen;
    }

    /// <summary>
    /// Runs before a non-main panel closes. Unlike most hooks it does not check GameMode, so a
    /// stage ID of 206 at step 5 advances in any mode. Closing FunctionOne at step 5 moves stages
    /// 206/520 on toward the step-7 rules above.
    /// </summary>
    public void ActionBeforeCloseNonMainPanel(CommandManagerDetails.PanelType panelType)
    {
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        if (panelType == CommandManagerDetails.PanelType.FunctionOne)
        {
            if (chosen_stageID == 206 || chosen_stageID == 520)
            {
                if (GetTutorialState() == 5)
                {
                    AddTutorialState();
                    Tut_3_06_02();
                }
            }
        }
    }

    /// <summary>
    /// Only MERS stage 206 reacts, re-running LevelTwoStageFiftyTwo when its state is 7; the state
    /// itself is not changed here.
    /// </summary>
    public void ActionBeforeShowMainPanel()
    {
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (chosen_stageID == 206)
            {
                if (GetLevelTwoStageFiftyTwoState() == 7)
                {
                    LevelTwoStageFiftyTwo();
                }
            }
        }
        
    }

    /// <summary>
    /// Runs before an If container opens. isShowActionBlockInPanel is never reassigned, so every
    /// path returns true; the hook only drives tutorial side effects. Stage 81 advances from step
    /// 1, and stages 184/497 at step 2 re-run Tut_3_04_03 and log by program type.
    /// </summary>
    public bool ActionBeforeOpenIfContainer()
    {
        bool isShowActionBlockInPanel = true;
        int chosen_stageID = Singleton<AccountManager>.instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (chosen_stageID == 81)
            {
                if (GetTutorialState() == 1)
                {
                    AddTutorialState();
                    Tut_1_08_03();
                    // The early returns give the same true value as falling through to the end.
                    return isShowActionBlockInPanel;
                }
            }
            else if (chosen_stageID == 184 || chosen_stageID == 497)
            {
                if (GetTutorialState() == 2)
                {
                    Tut_3_04_03();
                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                    {
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30403_Tip01_IF);
                        return isShowActionBlockInPanel;
                    }
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                    {
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1203_Tip01_IF);
                        return isShowActionBlockInPanel;
                    }
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (chosen_stageID == 184)
            {
                // MERS stage 184 re-runs the routine at step 2 without logging.
                if (GetTutorialState() == 2)
                {
                    Tut_3_04_03();
                }
            }
        }
        return isShowActionBlockInPanel;
    }

}
