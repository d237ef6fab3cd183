/*
 * End-to-end tests of the creative space: building a mission in the editor, checking and
 * submitting it, browsing mission lists, playing a mission and unit checks of the solver, map JSON
 * and board geometry. Most tests start from the shared steps, which boot the classroom and reach
 * the editor or a game scene, then drive handlers directly and poll with RunUntil until the scene
 * or server state has caught up. Server-side effects are read back through TestHost.ServerState,
 * so each test looks up its own mission or answer by unique id rather than by position. Private
 * manager state is read by field name through Field, so renaming those fields breaks these tests.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.CreativeSpaceSteps;
using Cmd = CommandDetails.CommandActions;
using PieceType = CreativeSpaceMapCreationManager.Type;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    public class CreativeSpaceTests
    {
        /// <summary>
        /// The editor opens with 49 tiles, and grid (x,y) sits at world (x,0,y): tile (5,5) is at
        /// (5,0,5).
        /// </summary>
        [Fact]
        public void EditorAddsPiecesWithinTheirLimitsAndMovesRotatesRemovesAndConfirmsThemAndPansTheCamera()
        {
            var mgr = ToEditor();
            var tiles = Field<Dictionary<Position, CSTileBehaviour>>(mgr, "posTileBehaviourDict");
            Assert.Equal(49, tiles.Count);
            Assert.Equal(new Vector3(5, 0, 5), tiles[new Position(5, 5)].transform.position);

            // Ten crystals use up the crystal limit: the remaining count reads "0" and the button
            // is disabled, so the eleventh click through OnBtnClick must leave the count at 10.
            for (int i = 0; i < 10; i++) Add(PieceType.Crystal);
            var crystal = Button(PieceType.Crystal);
            Assert.Equal("0", crystal.remainingCountText.text);
            Assert.False(crystal.selfButton.interactable);
            crystal.OnBtnClick();   // one more than the limit
            Assert.Equal(10, mgr.GetAdditionalObjCountByType(PieceType.Crystal));

            // Start piece: placed on the next free tile and selected; only it gets rotation.
            Add(PieceType.StartPoint, confirm: false);
            // The start piece was added unconfirmed, so it stays selected and takes the rotate
            // button. Two right turns from its initial Up give Right, then Down.
            var start = (CSStartPointBehaviour)tiles.Values.First(t => t.GetPlacedAdditionalType() == PieceType.StartPoint).GetPlacedAdditionalObject();
            var reloc = Find<CSRelocationControlButtonManager>();
            reloc.OnRightRotateBtnClick();
            reloc.OnRightRotateBtnClick();
            Assert.Equal(GameMapGeneralInfo.Direction.Down, start.GetDirection());
            // With the start still selected, the goal button must do nothing; the drag that
            // follows relies on that selection, because only a selected piece is moved by a
            // pointer drag.
            Button(PieceType.EndPoint).OnBtnClick();   // refused while a piece is selected
            Assert.False(mgr.GetIsEndPointAdded());

            // Drag the selected start from its tile onto (8,9) with the pointer, then confirm.
            Start.Commands.Drag(start.GetParentTile().gameObject, tiles[new Position(8, 9)].gameObject);
            Assert.Equal(PieceType.StartPoint, tiles[new Position(8, 9)].GetPlacedAdditionalType());
            reloc.OnConfirmBtnClick();
            Assert.False(mgr.GetIsAdditionalObjectSelected());

            // Select a crystal by a tap and remove it: its count is free again.
            var oneCrystal = tiles.Values.First(t => t.GetPlacedAdditionalType() == PieceType.Crystal).GetPlacedAdditionalObject();
            oneCrystal.OnPointerClick(null);
            Find<CSRelocationControlButtonManager>().OnRemoveBtnClick();
            Wait(0.05);
            // Removing one of the ten crystals leaves 9 and shows "1" remaining, so the limit
            // counts pieces on the board, not button clicks.
            Assert.Equal(9, mgr.GetAdditionalObjCountByType(PieceType.Crystal));
            Assert.Equal("1", crystal.remainingCountText.text);

            // Nothing selected: a pointer drag pans the camera opposite to the finger; the reset button zeroes it.
            var cam = mgr.mapCamMovementParent;
            var from = mgr.mapCamera.WorldToScreenPoint(tiles[new Position(6, 8)].transform.position);
            var to = mgr.mapCamera.WorldToScreenPoint(tiles[new Position(10, 8)].transform.position);
            Start.Commands.Drag(tiles[new Position(6, 8)].gameObject, tiles[new Position(10, 8)].gameObject);
            // The expected pan is -4 times the dragged fraction of the screen width; a drag across
            // a quarter of the screen gives x = -1. The final 3 is the decimal precision of the
            // comparison.
            Assert.Equal(-4 * (to.x - from.x) / Screen.width, cam.localPosition.x, 3);
            mgr.OnResetCamPosBtnClick();
            Assert.Equal(Vector3.zero, cam.localPosition);

            // Quit asks first; its QUIT button leaves for the mission list, nothing saved.
            Find<CreativeSpaceSceneManager>().OnQuitBtnClick();
            // Exactly one QUIT button means exactly one confirmation popup is open.
            Assert.True(TestHost.RunUntil(() => PopupButtons("QUIT").Length == 1));
            PopupButtons("QUIT")[0].onClick.Invoke();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ClassroomSelectLevel"));
        }

        [Fact]
        public void CheckRefusesAMissionWhoseGoalIsBoxedInAndGivesASolvableOneItsSuggestedSolution()
        {
            var mgr = ToEditor();
            // Goal (5,5), traps (6,5)..(11,5) and (5,6), start (6,6).
            Add(PieceType.EndPoint);
            // Pieces land on the next free visible tile, so after the goal at (5,5) the seven
            // traps fill (6,5) to (11,5) and then (5,6). The start lands at (6,6), with every way
            // to the goal blocked.
            for (int i = 0; i < 7; i++) Add(PieceType.Obstacle);
            Add(PieceType.StartPoint);
            Check();
            var ui = Find<CSMapEditingSceneUIManager>();
            Assert.True(ui.invalidSetupOverlayObj.activeSelf);
            Assert.Contains("The goal can't be reached", ui.invalidSetupDescText.text);
            Assert.Null(Find<CSMapCreatorInfoInputPanelManager>());

            // The overlay is hidden before checking again because Check stops waiting as soon as
            // the overlay is active; left open, the second check would return before it had
            // answered.
            ui.SetInvalidSetupOverlayActive(false);
            var tiles = Field<Dictionary<Position, CSTileBehaviour>>(mgr, "posTileBehaviourDict");
            tiles[new Position(6, 5)].GetPlacedAdditionalObject().OnPointerClick(null);
            Find<CSRelocationControlButtonManager>().OnRemoveBtnClick();
            Wait(0.05);
            Check();
            // Tracing the expected solution: start (6,6) faces Up, two left turns face Down,
            // Forward reaches the freed (6,5), a right turn from Down faces Left, and Forward
            // reaches the goal (5,5).
            var panel = Find<CSMapCreatorInfoInputPanelManager>();
            Assert.NotNull(panel);
            // Start (6,6) faces Up; the way to (5,5) is through the freed tile (6,5).
            Assert.Equal(new[] { Cmd.RotateLeft, Cmd.RotateLeft, Cmd.Forward, Cmd.RotateRight, Cmd.Forward },
                Field<SolutionSet>(panel, "solutionSet").GetSolutionCmdList());
        }

        [Fact]
        public void SubmitFiltersTheNameRefusesAnEmptyNameAndABadEmailThenStoresTheMissionAndShowsItsQRCode()
        {
            ToEditor();
            BuildLineMission();
            Check();
            var panel = Find<CSMapCreatorInfoInputPanelManager>();
            var ui = panel.uiManager;
            TypeInto(ui.nameInputField, "Ann!a");
            // The name field drops the "!" as it is typed, so "Ann!a" reads "Anna".
            Assert.Equal("Anna", ui.nameInputField.text);

            TypeInto(ui.nameInputField, "");
            panel.OnCreateBtnClick();
            // An empty name and then a malformed email are each refused with their own localized
            // warning, and no mission is stored while the panel stays open.
            Assert.True(ui.warningText.gameObject.activeInHierarchy);
            Assert.Equal(Singleton<LanguageManager>.Instance.GetWord("CS_MAP_CREATOR_WARNING_INVALID_NAME"), ui.warningText.text);
            TypeInto(ui.nameInputField, "Anna");
            TypeInto(ui.emailInputField, "anna@");
            panel.OnCreateBtnClick();
            Assert.Equal(Singleton<LanguageManager>.Instance.GetWord("CS_MAP_CREATOR_WARNING_INVALID_EMAIL"), ui.warningText.text);

            var id = Submit("Anna", "anna@example.com");
            // Missions are found by the id Submit returned, so missions left by other tests do not
            // matter.
            var stored = TestHost.ServerState()["missions"].AsArray.First(m => m["uniqueId"].Value == id);
            Assert.Equal("Anna", stored["createdBy"].Value);
            Assert.Equal("anna@example.com", stored["email"].Value);
            // The line mission has one crystal, and its suggested answer has three commands,
            // matching the Forward, Collect, Forward run played in the game test.
            Assert.Equal("1", stored["crystals"].Value);
            Assert.Equal(3, stored["suggestedAnswer"]["answer"].Count);
            Assert.Equal(48, stored["content"]["stageMap"].Count);

            var detail = Find<CreativeSpaceQuestionDetailPanelManager>();
            // The QR code holds the fixed mission URL followed by the id, and the detail text
            // shows the same id.
            Assert.Equal(GameDataConstant.CREATIVE_SPACE_QRCODE_URL + id, DecodeQR(detail));
            Assert.Contains(id, detail.uiManager.uniqueIdTxt.text);
        }

        [Fact]
        public void MissionListsPageTheLatestMissionsShowThePopularOnesAndOpenADetailPanelWithCountsAndQRCode()
        {
            TestHost.Fresh();
            TestHost.Boot("Classroom Local", "Classroom");
            var sent = 0;
            // Eleven missions are sent straight through AccountManager, one more than a page of
            // ten, so a second page exists. The test waits until every callback has fired.
            for (int i = 0; i < 11; i++)
                Singleton<AccountManager>.Instance.SendUserCreatedMapToServer(1, 2, "Kid" + i, "", LineMapJson(), LCMapDataInfo.GetJsonFromCommandActionList(new List<Cmd> { Cmd.Forward }), n => sent++);
            Assert.True(TestHost.RunUntil(() => sent == 11));
            Find<ClassroomManager>().OnCreativeSpaceBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ClassroomSelectLevel"));
            var mgr = Find<ClassroomSelectLevelManager>();
            var latest = mgr.latestMissionScrollManager;
            // The first page holds ten items, and its first item is the newest mission, the last
            // one in the server's list.
            Assert.True(TestHost.RunUntil(() => latest.selectLevelParent.childCount == 10));
            Assert.True(TestHost.RunUntil(() => !mgr.uIManager.generalLoadingScreen.gameObject.activeSelf));
            var newest = TestHost.ServerState()["missions"].AsArray.Last()["uniqueId"].Value;
            Assert.Equal("# " + newest, latest.selectLevelParent.GetChild(0).GetComponent<SelectCreativeLevelInfo>().missionIdText.text);
            // Scrolled to the bottom (again, while the first page is still being laid out): page 2 below.
            Assert.True(TestHost.RunUntil(() => { latest.OnQuestionListScrollRectValueChanged(new Vector2(0, 0)); return latest.selectLevelParent.childCount > 10; }));
            // The popular list also fills to ten.
            Assert.Equal(10, mgr.popularMissionScrollManager.selectLevelParent.childCount);

            var item = latest.selectLevelParent.GetChild(0).GetComponent<SelectCreativeLevelInfo>();
            item.selectBtn.onClick.Invoke();
            var detail = mgr.questionDetailPanel;
            Assert.True(detail.gameObject.activeSelf);
            var details = Details(detail);
            Assert.Equal(GameDataConstant.CREATIVE_SPACE_QRCODE_URL + details.uniqueId, DecodeQR(detail));
            // LineMapJson places crystals at (1,0) and (2,0) and a trap at (3,0), hence 2 crystals
            // and 1 trap.
            Assert.Equal("Collect 2 crystals", detail.uiManager.crystalCountTxt.text);
            Assert.Equal("Avoid 1 trap", detail.uiManager.trapCountTxt.text);
        }

        [Fact]
        public void PlayingAMissionToTheGoalCollectsItsCrystalAndSendsACompleteAnswerThenShowsTheBestResult()
        {
            var game = ToGame();
            var map = Find<CSGameMapManager>();
            // BuildLineMission put the start at (5,5) facing Right, the crystal at (6,5) and the
            // goal at (7,5).
            Assert.Equal(new Position(7, 5), map.GetEndPointPosition());
            Assert.Equal(1, map.GetTotalGoodCrystalCountOnMap());
            var id = GameDataCtx.SelectedCreativeSpaceQuestionUniqueId;
            var cm = (LCCommandManager)game.GetCurrentInUseCommandManager();
            // Forward to (6,5), Collect the crystal there, then Forward onto the goal at (7,5).
            CodingGameSteps.Program(cm, Cmd.Forward, Cmd.Collect, Cmd.Forward);
            game.OnRunCommandBtnClick();
            // The result panel is found with inactive objects included, because it only becomes
            // active once the run ends.
            var result = Object.FindObjectOfType<CSResultPanelManager>(true);
            Assert.False(result.gameObject.activeSelf);
            Assert.True(TestHost.RunUntil(() => result.gameObject.activeSelf, 30), "result panel");
            Assert.True(game.GetIsGameFinished());
            Assert.Equal(1, Find<CSGameResult>().GetTotalStars());
            Assert.Null(map.GetCollectableItem(new Position(6, 5)));
            // One star and "Perfect!" are expected for this run, which is the three-command
            // suggested solution. The answer is then looked up by this mission's id and must be
            // "complete".
            Assert.True(TestHost.RunUntil(() => result.viewPresenter.solutionTypeText.text == "Perfect!", 5));
            var answer = TestHost.ServerState()["missionAnswers"].AsArray.Last(a => a["body"]["questionUniqueId"].Value == id)["body"];
            Assert.Equal("complete", answer["status"].Value);

            // Home: back to the mission list.
            result.OnHomeBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ClassroomSelectLevel", 10));
        }

        [Fact]
        public void StopMidRunPutsTheSpacemanBackAndRebuildsTheCollectedCrystal()
        {
            var game = ToGame();
            var map = Find<CSGameMapManager>();
            var player = Field<List<PlayerCtrlBase>>(game, "currentAllPlayerCtrlList")[0];
            CodingGameSteps.Program((LCCommandManager)game.GetCurrentInUseCommandManager(), Cmd.Forward, Cmd.Collect, Cmd.Forward);
            game.OnRunCommandBtnClick();
            // The stop comes after the crystal is gone, so this checks that stopping restores both
            // the player's start tile and the collected crystal.
            Assert.True(TestHost.RunUntil(() => map.GetCollectableItem(new Position(6, 5)) == null, 10), "crystal collected");
            game.OnStopCommandBtnClick();
            Wait(0.1);
            // Stopping leaves no stars and no finished game.
            Assert.Equal(new Position(5, 5), player.GetCurrentPos().position);
            Assert.NotNull(map.GetCollectableItem(new Position(6, 5)));
            Assert.Equal(0, Find<CSGameResult>().GetTotalStars());
            Assert.False(game.GetIsGameFinished());
        }

        [Fact]
        public void ATrapShocksAndResetsTheSpaceman()
        {
            var game = ToGame(PieceType.Obstacle);
            var cm = (LCCommandManager)game.GetCurrentInUseCommandManager();
            var player = Field<List<PlayerCtrlBase>>(game, "currentAllPlayerCtrlList")[0];
            // The middle piece is now a trap at (6,5), so one Forward steps onto it. The obstacle
            // flag is expected to rise and then fall, leaving the spaceman back at (5,5).
            CodingGameSteps.Program(cm, Cmd.Forward);
            game.OnRunCommandBtnClick();
            Assert.True(TestHost.RunUntil(() => game.CheckIsReachObstacle(), 10), "shock");
            Assert.True(TestHost.RunUntil(() => !game.CheckIsReachObstacle(), 10), "reset after the shock");
            Assert.Equal(new Position(5, 5), player.GetCurrentPos().position);
            Assert.False(game.GetIsGameFinished());
        }

        [Fact]
        public void ANotBestWinOffersTheSuggestedSolutionAndReplayStartsAFreshAttempt()
        {
            var game = ToGame();
            var cm = (LCCommandManager)game.GetCurrentInUseCommandManager();
            // Round the crystal by row 6 to the goal: (5,6), (6,6), (7,6), then down to (7,5).
            CodingGameSteps.Program(cm, Cmd.RotateLeft, Cmd.Forward, Cmd.RotateRight, Cmd.Forward, Cmd.Forward, Cmd.RotateRight, Cmd.Forward);
            // The detour: a left turn from Right faces Up to (5,6), a right turn faces Right
            // through (6,6) to (7,6), and a right turn faces Down onto (7,5). The run finishes
            // facing Down without the crystal, which gives 0 stars.
            game.OnRunCommandBtnClick();
            var result = Object.FindObjectOfType<CSResultPanelManager>(true);
            Assert.True(TestHost.RunUntil(() => result.gameObject.activeSelf, 30), "result panel");
            Assert.Equal(GameMapGeneralInfo.Direction.Down, Field<List<PlayerCtrlBase>>(game, "currentAllPlayerCtrlList")[0].GetCurrentPos().direction);
            Assert.Equal(0, Find<CSGameResult>().GetTotalStars());
            Assert.True(TestHost.RunUntil(() => result.viewPresenter.solutionTypeText.text == "You can do better!", 5));

            result.OnViewSolutionViewBtnClick();
            Wait(0.2);
            // Viewing the solution loads its three commands into the main panel.
            Assert.Equal(3, cm.GetCurrentMainPanelCommandCount());
            var answers = TestHost.ServerState()["missionAnswers"].Count;
            // The answer count is taken before this run, so an equal count afterwards shows that
            // running the shown solution stores nothing.
            game.OnRunCommandBtnClick();   // watching the solution sends nothing and reopens the panel
            Assert.True(TestHost.RunUntil(() => result.gameObject.activeSelf, 30), "result panel again");
            Assert.Equal(answers, TestHost.ServerState()["missionAnswers"].Count);

            result.OnReplayBtnClick();
            Wait(0.5);
            Assert.False(result.gameObject.activeSelf);
            Assert.False(game.GetIsGameFinished());
            // Replay closes the panel, unfinishes the game and empties the command panel.
            Assert.Equal(0, cm.GetCurrentMainPanelCommandCount());
        }

        [Fact]
        public void AnAnswerThatCannotBeSentIsRetriedThreeTimesThenAlsoOffersCancelAndIsSentOnceTheServerAnswers()
        {
            var game = ToGame();
            var id = GameDataCtx.SelectedCreativeSpaceQuestionUniqueId;
            // The real base URL is kept so it can be restored before the final retry.
            var baseUrl = PlayerPrefs.GetString("CP_BASE_URL");
            CodingGameSteps.Program((LCCommandManager)game.GetCurrentInUseCommandManager(), Cmd.Forward, Cmd.Collect, Cmd.Forward);
            PlayerPrefs.SetString("CP_BASE_URL", "http://127.0.0.1:9");   // nothing listens there
            // With the base URL on a port nothing listens to, every send of the answer fails.
            game.OnRunCommandBtnClick();
            // For the first three failures the popup offers only TRY_AGAIN. Only the fourth
            // failure also offers CLOSE.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(TestHost.RunUntil(() => PopupButtons("TRY_AGAIN").Length == 1, 30), "retry popup " + i);
                Assert.Empty(PopupButtons("CLOSE"));
                PopupButtons("TRY_AGAIN")[0].onClick.Invoke();
                Wait(0.1);
            }
            Assert.True(TestHost.RunUntil(() => PopupButtons("CLOSE").Length == 1, 30), "retry or cancel");
            // With the URL restored, the next retry reaches the server. Exactly one stored answer
            // for this mission shows that the failed attempts left none behind.
            PlayerPrefs.SetString("CP_BASE_URL", baseUrl);
            PopupButtons("TRY_AGAIN")[0].onClick.Invoke();
            var result = Object.FindObjectOfType<CSResultPanelManager>(true);
            Assert.True(TestHost.RunUntil(() => result.gameObject.activeSelf, 30), "result panel");
            var answers = TestHost.ServerState()["missionAnswers"].AsArray.Where(a => a["body"]["questionUniqueId"].Value == id).ToList();
            Assert.Single(answers);
            Assert.Equal("complete", answers[0]["body"]["status"].Value);
        }

        [Fact]
        public void QuittingMidGameSendsAnIncompleteAnswer()
        {
            var game = ToGame();
            var id = GameDataCtx.SelectedCreativeSpaceQuestionUniqueId;
            var scene = Find<CSGameSceneManager>();
            // Quitting asks first, and leaving only happens on the confirm handler. After the
            // return to the mission list, the last answer for this mission must read "incomplete".
            scene.OnQuitBtnClick();
            Wait(0.2);
            scene.OnConfirmLeaveGameBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ClassroomSelectLevel", 10));
            var answer = TestHost.ServerState()["missionAnswers"].AsArray.Last(a => a["body"]["questionUniqueId"].Value == id)["body"];
            Assert.Equal("incomplete", answer["status"].Value);
        }

        [Fact]
        public void SuggestedSolutionCollectsTheNearestCrystalFirstAndFlagsWhatCannotBeReached()
        {
            // Positions (0,0) to (3,0) in one row serve as the walkable tiles for both solver
            // calls.
            var row = Enumerable.Range(0, 4).Select(x => new Position(x, 0)).ToList();
            // The arguments are tiles, start, goal, facing, traps and crystals. On (0,0)..(2,0),
            // facing Right with a crystal at (1,0), the path is Forward, Collect, Forward.
            var ok = SolutionSet.FindSuggestedSolnForCreativeSpace(row.Take(3).ToList(), new Position(0, 0), new Position(2, 0),
                GameMapGeneralInfo.Direction.Right, new List<Position>(), new List<Position> { new Position(1, 0) });
            Assert.Equal(new[] { Cmd.Forward, Cmd.Collect, Cmd.Forward }, ok.GetSolutionCmdList());
            Assert.True(ok.GetIsAllCrystalReachable() && ok.GetIsEndPointReachable());

            // Here the only path passes the trap at (1,0), so both the crystal at (2,0) and the
            // goal at (3,0) are reported unreachable.
            var blocked = SolutionSet.FindSuggestedSolnForCreativeSpace(row, new Position(0, 0), new Position(3, 0),
                GameMapGeneralInfo.Direction.Right, new List<Position> { new Position(1, 0) }, new List<Position> { new Position(2, 0) });
            Assert.False(blocked.GetIsAllCrystalReachable());
            Assert.False(blocked.GetIsEndPointReachable());
        }

        [Fact]
        public void MapJsonWrittenByTheEditorReadsBackAndTheBoardConvertsGridAndWorld()
        {
            var node = JSON.Parse(LineMapJson(Cmd.Forward, Cmd.Collect).ToString());
            // The command JSON for a single Forward has id 0, order 1, count 0, condition 0 and an
            // empty child list, with the action id given as the enum's integer value.
            Assert.Equal("{\"answer\":[{\"id\":0,\"order\":1,\"actionId\":" + (int)Cmd.Forward + ",\"count\":0,\"condition\":0,\"child\":[]}]}",
                LCMapDataInfo.GetJsonFromCommandActionList(new List<Cmd> { Cmd.Forward }).ToString());
            var back = new LCMapDataInfo(node);
            Assert.Equal(new Position(0, 0), back.GetPlayerStartPosList()[0].position);
            Assert.Equal(GameMapGeneralInfo.Direction.Right, back.GetPlayerStartPosList()[0].direction);
            // The crystals are sorted by x before comparing, so the test does not depend on the
            // order in which they are read back.
            Assert.Equal(new[] { new Position(1, 0), new Position(2, 0) }, back.GetCollectablePosListByType(GameMapGeneralInfo.CollectableType.GoodCrystal).OrderBy(p => p.x));
            Assert.Equal(new[] { new Position(3, 0) }, back.GetObstaclePosList());
            Assert.Equal(new[] { Cmd.Forward, Cmd.Collect }, back.GetSuggestedSolutionCmdList());
            Assert.True(LCMapDataInfo.CheckIfCreativeSpaceQuesitonHasSuggestedAnswer(node));
            // A level read from JSON writes its players and map back as they were.
            var again = LCMapDataInfo.GetJSONFromMapDataInfo(back);
            // The map is written again without a solution, so only players and stageMap are
            // compared with the original JSON.
            Assert.Equal(node["players"].ToString(), again["players"].ToString());
            Assert.Equal(node["stageMap"].ToString(), again["stageMap"].ToString());

            var go = new GameObject("map");
            var map = go.AddComponent<CSGameMapManager>();
            // A grid step is 1.13 world units and height 1 maps to y 0.5: (2,3,1) becomes (2.26,
            // 0.5, 3.39), and converting that point back gives (2,3,1).
            Assert.True(Vector3.Distance(new Vector3(2.26f, 0.5f, 3.39f), map.ConvertToGameBaseCoor(new Position(2, 3, 1))) < 1e-4f);
            Assert.Equal(new Position(2, 3, 1), map.ConvertToGridPosition(new Vector3(2.26f, 0.5f, 3.39f)));
            // Tile (1,0) is asserted to use the dark brick and tile (1,1) the light one.
            Assert.False(CSGameMapManager.GetIsLightColorTileBrick(new Position(1, 0)));
            Assert.True(CSGameMapManager.GetIsLightColorTileBrick(new Position(1, 1)));
        }
    }
}
