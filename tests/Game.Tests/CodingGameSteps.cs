using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>Steps the coding-game tests share: reach the level screen as a guest of Hour of Code, choose a
    /// question the way the level screen does, and drive the game scene's handlers.</summary>
    static class CodingGameSteps
    {
        public const string GameScene = "ARGameMode_Single_Vuforia";

        /// <summary>From a fresh launch to the level screen: Hour of Code's program button (a guest login).</summary>
        public static void ToLevelScreen()
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var verify = Object.FindObjectOfType<VerifyAppData>();
            var ui = Object.FindObjectOfType<VerifyAppDataUIManager>();
            // The version check has downloaded the level pack and the terms when the program buttons show.
            string terms = System.IO.Path.Combine(Application.persistentDataPath, "TNCPP", "en_US.html");
            Assert.True(TestHost.RunUntil(() => System.IO.File.Exists(terms) && ui.mainPanel.activeSelf && ui.programBtnCanvasObj.activeSelf, 20));
            verify.programBtn_HOC.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            TestHost.Wait(0.5);
        }

        /// <summary>The choice the level screen writes for an unlocked question, then its Play button.</summary>
        public static SingleModeCodingGameManager ToGame(int questionId)
        {
            ToLevelScreen();
            var am = Singleton<AccountManager>.Instance;
            // The level and stage that hold the question, from the level details the game loaded.
            Assert.True(TestHost.RunUntil(() => am.GetLevelManager_LC().GetLevelDetailsList(am.LCSelectedProgramType) != null), "level details");
            var (levelId, stageId, order, tutorial) = am.GetLevelManager_LC().GetLevelDetailsList(am.LCSelectedProgramType)
                .SelectMany(l => l.stages.SelectMany(s => s.questions.Select(q => (l.id, s.id, q))))
                .Where(x => x.q.id == questionId).Select(x => (x.Item1, x.Item2, x.q.order, x.q.showTutorial)).First();
            GameDataCtx.isShowTutorial = tutorial;
            am.ChosenLevelId = levelId;
            am.ChosenChapterId = stageId;
            am.ChosenStageId = questionId;
            am.ChosenStageName = order;
            am.ChosenStageNum = int.Parse(order);
            am.PlayerNumber = 0;
            am.RoomId = "null";
            Call(Object.FindObjectOfType<LearningCenterLevelManager>(), "StageDescriptionGoToGame");
            return WaitReady();
        }

        public static SingleModeCodingGameManager WaitReady()
        {
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == GameScene, 20), "game scene");
            var game = Object.FindObjectOfType<SingleModeCodingGameManager>();
            Assert.True(TestHost.RunUntil(() => game.GetCurrentInUseCommandManager() != null
                && game.GetCurrentInUseCommandManager().GetCurrentMainPanelCommandCount() >= 0, 10), "game ready");
            TestHost.Wait(0.3);
            return game;
        }

        public static CommandPanelStructure Panel(LCCommandManager cm, CommandManagerDetails.PanelType type = CommandManagerDetails.PanelType.MainPanel) =>
            cm.GetCommandPanelStructureFromPanelType(type);

        /// <summary>Places the blocks at the end of the main panel, as drops from the palette do.</summary>
        public static void Program(LCCommandManager cm, params CommandDetails.CommandActions[] actions)
        {
            foreach (var a in actions) Drop(cm, a, Panel(cm));
        }

        /// <summary>What a palette block's drag does (LCActionBlocks.OnPointerDown: the answer block, a new loop
        /// counting 1 or a new if), and its drop into a panel or a loop/if (ConfirmAddCommand) at the index.</summary>
        public static LCActionBlocksAnswer Drop(LCCommandManager cm, CommandDetails.CommandActions a, CommandStructureBase parent, int index = -1)
        {
            var block = cm.CreateCommandActionAnswerBlock(a, false);
            if (a == CommandDetails.CommandActions.Loop) block.GetComponent<LCLoopActionBlock>().InitLoop(1, false, cm);
            if (a == CommandDetails.CommandActions.If) block.GetComponent<LCIfActionBlock>().InitIf(false, new SimpleJSON.JSONArray(), cm);
            var answer = block.GetComponent<LCActionBlocksAnswer>();
            Call(cm, "ConfirmAddCommand", answer, parent, index < 0 ? parent.GetCommandStructureChildList().Count : index, true);
            TestHost.Wait(0.05);
            return answer;
        }
    }
}
