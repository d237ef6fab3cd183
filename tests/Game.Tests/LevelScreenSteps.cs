// Helpers of LevelScreenTests: the start program's way onto the level screen and reads of what it built.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    static class LevelScreenSteps
    {
        /// <summary>Boots the Learning Center Local set and picks a program on VerifyAppData as its buttons do,
        /// then runs until the level screen has built its chapters.</summary>
        public static LearningCenterLevelManager Enter(LCEnum.ProgramType program)
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            AccountSteps.MainPanel();
            Object.FindObjectsOfType<ProgramButtonController>().First(b => b.programType == program).OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            var manager = Object.FindObjectOfType<LearningCenterLevelManager>();
            // The carousel focuses its first chapter once the chapters are built.
            Assert.True(TestHost.RunUntil(() => manager.currentLevelInfo.stageId != 0, 20));
            return manager;
        }

        /// <summary>Fetches the progress and builds the chapters again, as on coming back to the screen.</summary>
        public static void Reload(LearningCenterLevelManager m)
        {
            m.GetLevelList_LC();
            Assert.True(TestHost.RunUntil(() => m.chapterParent.gameObject.activeSelf));
        }

        public static List<ChapterPanel> Chapters(LearningCenterLevelManager m) =>
            Object.FindObjectsOfType<ChapterPanel>().OrderBy(c => c.GetStageDetails().order).ToList();

        public static SelectQuestionPanel_Single Mission(int questionId) =>
            Object.FindObjectsOfType<SelectQuestionPanel_Single>().First(p => Field<int>(p, "questionId") == questionId);

        public static SelectQuestionPanel_Single MissionOrNull(int questionId) =>
            Object.FindObjectsOfType<SelectQuestionPanel_Single>().FirstOrDefault(p => Field<int>(p, "questionId") == questionId);

        /// <summary>Sends a finished 3-star result of each question through the game's account manager.</summary>
        public static void PassOnServer(params int[] questionIds)
        {
            int sent = 0;
            foreach (var id in questionIds)
                Singleton<AccountManager>.Instance.SendResultToServer(new EntireTrial(Singleton<AccountManager>.Instance.UserId, id.ToString(), -1,
                    "complete", "{\"trialsList\":[{\"starCollected\":3}]}", "easy", 1797000000), () => sent++);
            Assert.True(TestHost.RunUntil(() => sent == questionIds.Length));
        }

        public static LevelStageObject StageButton(int questionId) =>
            Object.FindObjectsOfType<LevelStageObject>().FirstOrDefault(b => b.stageId == questionId);

        /// <summary>MERS: boots the Modern Publisher Local set, logs a new account in (choosing gender and nickname
        /// on first login) and runs until the LevelMap shows its planets.</summary>
        public static void EnterMersLevelMap()
        {
            TestHost.Fresh();
            TestHost.Boot("Modern Publisher Local", "Login");
            string name = AccountSteps.NewName();
            AccountSteps.Register(name, "secret1");
            var login = Object.FindObjectOfType<LoginManager>();
            Assert.True(TestHost.RunUntil(() => login.loginUI.activeInHierarchy, 20));
            login.usernameField.text = name;
            login.passwordField.text = "secret1";
            login.OnLoginBtnClick();
            Assert.True(TestHost.RunUntil(() => login.chooseGenderUI.activeSelf));
            login.OnMaleBtnClick();
            login.nicknameField.text = "Astro";
            login.OnConfirmGenderAndNicknameBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelMap" && Object.FindObjectsOfType<LevelObject>().Length == 2));
        }

        /// <summary>A text without its rich-text colour tags.</summary>
        public static string StripColour(string text) => System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");

        public static string[] LevelRows() =>
            Object.FindObjectsOfType<LevelSelect>().Select(r => r.levelNumber.text + " " + r.levelName.text).ToArray();
    }
}
