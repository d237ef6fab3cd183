/*
 * Drives the single-player coding game end to end through the helpers imported statically from
 * CodingGameSteps and TestHost. Most tests enter a mission by its id, fill the command panels with
 * blocks, press Run, then advance frames with Wait or RunUntil until the game, the map or the
 * result panel reaches the state under test. State without a getter, such as the focused panel or
 * the blocked tiles, is read by name with Field, and ConfirmAddCommand is reached by name through
 * Call. Sent results are checked in TestHost.ServerState, whose results list is counted before an
 * action and read again after it. The star grading and map tests call their managers directly
 * without running a program.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.CodingGameSteps;
using A = CommandDetails.CommandActions;
using P = CommandManagerDetails.PanelType;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>The single-player coding game: a mission chosen as the level screen does,
    /// a program built in the command panels, run on the map, judged and sent.</summary>
    public class CodingGameTests
    {
        [Fact]
        public void AProgramIsBuiltFromThePaletteNestedReorderedRemovedAndFunctionPanelsOpenAndClose()
        {
            // Mission 1006 is the map whose palette, preset loop and function panels the
            // assertions below depend on.
            var game = ToGame(1006);
            var cm = game.GetCurrentInUseCommandManager();
            var ui = Object.FindObjectOfType<LCCommandUIManager>();
            // The palette holds the map's blocks in display order; the main panel its preset loop of 2 around a Forward.
            var palette = Object.FindObjectsOfType<LCActionBlocks>().ToDictionary(b => b.GetCommandAction());
            // Assert.Equal compares the key sequence in order, so this checks the display order as
            // well as which blocks are present.
            Assert.Equal(new[] { A.Forward, A.RotateLeft, A.RotateRight, A.Collect, A.Loop, A.If, A.FunctionOne, A.FunctionTwo }, palette.Keys);
            var loop = (LCActionBlocksAnswer)Assert.Single(Panel(cm).GetCommandStructureChildList());
            Assert.Equal(2, loop.GetComponent<LCLoopActionBlock>().GetLoopCount());
            // The count includes nested blocks: the preset loop and the Forward inside it make
            // two.
            Assert.Equal(2, cm.GetCurrentMainPanelCommandCount());
            // A drag from the palette onto the main panel, as the start program's `drag` does.
            Start.Commands.Drag(palette[A.RotateRight].gameObject, ui.mainPanel);
            Wait(0.2);
            Assert.Equal(3, cm.GetCurrentMainPanelCommandCount());

            // Drop returns the placed answer block, so later steps can reach it; here the
            // RotateLeft goes inside the preset loop.
            var inLoop = Drop(cm, A.RotateLeft, loop);
            var iff = Drop(cm, A.If, Panel(cm));
            Drop(cm, A.Collect, iff);
            // A block directly inside a loop that sits in the main panel reports level 2.
            Assert.Equal(2, inLoop.GetSelfInLevel());
            // Palette limits: the map allows one if, so the used-up If is no longer draggable.
            Assert.False(palette[A.If].CheckIsDraggable());
            Assert.True(palette[A.Loop].CheckIsDraggable());
            // Loop count and if condition.
            loop.GetComponent<LCLoopActionBlock>().SetLoopCount(999);
            Assert.True(loop.GetComponent<LCLoopActionBlock>().GetIsCurrentlyLoopInfinitely());
            loop.GetComponent<LCLoopActionBlock>().SetLoopCount(3);
            // The condition is set by its index; the assertion two lines down ties index 3 to
            // CanGoRight.
            iff.GetComponent<LCIfActionBlock>().SetCondition(3);
            Assert.Equal(3, loop.GetComponent<LCLoopActionBlock>().GetLoopCount());
            Assert.Equal(CommandDetails.IfTypeEnum.CanGoRight, iff.GetComponent<LCIfActionBlock>().GetCurrentIfType());
            // Reorder: the if moves to the top; remove the block in the loop.
            Call(cm, "ConfirmAddCommand", iff, Panel(cm), 0, true);
            Assert.Equal(A.If, ((LCActionBlocksAnswer)Panel(cm).GetCommandStructureChildList()[0]).GetCommandAction());
            // The removal needs a frame or more before the loop's child list shows it gone, hence
            // the Wait.
            cm.ConfirmRemoveCommand(inLoop);
            Wait(0.1);
            Assert.Single(loop.GetCommandStructureChildList());
            // Loop, its Forward, RotateRight, If and its Collect make five once the RotateLeft is
            // removed; it was six before.
            Assert.Equal(5, cm.GetCurrentMainPanelCommandCount());

            // Function panel F1: opened by a click on its palette block, filled, closed.
            Start.Commands.Click(palette[A.FunctionOne].gameObject);
            // The wait gives the F1 panel time to take focus before the private currentFocusPanel
            // is read.
            Wait(0.6);
            Assert.Equal(P.FunctionOne, Field<P>(cm, "currentFocusPanel"));
            // A drop on the panels' base area goes to the panel in focus.
            Start.Commands.Drag(palette[A.Forward].gameObject, ui.mainPanel);
            Wait(0.2);
            Assert.Equal(A.Forward, ((LCActionBlocksAnswer)Assert.Single(Panel(cm, P.FunctionOne).GetCommandStructureChildList())).GetCommandAction());
            // The count is unchanged at 5 because the Forward went into F1, not into the main
            // panel.
            Assert.Equal(5, cm.GetCurrentMainPanelCommandCount());
            cm.OnCloseFunctionOnePanelBtnClick();
            Wait(0.6);
            Assert.Equal(P.MainPanel, Field<P>(cm, "currentFocusPanel"));
        }

        [Fact]
        public void AWinningProgramStepsOverTheMapOpensTheDoorAndEndsOnTheResultPanelWithThreeStars()
        {
            // Mission 1003 has a switch and a door on the player's path, which the run below has
            // to pass.
            var game = ToGame(1003);
            var cm = game.GetCurrentInUseCommandManager();
            var result = Object.FindObjectOfType<LCStageResult>();
            Program(cm, A.Forward, A.Forward, A.Collect, A.Forward, A.Forward);
            // The result panel stays hidden until a run has finished.
            Assert.False(result.resultPanel.resultPanel.activeSelf);

            game.OnRunCommandBtnClick();
            // The door at (0,3) opens when the player passes the switch at (0,1).
            var blocked = Field<List<Position>>(GameMapManagerBase.Instance, "nonWalkableTileList");
            Assert.Contains(blocked, p => p.x == 0 && p.y == 3);
            // RunUntil returns false when its time limit runs out, and the message names the stage
            // that failed.
            Assert.True(TestHost.RunUntil(() => !blocked.Any(p => p.x == 0 && p.y == 3), 10), "door opened");
            Assert.True(TestHost.RunUntil(() => game.GetIsGameFinished(), 20), "end point reached");
            Assert.True(TestHost.RunUntil(() => result.resultPanel.resultPanel.activeSelf, 20), "result panel");
            Assert.Equal("1/1", result.resultPanel.crystalText.text);
            // Five blocks and five steps: each block in this program counts as one step.
            Assert.Equal("5", result.resultPanel.stepsCountText.text);
            Assert.Equal(3, result.resultPanel.stars.Count(s => s.activeSelf));
        }

        [Fact]
        public void AWrongProgramFallsAndNeverWins()
        {
            // Mission 1001 is the map that the test at the end of this class also uses for its
            // nesting checks.
            var game = ToGame(1001);
            Program(game.GetCurrentInUseCommandManager(), A.RotateLeft, A.Forward, A.Forward);
            game.OnRunCommandBtnClick();
            // The running flag is already set right after Run is clicked, before any frame has
            // passed.
            Assert.True(game.GetIsRunningInControlPlayersCommands());
            // Six seconds of frames are enough for the short program to end, so a win would have
            // shown by now.
            Wait(6);
            Assert.False(game.GetIsGameFinished());
            Assert.False(Object.FindObjectOfType<LCStageResult>().resultPanel.resultPanel.activeSelf);
        }

        [Fact]
        public void AProgramWithALoopAnIfAndFunctionsReachesItsEnd()
        {
            var game = ToGame(1006);
            var cm = game.GetCurrentInUseCommandManager();
            // The preset loop of 2 around a Forward gets an if collecting where a crystal lies; F1 walks the rest.
            var loop = (LCActionBlocksAnswer)Panel(cm).GetCommandStructureChildList()[0];
            var iff = Drop(cm, A.If, loop);
            // SetCondition takes the if type as an int, so the enum value is cast.
            iff.GetComponent<LCIfActionBlock>().SetCondition((int)CommandDetails.IfTypeEnum.GoodCrystal);
            Drop(cm, A.Collect, iff);
            // An empty F2 called first is passed over.
            Drop(cm, A.FunctionTwo, Panel(cm), 0);
            Drop(cm, A.FunctionOne, Panel(cm));
            // The three blocks go into F1's panel, not the main one.
            foreach (var a in new[] { A.Forward, A.Collect, A.Forward }) Drop(cm, a, Panel(cm, P.FunctionOne));
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => game.GetIsGameFinished(), 30), "end point reached");
            Assert.Equal(2, LCStageResult.instance.GetTotalStars()); // crystals collected
            // Both crystals, but six blocks in the main panel where three stars allow five.
            Assert.True(TestHost.RunUntil(() => LCStageResult.instance.resultPanel.resultPanel.activeSelf, 20), "result panel");
            // Loop, its Forward, the If, its Collect, F2 and F1 make the six blocks, one over the
            // five that three stars allow.
            Assert.Equal(2, LCStageResult.instance.resultPanel.stars.Count(s => s.activeSelf));
        }

        [Fact]
        public void StopPutsThePlayerBackResetRestoresThePresetBlocksSpeedIsKeptPauseResumesAndQuitLeaves()
        {
            var game = ToGame(1006);
            var cm = game.GetCurrentInUseCommandManager();
            var scene = Object.FindObjectOfType<SingleModeGameSceneManager>();
            var player = Object.FindObjectOfType<LCPlayerController>();
            // The start position is read before the run so that Stop can be checked against it.
            var start = player.GetCurrentPos().position;
            var loop = (LCActionBlocksAnswer)Panel(cm).GetCommandStructureChildList()[0];
            // Forward at index 0 and Collect at index 1 come before the preset loop, so the first
            // crystal is collected early in the run.
            Drop(cm, A.Forward, Panel(cm), 0);
            Drop(cm, A.Collect, Panel(cm), 1);
            Drop(cm, A.Forward, Panel(cm, P.FunctionOne));
            game.OnRunCommandBtnClick();
            // The run is stopped only once a crystal has been counted, so the checks below show
            // that Stop undoes a collection.
            Assert.True(TestHost.RunUntil(() => LCStageResult.instance.GetTotalStars() == 1, 10), "crystal collected");
            game.OnStopCommandBtnClick();
            Assert.False(game.GetIsRunningInControlPlayersCommands());
            // Only x and y are compared, as tuples, so a height difference would not fail the
            // check.
            Assert.Equal((start.x, start.y), (player.GetCurrentPos().position.x, player.GetCurrentPos().position.y));
            Assert.Equal(0, LCStageResult.instance.GetTotalStars());
            // The collected crystal is back on its tile at (0,1,0) after Stop.
            Assert.NotNull(GameMapManagerBase.Instance.GetCollectableItem(new Position(0, 1, 0)));
            // The stopped run is still recorded as one trial in the game result.
            Assert.Single(cm.GetEntireGameResult().trialsList);

            // Reset puts the panels back to the map's preset blocks: the loop of 2 around a Forward, F1 empty.
            loop.GetComponent<LCLoopActionBlock>().SetLoopCount(3);
            scene.OnResetCommandsBtnClick();
            Wait(0.2);
            // Two is again the preset loop plus its Forward; the Forward dropped into the main
            // panel and the Collect are gone.
            Assert.Equal(2, cm.GetCurrentMainPanelCommandCount());
            var preset = (LCActionBlocksAnswer)Assert.Single(Panel(cm).GetCommandStructureChildList());
            Assert.Equal(2, preset.GetComponent<LCLoopActionBlock>().GetLoopCount());
            Assert.Empty(Panel(cm, P.FunctionOne).GetCommandStructureChildList());

            // Speed level 2 is saved in PlayerPrefs under FAST_FORWARD_SPEED_LEVEL and gives an
            // animation speed of 2.5.
            scene.OnChangeAnimSpeedBtnClick(2);
            Assert.Equal(2, PlayerPrefs.GetInt("FAST_FORWARD_SPEED_LEVEL"));
            Assert.Equal(2.5f, game.GetAnimSpeed());

            var ui = Object.FindObjectOfType<SingleModeGameSceneUIManager>();
            // Pausing shows the leave-room panel, and closing the pause panel hides it again.
            scene.OnPauseBtnClick();
            Assert.True(ui.leaveRoomPanel.activeSelf);
            scene.OnClosePausePanelBtnClick();
            Assert.False(ui.leaveRoomPanel.activeSelf);

            // Quit only asks; the leave happens on the confirm that follows.
            scene.OnQuitBtnClick();
            scene.OnConfirmLeaveGameBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 15), "back to the level screen");
        }

        [Fact]
        public void TheResultIsSentWithTheDifficultyAndNextStartsTheNextMissionRestartAndMainMenuToo()
        {
            var game = ToGame(1001);
            var result = Object.FindObjectOfType<LCStageResult>();
            // Two Forwards reach the goal of 1001 but pass over its crystal.
            Program(game.GetCurrentInUseCommandManager(), A.Forward, A.Forward);
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => result.resultPanel.resultPanel.activeSelf, 20), "result panel");
            // Without the crystal only one star.
            Assert.Equal(1, result.resultPanel.stars.Count(s => s.activeSelf));
            // The value is set and the change handler invoked; the body sent on Next is then
            // expected to contain hard.
            result.resultPanel.difficultyScrollbar.value = 0.9f;
            result.resultPanel.OnDifficultyScrollValueChanged();
            // The count before Next makes the new result's index known: it is the entry at index
            // before.
            int before = TestHost.ServerState()["results"].Count;
            result.resultPanel.OnClickNextButton();
            Assert.True(TestHost.RunUntil(() => TestHost.ServerState()["results"].Count > before, 10), "result sent");
            var sent = TestHost.ServerState()["results"][before]["body"];
            Assert.Equal(1001, sent["questionId"].AsInt);
            // The check searches the body's text, so it does not depend on which field holds the
            // difficulty.
            Assert.Contains("hard", sent.ToString());
            // Next: mission 1002 in the same scene.
            Assert.True(TestHost.RunUntil(() => Singleton<AccountManager>.Instance.ChosenStageId == 1002 && !game.GetIsGameFinished(), 10), "next mission");
            Assert.False(result.resultPanel.resultPanel.activeSelf);

            Program(game.GetCurrentInUseCommandManager(), A.Forward, A.RotateRight, A.Forward, A.Collect, A.Forward);
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => result.resultPanel.resultPanel.activeSelf, 20), "result panel 1002");
            result.resultPanel.OnClickRestartButton();
            Assert.True(TestHost.RunUntil(() => !game.GetIsGameFinished() && !result.resultPanel.resultPanel.activeSelf, 10), "restarted");
            Assert.Equal(1002, Singleton<AccountManager>.Instance.ChosenStageId);
            // Exactly two results have been added since the count: the 1001 result sent on Next
            // and one for 1002.
            Assert.Equal(before + 2, TestHost.ServerState()["results"].Count);

            // After the restart the panels are filled again and a second 1002 run is played to
            // reach the main menu button.
            Program(game.GetCurrentInUseCommandManager(), A.Forward, A.RotateRight, A.Forward, A.Forward);
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => result.resultPanel.resultPanel.activeSelf, 20), "result panel again");
            result.resultPanel.OnClickMainMenuButton();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 15), "main menu");
        }
    
        [Fact]
        public void InMersAWonGameSendsItsResultShowsTheResultPanelAndNextSendsTheDifficulty()
        {
            // This test enters the game through the Mers level map and stage map, not through
            // ToGame.
            LevelScreenSteps.EnterMersLevelMap();
            Object.FindObjectsOfType<LevelObject>()[0].SelectLevel();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "StageMap" && LevelScreenSteps.StageButton(1001) != null));
            EngineHost.Frame(); // the stage buttons find the stage map manager before a tap
            LevelScreenSteps.StageButton(1001).SetStageLevel();
            Object.FindObjectOfType<LevelMapManager>().GoToGame();
            // WaitReady returns the game manager once the game scene can take commands.
            var game = WaitReady();
            var result = Object.FindObjectOfType<LCStageResult>();
            Program(game.GetCurrentInUseCommandManager(), A.Forward, A.Collect, A.Forward);
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => result.resultPanel.resultPanel.activeSelf, 20), "result panel");
            Assert.Equal(3, result.resultPanel.stars.Count(s => s.activeSelf));
            var am = Singleton<AccountManager>.Instance;
            // Single fails unless exactly one result belongs to the current user, so a duplicate
            // send would also fail.
            var sent = TestHost.ServerState()["results"].AsArray.Single(r => r["userId"].AsInt == am.UserId);
            // The body's questionId is compared as text, unlike in the single-mode test, which
            // reads it as an int.
            Assert.Equal("1001", sent["body"]["questionId"].Value);
            Assert.Equal("complete", sent["body"]["status"].Value);

            result.resultPanel.SetDifficulty(3);
            result.resultPanel.OnClickNextButton();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "StageMap", 15), "stage map");
            // In Mers mode Next returns to the stage map with 1002 chosen instead of starting the
            // next mission in the game scene.
            Assert.Equal(1002, am.ChosenStageId);
            // The difficulty is stored on the existing result record, found by its resultId, not
            // sent as a new result.
            Assert.Equal("hard", TestHost.ServerState()["results"].AsArray.Single(r => r["resultId"].AsInt == sent["resultId"].AsInt)["difficulty"].Value);
        }

        [Fact]
        public void WithTheServerStoppedTheResultIsQueuedOnTheDevice()
        {
            var game = ToGame(1001);
            var result = Object.FindObjectOfType<LCStageResult>();
            Program(game.GetCurrentInUseCommandManager(), A.Forward, A.Collect, A.Forward);
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => result.resultPanel.resultPanel.activeSelf, 20), "result panel");
            // The server's address now answers nothing, as when it is stopped.
            PlayerPrefs.SetString("CP_BASE_URL", "http://127.0.0.1:9");
            result.resultPanel.OnClickMainMenuButton();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20), "main menu");
            // The ids of normal trial logs that are not yet sent pick out the logs kept on the
            // device.
            var queued = Singleton<APICallHandler>.Instance.GetNotYetSentEntireTrialLogIdList(EntireTrialLogging.LogType.Normal);
            // Single fails unless exactly one queued log is held, and it has to be the 1001 trial.
            var trial = Assert.Single(Singleton<APICallHandler>.Instance.GetEntireTrialLogList(EntireTrialLogging.LogType.Normal, queued));
            Assert.Equal("1001", trial.question_id);
        }

        [Fact]
        public void OnATutorialStageHintsShowAndStepOnAndTheGatesAllowAndRefuse()
        {
            // Mission 289 is a tutorial stage (showTutorial in the level data): its first hint opens with the game.
            var game = ToGame(289);
            var cm = game.GetCurrentInUseCommandManager();
            var ui = Object.FindObjectOfType<LCCommandUIManager>();
            var tutorial = LCInGameTutorial.instance;
            // The wait needs both the visible overlay and the private isShowAll flag.
            Assert.True(TestHost.RunUntil(() => TutorialManager.instance.overlay.activeSelf && Field<bool>(TutorialManager.instance, "isShowAll"), 10), "first hint");
            // The hint text is compared with the localized word for its key, so the check holds in
            // any language.
            Assert.Equal(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_1"), TutorialManager.instance.tutorialText.text);
            Assert.Equal(1, tutorial.GetTutorialState());
            // Closing the hint lets the player act; only Forward may be taken first, and Run stays locked.
            TutorialManager.instance.CloseTutorialPanel();
            Assert.False(TutorialManager.instance.overlay.activeSelf);
            // Palette order comes from FindObjectsOfType; the steps below rely on index 0 being
            // Forward and index 1 not.
            var palette = Object.FindObjectsOfType<LCActionBlocks>().ToList();
            Start.Commands.Drag(palette[1].gameObject, ui.mainPanel);
            Wait(0.3);
            // The refused drag leaves the main panel empty.
            Assert.Equal(0, cm.GetCurrentMainPanelCommandCount());
            Assert.True(tutorial.CheckIsBlockedRunButton());
            // The Forward dropped on the empty panel is taken and steps the tutorial on (its hand plays the next move).
            Start.Commands.Drag(palette[0].gameObject, ui.mainPanel);
            Wait(0.3);
            Assert.Equal(1, cm.GetCurrentMainPanelCommandCount());
            // Only the accepted Forward moves the tutorial from state 1 to state 2.
            Assert.Equal(2, tutorial.GetTutorialState());
            Assert.True(tutorial.levelOneTutorialHand.activeSelf);
            Assert.False(tutorial.GetIsTutorialFlowCompleted());
        }

        [Fact]
        public void StarGradingFollowsTheTwoAndThreeStarConditions()
        {
            // Fresh resets the host, because this test builds the star manager on a bare
            // GameObject without a game scene.
            TestHost.Fresh();
            var stars = new GameObject("stars").AddComponent<LCStarConditionManager>();
            var noLoops = new Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson>();
            var noIfs = new Dictionary<CommandDetails.IfTypeEnum, LCStarConditionManager.IfConditionJson>();
            stars.SetStarCondition("{\"star_2\":\"no_of_cst>=1\",\"star_3\":\"no_of_cmds<=3&&no_of_cst>=1\"}");
            // Arguments are the command count, then the crystals: 3 commands and 1 crystal meet
            // both conditions, giving 3.
            Assert.Equal(3, stars.CheckResultStarCondition(3, 1, noLoops, noIfs, 0, 0));
            // Four commands miss star 3's limit of three, while one crystal still meets star 2,
            // giving 2.
            Assert.Equal(2, stars.CheckResultStarCondition(4, 1, noLoops, noIfs, 0, 0));
            // No crystal misses star 2, and star 3 also needs one, so only the base star is left.
            Assert.Equal(1, stars.CheckResultStarCondition(3, 0, noLoops, noIfs, 0, 0));
            // A loop condition counts the blocks in loops of that count; fcn1 the calls of F1.
            stars.SetStarCondition("{\"star_2\":\"loop(3)>=2\",\"star_3\":\"fcn1=1\"}");
            var loops = new Dictionary<CommandDetails.LoopTypeEnum, LCStarConditionManager.LoopConditionJson> {
                [CommandDetails.LoopTypeEnum.LoopCountThree] = new LCStarConditionManager.LoopConditionJson(3) { loopCommandCount = 2 } };
            // The LoopCountThree entry with two blocks meets loop(3)>=2, and a fifth argument of 1
            // meets fcn1=1, giving 3.
            Assert.Equal(3, stars.CheckResultStarCondition(5, 0, loops, noIfs, 1, 0));
            // Only the F1 call count changes, to 2; fcn1=1 fails and the result drops to 2.
            Assert.Equal(2, stars.CheckResultStarCondition(5, 0, loops, noIfs, 2, 0));
            // Without loops, star 2 fails and the result is 1 even though fcn1=1 holds, so star 3
            // is never given without star 2.
            Assert.Equal(1, stars.CheckResultStarCondition(5, 0, noLoops, noIfs, 1, 0));
            // No condition: every finished game has three stars.
            stars.SetStarCondition("{}");
            // With an empty condition object even 9 commands and no crystals get three stars.
            Assert.Equal(3, stars.CheckResultStarCondition(9, 0, noLoops, noIfs, 0, 0));
        }

        [Fact]
        public void TheMapLetsThePlayerWalkOnlyOnTilesAndThroughOpenDoors()
        {
            ToGame(1003);
            var map = GameMapManagerBase.Instance;
            // Check relies on CheckCommand invoking the callback before it returns; otherwise
            // got.Value throws because got is still null.
            GameMapGeneralInfo.PlayerActionSituation Check(A a, int x, int y, GameMapGeneralInfo.Direction d)
            {
                GameMapGeneralInfo.PlayerActionSituation? got = null;
                map.CheckCommand(a, new GameMapGeneralInfo.PlayerPositionAndDirection(new Position(x, y, 0), d), r => got = r.situation);
                return got.Value;
            }
            Assert.Equal(GameMapGeneralInfo.PlayerActionSituation.Forward, Check(A.Forward, 0, 0, GameMapGeneralInfo.Direction.Up));
            // From the same tile, facing left leads into water.
            Assert.Equal(GameMapGeneralInfo.PlayerActionSituation.FallToWater, Check(A.Forward, 0, 0, GameMapGeneralInfo.Direction.Left));
            Assert.Equal(GameMapGeneralInfo.PlayerActionSituation.RotateRight, Check(A.RotateRight, 0, 0, GameMapGeneralInfo.Direction.Up));
            // The closed door (0,3) blocks until its switch is hit.
            Assert.NotEqual(GameMapGeneralInfo.PlayerActionSituation.Forward, Check(A.Forward, 0, 2, GameMapGeneralInfo.Direction.Up));
            // SwitchHit opens the door directly, without the player walking over the switch.
            Object.FindObjectOfType<FloorSwitchesAndDoor>().SwitchHit();
            Assert.Equal(GameMapGeneralInfo.PlayerActionSituation.Forward, Check(A.Forward, 0, 2, GameMapGeneralInfo.Direction.Up));
            // Collect at (0,2) facing up reports a good crystal there.
            Assert.Equal(GameMapGeneralInfo.PlayerActionSituation.CollectGoodCrystal, Check(A.Collect, 0, 2, GameMapGeneralInfo.Direction.Up));
        }

        [Fact]
        public void BlockTreesNestAtMostThreeLevelsAndTheMainPanelLimitDimsRun()
        {
            var game = ToGame(1001);
            var cm = game.GetCurrentInUseCommandManager();
            // The outer loop sits in the main panel and the inner loop inside it.
            var outer = Drop(cm, A.Loop, Panel(cm));
            var inner = Drop(cm, A.Loop, outer);
            // The third loop is only created, not placed, so its level check can be asked against
            // either parent.
            var third = cm.CreateCommandActionAnswerBlock(A.Loop, false).GetComponent<LCActionBlocksAnswer>();
            // An empty loop into the inner loop would make four levels; into the outer one, three.
            Assert.True(third.CheckIfExceedMaxLevel(inner.GetSelfInLevel()));
            Assert.False(third.CheckIfExceedMaxLevel(outer.GetSelfInLevel()));
            // The unplaced block is destroyed so that it does not stay in the scene for the steps
            // below.
            Object.Destroy(third.gameObject);

            var run = Object.FindObjectOfType<LCCommandUIManager>().runButton_Single.GetComponent<UnityEngine.UI.Button>();
            Program(cm, A.Forward, A.Forward, A.Forward, A.Forward);
            // SetStartButton recomputes whether Run can be pressed from the current block count.
            cm.SetStartButton();
            // Six is the two nested loops plus the four Forwards, so Program adds to the blocks
            // already in the panel.
            Assert.Equal(6, cm.GetCurrentMainPanelCommandCount());
            Assert.True(run.interactable);
            // One more Forward takes the count to seven, over the main panel limit, so
            // SetStartButton turns Run off.
            Program(cm, A.Forward);
            cm.SetStartButton();
            Assert.False(run.interactable);
        }
    }
}
