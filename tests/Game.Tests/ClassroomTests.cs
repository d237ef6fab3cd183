using System.Linq;
using Dallatix.MathPlayground.Classroom.CoordinateGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.ClassroomSteps;
using Act = CommandDetails.CommandActions;
using Mode = ClassroomCollabQuestionSelectionPanelManager.PlayMode;

namespace Game.Tests
{
    public class ClassroomTests
    {
        /// <summary>The login panel's version check and socket login bring a QR code; a teacher's phone scans
        /// it (the server's scan path with the teacher's token), and the device stores the token and name it is sent,
        /// shows the name on the login button and closes the panel. Back closes it; the Edmodo button opens the dialogue.</summary>
        [Fact]
        public void ClassroomDeviceLogsInByQRCode()
        {
            ToClassroom();
            var common = Object.FindObjectOfType<ClassroomModeCommonUIObjectManager>();
            var panel = common.loginPanelCtrl;
            Assert.True(TestHost.RunUntil(() => panel.qrCodeRawImage.texture != null, 10), "QR shown");
            Assert.False(panel.loadingIndicatorObj.activeSelf);
            var code = Start.Commands.Scan(panel.qrCodeRawImage.gameObject);
            Assert.StartsWith("classroom-login:", code);

            var name = "t" + System.Guid.NewGuid().ToString("N").Substring(0, 9);
            var teacher = TestHost.Post("/api/user/register", new() { ["username"] = name, ["password"] = "pass1234", ["userType"] = "teacher" })["result"];
            Assert.True(TestHost.Post("/api/classroom/auth/scanCode", new() { ["token"] = teacher["userToken"].Value, ["content"] = code })["success"].AsBool);
            Assert.True(TestHost.RunUntil(() => !panel.gameObject.activeSelf, 10), "panel closed");
            var am = Singleton<AccountManager>.Instance;
            Assert.Equal(name, am.DisplayName);
            Assert.Equal(name, common.loginBtnText.text);
            Assert.NotEqual(teacher["userToken"].Value, am.Token);

            common.SetLoginQRCodePanelActive(true);
            panel.OnJoinEdmodoGroupBtnClick();
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(common.joinEdmodoGroupDialogue.activeSelf);
        }

