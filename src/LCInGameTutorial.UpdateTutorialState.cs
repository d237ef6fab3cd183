/*
 * Drives the in-game tutorial by matching the chosen stage id and the number of commands now in
 * the main panel to one tutorial step, then showing a hand animation, opening a text panel,
 * writing tutorial log entries, or moving a per-stage counter forward. The counters are fields of
 * this partial class, so they persist between calls: the same command count can lead to a
 * different step on a later call, depending on what earlier calls left in them. LearningCenter and
 * MERS modes each have their own table of stage cases, and any other mode changes nothing.
 * LevelOneStageOneTutorialStartButtonClick handles the run-button click and undoes the run-button
 * animation that some UpdateTutorialState branches turn on. Both methods do nothing while
 * GameDataCtx.isShowTutorial is false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public partial class LCInGameTutorial : MonoBehaviour
{
    /// <summary>
    /// Reads the stage id and command count once per call, then runs at most one branch of the
    /// matching case. Most branches return as soon as they act, so one call shows at most one hint.
    /// Calling it again with an unchanged command count usually replays the same hint, because
    /// Animator.Play restarts the state. Where a branch instead moves a counter, that call acts
    /// once and later calls take a different branch.
    /// </summary>
    public void UpdateTutorialState()
    {
        // With the tutorial switched off this returns before any counter, object or log is
        // touched.
        if (GameDataCtx.isShowTutorial == false)
            return;

        // Checked before the stage lookup, so once it reports true no stage case below runs,
        // whatever the command count. Several end-of-flow branches below call
        // SetTutorialFlowCompleted.
        if (GetIsTutorialFlowCompleted())
            return;

        int stageId = Singleton<AccountManager>.instance.ChosenStageId;
        // Read again on every call, so removing commands moves the hint back a step. In case 50,
        // going from 2 commands down to 1 plays Hand2 again instead of the run-button step.
        int commandAmount = commandManager.GetCurrentMainPanelCommandCount();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            // Only FullVersion and LearningKit pick log entries below. With any other program type
            // the UI steps still run, but the type-dependent log calls are skipped.
            LCEnum.ProgramType programType = Singleton<AccountManager>.Instance.LCSelectedProgramType;
            switch (stageId)
            {
                // Stage ids 50 and 363 share one flow driven by the command count: 0 shows the
                // first hand, 1 shows the second, and more than 1 first opens a text panel, then
                // moves on to the run-button step.
                case 50:
                case 363:
                    if (commandAmount == 0)
                    {
                        print("first animation");
                        levelOneTutorialHand.SetActive(true);
                        // Animator.Play with layer -1 and normalized time 0 starts the named state
                        // from the beginning. The hand animation therefore restarts on each call
                        // that reaches this line.
                        levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand1", -1, 0);
                        return;
                    }
                    else if (commandAmount == 1)
                    {
                        print("second animation");
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand2", -1, 0);
                        return;
                    }

                    else if (commandAmount > 1)
                    {
                        // The panel step runs only while the counter is exactly 1. The increment
                        // below makes it a one-time step. With the counter at 1 and 3 commands,
                        // the first call opens the panel and sets the counter to 2, and the next
                        // call takes the else branch. Any starting value other than 1 goes
                        // straight to the else branch.
                        if (levelOneStageOneTutorialState == 1)
                        {
                            goodHandObject.SetActive(true);
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGEONE_TWO"));
                            RemoveTutorialBackgroundDim();
                            TutorialManager.instance.OpenTutorialPanel();
                            SetTutorialArrowIsActive(true);
                            levelOneStageOneTutorialState++;
                            return;
                        }
                        else
                        {
                            // This branch runs again on every later call with more than one
                            // command, so a Tip02 log entry is added each time, not just once.
                            if (programType == LCEnum.ProgramType.FullVersion)
                            {
                                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10101_Tip02);
                            }
                            else if (programType == LCEnum.ProgramType.LearningKit)
                            {
                                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02);
                            }
                            SetTutorialArrowIsActive(false);
                            levelOneTutorialHand.SetActive(false);

                            // The run-button animator turned on here is turned off again by
                            // LevelOneStageOneTutorialStartButtonClick when the run button is
                            // pressed.
                            runButtonAnimator.enabled = true;
                            stopButton.enabled = false;

                            return;
                        }
                    }
                    // Reached only when commandAmount is below zero, since 0, 1 and more than 1
                    // all return above.
                    break;
                case 86:
                case 364:
                    // Zero commands while the counter is 3 or lower ends this stage's flow.
                    // Setting the counter to 4 makes both conditions in this case false on every
                    // later call. When this runs first, with no command ever placed, the flow
                    // still ends here.
                    if (commandAmount == 0 && levelOneStageTwoTutorialState <= 3)
                    {
                        goodHandObject.SetActive(true);
                        levelOneStageTwoTutorialState = 4;
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_FOUR"));
                        TutorialManager.instance.OpenTutorialPanel();
                        SetTutorialFlowCompleted();
                        if (programType == LCEnum.ProgramType.FullVersion)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_1S_Throw);
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_Tip04);
                        }
                        else if (programType == LCEnum.ProgramType.LearningKit)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_1S_Throw);
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip04);
                        }
                    }
                    // With exactly one command the throw-away hint plays. A Put entry is logged on
                    // each such call until the count drops to 0 and the block above ends the flow.
                    if (commandAmount == 1 && levelOneStageTwoTutorialState <= 3)
                    {
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_ThrowAway", -1, 0);
                        if (programType == LCEnum.ProgramType.FullVersion)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_1S_Put);
                        }
                        else if (programType == LCEnum.ProgramType.LearningKit)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0102_1S_Put);
                        }
                    }
                    // The two ifs do not return, so control reaches this break. Counts of 2 or
                    // more, or a counter above 3, change nothing.
                    break;
                case 87:
                case 365:
                    // Prints the counter on every call for this stage, before any branch is
                    // chosen.
                    print("levelOneStageThreeTutorialState :: " + levelOneStageThreeTutorialState);
                    // While the counter is below 2, the command count picks the step. Each call
                    // with more than one command opens the panel and adds 1, so a counter starting
                    // at 1 needs one such call to reach 2, and a counter starting at 0 needs two.
                    if (levelOneStageThreeTutorialState < 2)
                    {
                        if (commandAmount == 0)
                        {

                            resetButtonHand.SetActive(false);

                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand1", -1, 0);
                            return;
                        }
                        else if (commandAmount == 1)
                        {
                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand2", -1, 0);

                            return;
                        }
                        else if (commandAmount > 1)
                        {
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE_TWO"));
                            TutorialManager.instance.OpenTutorialPanel();

                            levelOneStageThreeTutorialState++;

                            if (programType == LCEnum.ProgramType.FullVersion)
                            {
                                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10103_Tip02);
                            }
                            else if (programType == LCEnum.ProgramType.LearningKit)
                            {
                                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip02);
                            }

                            return;
                        }
                    }
                    else if (levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.KeyIsClickedState)
                    {
                        if (programType == LCEnum.ProgramType.FullVersion)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10103_Tip02_RS);
                        }
                        else if (programType == LCEnum.ProgramType.LearningKit)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip02_RS);
                        }

                        resetButtonHand.SetActive(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE_THREE"));
                        TutorialManager.instance.OpenTutorialPanel();

                        // The increment moves the counter past KeyIsClickedState, so this branch
                        // and its logs cannot repeat. The flow is then marked completed.
                        levelOneStageThreeTutorialState++;
                        SetTutorialFlowCompleted();

                        if (programType == LCEnum.ProgramType.FullVersion)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10103_Tip03);
                        }
                        else if (programType == LCEnum.ProgramType.LearningKit)
                        {
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip03);
                        }

                        return;
                    }
                    // Reached when the counter is 2 or more but not KeyIsClickedState, or when
                    // commandAmount is below zero.
                    break;

                // Follows the case 50 pattern with its own animations and text key. It logs the
                // same entries whatever the program type.
                case 155:
                    if (commandAmount == 0)
                    {
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_MainHand_L1S1", -1, 0);
                        return;
                    }
                    else if (commandAmount == 1)
                    {
                        // With one command placed, this turns off the run-button animation and
                        // start hand in the same way as LevelOneStageOneTutorialStartButtonClick
                        // does.
                        runButtonAnimator.enabled = false;
                        levelOneStartHand.SetActive(false);

                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_MainHand2_L1S1", -1, 0);
                        return;
                    }
                    else if (commandAmount > 1)
                    {
                        if (levelOneStageOneTutorialState == 1)
                        {
                            // Logged once, because the counter is raised here and later calls go
                            // to the else branch. That else branch writes no log entry.
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_2_01_01_2"));
                            RemoveTutorialBackgroundDim();
                            TutorialManager.instance.OpenTutorialPanel();
                            SetTutorialArrowIsActive(true);
                            levelOneStageOneTutorialState++;
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20101_Tip02);
                            return;
                        }
                        else
                        {

                            SetTutorialArrowIsActive(false);
                            levelOneTutorialHand.SetActive(false);

                            runButtonAnimator.enabled = true;
                            stopButton.enabled = false;
                            return;
                        }
                    }
                    break;
                // Mirrors case 86: one command plays ThrowAway2 and logs Put, and dropping back to
                // zero commands sets the counter to 4, opens the last text and marks the flow
                // completed.
                case 156:
                    if (commandAmount == 0 && levelOneStageTwoTutorialState <= 3)
                    {
                        goodHandObject.SetActive(true);
                        levelOneStageTwoTutorialState = 4;
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_2_01_02_4"));
                        TutorialManager.instance.OpenTutorialPanel();
                        SetTutorialFlowCompleted();

                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_1TR_Throw);
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_Tip04);
                    }
                    if (commandAmount == 1 && levelOneStageTwoTutorialState <= 3)
                    {

                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_ThrowAway2", -1, 0);

                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20102_1TR_Put);
                    }
                    break;
                // Mirrors case 87. At one command it also hides level2Stage003TurnLeft, and its
                // log entries do not depend on the program type.
                case 157:
                    print("levelOneStageThreeTutorialState :: " + levelOneStageThreeTutorialState);
                    if (levelOneStageThreeTutorialState < 2)
                    {
                        if (commandAmount == 0)
                        {
                            resetButtonHand.SetActive(false);

                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_MainHand_L1S3", -1, 0);
                            return;
                        }
                        else if (commandAmount == 1)
                        {
                            // Hidden at the one-command step only. The zero-command step does not
                            // show it again.
                            level2Stage003TurnLeft.SetActive(false);

                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_MainHand2_L1S1", -1, 0);

                            return;
                        }
                        else if (commandAmount > 1)
                        {
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_2_01_03_2"));
                            TutorialManager.instance.OpenTutorialPanel();

                            levelOneStageThreeTutorialState++;
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20103_Tip02);

                            return;
                        }
                    }
                    else if (levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.KeyIsClickedState)
                    {
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20103_Tip02_RS);

                        resetButtonHand.SetActive(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_2_01_03_3"));
                        TutorialManager.instance.OpenTutorialPanel();

                        levelOneStageThreeTutorialState++;
                        SetTutorialFlowCompleted();

                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20103_Tip03);
                        return;
                    }
                    break;
                // The whole case is gated on the counter being 1. The increment in the last branch
                // shuts it off, so later calls for this stage fall through to break.
                case 105:
                case 440:
                    if (levelOneStageTwentyOneTutorialState == 1)
                    {
                        if (commandAmount == 0)
                        {
                            levelTwentyOneObject.SetActive(true);
                            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
                            return;
                        }
                        else if (commandAmount == 1)
                        {
                            // The field can be null here, since the MERS cases 119 and 181 set it
                            // to null, so it is hidden only when it is set.
                            if (TempLoopForTutorial != null)
                            {
                                TempLoopForTutorial.SetActive(false);
                            }
                            levelTwentyOneObject.SetActive(true);
                            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2b_1", -1, 0);
                            return;
                        }
                        else
                        {
                            // Two or more commands hide the hint and raise the counter to 2 with
                            // no text panel. The MERS version of this case also opens a panel.
                            levelTwentyOneObject.SetActive(false);
                            levelOneStageTwentyOneTutorialState = levelOneStageTwentyOneTutorialState + 1;
                            return;
                        }
                    }
                    break;
                case 182:
                case 495:
                    // Only exactly 3 commands play this hint. Other counts leave
                    // levelTwentyOneObject in whatever state an earlier call left it.
                    if (commandAmount == 3)
                    {
                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTwentyEight", -1, 0);
                        return;
                    }
                    break;
                case 206:
                case 520:
                    print("levelTwoStageFiftyTwoTutorialState :: " + levelTwoStageFiftyTwoTutorialState);
                    // The case does nothing unless the counter is exactly 8, and this method never
                    // sets it to 8. At 8, one command opens the panel and moves the counter to 9,
                    // which ends the case. Any other count replays the function hint on each call.
                    if (levelTwoStageFiftyTwoTutorialState == 8)
                    {
                        if (commandAmount == 1)
                        {
                            levelTwentyOneObject.SetActive(false);
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_SIX"));
                            TutorialManager.instance.OpenTutorialPanel();
                            levelTwoStageFiftyTwoTutorialState = levelTwoStageFiftyTwoTutorialState + 1;
                            return;
                        }
                        else
                        {
                            levelTwentyOneObject.SetActive(true);
                            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2c_function", -1, 0);
                            return;
                        }
                    }
                    break;
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            switch (stageId)
            {
                // MERS stage 50 has the same command-count steps as the LearningCenter version,
                // but it logs MERS entries with no program-type check.
                case 50:
                    if (commandAmount == 0)
                    {
                        print("first animation");
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand1", -1, 0);
                        return;
                    }
                    else if (commandAmount == 1)
                    {
                        print("second animation");
                        levelOneTutorialHand.SetActive(true);

                        // Logged on every call made with exactly one command, so replays of the
                        // second hint add more Put entries.
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10101_1N_Put);

                        levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand2", -1, 0);
                        return;
                    }

                    else if (commandAmount > 1)
                    {
                        if (levelOneStageOneTutorialState == 1)
                        {
                            goodHandObject.SetActive(true);
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGEONE_TWO"));
                            RemoveTutorialBackgroundDim();
                            TutorialManager.instance.OpenTutorialPanel();
                            SetTutorialArrowIsActive(true);
                            levelOneStageOneTutorialState++;
                            return;
                        }
                        else
                        {
                            // Runs on every call after the panel step that has more than one
                            // command, so Tip02 can be logged many times.
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10101_Tip02);
                            SetTutorialArrowIsActive(false);
                            levelOneTutorialHand.SetActive(false);

                            runButtonAnimator.enabled = true;
                            stopButton.enabled = false;

                            return;
                        }
                    }
                    break;
                case 86:
                    // Same steps as the LearningCenter case 86, except that
                    // SetTutorialFlowCompleted is never called. Later calls still enter this case,
                    // and setting the counter to 4 is what keeps both ifs false.
                    if (commandAmount == 0 && levelOneStageTwoTutorialState <= 3)
                    {
                        goodHandObject.SetActive(true);
                        levelOneStageTwoTutorialState = 4;
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_FOUR"));
                        TutorialManager.instance.OpenTutorialPanel();

                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_1S_Throw);
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_Tip04);
                    }
                    if (commandAmount == 1 && levelOneStageTwoTutorialState <= 3)
                    {
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_ThrowAway", -1, 0);

                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10102_1S_Put);
                    }
                    break;
                // Same flow as the LearningCenter case 87 with FullVersion log entries. Only the
                // KeyIsClickedState branch marks the flow completed.
                case 87:
                    print("levelOneStageThreeTutorialState :: " + levelOneStageThreeTutorialState);
                    if (levelOneStageThreeTutorialState < 2)
                    {
                        if (commandAmount == 0)
                        {

                            resetButtonHand.SetActive(false);

                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand1", -1, 0);
                            return;
                        }
                        else if (commandAmount == 1)
                        {
                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand2", -1, 0);

                            return;
                        }
                        else if (commandAmount > 1)
                        {
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE_TWO"));
                            TutorialManager.instance.OpenTutorialPanel();

                            levelOneStageThreeTutorialState++;
                            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10103_Tip02);

                            return;
                        }
                    }
                    else if (levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.KeyIsClickedState)
                    {
                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10103_Tip02_RS);

                        resetButtonHand.SetActive(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE_THREE"));
                        TutorialManager.instance.OpenTutorialPanel();

                        levelOneStageThreeTutorialState++;
                        SetTutorialFlowCompleted();

                        Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10103_Tip03);
                        return;
                    }
                    break;
                // for id:97
                case 97:
                    // Driven only by the counter, not the command count. At 1 each call replays
                    // the drag hint. At 2 the hand is hidden, the panel opens and the counter
                    // moves to 3, after which nothing matches. This method never sets the counter
                    // to 1 or 2.
                    if (levelOneStageThirteenTutorialState == 1)
                    {
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_DragLock_L1S13", -1, 0);
                        return;
                    }
                    else if (levelOneStageThirteenTutorialState == 2)
                    {
                        levelOneTutorialHand.SetActive(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTEEN_TWO"));
                        TutorialManager.instance.OpenTutorialPanel();

                        levelOneStageThirteenTutorialState = 3;
                        return;
                    }
                    break;
                // Same as the LearningCenter case 105, except that the step for two or more
                // commands also opens a text panel before raising the counter.
                case 105:
                    if (levelOneStageTwentyOneTutorialState == 1)
                    {
                        if (commandAmount == 0)
                        {
                            levelTwentyOneObject.SetActive(true);
                            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
                            return;
                        }
                        else if (commandAmount == 1)
                        {
                            if (TempLoopForTutorial != null)
                            {
                                TempLoopForTutorial.SetActive(false);
                            }

                            levelTwentyOneObject.SetActive(true);
                            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2b_1", -1, 0);
                            return;
                        }
                        else
                        {
                            levelTwentyOneObject.SetActive(false);

                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYONE_TWO"));
                            TutorialManager.instance.OpenTutorialPanel();

                            levelOneStageTwentyOneTutorialState = levelOneStageTwentyOneTutorialState + 1;
                            return;
                        }
                    }
                    break;
                //for id 119
                case 119:
                    // Every branch checks that the counter is 1.
                    // A count above 2 matches no branch, so the hint that was last shown is left
                    // as it is.
                    if (levelOneStageThirtyFiveTutorialState == 1 && commandAmount == 0)
                    {
                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
                        return;
                    }
                    else if (levelOneStageThirtyFiveTutorialState == 1 && commandAmount == 1)
                    {
                        if (TempLoopForTutorial != null)
                        {
                            TempLoopForTutorial.SetActive(false);
                        }

                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_LevelOneStageThirtyFive", -1, 0);
                        return;
                    }
                    else if (levelOneStageThirtyFiveTutorialState == 1 && commandAmount == 2)
                    {
                        // Clearing TempLoopForTutorial makes the null checks in cases 105, 119,
                        // 164 and 181 skip it from now on. Raising the counter to 2 turns every
                        // branch of this case off.
                        levelTwentyOneObject.SetActive(false);
                        TempLoopForTutorial = null;
                        levelOneStageThirtyFiveTutorialState = levelOneStageThirtyFiveTutorialState + 1;

                        commandManager.SetStartButton(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTYFIVE_TWO"));
                        TutorialManager.instance.OpenTutorialPanel();
                        return;
                    }
                    break;
                // MERS stage 155 writes no log entries. Its last step shows resetButtonHand and
                // leaves stopButton as it is.
                case 155:
                    if (commandAmount == 0)
                    {
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_MainHand_L1S1", -1, 0);
                        return;
                    }
                    else if (commandAmount == 1)
                    {
                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_MainHand2_L1S1", -1, 0);
                        return;
                    }
                    else if (commandAmount > 1)
                    {
                        if (levelOneStageOneTutorialState == 1)
                        {
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGEONE_TWO"));
                            RemoveTutorialBackgroundDim();
                            TutorialManager.instance.OpenTutorialPanel();
                            SetTutorialArrowIsActive(true);
                            levelOneStageOneTutorialState++;
                            return;
                        }
                        else
                        {
                            SetTutorialArrowIsActive(false);
                            levelOneTutorialHand.SetActive(false);

                            runButtonAnimator.enabled = true;
                            resetButtonHand.SetActive(true);
                            return;
                        }
                    }
                    break;
                case 156:
                    // Same steps as case 156 in LearningCenter mode, but it uses the LEVELONE
                    // stage-two text, writes no logs and does not mark the flow completed.
                    if (commandAmount == 0 && levelOneStageTwoTutorialState <= 3)
                    {
                        goodHandObject.SetActive(true);
                        levelOneStageTwoTutorialState = 4;
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO_FOUR"));
                        TutorialManager.instance.OpenTutorialPanel();
                    }
                    if (commandAmount == 1 && levelOneStageTwoTutorialState <= 3)
                    {

                        levelOneTutorialHand.SetActive(true);
                        levelOneHandAnimator.Play("Tutorial_ThrowAway2", -1, 0);
                    }
                    break;
                // Differs from the LearningCenter case 157 in hiding resetButton at the panel
                // steps and in writing no logs. Its KeyIsClickedState branch does not mark the
                // flow completed, so later calls still print and fall to break.
                case 157:
                    print("levelOneStageThreeTutorialState :: " + levelOneStageThreeTutorialState);
                    if (levelOneStageThreeTutorialState < 2)
                    {
                        if (commandAmount == 0)
                        {
                            resetButtonHand.SetActive(false);
                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_MainHand_L1S3", -1, 0);
                            return;
                        }
                        else if (commandAmount == 1)
                        {
                            level2Stage003TurnLeft.SetActive(false);

                            levelOneTutorialHand.SetActive(true);
                            levelOneHandAnimator.Play("Tutorial_MainHand2_L1S1", -1, 0);

                            return;
                        }
                        else if (commandAmount > 1)
                        {
                            resetButton.SetActive(false);
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE_TWO"));
                            TutorialManager.instance.OpenTutorialPanel();

                            levelOneStageThreeTutorialState++;

                            return;
                        }
                    }
                    else if (levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.KeyIsClickedState)
                    {
                        resetButtonHand.SetActive(false);
                        resetButton.SetActive(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_2_01_03_3"));
                        TutorialManager.instance.OpenTutorialPanel();

                        levelOneStageThreeTutorialState++;

                        return;
                    }
                    break;

                //For id 164
                case 164:
                    // A counter of 3 or more means the last step has run, so the case stops before
                    // it touches any object.
                    if (levelTwoStageTenTutorialState >= 3)
                    {
                        return;
                    }

                    // The count is checked before the counter for 0 and 1, so those hints replay
                    // whatever the counter is below 3. Trace: with the counter at 1, counts of 0
                    // and 1 show hints, 2 moves the counter to 2, and 3 moves it to 3, which ends
                    // the case. A count of 3 while the counter is still 1, or of 2 while it is 2,
                    // matches no branch.
                    if (commandAmount == 0)
                    {
                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
                        return;
                    }
                    else if (commandAmount == 1)
                    {
                        if (TempLoopForTutorial != null)
                        {
                            TempLoopForTutorial.SetActive(false);
                        }

                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTen2", -1, 0);
                        return;
                    }
                    else if (commandAmount == 2 && levelTwoStageTenTutorialState == 1)
                    {
                        levelTwoStageTenTutorialState = 2;
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELTWO_STAGETEN_TWO"));
                        TutorialManager.instance.OpenTutorialPanel();
                        return;
                    }
                    else if (commandAmount == 3 && levelTwoStageTenTutorialState == 2)
                    {
                        // Setting the counter to 3 first makes every later call return at the
                        // guard at the top of this case.
                        levelTwoStageTenTutorialState = 3;

                        commandManager.SetStartButton(false);
                        levelOneTutorialHand.SetActive(false);
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELTWO_STAGETEN_THREE"));
                        TutorialManager.instance.OpenTutorialPanel();
                        return;
                    }
                    break;

                //for id 181
                case 181:
                    // The logic matches stage 119.
                    if (levelOneStageThirtyFiveTutorialState == 1 && commandAmount == 0)
                    {
                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2a", -1, 0);
                        return;
                    }
                    else if (levelOneStageThirtyFiveTutorialState == 1 && commandAmount == 1)
                    {
                        if (TempLoopForTutorial != null)
                        {
                            TempLoopForTutorial.SetActive(false);
                        }

                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_LevelOneStageThirtyFive", -1, 0);
                        return;
                    }
                    else if (levelOneStageThirtyFiveTutorialState == 1 && commandAmount == 2)
                    {
                        // Cases 119 and 181 read and raise the same
                        // levelOneStageThirtyFiveTutorialState field. Once either has moved it
                        // past 1, neither case matches in this object.
                        levelTwentyOneObject.SetActive(false);
                        TempLoopForTutorial = null;
                        levelOneStageThirtyFiveTutorialState = levelOneStageThirtyFiveTutorialState + 1;

                        commandManager.SetStartButton(false);

                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTYFIVE_TWO"));
                        TutorialManager.instance.OpenTutorialPanel();
                        return;
                    }
                    break;

                //For id:182
                case 182:
                    // Three commands play the hint. Four hide it and open the panel. No condition
                    // here reads levelTwoStageTwentyEightTutorialState, so every call made with
                    // four commands opens the panel again.
                    if (commandAmount == 3)
                    {
                        levelTwentyOneObject.SetActive(true);
                        levelTwentyOneAnimator.Play("Tutorial_LevelTwoStageTwentyEight", -1, 0);
                        return;
                    }
                    else if (commandAmount == 4)
                    {
                        levelTwentyOneObject.SetActive(false);
                        levelTwoStageTwentyEightTutorialState = 4;
                        TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_FOUR"));
                        TutorialManager.instance.OpenTutorialPanel();
                        return;
                    }
                    break;

                //For id:206
                case 206:
                    print("levelTwoStageFiftyTwoTutorialState :: " + levelTwoStageFiftyTwoTutorialState);
                    // As in case 206 in LearningCenter mode, the case works only with the counter
                    // at exactly 8. The else branch has no return, but the break right after it
                    // ends the call the same way.
                    if (levelTwoStageFiftyTwoTutorialState == 8)
                    {
                        if (commandAmount == 1)
                        {
                            levelTwentyOneObject.SetActive(false);
                            TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_SIX"));
                            TutorialManager.instance.OpenTutorialPanel();
                            levelTwoStageFiftyTwoTutorialState = levelTwoStageFiftyTwoTutorialState + 1;
                            return;
                        }
                        else
                        {
                            levelTwentyOneObject.SetActive(true);
                            levelTwentyOneAnimator.Play("Tutorial_CommandReaderMain_Hand2c_function", -1, 0);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Handles the run-button click in the tutorial. It turns off the run-button animation and the
    /// start hand whatever the stage, then logs a run event for stages 50, 363 and 155. It does not
    /// check the game mode or whether the tutorial flow is completed.
    /// </summary>
    public void LevelOneStageOneTutorialStartButtonClick()
    {
        if (GameDataCtx.isShowTutorial == false)
            return;

        runButtonAnimator.enabled = false;
        levelOneStartHand.SetActive(false);



        // Unlike UpdateTutorialState, this does not check the game mode, so stage 50 in MERS mode
        // also logs by program type here. Program types other than FullVersion and LearningKit log
        // nothing.
        if (Singleton<AccountManager>.instance.ChosenStageId == 50 || Singleton<AccountManager>.instance.ChosenStageId == 363)
        {
            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion)
            {
                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_10101_Tip02_Run);
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02_Run);
            }
        }
        else if (Singleton<AccountManager>.instance.ChosenStageId == 155)
        {
            // Stage 155 logs one entry, with no program-type check, in both game modes.
            Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.InGame_20101_Tip02_Run);
        }
    }
}
