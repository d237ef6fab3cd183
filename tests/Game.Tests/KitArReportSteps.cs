using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>Steps of the learning-kit, AR board game, report, QR and analytics tests: an account made on
    /// the server (with a kit only through the test-only path), a login on the main panel, and reflection
    /// for the handlers that scene files wire.</summary>
    static class KitArReportSteps
    {
        static readonly HttpClient http = new HttpClient();

        public static void Post(string path, string body, string type = "application/x-www-form-urlencoded") =>
            http.PostAsync(TestHost.ServerURL + path, new StringContent(body, Encoding.UTF8, type)).Result.EnsureSuccessStatusCode();

        /// <summary>A fresh launch with the Local set, logged in on the main panel as a new account (with a
        /// learning kit that expires in 2030 when kit is set).</summary>
        public static VerifyAppData LoginOnMainPanel(string user, bool kit, Action beforeBoot = null)
        {
            TestHost.Fresh();
            beforeBoot?.Invoke();
            user += Guid.NewGuid().ToString("N").Substring(0, 6);
            Post("/api/user/register", $"username={user}&password=pw12345&userType=student");
            if (kit)
                Post("/test/account/programs", "{\"username\":\"" + user + "\",\"programList\":[{\"type\":\"learning-kit\",\"expireAt\":\"1893456000\"}]}", "application/json");
            var ui = ToMainPanel();
            var login = Object.FindObjectOfType<LCLoginUIManager>();
            login.usernameField.text = user;
            login.passwordField.text = "pw12345";
            Object.FindObjectOfType<LCLoginManager>().OnLoginBtnClick();
            Assert.True(TestHost.RunUntil(() => Singleton<AccountManager>.Instance.GetHasToken() && ui.mainPanel.activeSelf, 20), "login");
            return Object.FindObjectOfType<VerifyAppData>();
        }

        /// <summary>Boots with the Local set and waits for the main panel with the server's content in place.</summary>
        public static VerifyAppDataUIManager ToMainPanel()
        {
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var ui = Object.FindObjectOfType<VerifyAppDataUIManager>();
            string terms = System.IO.Path.Combine(Application.persistentDataPath, "TNCPP", "en_US.html");
            Assert.True(TestHost.RunUntil(() => System.IO.File.Exists(terms) && ui.mainPanel.activeSelf && ui.programBtnCanvasObj.activeSelf, 20), "main panel");
            Wait(0.5);
            return ui;
        }

        /// <summary>From the main panel through the (hidden) learning-kit program button to the kit home with
        /// its chapters built.</summary>
        public static LKChapterPageManager ToKitHome(VerifyAppData verify)
        {
            verify.programBtn_LK.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningKit", 20), "LearningKit scene");
            Assert.True(TestHost.RunUntil(() => Object.FindObjectsOfType<ChapterPanel>().Length > 0 && !GeneralLoadingScreen.instance.canvas.activeSelf, 20), "chapters");
            return Object.FindObjectOfType<LKChapterPageManager>();
        }
    }
}