        /// <summary>2P easy from the question panel, the intro, both children join, a run where one falls short
        /// (retry), then a run where both reach the goal (result panel), and quitting sends both players' trials.</summary>
        [Fact]
        public void SharedScreenRoundIsWonOnlyWhenEveryPlayerReachesTheGoal()
        {
            var game = ToCollabGame(Mode.TwoPlayers, 0);
            var scene = Object.FindObjectOfType<ClassroomGameSceneManager>();
            var intro = Object.FindObjectOfType<CRCollabMissionDescriptionPanelManager>();
            intro.OnNextArrowBtnClick();
            Assert.False(intro.startBtn.interactable);
            intro.OnNextArrowBtnClick();
            Assert.True(intro.startBtn.interactable);
            intro.OnStartBtnClick();
            Assert.False(scene.playModeDescriptionOverlayObj.activeSelf);

            var (p1, p2) = JoinBoth();
            Program(p1, Act.Forward, Act.Forward);
            Program(p2, Act.Forward);

            p1.OnClassroomModeReadyBtnClick();
            p2.OnClassroomModeReadyBtnClick();
            Assert.True(TestHost.RunUntil(() => scene.uiManager.tryAgainButton.activeInHierarchy, 15), "retry offered");
            Assert.False(scene.stageResult.crCollabResultPanel.gameObject.activeSelf);

            game.OnTryAgainBtnClick();
            Program(p2, Act.Forward);
            p1.OnClassroomModeReadyBtnClick();
            p2.OnClassroomModeReadyBtnClick();
            Assert.True(TestHost.RunUntil(() => scene.stageResult.crCollabResultPanel.gameObject.activeSelf, 20), "result panel");
            var result = scene.stageResult.crCollabResultPanel;
            Assert.Contains("2", result.playModeTitleText.text);
            Assert.Contains("Easy", result.playModeTitleText.text);
            Assert.Matches("^0' [0-5][0-9]\"$", result.usedTimeText.text);
            Assert.Equal(new[] { true, true, false, false }, result.playerHeadObjArr.Select(h => h.activeSelf));

            // Pause and leave: the two runs are sent, the won one not again.
            scene.OnPauseBtnClick();
            scene.OnPauseMenuLevelBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "Classroom", 10), "back to the classroom");
            var sent = TestHost.ServerState()["classroomResults"].AsArray;
            var last = sent[sent.Count - 1]["body"];
            Assert.Equal("2001", last["questionId"].Value);
            Assert.Equal("complete", last["status"].Value);
            var trials = last["trialsList"].AsArray;
            Assert.Equal(2, trials.Count);
            Assert.Equal(new[] { 2, 2 }, Enumerable.Range(0, 2).Select(i => trials[i].AsArray.Count));
        }

        /// <summary>The lesson list from the server (lesson 68 open), a book opened (its thumbnails and pages
        /// downloaded into the cache), pages turned by the arrows and a thumbnail, and the book's two-player mission
        /// downloaded, cached and played in the shared-screen game.</summary>
        [Fact]
        public void TextbookOpensTurnsPagesAndPlaysItsMission()
        {
            ToClassroom();
            Object.FindObjectOfType<ClassroomManager>().OnLessonBtnClick();
            Assert.True(TestHost.RunUntil(() => Object.FindObjectOfType<LessonButtonController>() != null, 10), "lessons");
            Assert.True(Object.FindObjectOfType<LessonButtonController>().lessonBtn.interactable);
            Object.FindObjectOfType<ChapterInfo>().OnLeftBookBtnClick();
            var book = Object.FindObjectOfType<TextbookEditModeController>();
            Assert.True(TestHost.RunUntil(() => book.pageControllerSlideNumTxt.text == "Slide 1 / 2", 10), "book open");
            Assert.Equal(2, Object.FindObjectsOfType<MissionButtonController>().Length);
            var cache = System.IO.Path.Combine(Application.persistentDataPath, "Cache/Classroom/Textbooks/m-1");
            Assert.Equal(new[] { "page1.png", "page1_thumb.png", "page2.png", "page2_thumb.png" },
                System.IO.Directory.GetFiles(cache).Select(System.IO.Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
            Assert.Equal(2, Object.FindObjectsOfType<TextbookThumbnail>().Length);
            book.OnNextPageBtnClick();
            Wait(1);
            Assert.Equal("Slide 2 / 2", book.pageControllerSlideNumTxt.text);
            Assert.False(book.nextBtn.interactable);
            Object.FindObjectsOfType<TextbookThumbnail>().First(t => TestHost.Field<int>(t, "page") == 1).OnThumbnailBtnClick();
            Wait(1);
            Assert.Equal("Slide 1 / 2", book.pageControllerSlideNumTxt.text);

            book.OnMissionBtnClick();
            Object.FindObjectsOfType<MissionButtonController>().First(b => TestHost.Field<CRMaterialQuestionDetails>(b, "details").uuid == "2001").OnMissionBtnClick();
            book.OnStageDescPanelStartBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == CollabScene, 10), "collab game");
            Assert.True(System.IO.File.Exists(TextbookDownloadManager.GetJsonFilResourcerPath("2001", "2001.json")));
            Assert.Equal(Mode.TwoPlayers, Singleton<AccountManager>.Instance.ClassroomCollabChosenPlayMode);
            Assert.Equal(ClassroomCollabQuestionSelectionPanelManager.Difficulty.easy, Singleton<AccountManager>.Instance.ClassroomCollabChosenDifficulty);
            var game = Object.FindObjectOfType<ClassroomCodingGameManager>();
            Assert.True(TestHost.RunUntil(() => TestHost.Field<System.Collections.IList>(game, "currentAllPlayerCtrlList").Count == 2, 10), "two players");
        }

        /// <summary>A book opened again while the server is out of reach offers a retry for its missions, which
        /// lists them once the server answers; the lesson list, opened again after reading, hides its loading
        /// screen.</summary>
        [Fact]
        public void AReopenedBookRetriesItsMissionsAndTheLessonListOpensAgain()
        {
            ToClassroom();
            Object.FindObjectOfType<ClassroomManager>().OnLessonBtnClick();
            Assert.True(TestHost.RunUntil(() => Object.FindObjectOfType<ChapterInfo>() != null, 10), "lessons");
            Object.FindObjectOfType<ChapterInfo>().OnLeftBookBtnClick();
            var book = Object.FindObjectOfType<TextbookEditModeController>();
            Assert.True(TestHost.RunUntil(() => book.pageControllerSlideNumTxt.text == "Slide 1 / 2", 10), "book open");

            AccountSteps.ServerReachable(false);
            Object.FindObjectOfType<ChapterInfo>().OnLeftBookBtnClick();
            Assert.True(TestHost.RunUntil(() => AccountSteps.PopupButtons().Any(b => b.label == "Try Again"), 10), "retry offered");
            Assert.Empty(Object.FindObjectsOfType<MissionButtonController>());
            AccountSteps.ServerReachable(true);
            AccountSteps.PopupButtons().First(b => b.label == "Try Again").button.onClick.Invoke();
            Assert.True(TestHost.RunUntil(() => Object.FindObjectsOfType<MissionButtonController>().Length == 2, 10), "missions");

            Object.FindObjectOfType<InteractiveLessonsManager>().OnQuitBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "Classroom", 10), "classroom");
            Object.FindObjectOfType<ClassroomManager>().OnLessonBtnClick();
            Assert.True(TestHost.RunUntil(() => Object.FindObjectOfType<LessonButtonController>() != null, 10), "lessons again");
            Assert.False(TextbookCanvasController.Instance.loadingScreen.gameObject.activeSelf);
        }

        /// <summary>The level screen's mission buttons for an account whose Explorer program the server says has
        /// run out: the first mission open, the next locked (a tap opens nothing), the collaboration mission drawn
        /// locked; a finished mission shows its stars and opens the next one.</summary>
        [Fact]
        public void MissionButtonsFollowProgressAndTheProgramLicence()
        {
            string name = AccountSteps.NewName();
            AccountSteps.Register(name);
            Assert.True(TestHost.PostJson("/test/account/programs", "{\"username\":\"" + name
                + "\",\"programList\":[{\"type\":\"explorer-program\",\"remainingSecond\":\"0\"}]}")["success"].AsBool);
            TestHost.Fresh();
            AccountSteps.BootToMainPanel();
            AccountSteps.AcceptTerms();
            AccountSteps.LogInAndWait(name);
            Object.FindObjectOfType<VerifyAppData>().programBtn_EP.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            var m = Object.FindObjectOfType<LearningCenterLevelManager>();
            Assert.True(TestHost.RunUntil(() => m.currentLevelInfo.stageId != 0, 20));
            if (m.uiManager.explorerProgramWelcomeMessageObject.activeSelf) m.OnExplorerProgramWelcomeMessageStartBtnClick();

            var collab = Object.FindObjectsOfType<SelectQuestionPanel_Collaboration>().Single();
            Assert.Same(collab.panelLockedSprite, collab.panelImage.sprite);
            Assert.False(Mission(1001).selectButton.interactable);
            Mission(1001).OnSelectBtnClick();
            Assert.False(m.stageDescriptionPanel.activeSelf);
            Assert.NotEqual(1001, Singleton<AccountManager>.Instance.ChosenStageId);

            // The server gives the account three more days: after a new login the first mission opens, the next stays
            // locked until the first is done, then shows its stars.
            Assert.True(TestHost.PostJson("/test/account/programs", "{\"username\":\"" + name
                + "\",\"programList\":[{\"type\":\"explorer-program\",\"remainingSecond\":\"259200\"}]}")["success"].AsBool);
            m.OnBackToSelectProgramBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "VerifyAppData"));
            AccountSteps.MainPanel();
            Singleton<AccountManager>.Instance.Logout(() => { }, _ => { });
            TestHost.Wait(1);
            AccountSteps.LogInAndWait(name);
            Object.FindObjectOfType<VerifyAppData>().programBtn_EP.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            m = Object.FindObjectOfType<LearningCenterLevelManager>();
            Assert.True(TestHost.RunUntil(() => m.currentLevelInfo.stageId != 0, 20));
            collab = Object.FindObjectsOfType<SelectQuestionPanel_Collaboration>().Single();
            Assert.NotSame(collab.panelLockedSprite, collab.panelImage.sprite);
            Assert.True(TestHost.Field<bool>(Mission(1001), "isUnlocked"));
            Assert.False(TestHost.Field<bool>(Mission(1002), "isUnlocked"));
            LevelScreenSteps.PassOnServer(1001);
            LevelScreenSteps.Reload(m);
            Assert.Equal(3, Mission(1001).stars.Count(s => s.activeSelf));
            Mission(1002).OnSelectBtnClick();
            Assert.True(m.stageDescriptionPanel.activeSelf);
            Assert.Equal(1002, Singleton<AccountManager>.Instance.ChosenStageId);
        }

        static SelectQuestionPanel_Single Mission(int id) => LevelScreenSteps.Mission(id);

        /// <summary>Lockstep rules: rows padded to the longest program, a loop block's own step ends at once (it is
        /// no player's move), a player at the goal drops out of the run (P2's last step never runs), and the round
        /// is judged when no player has a step left.</summary>
        [Fact]
        public void PlayerAtTheGoalDropsOutOfTheLockstepRun()
        {
            ToCollabGame(Mode.TwoPlayers, 0);
            var scene = Object.FindObjectOfType<ClassroomGameSceneManager>();
            var (p1, p2) = JoinBoth();
            Program(p1, Act.Forward, Act.Forward);
            ProgramLoop(p2, 2, Act.Forward);
            Program(p2, Act.Forward);
            p1.OnClassroomModeReadyBtnClick();
            Assert.False(scene.uiManager.tryAgainButton.activeSelf);
            p2.OnClassroomModeReadyBtnClick();
            Assert.Equal(3, TestHost.Field<System.Collections.IList>(((ClassroomCommandUIManager)p1.uiManager).pendingCmdListCtrl, "pendingCmdList").Count);
            Assert.True(TestHost.RunUntil(() => scene.stageResult.crCollabResultPanel.gameObject.activeSelf, 20), "won");
            var players = TestHost.Field<System.Collections.Generic.List<PlayerCtrlBase>>(Object.FindObjectOfType<ClassroomCodingGameManager>(), "currentAllPlayerCtrlList");
            Assert.Equal(new[] { (0, 2), (2, 2) }, players.Select(p => (p.GetCurrentPos().position.x, p.GetCurrentPos().position.y)));
        }

        /// <summary>Join timer: a press shorter than a second resets the fill and joins nobody; a held second joins,
        /// and the panels open only once every player has joined.</summary>
        [Fact]
        public void HoldingTheJoinButtonForASecondJoins()
        {
            ToCollabGame(Mode.TwoPlayers, 0);
            var (p1, p2) = (Managers()[0], Managers()[1]);
            Hold(p1, 0.5);
            Assert.Equal(0f, p1.joinBtn.clickFillImg.fillAmount);
            Wait(2.5);
            Assert.False(p1.GetIsClassroomModeJoined());
            Hold(p1, 1.1);
            Assert.False(p1.joinBtn.transform.parent.gameObject.activeSelf);
            Wait(5.5);
            Assert.True(p1.GetIsClassroomModeJoined());
            Assert.False(((ClassroomCommandUIManager)p1.uiManager).buttonsContainer.activeInHierarchy && p1.GetIsClassroomModeReady());
            var tags = Object.FindObjectOfType<ClassroomCollaborationAllTagManager>();
            Assert.Empty(Queue(tags));
            Hold(p2, 1.1);
            Assert.True(TestHost.RunUntil(() => Queue(tags).Length == 1, 8), "panels opened with the planning tag");
        }

        /// <summary>Tag queue: at most three tags; a fourth pushes the oldest out (it fades) and the rest move up;
        /// a second system tag while one shows is dropped.</summary>
        [Fact]
        public void AtMostThreeTagsShowAtATime()
        {
            ToCollabGame(Mode.TwoPlayers, 0);
            var tags = Object.FindObjectOfType<ClassroomCollaborationAllTagManager>();
            tags.PopUpPlanningCommandTag();
            tags.PopUpPlanningCommandTag();
            Assert.Single(Queue(tags));
            for (int i = 0; i < 3; i++) tags.PopUpPlayerIsReadyTag(i);
            var shown = Queue(tags);
            Assert.Equal(new[] { "Player 1 is ready!", "Player 2 is ready!", "Player 3 is ready!" }, shown.Select(t => t.GetComponentInChildren<ClassroomCollaborationTagView>().tagText.text));
            var heights = TestHost.Field<Transform[]>(tags.uiManager, "heightRefObjects");
            Assert.Equal(shown.Select((t, i) => heights[i].localPosition.y), shown.Select(t => t.transform.localPosition.y));
            Wait(4);
            Assert.Empty(Queue(tags));
        }

        static ClassroomCollaborationTagController[] Queue(ClassroomCollaborationAllTagManager tags) =>
            TestHost.Field<System.Collections.Queue>(tags, "currentTagControllerQueue").Cast<ClassroomCollaborationTagController>().ToArray();
    }
}
