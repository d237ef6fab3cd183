/*
 * Drives in-game tutorial steps with a shared tutorialState counter. Each Tut_ method branches on
 * the current state and either advances it, showing localized text through TutorialManager and
 * logging a tip through MicroBehaviourManager, or only shows a hand, animation or button and
 * leaves the state as it is. The log entry chosen depends on the selected program type.
 * SetTutorialArrowIsActive places the pointing arrow using per-program, per-stage position tables,
 * and the steps call it. ActionBeforeActionBlockMovement hides tutorial helpers for the current
 * stage when a command action comes in, and for stage 206 or 520 at one step it runs Tut_3_06_02
 * itself. GetIsDisableOpeningAnimByTutorial is a static lookup by stage ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class LCInGameTutorial : MonoBehaviour
{
    /// <summary>
    /// Moves the function-panel tutorial forward one step per call, branching on tutorialState from
    /// 1 to 9. Steps 1–4, 6, 8 and 9 raise the state. Steps 5 and 7 only show a hand or an
    /// animation and leave the state unchanged, so calling again at those states repeats the same
    /// display. Each text step sets the localized text, opens the panel and logs a tip, but only
    /// for FullVersion or LearningKit; other program types get no log entry. A state outside 1–9
    /// matches no branch, and the call does nothing.
    /// </summary>
    public void Tut_3_06_02()
    {
        if (tutorialState == 1)
        {
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_TWO"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip02, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip02, true);
            }
            
        }
        else if (tutorialState == 2)
        {
            tutorialState++;
            // Step 2 swaps the pointing arrow for the first hand object and moves to state 3,
            // where the next call logs the F1 entry.
            SetTutorialArrowIsActive(false);
            levelTwoStageFiftyTwoHand.SetActive(true);
        }
        else if (tutorialState == 3)
        {
            // The F1 entry is logged before the state changes, and the Tip03 entry after the panel
            // opens, so the two are recorded in that order.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip02_F1, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip02_F1, true);
            }

            tutorialState++;
            levelTwoStageFiftyTwoHand.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_THREE"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip03, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip03, true);
            }
        }
        else if (tutorialState == 4)
        {
            tutorialState++;
            // Step 4 removes the background dim before showing the next text.
            RemoveTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_FOUR"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip04, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip04, true);
            }
        }
        else if (tutorialState == 5)
        {
            // Step 5 only activates the second hand and does not raise the state, so another call
            // at state 5 just activates it again.
            levelTwoStageFiftyTwoHand2.SetActive(true);
        }
        else if (tutorialState == 6)
        {
            // At step 6 the X-suffixed tip is logged first; then the hand is hidden and the state
            // moves to 7.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip04_X, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip04_X, true);
            }
            levelTwoStageFiftyTwoHand2.SetActive(false);
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_FIVE"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip05, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05, true);
            }
        }
        else if (tutorialState == 7)
        {
            levelTwentyOneObject.SetActive(true);
            // Plays the named clip from its start. Layer -1 lets the Animator find the state by
            // name on any layer, and normalized time 0 restarts the clip even if it is already
            // playing. The state stays at 7.
            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2c_function", -1, 0);
        }
        else if (tutorialState == 8)
        {
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Put, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Put, true);
            }

            tutorialState++;
            levelTwentyOneObject.SetActive(false);
            // Index 1 picks the second stored arrow position for this stage. The stage's list in
            // the selected table needs at least two entries, or the list indexer throws.
            SetTutorialArrowIsActive(true, 1);
            RemoveTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_SIX"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30602_Tip06, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip06, true);
            }
        }
        else if (tutorialState == 9)
        {
            // The last step hides the arrow, dims the background again, moves the state to 10 and
            // marks the flow completed. Any later call finds no matching branch and does nothing.
            tutorialState++;
            SetTutorialArrowIsActive(false);
            AddTutorialBackgroundDim();

            SetTutorialFlowCompleted();
        }
    }

    /// <summary>
    /// Runs the first-stage tutorial for Explorer and HourOfCode, stepping on tutorialState from 1
    /// to 11. States 1, 2, 4, 6, 8 and 10 only show a hand, an animation or a button and keep the
    /// state. States 3, 5, 7, 9 and 11 raise it, show a localized text and log a tip for those two
    /// program types.
    /// </summary>
    public void Tut_E_01_01()
    {
        if (tutorialState == 1)
        {
            // States 1 and 2 use the same levelOneTutorialHand but play different clips.
            levelOneTutorialHand.SetActive(true);
            levelOneHandAnimator.Play("Tutorial_MainHand_L1S1", -1, 0);
        }
        else if (tutorialState == 2)
        {
            levelOneTutorialHand.SetActive(true);
            levelOneHandAnimator.Play("Tutorial_LC_E_01_01_2", -1, 0);
        }
        else if (tutorialState == 3)
        {
            levelOneTutorialHand.SetActive(false);
            tutorialState++;
            goodHandObject.SetActive(true);
            SetTutorialArrowIsActive(true);
            RemoveTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_2"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip2, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip2, true);
            }
        }
        else if (tutorialState == 4)
        {
            goodHandObject.SetActive(false);
            SetTutorialArrowIsActive(false);

            // State 4 turns on only the run button's Button component and its animator; the button
            // GameObject's active flag is left untouched here.
            runButton.GetComponent<Button>().enabled = true;
            runButtonAnimator.enabled = true;
        }
        else if (tutorialState == 5)
        {
            // State 5 disables the run button as a component and as a GameObject, and stops its
            // animator, before moving to state 6.
            runButton.GetComponent<Button>().enabled = false;
            runButton.SetActive(false);
            runButtonAnimator.enabled = false;
            levelOneStartHand.SetActive(false);
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_3"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip3, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip3, true);
            }
        }
        else if (tutorialState == 6)
        {
            // State 6 enables the stop button's Button component and uses runButtonAnimator and
            // the start hand as the visual cue.
            stopButton.GetComponent<Button>().enabled = true;
            runButtonAnimator.enabled = true;
            levelOneStartHand.SetActive(true);
            
        }
        else if (tutorialState == 7)
        {
            runButtonAnimator.enabled = false;
            levelOneStartHand.SetActive(false);
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_4"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4, true);
            }

        }
        else if (tutorialState == 8)
        {
            levelOneTutorialHand.SetActive(true);
            levelOneHandAnimator.Play("Tutorial_LC_E_01_01_7", -1, 0);
        }
        else if (tutorialState == 9)
        {
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4_TR_Throw, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4_TR_Throw, true);
            }

            levelOneTutorialHand.SetActive(false);
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_5"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip5, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip5, true);
            }
        }
        else if (tutorialState == 10)
        {
            // State 10 shows the reset button and its hand, then waits without raising the state.
            resetButton.SetActive(true);
            resetButtonHand.SetActive(true);

            
        }
        else if (tutorialState == 11)
        {
            resetButtonHand.SetActive(false);

            tutorialState++;
         
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_6"));
            TutorialManager.instance.OpenTutorialPanel();

            // Before finishing, the run button's GameObject and Button are turned back on with its
            // animator off, reversing state 5, and the stop button's Button is enabled, so both
            // controls end up enabled.
            runButtonAnimator.enabled = false;
            runButtonAnimator.gameObject.SetActive(true);
            runButton.SetActive(true);
            runButton.GetComponent<Button>().enabled = true;

            stopButton.GetComponent<Button>().enabled = true;
            // The flow is marked completed before the last tip is logged; the state ends at 12.
            SetTutorialFlowCompleted();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0101_Tip6, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip6, true);
            }
        }
    }
    /// <summary>
    /// Four-step tutorial on tutorialState. Steps 1 and 2 each raise the state and show a text:
    /// step 1 also hides the arrow and starts the swipe animation, and step 2 stops it. Step 3 only
    /// shows the fast-forward hand. Step 4 hides the hand, shows the final text and marks the flow
    /// completed, leaving the state at 5.
    /// </summary>
    public void Tut_E_01_02()
    {
        if (tutorialState == 1)
        {
            SetTutorialArrowIsActive(false);
            tutorialState++;
            swipeAnimation.SetActive(true);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_02_2"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0102_Tip2, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip2, true);
            }
        }
        else if (tutorialState == 2)
        {
            swipeAnimation.SetActive(false);
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_02_3"));
            TutorialManager.instance.OpenTutorialPanel();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0102_Tip3, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip3, true);
            }
        }
        else if (tutorialState == 3)
        {
            fastForwardx1HandGameObject.SetActive(true);
        }
        else if (tutorialState == 4)
        {
            tutorialState++;
            fastForwardx1HandGameObject.SetActive(false);

            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_02_4"));
            TutorialManager.instance.OpenTutorialPanel();

            SetTutorialFlowCompleted();

            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0102_Tip4, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip4, true);
            }
        }
    }

    /// <summary>
    /// Reports whether the opening animation is skipped, by checking
    /// AccountManager.instance.ChosenStageId against a fixed set of 26 stage IDs. Any other ID
    /// gives false, whatever the game mode or program type. Adding a stage needs only another case
    /// label.
    /// </summary>
    public static bool GetIsDisableOpeningAnimByTutorial()
    {
        bool ret = false;
        switch (AccountManager.instance.ChosenStageId)
        {
            case 50:
            case 363:
            case 86:
            case 364:
            case 87:
            case 365:
            case 98:
            case 421:
            case 155:
            case 156:
            case 157:
            case 105:
            case 440:
            case 182:
            case 495:
            case 206:
            case 520:
            case 97:
            case 102:
            case 119:
            case 161:
            case 163:
            case 164:
            case 181:
            case 42:
            case 107:
                ret = true;
                break;
            default:
                break;
        }

        return ret;
    }
    /// <summary>
    /// Moves the single tutorial arrow and shows or hides it. The position table is chosen by
    /// program type: Explorer, HourOfCode, FullVersion or LearningKit. Any other type leaves the
    /// table null. The stage's list is then indexed by indexOfArrowPos, which defaults to 0.
    /// </summary>
    public void SetTutorialArrowIsActive(bool isActive, int indexOfArrowPos = 0)
    {
        int currentStageId = AccountManager.Instance.ChosenStageId;
        Dictionary<int, List<Vector2>> singleTutArrowStageDict = null;

        if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
        {
            singleTutArrowStageDict = SINGLE_TUT_ARROW_STAGE_POS_DICT_EXPLORER;
        }
        else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
        {
            singleTutArrowStageDict = SINGLE_TUT_ARROW_STAGE_POS_DICT_HOC;
        }
        else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
        {
            singleTutArrowStageDict = SINGLE_TUT_ARROW_STAGE_POS_DICT_FULL;
        }
        else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
        {
            singleTutArrowStageDict = SINGLE_TUT_ARROW_STAGE_POS_DICT_LK;
        }

        // If there is no table or no entry for the stage, a warning is logged and the arrow is
        // hidden, even when isActive is true.
        if (singleTutArrowStageDict == null || !singleTutArrowStageDict.ContainsKey(currentStageId))
        {
            Debug.LogWarning("No pre-assigned pos for tut. arrow in this level. Set to be inactive.");
            singleArrowObject.SetActive(false);
            return;
        }

        // The position is applied even when hiding, so the arrow is already in place when it is
        // shown later. For example, SetTutorialArrowIsActive(true, 1) on a stage whose list holds
        // two Vector2 values moves the arrow to the second one and activates it. An index past the
        // end of the list throws.
        singleArrowObject.GetComponent<RectTransform>().anchoredPosition = singleTutArrowStageDict[currentStageId][indexOfArrowPos];
        singleArrowObject.SetActive(isActive);
    }

    /// <summary>
    /// Adjusts tutorial helpers for the current stage and game mode when given a command action. It
    /// returns true in every case but one: stages 206 or 520 in LearningCenter, or 206 in MERS, at
    /// tutorial state 3 while GetLevelTwoStageFiftyTwoState() is not 8. There it opens the
    /// FunctionOne panel, runs the next Tut_3_06_02 step and returns false. Game modes other than
    /// LearningCenter and MERS change nothing.
    /// </summary>
    public bool ActionBeforeActionBlockMovement(CommandDetails.CommandActions commandAction)
    {
        bool needReturn = true;
        int currentStageId = AccountManager.instance.ChosenStageId;
        // The main panel's command count is read once, up front. Only MERS stages 119, 164 and 181
        // use it, and each of them requires exactly one command.
        int numberOfClicksOnmainPanelLastTime = commandManager.GetCurrentMainPanelCommandCount();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            if (currentStageId == 289 || currentStageId == 289)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 50 || currentStageId == 363)
            {
                levelOneTutorialHand.SetActive(false);
            }

            else if (currentStageId == 87 || currentStageId == 365)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 11)
            {
                levelTwentyOneObject.SetActive(false);
                // For stage 11 the loop helper is shown only at tutorial state 2, and only when
                // the reference is set.
                if (GetTutorialState() == 2 && TempLoopForTutorial != null)
                {
                    TempLoopForTutorial.SetActive(true);
                }
            }
            else if (currentStageId == 360)
            {
                if (GetTutorialState() == 3)
                {
                    levelTwentyOneObject.SetActive(false);
                }
            }
            else if (currentStageId == 155)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 157)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 105 || currentStageId == 440)
            {
                levelTwentyOneObject.SetActive(false);
                // Stages 105 and 440 show the loop helper at tutorial state 3 instead of 2.
                if (GetTutorialState() == 3 && TempLoopForTutorial != null)
                {
                    TempLoopForTutorial.SetActive(true);
                }
            }
            else if (currentStageId == 182 || currentStageId == 495)
            {
                levelTwentyOneObject.SetActive(false);
            }
            else if (currentStageId == 206 || currentStageId == 520)
            {
                // A GetLevelTwoStageFiftyTwoState() of 8 takes priority: the helper object is
                // hidden and the tutorial state is not checked.
                if (GetLevelTwoStageFiftyTwoState() == 8)
                {
                    levelTwentyOneObject.SetActive(false);
                }
                else
                {
                    if (GetTutorialState() == 3)
                    {
                        // The FunctionOne panel is opened before Tut_3_06_02 runs, and this is the
                        // only path where needReturn becomes false.
                        commandManager.OpenNonMainPanel(CommandManagerDetails.PanelType.FunctionOne);
                        Tut_3_06_02();
                        needReturn = false;
                    }
                    else if (GetTutorialState() == 7)
                    {
                        levelTwentyOneObject.SetActive(false);
                    }
                }
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if (currentStageId == 50)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 87)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 106)
            {
                levelTwentyOneObject.SetActive(false);
                if (GetTutorialState() == 3 && TempLoopForTutorial != null)
                {
                    TempLoopForTutorial.SetActive(true);
                }
            }
            else if (currentStageId == 119)
            {
                levelTwentyOneObject.SetActive(false);
                // Example: at stage 119 with GetLevelOneStageThirtyFiveState() at 1, a Loop action
                // and one command already in the main panel, the loop helper is shown. With a
                // second command, another action, or state 2, it stays off, while
                // levelTwentyOneObject is turned off either way.
                if (GetLevelOneStageThirtyFiveState() < 2
                    && commandAction == CommandDetails.CommandActions.Loop && numberOfClicksOnmainPanelLastTime == 1 && TempLoopForTutorial != null)
                {
                    TempLoopForTutorial.SetActive(true);
                }
            }
            else if (currentStageId == 155)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 157)
            {
                levelOneTutorialHand.SetActive(false);
            }
            else if (currentStageId == 164)
            {
                levelTwentyOneObject.SetActive(false);
                // Stage 164 uses a different guard: GetLevelTwoStageTenState() must be below 3 and
                // the action must be Forward.
                if (GetLevelTwoStageTenState() < 3 && numberOfClicksOnmainPanelLastTime == 1
                    && commandAction == CommandDetails.CommandActions.Forward && TempLoopForTutorial != null)
                {
                    TempLoopForTutorial.SetActive(true);
                }
            }
            else if (currentStageId == 181)
            {
                levelTwentyOneObject.SetActive(false);
                // Stage 181 repeats the stage 119 check, including
                // GetLevelOneStageThirtyFiveState().
                if (GetLevelOneStageThirtyFiveState() < 2
                    && commandAction == CommandDetails.CommandActions.Loop && numberOfClicksOnmainPanelLastTime == 1 && TempLoopForTutorial != null)
                {
                    TempLoopForTutorial.SetActive(true);
                }
            }
            else if (currentStageId == 182)
            {
                levelTwentyOneObject.SetActive(false);
            }
            else if (currentStageId == 206)
            {
                // Same logic as LearningCenter stages 206 and 520, applied to stage 206 only.
                if (GetLevelTwoStageFiftyTwoState() == 8)
                {
                    levelTwentyOneObject.SetActive(false);
                }
                else
                {
                    if (GetTutorialState() == 3)
                    {
                        commandManager.OpenNonMainPanel(CommandManagerDetails.PanelType.FunctionOne);
                        Tut_3_06_02();
                        needReturn = false;
                    }
                    else if (GetTutorialState() == 7)
                    {
                        levelTwentyOneObject.SetActive(false);
                    }
                }
            }
        }

        // Every path reaches this return; only the stage 206/520 state-3 branches have set the
        // value to false.
        return needReturn;
    }
}
