/*
 * Chooses which in-game tutorial flag to raise when an action block is answered. It matches the
 * chosen stage id, the block's command action, a tutorial progress state and the selected program
 * type. Any unmatched combination, and any game mode other than Learning Center, yields
 * Tutorial.None.
 */
using UnityEngine;

public partial class LCInGameTutorial : MonoBehaviour {
    public MicroBehaviourEnum.Tutorial GetActionBlockAnswerMicroBehaviourTutorialFlag(LCActionBlocksAnswer actionBlockAnswer) {
        LCEnum.ProgramType programType = AccountManager.Instance.LCSelectedProgramType;
        int stageId = AccountManager.Instance.ChosenStageId;
        CommandDetails.CommandActions commandAction = actionBlockAnswer.GetCommandAction();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            if (stageId == 289) {
                // Applies only at tutorial state 8 with a RotateRight block. The returned flag
                // depends on the program type, and other types fall through to None.
                if (commandAction == CommandDetails.CommandActions.RotateRight && GetTutorialState() == 8) {
                    if (programType == LCEnum.ProgramType.Explorer) {
                        return MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4_TR_Get;
                    } else if (programType == LCEnum.ProgramType.HourOfCode) {
                        return MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4_TR_Get;
                    }
                }
            } else if (stageId == 86 || stageId == 364) {
                if (commandAction == CommandDetails.CommandActions.Down && GetLevelOneStageTwoState() <= 3) {
                    if (programType == LCEnum.ProgramType.FullVersion) {
                        return MicroBehaviourEnum.Tutorial.InGame_10102_1S_Get;
                    } else if (programType == LCEnum.ProgramType.LearningKit) {
                        return MicroBehaviourEnum.Tutorial.InGame_LK0102_1S_Get;
                    }
                }
            } else if (stageId == 6 || stageId == 418) {
                // Collect blocks count only while the tutorial state is exactly 1.
                if (commandAction == CommandDetails.CommandActions.Collect && GetTutorialState() == 1) {
                    if (programType == LCEnum.ProgramType.FullVersion) {
                        return MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Get;
                    } else if (programType == LCEnum.ProgramType.LearningKit) {
                        return MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Get;
                    }
                }
            } else if (stageId == 156) {
                // This stage returns the same flag for every program type, while the stage-two
                // state is 3 or less.
                if (commandAction == CommandDetails.CommandActions.RotateRight && GetLevelOneStageTwoState() <= 3) {
                    return MicroBehaviourEnum.Tutorial.InGame_20102_1TR_Get;
                }
            }
        }

        return MicroBehaviourEnum.Tutorial.None;
    }

    private bool specificLoopLock = true;
}
