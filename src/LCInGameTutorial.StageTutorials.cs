/*
 * Runs the step-by-step in-game tutorials, each tied to a chosen level key and stage id read from
 * AccountManager, with its progress kept in an int state field shared across the partial class.
 * Gameplay code calls a method on each relevant player action, and the current state picks the
 * step to run. A step shows or hides hand and arrow objects, plays hint clips, sets localized text
 * through LanguageManager and opens the TutorialManager panel, and usually increments the state so
 * the next call runs the next step. Some steps also log a tutorial event to MicroBehaviourManager,
 * choosing the FullVersion or LearningKit event by program type. Steps only run when the state
 * matches, so calls must arrive in order; the Tut_ methods share one tutorialState field and skip
 * the GameDataCtx.isShowTutorial check that the other methods make.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;


public partial class LCInGameTutorial : MonoBehaviour
{
    /// <summary>
    /// Handles each run-button click in this tutorial, branching on levelOneStageTwoTutorialState,
    /// which cycles through three enum values.
    /// </summary>
    public void LevelOneStageTwoTutorialStartButtonClick()
    {
        // With tutorials turned off, the click changes nothing here and the state is left as it
        // is.
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        // These values are read once per click, but the delayed coroutine reads AccountManager
        // again after its wait.
        LCEnum.ProgramType program = AccountManager.Instance.LCSelectedProgramType;
        int id = AccountManager.instance.ChosenStageId;


        // First click: logs the Run event, locks the stop button, hides the hand and defers the
        // state change to StageTwoStartButtonClickDelay.
        if (levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.KeyToBeClickedState)
        {

            // Ids 86 and 364 share one log pair chosen by program type, and any other program type
            // logs nothing. Id 156 logs regardless of program type, and any other id logs nothing
            // in this branch.
            if (id == 86 || id == 364)
            {
                if (program == LCEnum.ProgramType.FullVersion)
                {
                    MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_Tip01_Run, true);
                }
                else if (program == LCEnum.ProgramType.LearningKit)
                {
                    MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip01_Run, true);
                }
            }
            else if (id == 156)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_Tip01_Run, true);
            }
            // The stop button stays disabled for the 1.25 second wait, and
            // StageTwoStartButtonClickDelay turns it back on at its end.
            stopButton.enabled = false;
            runButtonAnimator.enabled = false;
            levelOneStartHand.SetActive(false);
            // The state does not change here, so until the wait ends it still reads
            // KeyToBeClickedState and another click re-enters this branch.
            StartCoroutine(StageTwoStartButtonClickDelay());
            return;

        }
        else if (levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.RunButtonNeedToBeClicked)
        {

            // Second click: logs Stop, shows the next text, hides the hand, opens the panel, logs
            // Tip03 and then advances the state.
            if (id == 86 || id == 364)
            {
                if (program == LCEnum.ProgramType.FullVersion)
                {
                    MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_Tip02_Stop, true);
                }
                else if (program == LCEnum.ProgramType.LearningKit)
                {
                    MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip02_Stop, true);
                }
                // Every id except 156 ends up with the TUTORIAL_LEVELONE_STAGETWO_THREE key,
                // through this branch or the final else.
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_THREE"));
            }
            else if (id == 156)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_Tip02_Stop, true);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_02_3"));
            }
            else
            {
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_THREE"));
            }

            runButtonAnimator.enabled = false;
            levelOneStartHand.SetActive(false);

            // The text is set before the panel opens, the same order used in every step of this
            // file.
            TutorialManager.instance.OpenTutorialPanel();

            if (id == 86 || id == 364)
            {
                if (program == LCEnum.ProgramType.FullVersion)
                {
                    MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_Tip03, true);
                }
                else if (program == LCEnum.ProgramType.LearningKit)
                {
                    MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip03, true);
                }
            }
            else if (id == 156)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_Tip03, true);
            }
            // This adds one to the int value of the enum, so which branch the next click takes
            // depends on the enum's numbering.
            levelOneStageTwoTutorialState++;

        }
        else if (levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.KeyIsClickedState)
        {
            // Third branch: hides the tutorial hand, disables the run button's Button component
            // and plays the throw-away hint. The state is not changed, so each further click
            // replays the hint.
            levelOneTutorialHand.SetActive(false);
            runButtonAnimator.enabled = false;
            runButton.GetComponent<Button>().enabled = false;
            levelOneHandAnimator.gameObject.SetActive(true);

            // Level key 1 plays Tutorial_ThrowAway and any other key plays Tutorial_ThrowAway2.
            // Layer -1 with normalized time 0 restarts the clip from its beginning.
            if (AccountManager.instance.ChosenLevelKey == 1)
            {
                levelOneHandAnimator.Play("Tutorial_ThrowAway", -1, 0f);
            }
            else
            {
                levelOneHandAnimator.Play("Tutorial_ThrowAway2", -1, 0f);
            }
        }
    }

    /// <summary>
    /// Second half of the first click. It runs after a delay, then moves the state on so that the
    /// next click shows the Stop step.
    /// </summary>
    IEnumerator StageTwoStartButtonClickDelay()
    {
        // WaitForSeconds counts scaled game time, so a changed Time.timeScale stretches or
        // shortens this wait.
        yield return new WaitForSeconds(1.25f);
        // The state is only set after the wait, which is why the first branch does not set it.
        levelOneStageTwoTutorialState = (int)LCEnum.LevelOneStageTwoTutorialState.RunButtonNeedToBeClicked;

        // The stage and program are read again here rather than reused from the click; the text
        // keys match the ones the second click uses for the same id.
        if (AccountManager.instance.ChosenStageId == 86 || AccountManager.instance.ChosenStageId == 364)
        {
            if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_Tip02, true);
            }
            else if (AccountManager.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip02, true);
            }
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_TWO"));
        }
        else if (AccountManager.instance.ChosenStageId == 156)
        {
            MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_Tip02, true);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_02_2"));
        }
        else
        {
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_TWO"));
        }

        TutorialManager.instance.OpenTutorialPanel();
        // Turns back on the stop button that the first click disabled.
        stopButton.enabled = true;
    }

    /// <summary>
    /// Plays the drag-lock hint for level key 1, stage 97, only while the state is 1. The state is
    /// never changed here, so each call restarts the clip.
    /// </summary>
    public void LevelOneStageThirteenTutorial()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 1 && AccountManager.instance.ChosenStageId == 97
            && levelOneStageThirteenTutorialState == 1)
        {
            levelOneTutorialHand.SetActive(true);
            levelOneHandAnimator.Play("Tutorial_DragLock_L1S13", -1, 0f);
        }
    }

    /// <summary>
    /// Four-step flow for level key 1, stage 102. State 1 does not advance here, while states 2, 3
    /// and 4 each advance by one, so after step 4 the state is 5 and later calls do nothing.
    /// </summary>
    public void LevelEighteenTutorial()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 1 && AccountManager.instance.ChosenStageId == 102)
        {
            if (levelOneStageEighteenTutorialState == 1)
            {
                // The scrollbar stays disabled through states 2 and 3 and is only turned back on
                // in step 4.
                mainPanelScrollbar.enabled = false;
                levelEighteenLoopHand.SetActive(true);
            }
            else if (levelOneStageEighteenTutorialState == 2)
            {
                // Step 2 swaps the first loop hand for the text panel. The second hand appears on
                // the next call, at state 3.
                levelEighteenLoopHand.SetActive(false);
 
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_TWO"));
                TutorialManager.instance.OpenTutorialPanel();
                levelOneStageEighteenTutorialState++;
            }
            else if (levelOneStageEighteenTutorialState == 3)
            {
                levelEighteenLoopHand2.SetActive(true);
                levelOneStageEighteenTutorialState++;
            }
            else if (levelOneStageEighteenTutorialState == 4)
            {
                // Last step: hides the second hand, shows the good-hand object, gives scrolling
                // back and opens the final text.
                levelEighteenLoopHand2.SetActive(false);
                goodHandObject.SetActive(true);
                mainPanelScrollbar.enabled = true;
                levelOneStageEighteenTutorialState++;

                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_THREE"));
                TutorialManager.instance.OpenTutorialPanel();
            }
        }
    }

    /// <summary>
    /// For level key 1 and stage 105 or 440: at state 1 it shows the command-reader hint, and at
    /// any other state, 0 included, it removes all commands from every panel.
    /// </summary>
    public void LevelTwentyOneTutorial()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 1)
        {
            if (AccountManager.instance.ChosenStageId == 105 || AccountManager.instance.ChosenStageId == 440)
            {
                if (levelOneStageTwentyOneTutorialState == 1)
                {
                    // The state is not advanced, so repeated calls at state 1 replay the hint from
                    // the start.
                    levelTwentyOneObject.SetActive(true);
                    levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0f);
                }
                else
                {
                    // This branch also runs before the tutorial has started, at state 0, because
                    // it is a bare else.
                    commandManager.RemoveAllCommandsFromAllPanel(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows the same command-reader hint for level key 1 at stage 119 and for level key 2 at stage
    /// 181. Both use levelOneStageThirtyFiveTutorialState and never change it.
    /// </summary>
    public void LevelOneStageThirtyFiveTutorial()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 1)
        {
            if (AccountManager.instance.ChosenStageId == 119 && levelOneStageThirtyFiveTutorialState == 1)
            {
                levelTwentyOneObject.SetActive(true);
                levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0f);
            }
        }
        else if (AccountManager.instance.ChosenLevelKey == 2)
        {
            if (AccountManager.instance.ChosenStageId == 181 && levelOneStageThirtyFiveTutorialState == 1)
            {
                levelTwentyOneObject.SetActive(true);
                levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0f);
            }
        }
    }

    /// <summary>
    /// Steps for level key 2, stage 163. State 1 shows the first hand without advancing, state 2
    /// moves to 3, and state 4 moves to 5. A call at state 3 matches no branch and does nothing.
    /// </summary>
    public void LevelTwoStageNineTutorial()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 2 && AccountManager.instance.ChosenStageId == 163)
        {
            if (levelTwoStageNineTutorialState == 1)
            {
                levelTwoStageNineHandObject.SetActive(true);
            }
            else if (levelTwoStageNineTutorialState == 2)
            {
                // At state 2 the text opens and the first hand is swapped for the second in the
                // same call.
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGENINE_TWO"));
                TutorialManager.instance.OpenTutorialPanel();
                levelTwoStageNineTutorialState++;
                levelTwoStageNineHandObject.SetActive(false);
                levelTwoStageNineHandObject2.SetActive(true);
            }
            else if (levelTwoStageNineTutorialState == 4)
            {
                // Hides the second hand, shows the closing text and calls SetStartButton(false).
                // The state becomes 5, which matches no branch.
                levelTwoStageNineHandObject2.SetActive(false);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGENINE_THREE"));
                TutorialManager.instance.OpenTutorialPanel();
                levelTwoStageNineTutorialState++;
                commandManager.SetStartButton(false);
            }
        }
    }

    /// <summary>
    /// For level key 2, stage 164: state 1 shows the command-reader hint and state 2 moves the hint
    /// to the level-one hand with its own clip. Neither step changes the state.
    /// </summary>
    public void LevelTwoStageTenTutorial()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 2 && AccountManager.instance.ChosenStageId == 164)
        {

            if (levelTwoStageTenTutorialState == 1)
            {
                levelTwentyOneObject.SetActive(true);
                levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0f);

            }
            else if (levelTwoStageTenTutorialState == 2)
            {
                // levelTwentyOneObject is hidden first so that only one hand hint is visible at a
                // time.
                levelTwentyOneObject.SetActive(false);
                levelOneTutorialHand.SetActive(true);
                levelOneHandAnimator.Play("Tutorial_LevelTwoStageTen3", -1, 0f);

            }
        }
    }

    /// <summary>
    /// For level key 2 and stage 182 or 495. States 1 and 2 each show a text and advance, state 3
    /// plays a hint without advancing, and any other state calls SetStartButton(false).
    /// </summary>
    public void LevelTwoStageTwentyEight()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 2)
        {
            if (AccountManager.instance.ChosenStageId == 182 || AccountManager.instance.ChosenStageId == 495)
            {
                if (levelTwoStageTwentyEightTutorialState == 1)
                {
                    TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_TWO"));
                    TutorialManager.instance.OpenTutorialPanel();
                    levelTwoStageTwentyEightTutorialState++;
                }
                else if (levelTwoStageTwentyEightTutorialState == 2)
                {
                    TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_THREE"));
                    TutorialManager.instance.OpenTutorialPanel();
                    levelTwoStageTwentyEightTutorialState++;
                }
                else if (levelTwoStageTwentyEightTutorialState == 3)
                {
                    levelTwentyOneObject.SetActive(true);
                    levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTwentyEight", -1, 0f);
                }
                else
                {
                    // Reached at state 0 and at any state above 3. The shown steps never move the
                    // state past 3.
                    commandManager.SetStartButton(false);
                }
            }
        }
    }

    /// <summary>
    /// Eight-step flow for level key 2 at stage 206 or 520. States 3 and 8 do not advance, so a
    /// call at either of them only shows its hint again.
    /// </summary>
    public void LevelTwoStageFiftyTwo()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        // Unity's MonoBehaviour.print writes the current state to the console on every call, even
        // when the level or stage does not match.
        print("state num::" + levelTwoStageFiftyTwoTutorialState);

        if (AccountManager.instance.ChosenLevelKey == 2 && (AccountManager.instance.ChosenStageId == 206 || AccountManager.instance.ChosenStageId == 520))
        {
            if (levelTwoStageFiftyTwoTutorialState == 1)
            {
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_TWO"));
                TutorialManager.instance.OpenTutorialPanel();
                // Step 1 opens the first text. The next call, at state 2, closes the panel and
                // moves on to 3.
                levelTwoStageFiftyTwoTutorialState++;

            }
            else if (levelTwoStageFiftyTwoTutorialState == 2)
            {
                // The state moves on before the panel closes. Nothing else happens in this step.
                levelTwoStageFiftyTwoTutorialState++;
                TutorialManager.instance.CloseTutorialPanel();
            }
            else if (levelTwoStageFiftyTwoTutorialState == 3)
            {
                levelTwoStageFiftyTwoHand.SetActive(true);
            }
            else if (levelTwoStageFiftyTwoTutorialState == 4)
            {
                // Step 4 hides the hand shown at state 3, removes the background dim and opens the
                // next text.
                levelTwoStageFiftyTwoHand.SetActive(false);
                RemoveTutorialBackgroundDim();
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_THREE"));
                TutorialManager.instance.OpenTutorialPanel();
                levelTwoStageFiftyTwoTutorialState++;
            }
            else if (levelTwoStageFiftyTwoTutorialState == 5)
            {
                // Step 5 calls RemoveTutorialBackgroundDim as well, then opens the fourth text.
                RemoveTutorialBackgroundDim();
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_FOUR"));
                TutorialManager.instance.OpenTutorialPanel();
                levelTwoStageFiftyTwoTutorialState++;
            }
            else if (levelTwoStageFiftyTwoTutorialState == 6)
            {
                // Step 6 only shows the second hand and advances. The next call hides that hand
                // again at state 7.
                levelTwoStageFiftyTwoHand2.SetActive(true);
                levelTwoStageFiftyTwoTutorialState++;
            }
            else if (levelTwoStageFiftyTwoTutorialState == 7)
            {
                levelTwoStageFiftyTwoHand2.SetActive(false);
                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_FIVE"));
                TutorialManager.instance.OpenTutorialPanel();
                levelTwoStageFiftyTwoTutorialState++;
            }
            else if (levelTwoStageFiftyTwoTutorialState == 8)
            {
                // Final step: a function-command hint that repeats on every call while the state
                // is 8.
                levelTwentyOneObject.SetActive(true);
                levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2c_function", -1, 0f);
            }
        }
    }

    /// <summary>
    /// Three steps gated only by the tutorial flag and level1Stage205TutorialState, with no level
    /// or stage check. After step 3 the state is 4 and later calls do nothing.
    /// </summary>
    public void Level1Stage205()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }


        if (level1Stage205TutorialState == 1)
        {
            // Color is a value type, so the overlay's colour is rebuilt with the same RGB and an
            // alpha of 0.003 on the 0 to 1 scale, then assigned back.
            Image im = TutorialManager.instance.overlay.GetComponent<Image>();
            Color col = new Color(im.color.r, im.color.g, im.color.b, 0.003f);
            im.color = col;


            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_205_2"));
            TutorialManager.instance.OpenTutorialPanel();
            // The three arrows shown here are hidden again in step 2.
            threeArrows.SetActive(true);
            level1Stage205TutorialState++;
        }
        else if (level1Stage205TutorialState == 2)
        {
            swipeAnimation.SetActive(true);
            // Re-parenting moves the camera slider under tutorialOverlay for the swipe step. Step
            // 3 returns it to inGameCanvas.
            cameraSlider.SetParent(tutorialOverlay);
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_205_3"));
            TutorialManager.instance.OpenTutorialPanel();
            threeArrows.SetActive(false);
            level1Stage205TutorialState++;
        }
        else if (level1Stage205TutorialState == 3)
        {
            swipeAnimation.SetActive(false);
            cameraSlider.SetParent(inGameCanvas);
            // Sibling index 7 is a 0-based position among inGameCanvas's children. UI children
            // later in that order draw on top, so this sets where the slider sits in the draw
            // order.
            cameraSlider.SetSiblingIndex(7);
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_205_4"));
            TutorialManager.instance.OpenTutorialPanel();
            level1Stage205TutorialState++;
        }
    }

    /// <summary>
    /// One-step flow for level key 2, stage 161, at state 1. It restores the camera slider the same
    /// way as step 3 of Level1Stage205 and moves the state to 2.
    /// </summary>
    public void Level2Stage102()
    {
        if (!GameDataCtx.isShowTutorial)
        {
            return;
        }

        if (AccountManager.instance.ChosenLevelKey == 2 && AccountManager.instance.ChosenStageId == 161)
        {
            if (level2Stage102TutorialState == 1)
            {
                swipeAnimation.SetActive(false);
                cameraSlider.SetParent(inGameCanvas);
                cameraSlider.SetSiblingIndex(7);
                AddTutorialBackgroundDim();

                TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_102_2"));
                TutorialManager.instance.OpenTutorialPanel();
                level2Stage102TutorialState++;
            }
        }
    }

    //TUTORIALS
    public void Tut_1_01_04()
    {
        // Three steps on the shared tutorialState. 1 to 2 hides the arrow, dims the background and
        // logs Tip02; 2 to 3 shows the fast-forward hand; 3 to 4 hides it, shows the last text,
        // completes the flow and logs Tip03.
        if (tutorialState == 1)
        {
            SetTutorialArrowIsActive(false);
            tutorialState++;

            // The background dim is added here, and later steps of this flow never remove it.
            AddTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_01_04_2"));
            TutorialManager.instance.OpenTutorialPanel();

            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10104_Tip02, true);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip02, true);
            }
        }
        else
        {
            if (tutorialState == 2)
            {
                // This step only shows the hand and advances, with no text or log.
                fastForwardx1HandGameObject.SetActive(true);
                tutorialState++;
            }
            else
            {
                if (tutorialState == 3)
                {
                    fastForwardx1HandGameObject.SetActive(false);
                    TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_01_04_3"));
                    TutorialManager.instance.OpenTutorialPanel();
                    tutorialState++;
                    // The flow is marked complete here. At state 4 no branch matches, so further
                    // calls do nothing.
                    SetTutorialFlowCompleted();

                    if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
                    {
                        MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10104_Tip03, true);
                    }
                    else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
                    {
                        MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip03, true);
                    }
                }
            }
        }
    }


    public void Tut_1_03_01()
    {
        // Three steps on tutorialState. 1 to 2 shows the arrows and removes the dim, 2 to 3 swaps
        // the arrows for the swipe animation, and 3 to 4 hides the swipe and completes the flow.
        // Each step logs its own Tip event.
        if (tutorialState == 1)
        {
            threeArrows.SetActive(true);
            tutorialState++;

            // RemoveTutorialBackgroundDim runs on the first step, before the text is shown.
            RemoveTutorialBackgroundDim();
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_03_01_2"));
            TutorialManager.instance.OpenTutorialPanel();

            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10301_Tip02, true);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip02, true);
            }
        }
        else if (tutorialState == 2)
        {
            threeArrows.SetActive(false);
            swipeAnimation.SetActive(true);
            tutorialState++;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_03_01_3"));
            TutorialManager.instance.OpenTutorialPanel();

            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10301_Tip03, true);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip03, true);
            }
        }
        else if (tutorialState == 3)
        {
            swipeAnimation.SetActive(false);
            tutorialState++;


            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_03_01_4"));
            TutorialManager.instance.OpenTutorialPanel();
            // A call at state 4 or above falls through every branch and does nothing.
            SetTutorialFlowCompleted();

            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10301_Tip04, true);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip04, true);
            }
        }
    }

    public void Tut_1_04_01()
    {
        // Single step: hides the tutorial arrow and moves tutorialState from 1 to 2. Any other
        // state is ignored.
        if (tutorialState == 1)
        {
            SetTutorialArrowIsActive(false);
            tutorialState++;
        }
    }

    public void Tut_1_05_01()
    {
        // State 1 plays the drag-lock hint without advancing. State 2 logs the C_Put event, then
        // the closing text, advances to 3, completes the flow and logs Tip02.
        if (tutorialState == 1)
        {
            levelOneHandAnimator.gameObject.SetActive(true);
            levelOneHandAnimator.Play("Tutorial_DragLock_1_05_01", -1, 0f);

        }
        else if (tutorialState == 2)
        {
            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Put, true);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Put, true);
            }

            levelOneHandAnimator.gameObject.SetActive(false);
            // Re-enables the Button component on runButton, the same component that the third
            // branch of LevelOneStageTwoTutorialStartButtonClick disables.
            runButton.GetComponent<Button>().enabled = true;
            TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_05_01_2"));
            TutorialManager.instance.OpenTutorialPanel();
            tutorialState++;
            // Two events are logged in this one call, before and after the flow is marked
            // complete.
            SetTutorialFlowCompleted();

            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10501_Tip02, true);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                MicroBehaviourManager.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip02, true);
            }
        }
    }

    public void Tut_1_05_04()
    {
        // Hides the tutorial arrow on every call, with no state or tutorial-flag check.
        SetTutorialArrowIsActive(false);
    }

    



}
