/*
 * Drives the step-by-step in-game tutorials, with one public method per tutorial. Each method
 * reads the shared tutorialState counter and runs only the branch for the current step. A step
 * either shows a localized tip in the tutorial panel, or shows a hand hint or animation and
 * disables or enables the run button. Text steps, and a few hint steps, advance tutorialState by
 * one so the next call runs the next branch. Other branches leave it unchanged, and repeated calls
 * replay the same step. Tip events are logged to MicroBehaviourManager by program type, and the
 * last step calls SetTutorialFlowCompleted.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LCInGameTutorial : MonoBehaviour
{
    /// <summary>
    /// Seven-step flow in which tip panels alternate with hand hints. Explorer and FullVersion each
    /// use their own text keys and log entries. Any other program type gets the FullVersion text
    /// with no log entry. Waiting steps 2 and 4 do not advance tutorialState, so the call that ends
    /// them finds the same value and reuses the hint.
    /// </summary>
    public void Tut_1_07_02()
    {
        // Step 1 only shows the opening tip and moves the state to 2. It does not change the run
        // button or the arrow.
        if (tutorialState == 1)
        {
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0201_Tip2);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_02_01_2"));
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10702_Tip02);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_ONE"));
            }
            else
            {
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_ONE"));
            }
            TutorialManager.instance.OpenTutorialPanel();
            tutorialState += 1;
        }
        else if (tutorialState == 2)
        {
            // The run button stays disabled from here until step 6, so the player cannot start the
            // program in the middle of the tutorial. The hand is shown but tutorialState stays at
            // 2, so a repeat call only re-runs these three lines.
            runButton.GetComponent<Button>().enabled = false;
            SetTutorialArrowIsActive(false,0);
            levelTwoStageTenLoopHand.SetActive(true);
        }
        else if (tutorialState == 3)
        {
            // The _LP entry logged here is for the tip from step 1. The next tip's entry is logged
            // only after the panel opens and the state moves to 4.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0201_Tip2_LP);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_02_01_3"));
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10702_Tip02_LP);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_TWO"));
            }
            else
            {
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_TWO"));
            }
            // Hide the hand from step 2 before the panel opens, so the hint and the tip never show
            // together.
            levelTwoStageTenLoopHand.SetActive(false);
            TutorialManager.instance.OpenTutorialPanel();
            tutorialState += 1;
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0201_Tip3);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10702_Tip03);
            }
        }
        else if (tutorialState == 4)
        {
            // Waiting step: the second hand object is shown and tutorialState stays at 4.
            levelTwoStageNineHandObject2.SetActive(true);
        }
        else if (tutorialState == 5)
        {
            // Same pattern as step 3, one tip later. The _LP log closes the step-3 tip, and the
            // Tip4 log comes after the state moves to 6.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0201_Tip3_LP);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_02_01_4"));
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10702_Tip03_LP);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_THREE"));
            }
            else
            {
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_THREE"));
            }

            levelTwoStageNineHandObject2.SetActive(false);
            TutorialManager.instance.OpenTutorialPanel();
            tutorialState += 1;
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_E0201_Tip4);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10702_Tip04);
            }
        }
        else if (tutorialState == 6)
        {
            // Handing control back means the button component, its animator and the start hand are
            // all turned on together. Step 7 turns the animator and the hand off again, but leaves
            // the button enabled.
            runButton.GetComponent<Button>().enabled = true;
            runButtonAnimator.enabled = true;
            levelOneStartHand.SetActive(true);
            tutorialState += 1;
        }
        else if (tutorialState == 7)
        {
            // The final step does not increment tutorialState. Calling again while it is still 7
            // repeats this branch and calls SetTutorialFlowCompleted again.
            runButtonAnimator.enabled = false;
            levelOneStartHand.SetActive(false);
            SetTutorialFlowCompleted();
        }
    }

    /// <summary>
    /// Three steps. Steps 1 and 2 only play hand animations on levelTwentyOneObject and never
    /// advance the state. Step 3 shows the closing tip and completes the flow.
    /// </summary>
    public void Tut_1_07_03()
    {
        if (tutorialState == 1)
        {
            levelTwentyOneObject.SetActive(true);
            // In Animator.Play, layer -1 lets Unity find the state on any layer, and normalized
            // time 0 restarts the clip. A repeat call therefore replays the hint from the start
            // rather than resuming it.
            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
        }
        else if (tutorialState == 2)
        {
            // TempLoopForTutorial may be unassigned, so it is hidden only when it exists. The
            // shared hand object is then reused for the next animation.
            if (TempLoopForTutorial != null)
            {
                TempLoopForTutorial.SetActive(false);
            }
            levelTwentyOneObject.SetActive(true);
            levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTen2", -1, 0);
        }
        else if (tutorialState == 3)
        {
            levelTwentyOneObject.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYONE_TWO"));
            TutorialManager.instance.OpenTutorialPanel();
            // The state moves to 4 before completion, and no branch handles 4. Later calls
            // therefore do nothing.
            tutorialState += 1;
            SetTutorialFlowCompleted();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10703_Tip02);
        }
    }

    /// <summary>
    /// Five tip steps, plus an else branch that ends the flow. The else catches every value other
    /// than 1 to 5, including 0 and anything past 5. Each call there re-enables the run button,
    /// increments tutorialState again and calls SetTutorialFlowCompleted again.
    /// </summary>
    public void Tut_1_08_01()
    {
        if (tutorialState == 1)
        {
            // In this method the state is incremented before the text is set. A tip shown at step
            // N leaves the state at N+1 for the next call.
            tutorialState += 1;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_TWO"));
            TutorialManager.instance.OpenTutorialPanel();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10801_Tip02);

        }
        else if (tutorialState == 2)
        {
            tutorialState += 1;
            // From step 2 the arrow is hidden, the background is dimmed and the run button is
            // disabled. The button stays off until the else branch turns it back on.
            SetTutorialArrowIsActive(false, 0);
            AddTutorialBackgroundDim();
            runButton.GetComponent<Button>().enabled = false;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_THREE"));
            TutorialManager.instance.OpenTutorialPanel();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10801_Tip03);
        }
        else if (tutorialState == 3)
        {
            // Waiting step: the animation replays on every call while the state stays at 3.
            levelTwentyOneObject.SetActive(true);
            levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTwentyEight", -1, 0);
        }
        else if (tutorialState == 4)
        {
            // The put event is logged before the state changes, so it is recorded against the
            // step-3 animation that just ended. Tip04 is logged after the new panel opens.
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10801_Tip03_TL_Put);
            tutorialState += 1;
            levelTwentyOneObject.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_08_01_4"));
            TutorialManager.instance.OpenTutorialPanel();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10801_Tip04);
        }
        else if (tutorialState == 5)
        {
            // Example: a call at 5 shows the tip and leaves 6. The next call then falls into the
            // else branch and finishes the flow.
            tutorialState += 1;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_08_01_5"));
            TutorialManager.instance.OpenTutorialPanel();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10801_Tip05);
        }
        else
        {
            runButton.GetComponent<Button>().enabled = true;
            tutorialState += 1;
            SetTutorialFlowCompleted();
        }
    }

    /// <summary>
    /// Two separate if statements are used rather than else-if. Step 1 never changes tutorialState,
    /// so both bodies can never run in one call. This flow ends at 3 without calling
    /// SetTutorialFlowCompleted.
    /// </summary>
    public void Tut_1_08_03()
    {
        if (tutorialState == 1)
        {
            // The run button is locked while the hand is shown. Step 2 unlocks it, and repeat
            // calls at 1 just re-apply the lock.
            runButton.GetComponent<Button>().enabled = false;
            levelTwoStageNineHandObject.SetActive(true);
        }
        if (tutorialState == 2)
        {
            runButton.GetComponent<Button>().enabled = true;
            levelTwoStageNineHandObject.SetActive(false);
            tutorialState += 1;
        }
    }

    /// <summary>
    /// Three steps: a tip, a fast-forward hand hint, then a closing tip that completes the flow.
    /// This method logs nothing for program type and runs the same way for every type.
    /// </summary>
    public void Tut_2_01_04()
    {
        if (tutorialState == 1)
        {
            SetTutorialArrowIsActive(false, 0);
            tutorialState += 1;
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_04_2"));
            TutorialManager.instance.OpenTutorialPanel();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20104_Tip02);
        }
        else if (tutorialState == 2)
        {
            // Unlike most hint steps in this file, this one advances right away, to 3. The next
            // call hides the hand, whatever the player did.
            fastForwardx1HandGameObject.SetActive(true);
            tutorialState += 1;
        }
        else if (tutorialState == 3)
        {
            // Completion is called after the state moves to 4, and no branch handles 4. Later
            // calls are therefore ignored.
            fastForwardx1HandGameObject.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_04_3"));
            TutorialManager.instance.OpenTutorialPanel();
            tutorialState += 1;
            SetTutorialFlowCompleted();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20104_Tip03);
        }
    }

    /// <summary>
    /// One-shot flow. From state 1 it hides the swipe hint, dims the background, shows the tip and
    /// completes, all in one call. Any other state does nothing.
    /// </summary>
    public void Tut_2_01_05()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
            swipeAnimation.SetActive(false);
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_102_2"));
            TutorialManager.instance.OpenTutorialPanel();
            SetTutorialFlowCompleted();
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20105_Tip02);
        }
    }

    /// <summary>
    /// One-shot setup: only the arrow is hidden and the background dimmed, and the state moves to
    /// 2. It opens no panel and does not call SetTutorialFlowCompleted.
    /// </summary>
    public void Tut_2_03_03()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
            SetTutorialArrowIsActive(false, 0);
            AddTutorialBackgroundDim();
        }
    }

    /// <summary>
    /// Eight steps. Log entries are split between FullVersion and LearningKit. Any other program
    /// type still sees every text and hint but logs nothing. Steps 2, 3, 5 and 7 are waiting steps
    /// that never advance the state.
    /// </summary>
    public void Tut_2_05_02()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
            SetTutorialArrowIsActive(false, 0);
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_05_02_2"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip02);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02);
            }
        }
        else if (tutorialState == 2)
        {
            // The run button is disabled here and stays off until step 8. Step 3 plays the next
            // clip on the same object, so the hand moves from the 2a clip to the 2b_1 clip.
            runButton.GetComponent<Button>().enabled = false;
            levelTwentyOneObject.SetActive(true);
            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
        }
        else if (tutorialState == 3)
        {
            levelTwentyOneObject.SetActive(true);
            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2b_1", -1, 0);
        }
        else if (tutorialState == 4)
        {
            // The put event for the step-3 drag is logged before the state moves from 4 to 5. The
            // Tip03 entry follows after the panel opens.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Put);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_TR_Put);
            }
            tutorialState += 1;
            levelTwentyOneObject.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_05_02_3"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip03);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip03);
            }
        }
        else if (tutorialState == 5)
        {
            // Waiting step: the first loop hand is shown, and step 6 hides it.
            levelTwoStageTenLoopHand.SetActive(true);
        }
        else if (tutorialState == 6)
        {
            // Same shape as step 4: log the _LP entry for the previous tip, advance to 7, swap the
            // hint for the next tip, then log Tip04.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip03_LP);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip03_LP);
            }
            tutorialState += 1;
            levelTwoStageTenLoopHand.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGENINE_TWO"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip04);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip04);
            }
        }
        else if (tutorialState == 7)
        {
            // This uses a second loop hand object, which is separate from the one shown at step 5.
            levelTwoStageTenLoopHand2.SetActive(true);
        }
        else if (tutorialState == 8)
        {
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip04_LP);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip04_LP);
            }
            // The last step re-enables the run button before opening the final tip. Completion is
            // then called while the state is already 9, and no branch handles 9.
            tutorialState += 1;
            levelTwoStageTenLoopHand2.SetActive(false);
            runButton.GetComponent<Button>().enabled = true;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_05_02_5"));
            TutorialManager.instance.OpenTutorialPanel();
            SetTutorialFlowCompleted();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20502_Tip05);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip05);
            }
        }
    }

    /// <summary>
    /// Same one-shot setup as Tut_2_03_03: hide the arrow, dim the background and advance to 2. It
    /// shows no text and does not complete the flow.
    /// </summary>
    public void Tut_2_05_03()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
            SetTutorialArrowIsActive(false, 0);
            AddTutorialBackgroundDim();
        }
    }

    /// <summary>
    /// Single-step flow. It completes in the same call that opens its only tip. Program types other
    /// than FullVersion and LearningKit still see the tip but log nothing.
    /// </summary>
    public void Tut_2_07_02()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
            SetTutorialArrowIsActive(false, 0);
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTYFIVE_TWO"));
            TutorialManager.instance.OpenTutorialPanel();
            SetTutorialFlowCompleted();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20702_Tip02);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0902_Tip02);
            }
        }
    }

    /// <summary>
    /// Five steps, built like Tut_1_08_01. Steps 1, 2, 4 and 5 each advance once. Step 3 replays
    /// its animation until the state changes. Step 5 is an explicit branch rather than a catch-all.
    /// </summary>
    public void Tut_3_04_01()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_01_2"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30401_Tip02);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip02);
            }
        }
        else if (tutorialState == 2)
        {
            // The arrow is hidden and the background dimmed only from step 2 on, so the step-1 tip
            // appears without the dim.
            tutorialState += 1;
            SetTutorialArrowIsActive(false, 0);
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_01_3"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30401_Tip03);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03);
            }
        }
        else if (tutorialState == 3)
        {
            // The run button is disabled during the drag animation. Step 5 is the only place this
            // method turns it back on.
            runButton.GetComponent<Button>().enabled = false;
            levelTwentyOneObject.SetActive(true);
            levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTwentyEight", -1, 0);
        }
        else if (tutorialState == 4)
        {
            // The put log is recorded before the increment, matching the order used in Tut_2_05_02
            // and Tut_1_08_01.
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Put);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03_TL_Put);
            }
            tutorialState += 1;
            levelTwentyOneObject.SetActive(false);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_01_4"));
            TutorialManager.instance.OpenTutorialPanel();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30401_Tip04);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip04);
            }
        }
        else if (tutorialState == 5)
        {
            // The final step enables the run button, shows the closing tip and completes. The
            // state is left at 6, which no branch handles.
            tutorialState += 1;
            runButton.GetComponent<Button>().enabled = true;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_01_5"));
            TutorialManager.instance.OpenTutorialPanel();
            SetTutorialFlowCompleted();
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_30401_Tip05);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip05);
            }
        }
    }

    /// <summary>
    /// Step 1 only advances the counter, with no visible change. Step 2 hides the hand, moves to 3,
    /// and passes false to commandManager.SetStartButton. This flow never calls
    /// SetTutorialFlowCompleted.
    /// </summary>
    public void Tut_3_04_03()
    {
        if (tutorialState == 1)
        {
            tutorialState += 1;
        }
        else if (tutorialState == 2)
        {
            levelTwoStageNineHandObject.SetActive(false);
            tutorialState += 1;
            commandManager.SetStartButton(false);
        }
    }
}
