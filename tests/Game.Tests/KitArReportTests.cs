/*
 * Exercises the learning-kit home, the AR board game carousel and its result upload, the board
 * rules, the in-app report, the QR scanner, the AR controls and the analytics queue against the
 * local server. Most facts log a new account in through KitArReportSteps, call the handlers a
 * scene would wire, and check UI objects, AccountManager properties and TestHost.ServerState,
 * which shows what the server has received. The board-rule and grade facts build their objects
 * directly and need no login. Field and Call reach private members by name, so renaming those
 * members breaks these facts without a compile error.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.KitArReportSteps;
using Object = UnityEngine.Object;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// LoginOnMainPanel adds six random hex characters to each user prefix, so every run registers
    /// a new account and no fact depends on another's server data.
    /// </summary>
    public class KitArReportTests
    {
        [Fact]
        public void KitHomeBuildsTheChaptersOfAKitAccountAndPlaysAPickedMission()
        {
            // With kit: true the learning-kit program is granted on the server before the login;
            // the nokit fact shows the opposite state.
            var pages = ToKitHome(LoginOnMainPanel("kit", kit: true));
            var am = Singleton<AccountManager>.Instance;
            var ui = Object.FindObjectOfType<LearningKitSceneUIManager>();
            // Activated and valid: no banner, the welcome flag set, the report button (server config) shown.
            Assert.True(am.HasActivatedLearningKit);
            var activation = Object.FindObjectOfType<LKActivationController>();
            // The time-to-learn panel is polled rather than read at once, and the welcome flag is
            // checked only after the panel has appeared.
            Assert.True(TestHost.RunUntil(() => activation.timeToLearnPanelObj.activeSelf, 5));
            Assert.True(am.HasShownLearningKitWelcome);
            Assert.False(activation.activationBannerObj.activeSelf);
            Assert.True(ui.iARBtn.gameObject.activeSelf);
            // The kit content gives three chapter panels, and the chosen level must be the kit's
            // first level by order, taken from the level manager rather than a fixed id.
            Assert.Equal(3, Object.FindObjectsOfType<ChapterPanel>().Length);
            Assert.Equal(am.GetLevelManager_LC().GetLevelIdByOrder(LCEnum.ProgramType.LearningKit, 1), am.ChosenLevelId);

            // Single throws unless exactly one mission panel is interactable, so this also checks
            // that a new kit account has one open mission.
            var mission = Object.FindObjectsOfType<SelectQuestionPanel_Single>().Single(p => p.selectButton.interactable);
            mission.OnSelectBtnClick();
            Assert.True(pages.stageDescriptionPanel.activeSelf);
            Assert.True(TestHost.RunUntil(() => pages.stageDescriptionPanel.GetComponent<StageDescriptionPanel>().stageObjectiveText.text.Length > 0, 5));
            // The first mission of its chapter has stage number 1, and RoomId is compared with the
            // text null, not a null reference.
            Assert.Equal(1, am.ChosenStageNum);
            Assert.Equal("null", am.RoomId);

            pages.OnStageDescriptionGoToGameBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == CodingGameSteps.GameScene, 20));
            Assert.True(GameDataCtx.isOpenQuestionFromLearningKit && GameDataCtx.isSinglePlayer);
        }

        [Fact]
        public void WithoutAKitTheKitHomeShowsTheActivationBannerAndLocksTheBoardGameCard()
        {
            // With no kit, the banner shows, the report button is hidden and the board game card's
            // button cannot be pressed, the reverse of the kit fact.
            ToKitHome(LoginOnMainPanel("nokit", kit: false));
            Assert.False(Singleton<AccountManager>.Instance.HasActivatedLearningKit);
            Assert.True(Object.FindObjectOfType<LKActivationController>().activationBannerObj.activeSelf);
            Assert.False(Object.FindObjectOfType<LearningKitSceneUIManager>().iARBtn.gameObject.activeSelf);
            Assert.False(Object.FindObjectOfType<LearningKitSceneUIManager>().arBGObj.view.gameModeImage.GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void BoardGameCarouselSnapsToACardAndTheGameSceneStoresAndSendsItsResults()
        {
            ToKitHome(LoginOnMainPanel("arbg", kit: true));
            var lk = Object.FindObjectOfType<LearningKitSceneManager>();
            lk.OnARBGItemBtnClick();
            var ui = Object.FindObjectOfType<LearningKitSceneUIManager>();
            Assert.True(ui.sceneItemObjDrawer[1].activeSelf && !ui.sceneItemObjDrawer[0].activeSelf);
            var swiper = Object.FindObjectOfType<ARBoardGameModeObjectSwiper>();
            // FindObjectsOfType gives no guaranteed order, so the cards are sorted by sibling
            // index to make cards[0] the leftmost card.
            var cards = Object.FindObjectsOfType<ARBoardGameModeObjectManager>().OrderBy(c => c.transform.GetSiblingIndex()).ToList();
            var scroll = swiper.GetComponent<UnityEngine.UI.ScrollRect>();
            Assert.True(cards[0].GetIsFocusing());
            Assert.False(swiper.leftArrowBtnObj.activeSelf);
            // The right arrow moves one card and snaps onto it; the locked card shows "coming soon".
            swiper.OnRightArrowBtnClick();
            Assert.True(TestHost.RunUntil(() => cards[1].GetIsFocusing(), 5));
            // With three cards the snap points are 0, 0.5 and 1 in normalized position: card 1
            // sits at 0.5 and card 2 at 1, both compared to three decimals.
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
            Assert.True(cards[1].view.comingSoonObj.activeSelf && !cards[1].view.startButton.gameObject.activeSelf);
            Assert.True(swiper.leftArrowBtnObj.activeSelf && swiper.rightArrowBtnObj.activeSelf);
            // A swipe: the fling's stop is predicted from the release velocity and the carousel snaps there.
            swiper.OnBeginDrag(null);
            scroll.horizontalNormalizedPosition = 0.8f;
            scroll.velocity = new Vector2(-300, 0);
            swiper.OnEndDrag(null);
            // From 0.8 moving right the predicted stop lies nearer card 2 at 1 than card 1 at 0.5,
            // so the carousel snaps to the last card and hides the right arrow.
            Assert.True(TestHost.RunUntil(() => cards[2].GetIsFocusing(), 5));
            Assert.Equal(1f, scroll.horizontalNormalizedPosition, 3);
            Assert.False(swiper.rightArrowBtnObj.activeSelf);

            lk.OnSpacwWalkBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ARBoardGame_Game1Only", 10));
            Assert.True(GameDataCtx.isBackToLKFromARBG);
            var hud = ThunderGoCoreGameUIManager.instance;
            // InitUI hides the option button and both UI holders, and ConfirmGameUI shows the
            // option button. ToggleOptionPanel flips whatever state the panel had, so that state
            // is recorded first instead of assumed closed.
            hud.InitUI();
            Assert.False(hud.optionBtn.activeSelf || hud.inGameUIHolder.activeSelf || hud.postGameUIHolder.activeSelf);
            hud.ConfirmGameUI();
            Assert.True(hud.optionBtn.activeSelf);
            bool shown = hud.optionPanel.activeSelf;
            hud.ToggleOptionPanel();
            Assert.NotEqual(shown, hud.optionPanel.activeSelf);
            SpaceWalkCoreGameUIManager.instance.InitText();
            Assert.Equal("Run", SpaceWalkCoreGameUIManager.instance.inGameRunText.text);

            // A question is stored, solved with a trial, sent (user/question) and removed locally.
            var db = APICallHandler.Instance;
            // Local question ids are sequential, so the second insert gets the first id plus one.
            // The first question is never marked solved, so it must stay out of the upload and in
            // the local queue.
            int unsolved = db.AddARBGThunderGoQuestionJson(JSON.Parse("{\"map\":\"unsolved\"}"));
            int id = db.AddARBGThunderGoQuestionJson(JSON.Parse("{\"map\":\"A\"}"));
            Assert.Equal(unsolved + 1, id);
            // The trial log refers to the question by its id as text, the same id then marked
            // Solved.
            db.AddARBGEntireTrialLog(new EntireTrial { user_id = Singleton<AccountManager>.Instance.UserId, question_id = id.ToString(), status = "complete", trials_json = "[]", timestamp = 1700000000 });
            db.UpdateARBGQuestionIsSolved(new List<int> { id }, APICallHandler.GameProgessStatus.Solved);
            bool sent = false;
            Singleton<AccountManager>.Instance.SendARBGResultToServer(() => sent = true);
            Assert.True(TestHost.RunUntil(() => sent));
            // The last arbgQuestions entry is this upload: one solved question with map in its
            // content and nothing from the unsolved one.
            var posted = TestHost.ServerState()["arbgQuestions"].AsArray;
            Assert.Equal(1, posted[posted.Count - 1]["questions"].Count);
            Assert.Contains("map", posted[posted.Count - 1]["questions"][0]["question"]["content"].ToString());
            Assert.DoesNotContain("unsolved", posted[posted.Count - 1].ToString());
            // Sent questions are removed locally, while the unsolved question is still returned as
            // not yet sent.
            Assert.Empty(db.GetARBGNotYetSendThunderGoQuestions(new List<int> { id }));
            Assert.Single(db.GetARBGNotYetSendThunderGoQuestions(new List<int> { unsolved }));
        }

        [Fact]
        public void BoardRulesMapTrackersPairsCornersAndPositions()
        {
            // Unknown target names such as Starting without _v2 give -999, and an answer id with
            // no matching question gives -1.
            Assert.Equal(203, ARBoardVariable.GetVuforiaImageTargetId("FootPrint_03"));
            Assert.Equal(900, ARBoardVariable.GetVuforiaImageTargetId("Starting_v2"));
            Assert.Equal(-999, ARBoardVariable.GetVuforiaImageTargetId("Starting"));
            Assert.Equal(901, ARBoardVariable.GetTrackerId(ARBoardVariable.TrackerType.SpaceWalk_Goal));
            Assert.Equal(200, ARBoardVariable.GetTrackerId(ARBoardVariable.TrackerType.ThunderGo_Goal));
            Assert.Equal(11, ARBoardVariable.GetGame2MatchedQuestionIdByAnswerId(3));
            Assert.Equal(-1, ARBoardVariable.GetGame2MatchedQuestionIdByAnswerId(99));
            Assert.Equal(new Position(4, 0), ARBoardVariable.SPEEMATCH_STARTPOS_POSITION_DICT[StartPos.Right_BottomRight]);
            Assert.Equal(6, ARBoardVariable.GetGridChildIndex(new Position(2, 1)));

            // Position (0, 1) is valid for side 0 but not for side 1, and a side-1 list that
            // contains it is rejected as a whole.
            Assert.True(Board.ValidateQAObjectPosition(new Position(0, 1), 0));
            Assert.False(Board.ValidateQAObjectPosition(new Position(0, 1), 1));
            Assert.False(Board.ValidateQAObjectPosition(new List<Position> { new Position(0, 2), new Position(0, 1) }, 1));
            // The first array holds each side's questions, flagged true, and the second each
            // side's answers, flagged false; GetQAObjectById takes the same flag to search
            // questions or answers.
            var board = new Board(
                new[] { new List<QuestionAndAnswer> { new QuestionAndAnswer(new Position(2, 2), true, 13), new QuestionAndAnswer(new Position(0, 1), true, 12) }, new List<QuestionAndAnswer>() },
                new[] { new List<QuestionAndAnswer> { new QuestionAndAnswer(new Position(3, 0), false, 1) }, new List<QuestionAndAnswer> { new QuestionAndAnswer(new Position(4, 3), false, 5) } });
            Assert.Equal(12, board.arrayOfQuestionListBySide[0][0].id);  // each side sorted by id
            Assert.Equal(new Position(4, 3), board.GetQAObjectById(5, false).position);
            // ToString prints five rows with side 0 and side 1 split by ||, and y counts up from
            // the bottom row. Answer 1 at (3, 0) lands in the last row, column 3, and answer 5 at
            // (4, 3) lands in row 1, column 4 of side 1.
            var rows = board.ToString().Split('\n');
            Assert.Equal(5, rows.Length);
            Assert.Equal("[__][__][__][A1][__]  ||  [__][__][__][__][__]", rows[4]);
            Assert.Equal("[__][__][__][__][__]  ||  [__][__][__][__][A5]", rows[1]);
            // Answer 1 moves into the collected list and off side 0, and GetQAObjectById still
            // finds it there with its position unchanged.
            board.collectedAnswerList.Add(board.GetQAObjectById(1, false));
            board.RemoveAnswerObjById(1, 0);
            Assert.Equal(new Position(3, 0), board.GetQAObjectById(1, false).position);  // found among the collected
            // Side 0's question positions follow id order: question 12 at (0, 1), then question 13
            // at (2, 2).
            Assert.Equal(new[] { new Position(0, 1), new Position(2, 2) }, board.GetQuestionPositionList(0));
        }

        [Fact]
        public void ReportShowsOneTabPerLevelPagesSwitchesTabsAndGoesBackOrToTheMissions()
        {
            var verify = LoginOnMainPanel("iar", kit: false);
            verify.OnInAppReportBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "InAppReport", 10));
            var ui = Object.FindObjectOfType<IARUIManager>();
            Assert.True(TestHost.RunUntil(() => !ui.generalLoadingScreen.activeSelf, 10));
            // Tabs without a level tab are dropped, and the rest are sorted by sibling index so
            // that tabs[0] is the first one shown.
            var tabs = Object.FindObjectsOfType<IARTabController>().Where(t => t.GetLevelTab() != null).OrderBy(t => t.transform.GetSiblingIndex()).ToList();
            Assert.Equal(new[] { "Level 1", "Level 2 - Moon" }, tabs.Select(t => t.tabNameTxt.text));
            // A new account has played nothing in the first tab, which gives grade E and 100% not
            // played; three grade breakdown rows sit under the manager's parent.
            Assert.Equal(" / 6", ui.missionPlayedTotalTxt.text);
            Assert.Equal(" / 18", ui.starCollectedTotalTxt.text);
            Assert.Equal("E", ui.gradeTxt.text);
            Assert.Equal("100%", ui.notPlayedPerTxt.text);
            Assert.Equal(" / 3", ui.knowledgePointTotalTxt.text);
            Assert.Equal(3, Object.FindObjectsOfType<IARGradeBreakdownController>().Count(g => g.transform.parent == Object.FindObjectOfType<IARManager>().gradeBreakdownParent));

            var iar = Object.FindObjectOfType<IARManager>();
            // Five Next clicks overshoot and the page stops at 4, so one Prev gives 3.
            for (int i = 0; i < 5; i++) iar.OnNextBtnClick();
            Assert.Equal(4, Field<int>(iar, "currPage"));
            iar.OnPrevBtnClick();
            Assert.Equal(3, Field<int>(iar, "currPage"));
            // Switching to the second tab loads its totals and sets the page back to 1.
            tabs[1].OnTabBtnClick();
            Assert.True(TestHost.RunUntil(() => ui.missionPlayedTotalTxt.text == " / 1"));
            Assert.Equal(1, Field<int>(iar, "currPage"));

            // Back returns to VerifyAppData. After the report opens again, Play mission opens the
            // level screen with level 1, the first tab's level.
            iar.OnBackBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "VerifyAppData", 10));
            Object.FindObjectOfType<VerifyAppData>().OnInAppReportBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "InAppReport" && !Object.FindObjectOfType<IARUIManager>().generalLoadingScreen.activeSelf, 10));
            Object.FindObjectOfType<IARManager>().OnPlayMissionBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 10));
            Assert.Equal(1, Singleton<AccountManager>.Instance.ChosenLevelId);
        }

        [Fact]
        public void ReportGradesTimesAndTabOrder()
        {
            // CalculateGrade needs no scene content, so a bare component is enough; a negative
            // ratio gives None rather than the lowest grade.
            var iar = new GameObject("iar").AddComponent<IARManager>();
            Assert.Equal(IAREnum.Grade.None, iar.CalculateGrade(-0.1f));
            Assert.Equal(IAREnum.Grade.Grade1, iar.CalculateGrade(0.39f));
            Assert.Equal(IAREnum.Grade.Grade3, iar.CalculateGrade(0.55f));
            Assert.Equal(IAREnum.Grade.Grade7, iar.CalculateGrade(0.9f));
            Assert.Equal(IAREnum.Grade.Grade8, iar.CalculateGrade(1f));

            var ui = new GameObject("ui").AddComponent<IARUIManager>();
            // GetTimeFormatedString returns hours and minutes as separate strings, joined with a
            // colon here. 3600000 ms is 1:00 and 5400000 ms, 90 minutes, is 1:30. 30000 ms, half a
            // minute, shows 0:01, so a part minute rounds up, at least from a half.
            string Time(int ms) => string.Join(":", (string[])Call(ui, "GetTimeFormatedString", ms));
            Assert.Equal("0:00", Time(0));
            Assert.Equal("0:01", Time(30000));
            Assert.Equal("1:30", Time(5400000));
            Assert.Equal("1:00", Time(3600000));

            // Full version first, then by level order; the selected tab follows its move.
            var tabs = new List<InAppReportJson.LevelTab> { new InAppReportJson.LevelTab { levelId = 12 }, new InAppReportJson.LevelTab { levelId = 1 }, new InAppReportJson.LevelTab { levelId = 11 } };
            // Level 1 is the full-version tab and moves first. The explorer tabs follow by level
            // order, 11 with order 1 before 12 with order 2. The selected index 1 pointed at level
            // 1, so it becomes 0.
            var types = new List<LCEnum.ProgramType> { LCEnum.ProgramType.Explorer, LCEnum.ProgramType.FullVersion, LCEnum.ProgramType.Explorer };
            var orders = new List<int> { 2, 1, 1 };
            var args = new object[] { tabs, types, orders, 1 };
            // ReorderTabs is private; the list and the selected index are read back from args,
            // where reflection puts the values the method wrote to its ref parameters.
            Call(iar, "ReorderTabs", args);
            Assert.Equal(new[] { 1, 11, 12 }, ((List<InAppReportJson.LevelTab>)args[0]).Select(t => t.levelId));
            Assert.Equal(0, args[3]);
        }

        [Fact]
        public void QrScannerDecodesACameraFrameAndSendsTheCodeAndKeepsScanningAFrameWithout()
        {
            // The camera (the start's --camera file) shows a plain picture first, then the game's own QR code.
            string file = null;
            // The callback runs after Fresh and before the boot, so the camera file exists when
            // the app starts; the first picture is a new 256 by 256 texture with no code in it.
            var verify = LoginOnMainPanel("qr", kit: false, () =>
            {
                file = Path.Combine(Application.persistentDataPath, "camera.png");
                File.WriteAllBytes(file, new Texture2D(256, 256).EncodeToPNG());
                Start.CameraFile.Use(file);
            });
            try
            {
                // Scans are counted before the scanner opens. A second on the plain frame posts
                // nothing and leaves isScanned false, so scanning continues.
                int before = TestHost.ServerState()["scans"].Count;
                verify.OnQrScannerBtnClick();
                var scanner = Object.FindObjectOfType<QrCodeScanningManager>(true);
                Assert.True(TestHost.RunUntil(() => scanner.qrScanner.activeSelf));
                Wait(1);
                Assert.Equal(before, TestHost.ServerState()["scans"].Count);
                Assert.False(Field<bool>(scanner, "isScanned"));

                // The same file now holds a QR code generated by the game for CLASS-42, with its
                // write time moved a second ahead; the first new scan entry, at index before, must
                // carry exactly that text.
                File.WriteAllBytes(file, GameManager.GetQRCodeTexture("CLASS-42", 256, 256).EncodeToPNG());
                File.SetLastWriteTimeUtc(file, System.DateTime.UtcNow.AddSeconds(1));
                Assert.True(TestHost.RunUntil(() => TestHost.ServerState()["scans"].Count > before, 10));
                Assert.Equal("CLASS-42", (string)TestHost.ServerState()["scans"][before]["content"]);
                // The server knows no such code: the failure popup offers Back and Try again.
                Assert.True(TestHost.RunUntil(() => Object.FindObjectsOfType<Dallatix.UI.AlertPopup.AlertPopupViewControllerBase>().Any(), 5));
            }
            finally
            {
                // Both static hooks are cleared whatever the outcome, so facts that run later do
                // not read the camera file.
                WebCamTexture.FrameSource = null;
                Texture2D.ImageDecoder = null;
            }
        }

        [Fact]
        public void ArControlsShowWhenAllowedRefuseBeforeTheTutorialAndScaleTheBoard()
        {
            CodingGameSteps.ToGame(1001);
            var scene = Object.FindObjectOfType<SingleModeGameSceneManager>();
            var ar = Object.FindObjectOfType<LCARModeManager>();
            var view = Object.FindObjectOfType<LCARModeView>();
            scene.SetEnableARFeature(true);
            Assert.True(view.arButton.gameObject.activeSelf && view.arButton.interactable);
            scene.SetEnableARFeature(false);
            Assert.False(view.arButton.gameObject.activeSelf);

            bool? toggled = null;
            // The tutorial's private completion flag is forced false, and OnOffARMode then gives
            // no callback within 0.3. After SetTutorialFlowCompleted the same call reports true.
            typeof(LCInGameTutorial).GetField("isTutorialFlowCompleted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(LCInGameTutorial.instance, false);
            ar.OnOffARMode(ok => toggled = ok);
            Wait(0.3);
            Assert.Null(toggled);
            LCInGameTutorial.instance.SetTutorialFlowCompleted();
            ar.OnOffARMode(ok => toggled = ok);
            Assert.True(TestHost.RunUntil(() => toggled == true, 5));

            // With the slider in the middle of 0 to 1 and the image target at x scale 1, the
            // board's x scale comes out at 0.5, and gravity must stay at -9.81.
            view.baseSlider.minValue = 0; view.baseSlider.maxValue = 1; view.baseSlider.value = 0.5f;
            ar.imageTarget.localScale = new Vector3(1, 2, 1);
            ar.OnSliderChangeValue();
            Assert.Equal(0.5f, ar.gameBase.transform.localScale.x, 3);
            Assert.Equal(-9.81f, Physics.gravity.y, 2);
        }

        [Fact]
        public void AnalyticsLogsAreSentInBatchesFromTheMinimumAndKeptWhenSendingFails()
        {
            // The sink is wrapped so lines still reach the previous sink while copies go into
            // lines. Each add and the final checks lock the list.
            var lines = new List<string>();
            TestHost.Fresh();
            var log = Debug.Sink;
            Debug.Sink = s => { log(s); lock (lines) lines.Add(s); };
            ToMainPanel();
            var db = APICallHandler.Instance;
            var coding = Singleton<CodingAnalyticsManager>.Instance;
            const PLLogAnalyticsDetails.LogType type = PLLogAnalyticsDetails.LogType.CodingAnalytics;
            // Logs queued during the boot drain first, so the counts below start from an empty
            // queue.
            Assert.True(TestHost.RunUntil(() => db.GetNotYetSentPLLogIdList(type).Count == 0));
            int before = TestHost.ServerState()["analytics"].Count;

            // Four logs stay queued and the server count does not change. The fifth log, of
            // another kind, sends all five together and empties the queue, and the popup log made
            // with 2 is the last of the batch.
            for (int i = 0; i < 4; i++) coding.AddClickGetFullVersionBtnLog();
            Wait(0.5);
            Assert.Equal(4, db.GetNotYetSentPLLogIdList(type).Count);
            Assert.Equal(before, TestHost.ServerState()["analytics"].Count);
            coding.AddSelectGetFullVersionUpsellPopupLog(true, 2);
            Assert.True(TestHost.RunUntil(() => TestHost.ServerState()["analytics"].Count == before + 5));
            Assert.True(TestHost.RunUntil(() => db.GetNotYetSentPLLogIdList(type).Count == 0));
            Assert.Equal("visit_CGApp_GetFullVersionPopup2", (string)TestHost.ServerState()["analytics"][before + 4]["content"]["action_text"]);

            // With the server unreachable a full batch goes back to the queue.
            string baseUrl = GameConfig.BaseURL;  // GameConfig keeps it in PlayerPrefs
            // With an unreachable base URL the five new logs start a send, and once it has
            // finished all five are back in the queue. The URL is then restored for the screen
            // change below.
            PlayerPrefs.SetString("CP_BASE_URL", "http://127.0.0.1:9");
            for (int i = 0; i < 5; i++) coding.AddClickGetFullVersionBtnLog();
            Assert.True(TestHost.RunUntil(() => !Field<bool>(coding, "isSendingLogsToServer") && db.GetNotYetSentPLLogIdList(type).Count == 5));
            PlayerPrefs.SetString("CP_BASE_URL", baseUrl);

            // Google Analytics: the stand-in prints the events and screens it is handed.
            Singleton<PLLogManager>.Instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Board Game", "tap_BoardGame");
            Object.FindObjectOfType<VerifyAppData>().OnInAppReportBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "InAppReport"));
            lock (lines)
            {
                Assert.Contains(lines, l => l.Contains("GoogleAnalyticsV4") && l.Contains("LogScreen title=InAppReport"));
                Assert.Contains(lines, l => l.Contains("GoogleAnalyticsV4") && l.Contains("LogEvent category=Board Game") && l.Contains("label=tap_BoardGame"));
            }
        }
    }
}
