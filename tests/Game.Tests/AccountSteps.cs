// Helpers of AccountTests: the start program's way through VerifyAppData, the login panel, the parental gate
// and the alert popups, plus the server calls a test makes for its own set-up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    static class AccountSteps
    {
        /// <summary>A username the server takes (a letter, then letters and digits) that no other test used.</summary>
        public static string NewName() => "u" + Guid.NewGuid().ToString("N").Substring(0, 10);

        public static void Register(string username, string password = "password1", string loginType = "lc") =>
            Assert.True(Post("/api/user/register", new Dictionary<string, string> { ["username"] = username, ["password"] = password, ["loginType"] = loginType })["success"].AsBool);

        /// <summary>Boots the Learning Center Local set and runs until the main panel with the program buttons shows.</summary>
        public static VerifyAppDataUIManager BootToMainPanel()
        {
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            return MainPanel();
        }

        /// <summary>Runs until VerifyAppData has passed the version check and content update (it is at the token
        /// step) and its main panel shows.</summary>
        public static VerifyAppDataUIManager MainPanel()
        {
            var verify = Object.FindObjectOfType<VerifyAppData>();
            var ui = Object.FindObjectOfType<VerifyAppDataUIManager>();
            Assert.True(TestHost.RunUntil(() => Field<object>(verify, "currentAPIType").ToString() == "VerifyTokenAndUpdateUserProgress"
                && ui.mainPanel.activeSelf && ui.programBtnCanvasObj.activeSelf, 20));
            EngineHost.Frame();
            return ui;
        }

        /// <summary>A new launch on the same device: objects and static state gone, the data folder kept.</summary>
        public static void Relaunch()
        {
            EngineHost.Reset();
            typeof(TestHost).GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Start.Host.Install();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
        }

        public static void AcceptTerms()
        {
            var tnc = Object.FindObjectOfType<VerifyAppData>().tncPanelManager;
            tnc.OnAcceptToggleClick(true);
            tnc.OnAcceptBtnClick();
        }

        /// <summary>Types into the login panel's fields and taps Log In, as the panel's button does.</summary>
        public static LCLoginUIManager LogIn(string username, string password)
        {
            var login = Object.FindObjectOfType<LCLoginManager>();
            login.OnOpenLoginPanelBtnClick();
            login.uiManager.usernameField.text = username;
            login.uiManager.passwordField.text = password;
            login.OnLoginBtnClick();
            return login.uiManager;
        }

        public static void LogInAndWait(string username)
        {
            var ui = LogIn(username, "password1");
            Assert.True(TestHost.RunUntil(() => Singleton<AccountManager>.Instance.GetHasToken() && !ui.loginPanel.activeSelf));
        }

        /// <summary>A new account on the server, then a fresh start that accepts the terms and logs in with it.</summary>
        public static string StartLoggedIn()
        {
            string name = NewName();
            Register(name);
            TestHost.Fresh();
            BootToMainPanel();
            AcceptTerms();
            LogInAndWait(name);
            return name;
        }

        /// <summary>The parental gate's answer button with the right (or a wrong) answer.</summary>
        public static ParentalGateAnsBtn GateButton(bool correct)
        {
            var model = Object.FindObjectOfType<ParentalGateModel>();
            Assert.NotNull(model);
            var buttons = Object.FindObjectsOfType<ParentalGateAnsBtn>();
            Assert.Equal(4, buttons.Length);
            return buttons.First(b => model.CheckIsCorrect(b.GetAnswer()) == correct);
        }

        /// <summary>The popup's buttons (label text, button) in their order on the popup.</summary>
        public static List<(string label, Button button)> PopupButtons() =>
            Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy && b.transform.parent != null && b.transform.parent.name == "buttonsContainerTransform")
                .Select(b => (b.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => t != "") ?? "", b)).ToList();

        public static string PopupContent() =>
            Object.FindObjectsOfType<LCGeneralAlertPopupViewController>().Where(p => p.gameObject.activeInHierarchy)
                .SelectMany(p => p.GetComponentsInChildren<Text>()).Where(t => t.name == "contentText").Select(t => t.text).LastOrDefault();

        /// <summary>Points the game at a port where no server listens (as with the server stopped), or back.</summary>
        public static void ServerReachable(bool reachable)
        {
            if (!reachable) baseURL = GameConfig.BaseURL;
            PlayerPrefs.SetString("CP_BASE_URL", reachable ? baseURL : "http://127.0.0.1:9");
        }
        static string baseURL;
    }
}
