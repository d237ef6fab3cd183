/*
 * Exercises the Learning Center level screen, the MERS level and stage maps, the full-version
 * gallery, the Hour of Code certificate, coding party enrollment, the explorer welcome and
 * first-run tips, the developer question list and the progress status strings. Most facts enter
 * through LevelScreenSteps, call screen handlers directly and check UI text, AccountManager
 * properties and private fields read by name. Progress lives on the server: PassOnServer posts
 * three-star results, and Reload fetches them and rebuilds the chapters, which is how a finished
 * mission reaches the screen. Facts that open a mission end on the game scene's map, built from
 * that question's JSON.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.LevelScreenSteps;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    public class LevelScreenTests
    {
        static AccountManager Account => Singleton<AccountManager>.Instance;

        [Fact]
        public void LevelScreenTakesProgressFromTheServerAndBrowsesChaptersByArrowsAndDrag()
        {
            // The Hour of Code program builds chapters 11, 12 and 13; Chapters sorts them by their
            // order field.
            var m = Enter(LCEnum.ProgramType.HourOfCode);
            Assert.Equal("Lv 1", m.levelNumber.text);
            Assert.Equal("Hour of Code", m.levelName.text);
            Assert.Equal(new[] { 11, 12, 13 }, Chapters(m).Select(c => c.GetStageDetails().id));
            // A new guest: the server opens the first mission only.
            Assert.True(Mission(1001).selectButton.interactable);
            Assert.False(Mission(1002).selectButton.interactable);

            // The first chapter's three missions finished on the server: coming back, the next chapter's mission is open.
            PassOnServer(1001, 1002, 289);
            Reload(m);
            // MissionOrNull with ?. turns a missing panel into null, which fails Assert.True
            // instead of throwing.
            Assert.True(MissionOrNull(1003)?.selectButton.interactable);
            Assert.True(Mission(1002).selectButton.interactable);

            var paging = m.chapterParent.GetComponent<ChapterPanelPaging>();
            Assert.Equal(11, m.currentLevelInfo.stageId);
            // One arrow step goes from chapter 11 to 12, and two more end at 13, so paging stops
            // at the last chapter.
            paging.OnClickArrowSwipe(1);
            Assert.Equal(12, m.currentLevelInfo.stageId);
            paging.OnClickArrowSwipe(1);
            paging.OnClickArrowSwipe(1);
            Assert.Equal(13, m.currentLevelInfo.stageId);
            var drag = m.chapterParent.GetComponent<ChapterPagingDragController>();
            // A 300-pixel drag to the right goes back from chapter 13 to 12. The short drag below
            // covers 50 pixels, so the swipe threshold lies between the two.
            drag.OnEndDrag(new PointerEventData(null) { pressPosition = new Vector2(400, 300), position = new Vector2(700, 300) });
            Assert.Equal(12, m.currentLevelInfo.stageId);
            // A tap or a short drag leaves the chapter where it is.
            drag.OnEndDrag(new PointerEventData(null) { pressPosition = new Vector2(400, 300), position = new Vector2(450, 300) });
            Assert.Equal(12, m.currentLevelInfo.stageId);
        }

        [Fact]
        public void AnotherLevelChosenFromTheLevelListRebuildsTheChapters()
        {
            var m = Enter(LCEnum.ProgramType.FullVersion);
            Assert.Equal("Level 1", m.levelName.text);
            // The level list shows each level as its number and name. Choosing the second row
            // closes the overlay and sets level id 6 with key 2, which are two different numbers.
            m.OnClickOpenLevelSelection();
            Assert.True(m.levelSelectOverlay.activeInHierarchy);
            Assert.Equal(new[] { "Lv 1 Level 1", "Lv 2 Moon" }, LevelRows());

            Object.FindObjectsOfType<LevelSelect>()[1].ChooseLevel();
            Assert.False(m.levelSelectOverlay.activeSelf);
            Assert.Equal(6, Account.ChosenLevelId);
            Assert.Equal(2, Account.ChosenLevelKey);
            // The chapters rebuild later, so the test waits for the single chapter of level 2, id
            // 21, before it reads the header.
            Assert.True(TestHost.RunUntil(() => m.chapterParent.gameObject.activeSelf && Chapters(m).Count == 1));
            Assert.Equal(21, Chapters(m)[0].GetStageDetails().id);
            Assert.Equal("Lv 2", m.levelNumber.text);
            Assert.Equal("Moon", m.levelName.text);
        }

        [Fact]
        public void PickedMissionShowsItsDescriptionThenTheGameBuildsItsMapFromTheQuestionJSON()
        {
            var m = Enter(LCEnum.ProgramType.HourOfCode);
            PassOnServer(1001, 1002, 289);
            Reload(m);
            Assert.True(MissionOrNull(1003)?.selectButton.interactable);

            // Its chapter comes to the front, then its mission is tapped.
            m.chapterParent.GetComponent<ChapterPanelPaging>().OnClickArrowSwipe(1);
            Mission(1003).OnSelectBtnClick();
            Assert.Equal(1003, Account.ChosenStageId);
            Assert.Equal(12, Account.ChosenChapterId);
            Assert.Equal(1, Account.ChosenStageNum);
            var panel = m.stageDescriptionPanel.GetComponent<StageDescriptionPanel>();
            Assert.True(m.stageDescriptionPanel.activeSelf);
            Assert.Equal("Mission 1", panel.stageNumText.text);
            // The objective text arrives after the panel opens, so it is polled.
            Assert.True(TestHost.RunUntil(() => panel.stageObjectiveText.text == "Reach the goal"));

            m.OnClickStageDescriptionPlayButton();
            // Question 1003's map has five tiles in column 0. The player starts at (0,0,0) facing
            // up, an item lies at (0,2,0), the switch-and-door is at (0,3,0) and the end is at
            // (0,4,0).
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ARGameMode_Single_Vuforia"));
            var map = Object.FindObjectOfType<LCStageMapManager>();
            Assert.True(TestHost.RunUntil(() => Field<LCMapDataInfo>(map, "mapDataInfo") != null));
            var tiles = Field<Dictionary<Position, GameMapGeneralInfo.TileTypeV2>>(map, "tileDict");
            Assert.Equal(5, tiles.Count);
            Assert.Equal(GameMapGeneralInfo.TileTypeV2.SingleModeEndPoint, tiles[new Position(0, 4, 0)]);
            Assert.Equal(GameMapGeneralInfo.TileTypeV2.SwitchAndDoor, tiles[new Position(0, 3, 0)]);
            var info = Field<LCMapDataInfo>(map, "mapDataInfo");
            Assert.Equal(new Position(0, 0, 0), info.GetPlayerStartPosList()[0].position);
            Assert.Equal(GameMapGeneralInfo.Direction.Up, info.GetPlayerStartPosList()[0].direction);
            Assert.NotNull(map.GetCollectableItem(new Position(0, 2, 0)));
            // The door stays shut until the player passes its switch.
            Assert.Contains(new Position(0, 3, 0), Field<List<Position>>(map, "nonWalkableTileList"));
        }

        [Fact]
        public void MersLevelMapLeadsToTheStageMapAndAStageIntoTheGame()
        {
            // A new MERS account sees two planets, and the first shows none of its 18 stars.
            EnterMersLevelMap();
            var planet = Object.FindObjectsOfType<LevelObject>()[0];
            Assert.Equal(new[] { "1", "Level 1", "0/18" }, new[] { planet.levelNumber.text, planet.levelName.text, planet.numberOfStars.text });

            planet.SelectLevel();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "StageMap" && StageButton(1003) != null));
            EngineHost.Frame(); // the stage buttons start (they find the stage map manager) before a tap
            var stageMap = Object.FindObjectOfType<LevelMapManager>();
            Assert.Equal("Move forward", stageMap.levelMapPaging.stageNameText.text);
            // The second mission waits for the first; the next chapter is locked.
            Assert.True(StageButton(1003).lockImage.activeSelf);
            // Tapping the locked second mission opens the locked dialog with its message instead
            // of choosing the stage.
            StageButton(1002).SetStageLevel();
            Assert.True(stageMap.lockedDialog.activeSelf);
            Assert.Equal("Complete the previous mission first!", stageMap.localizedLabels[0].text);

            // The first mission is open. Tapping it chooses stage 1001 in chapter 11 and opens its
            // description, and GoToGame builds its three-tile map with an item at (0,1,0).
            StageButton(1001).SetStageLevel();
            Assert.Equal(1001, Account.ChosenStageId);
            Assert.Equal(11, Account.ChosenChapterId);
            Assert.Equal(1, Account.ChosenStageNum);
            Assert.True(stageMap.stageDescriptionPanel.activeSelf);
            stageMap.GoToGame();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ARGameMode_Single_Vuforia"));
            var map = Object.FindObjectOfType<LCStageMapManager>();
            Assert.True(TestHost.RunUntil(() => Field<LCMapDataInfo>(map, "mapDataInfo") != null));
            Assert.Equal(3, Field<Dictionary<Position, GameMapGeneralInfo.TileTypeV2>>(map, "tileDict").Count);
            Assert.NotNull(map.GetCollectableItem(new Position(0, 1, 0)));
        }

        [Fact]
        public void GetFullVersionGalleryOpensItsLinkThroughTheParentalGateAndBackLeavesTheScreen()
        {
            var m = Enter(LCEnum.ProgramType.FullVersion);
            // The gallery opens at index 0 and Right goes to 1. Two Lefts then go from 1 to 0 and
            // wrap to 3, the last of four images.
            m.OnFullVersionLearnMoreBtnClick();
            var gallery = m.decreteSwipeImagePanelManager;
            Assert.True(gallery.view.panel.activeSelf);
            Assert.Equal("Get the Full Version", gallery.view.titleText.text);
            gallery.OnRightBtnClick();
            Assert.Equal(1, gallery.view.GetCurrentSwipeIndex());
            gallery.OnLeftBtnClick();
            gallery.OnLeftBtnClick();
            Assert.Equal(3, gallery.view.GetCurrentSwipeIndex());

            // The bottom button only raises the parental gate, so no URL opens until the gate is
            // passed. The link may open as it is or escaped inside another URL, and both forms are
            // accepted.
            Application.OpenedUrls.Clear();
            gallery.OnBottomBtnClick();
            Assert.Empty(Application.OpenedUrls);
            AccountSteps.GateButton(true).OnBtnClick();
            Assert.Contains(Application.OpenedUrls, u => u.Contains(System.Uri.EscapeDataString(GameDataConstant.LCGetFullVersionURL)) || u == GameDataConstant.LCGetFullVersionURL);

            m.OnBackToSelectProgramBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "VerifyAppData"));
        }

        [Fact]
        public void HourOfCodeCertificateIsLockedUntilEveryMissionIsDoneThenOpensItsLink()
        {
            var m = Enter(LCEnum.ProgramType.HourOfCode);
            // While the missions are unfinished, the certificate button shows the cannot-get
            // panel.
            m.OnHOCGetCertBtnClick();
            Assert.True(m.cannotGetHOCCertPanel.activeSelf);
            m.OnHOCCannotGetCertPanelCrossBtnClick();

            // These six results finish the program on the server. After Reload the can-get panel
            // shows and the shown flag is stored on the account.
            PassOnServer(1001, 1002, 289, 1003, 1004, 1006);
            Reload(m);
            Assert.True(m.canGetHOCCertPanel.activeSelf);
            Assert.True(Account.LCHasShownCanGetHOCCertMessage);
            m.OnHOCCanGetCertPanelConfirmBtnClick();
            Application.OpenedUrls.Clear();
            m.OnHOCGetCertBtnClick();
            AccountSteps.GateButton(true).OnBtnClick();
            Assert.Contains(Application.OpenedUrls, u => u.Contains(System.Uri.EscapeDataString(GameDataConstant.HOCGetCertURL)) || u == GameDataConstant.HOCGetCertURL);
            // The congratulation shows once per account.
            Reload(m);
            Assert.False(m.canGetHOCCertPanel.activeSelf);
        }

        [Fact]
        public void CodingPartyEnrollmentLogsAStudentInAsAGuestOfTheCampaign()
        {
            // No account is logged in. The coding party entry appears because the server lists the
            // campaign as active, and the level screen opens the enrollment panel without a token.
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            AccountSteps.MainPanel();
            // The server lists the campaign as active: its entry shows, and it opens the program.
            var entry = Object.FindObjectOfType<VerifyAppDataUIManager>().codingPartyEntry;
            Assert.True(entry.activeInHierarchy);
            entry.GetComponent<ProgramButtonController>().OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel"));
            var m = Object.FindObjectOfType<LearningCenterLevelManager>();
            Assert.True(TestHost.RunUntil(() => m.currentLevelInfo.stageId != 0));
            Assert.True(m.uiManager.enrollCodingPartyPanel.activeSelf);
            Assert.False(Account.GetHasToken());

            m.uiManager.schoolNameField.text = "Hill School";
            // An empty string is passed each time, and the button follows the two fields: only the
            // school name leaves it disabled, and adding the student name enables it.
            m.OnEnrollInfoFieldValueChanged("");
            Assert.False(m.uiManager.enrollCodingPartyBtn.GetIsInteractable());
            m.uiManager.studentNameField.text = "Ana";
            m.OnEnrollInfoFieldValueChanged("");
            Assert.True(m.uiManager.enrollCodingPartyBtn.GetIsInteractable());
            // Enrolling logs in as a guest of the campaign: the panel closes, the student name
            // becomes the display name and a token is stored.
            m.OnEnrollCodingPartyBtnClick();
            Assert.True(TestHost.RunUntil(() => !m.uiManager.enrollCodingPartyPanel.activeSelf));
            Assert.Equal("Ana", Account.DisplayName);
            Assert.False(Account.IsShowEnrollCodingPartyPanel);
            Assert.True(Account.GetHasToken());
        }

        [Fact]
        public void ExplorerWelcomeShowsOnceWithItsCountdownAndAFullVersionAccountGetsTheFirstRunTips()
        {
            // The account and its programs are set up on the server before Fresh, so the app
            // starts clean and learns of them only at login. 259200 seconds are 3 days, and the
            // pattern also allows 2 days for the count after some seconds have passed.
            string name = AccountSteps.NewName();
            AccountSteps.Register(name);
            Assert.True(PostJson("/test/account/programs", "{\"username\":\"" + name
                + "\",\"programList\":[{\"type\":\"explorer-program\",\"remainingSecond\":\"259200\"},{\"type\":\"learning-centre\"}]}")["success"].AsBool);
            TestHost.Fresh();
            AccountSteps.BootToMainPanel();
            AccountSteps.AcceptTerms();
            AccountSteps.LogInAndWait(name);
            var verify = Object.FindObjectOfType<VerifyAppData>();
            verify.programBtn_EP.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            var m = Object.FindObjectOfType<LearningCenterLevelManager>();
            Assert.True(TestHost.RunUntil(() => m.currentLevelInfo.stageId != 0));
            var ui = m.uiManager;
            Assert.True(ui.explorerProgramWelcomeMessageObject.activeSelf);
            Assert.Equal("Welcome to the Explorer Program!", ui.explorerProgramWelcomeTitleText.text);
            Assert.True(ui.explorerProgramTitlePanel.activeSelf);
            Assert.Matches("^2 days? left$|^3 days left$", StripColour(ui.explorerProgramRemainingTimeText.text));
            m.OnExplorerProgramWelcomeMessageStartBtnClick();
            Assert.False(ui.explorerProgramWelcomeMessageObject.activeSelf);
            Assert.True(Account.LCHasShownExplorerWelcome);

            // The full version, first time: four tips, one per close, then never again.
            m.OnBackToSelectProgramBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "VerifyAppData"));
            AccountSteps.MainPanel();
            Object.FindObjectOfType<VerifyAppData>().programBtn_Full.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            var tips = new List<string>();
            // Each tip is read once the manager shows all its text, then closed to bring the next.
            // Four different texts, starting with the welcome, leave the tutorial state at 1.
            for (int i = 0; i < 4; i++)
            {
                Assert.True(TestHost.RunUntil(() => Field<bool>(TutorialManager.instance, "isShowAll")));
                tips.Add(TutorialManager.instance.tutorialText.text);
                TutorialManager.instance.CloseTutorialPanel();
            }
            Assert.Equal(4, tips.Distinct().Count());
            Assert.Equal("Welcome! Let's take a quick look around.", tips[0]);
            Assert.Equal(1, Account.LearningCenterTutorialState);
        }

        [Fact]
        public void DeveloperListShowsEveryQuestionOrAFilteredLevelAndOpensOneInTheGame()
        {
            EnterMersLevelMap();
            var dev = Object.FindObjectOfType<LevelDeveloperMode>();
            // Developer mode lists seven question buttons. Dropdown value 1 filters them to level
            // 1 and leaves six, including question 1003, named after its JSON file.
            dev.LoadDeveloperMode();
            Assert.True(dev.allLevelsList.activeSelf);
            Assert.True(TestHost.RunUntil(() => Object.FindObjectsOfType<LevelDeveloperButton>().Length == 7));
            dev.levelDropdown.value = 1; // level "1"
            dev.FilterLevelList();
            Assert.True(TestHost.RunUntil(() => Object.FindObjectsOfType<LevelDeveloperButton>().Length == 6));
            var button = Object.FindObjectsOfType<LevelDeveloperButton>().First(b => b.questionId == 1003);
            Assert.Equal("question_1003.json", button.questionName.text);

            // Opening a question from the list sets the developer flag and loads the game scene,
            // whose map has a single door.
            button.GoToGame();
            Assert.True(GameDataCtx.isDeveloperMode);
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ARGameMode_Single_Vuforia"));
            var map = Object.FindObjectOfType<LCStageMapManager>();
            Assert.True(TestHost.RunUntil(() => Field<LCMapDataInfo>(map, "mapDataInfo") != null));
            Assert.Single(Field<LCMapDataInfo>(map, "mapDataInfo").GetDoorsPosList());
        }

        [Fact]
        public void ProgressStatusStringsFollowTheServerAndAFinishedMissionAndACorruptCacheIsCleared()
        {
            Enter(LCEnum.ProgramType.HourOfCode);
            // As the server sent them for a new guest: "stage,unlocked,stars" and "question,next,completed,stars".
            Assert.Equal("11,1,0|12,0,0|13,0,0|21,1,0", Account.StagesStatus_HOC);
            Assert.Equal("1001,1,0,0|1002,0,0,0|289,0,0,0|1003,0,0,0|1004,0,0,0|1006,0,0,0|1005,1,0,0", Account.QuestionsStatus_HOC);

            var levels = Account.GetLevelManager_LC();
            // Finishing 1001 with 2 stars writes 0,1,2 for it: no longer next, completed, best
            // stars 2. It also makes 1002 the next question with 1,0,0.
            levels.UpdateQuestionStatusAfterCompletedQuestion(3, 11, 1001, 2, LCEnum.ProgramType.HourOfCode);
            Assert.StartsWith("1001,0,1,2|1002,1,0,0|", Account.QuestionsStatus_HOC);
            // Playing it again keeps the best stars and moves nothing on.
            levels.UpdateQuestionStatusAfterCompletedQuestion(3, 11, 1001, 1, LCEnum.ProgramType.HourOfCode);
            Assert.StartsWith("1001,0,1,2|1002,1,0,0|", Account.QuestionsStatus_HOC);

            // A well-formed cache applies. The malformed stage entry 11,x makes it fail and clears
            // both status strings, not only the bad one.
            Assert.True(levels.ApplyCachedStatus(LCEnum.ProgramType.HourOfCode));
            Account.StagesStatus_HOC = "11,x";
            Assert.False(levels.ApplyCachedStatus(LCEnum.ProgramType.HourOfCode));
            Assert.True(string.IsNullOrEmpty(Account.StagesStatus_HOC) && string.IsNullOrEmpty(Account.QuestionsStatus_HOC));
        }
    }
}
