/*
 * Boots the game through TestHost and drives it the way a player would, by calling the handlers
 * that the scene buttons use. After each step, RunUntil polls the game until an expected state
 * shows, and the test then checks UI objects, the AccountManager singleton, PlayerPrefs and the
 * server's recorded state. Each test either resets itself with TestHost.Fresh (directly or through
 * StartLoggedIn) or, in EnterLearningKit, through that helper; Relaunch keeps the data folder to
 * simulate a second start. Terms are accepted before any login or program button is used.
 * ServerReachable(false) is always undone with ServerReachable(true), because it changes a
 * PlayerPrefs key and a static field that later steps read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.AccountSteps;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>App start, accounts and settings, each from the start with the Learning Center Local set (or the MERS
    /// set) against the stand-in server, driven through the handlers that the scenes wire.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Reads the singleton on every access, so after a Relaunch or Fresh it points at the
        /// current instance rather than one from an earlier launch.
        /// </summary>
        static AccountManager Account => Singleton<AccountManager>.Instance;

        [Fact]
        public void FirstStartForcesTheTermsWithTheirTextAndTheSecondStartFindsNothingNew()
        {
            TestHost.Fresh();
            BootToMainPanel();
            var view = Object.FindObjectOfType<VerifyAppData>().tncPanelManager.view;
            // The terms text arrives over several frames, so the test waits for a filled title and
            // a usable toggle; a hidden close button means the first start cannot dismiss the
            // terms without accepting them.
            Assert.True(TestHost.RunUntil(() => view.titleText.text != "" && view.acceptToggle.interactable));
            Assert.False(view.closeBtn.activeSelf);
            Assert.Contains("Terms of use and privacy policy", view.uiTextViewRectTransform.GetComponentInChildren<Text>().text);
            // The cached terms version is known before acceptance, and AcceptTerms copies it into
            // the accepted version.
            Assert.Equal("1", Account.CachedTNCPPVersion);
            AcceptTerms();
            Assert.Equal("1", Account.UserAcceptedTNCPPVersion);

            // The write time of the stored terms file is recorded here so that, after the
            // relaunch, an unchanged time shows the file was not downloaded again.
            string terms = Path.Combine(Application.persistentDataPath, "TNCPP", "en_US.html");
            var written = File.GetLastWriteTimeUtc(terms);
            Relaunch();
            MainPanel();
            view = Object.FindObjectOfType<VerifyAppData>().tncPanelManager.view;
            // One frame after the main panel shows, the terms title is still empty, which means
            // the terms panel was not filled a second time.
            EngineHost.Frame();
            Assert.Equal("", view.titleText.text);
            Assert.Equal(written, File.GetLastWriteTimeUtc(terms));
            // Nothing in the content is waiting to be updated on the second start.
            Assert.Equal(0, Singleton<DownloadAssetManager>.Instance.GetNeedUpdateItemsCount());
        }

        [Fact]
        public void LoginGivesBlankAndIncorrectMessagesThenStoresTheAccount()
        {
            string name = NewName();
            Register(name);
            TestHost.Fresh();
            var main = BootToMainPanel();
            AcceptTerms();

            // An empty password shows the message as soon as the click returns, with no frames
            // run, so this check happens before any server call.
            var ui = LogIn(name, "");
            Assert.True(ui.loginFailedMessageObject.activeSelf);
            Assert.Equal("Incorrect username or password.", ui.loginFailedText.text);

            // A wrong password first clears the message and shows it again only once the server's
            // refusal has arrived over later frames.
            ui = LogIn(name, "wrongpass1");
            Assert.False(ui.loginFailedMessageObject.activeSelf);
            Assert.True(TestHost.RunUntil(() => ui.loginFailedMessageObject.activeSelf));
            Assert.False(Account.GetHasToken());

            // After a successful login the account is not a guest, and the display name and ID
            // line on the main panel come from the stored account.
            LogInAndWait(name);
            Assert.Equal(0, Account.IsGuestAccount);
            Assert.Equal(name, Account.DisplayName);
            Assert.True(TestHost.RunUntil(() => main.userDisplayNameText.text == name));
            Assert.Equal("ID: " + Account.UserId, main.userIdText.text);
        }

        [Fact]
        public void HourOfCodeWithoutAnAccountPlaysAsAGuest()
        {
            TestHost.Fresh();
            BootToMainPanel();
            AcceptTerms();
            // With no login, the Hour of Code button creates a guest session; the server state
            // must hold a guest account whose id matches the game's.
            Object.FindObjectOfType<VerifyAppData>().programBtn_HOC.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            Assert.True(Account.GetHasToken());
            Assert.Equal(1, Account.IsGuestAccount);
            Assert.Equal(LCEnum.ProgramType.HourOfCode, Account.LCSelectedProgramType);
            Assert.Contains(TestHost.ServerState()["accounts"].AsArray, a => a["guest"].AsBool && a["id"].AsInt == Account.UserId);
        }

        [Fact]
        public void NextStartRestoresTheSessionFromTheServersProfile()
        {
            string name = StartLoggedIn();

            // Renames the profile directly on the server using the game's own token, so only a
            // profile fetch on the next start can bring the new name into the game.
            using (var client = new System.Net.Http.HttpClient())
                client.PutAsync(TestHost.ServerURL + "/api/user/profile", new System.Net.Http.FormUrlEncodedContent(
                    new Dictionary<string, string> { ["token"] = Account.Token, ["displayName"] = "Renamed" })).Wait();
            Relaunch();
            var main = MainPanel();
            Assert.True(TestHost.RunUntil(() => main.userDisplayNameText.text == "Renamed"));
            Assert.Equal("Renamed", Account.DisplayName);
            // Once the profile is restored, the start no longer marks the token as needing
            // verification.
            Assert.False(GameDataCtx.IsNeedToVerifyToken);
        }

        [Fact]
        public void ATokenTheServerNoLongerKnowsEndsTheSessionThroughTheGamesPopupOnTheNextStart()
        {
            StartLoggedIn();
            // Logs out on the server only, so the token the game keeps locally becomes unknown to
            // the server.
            Assert.True(Post("/api/user/logout", new Dictionary<string, string> { ["token"] = Account.Token })["success"].AsBool);
            Relaunch();
            Assert.True(TestHost.RunUntil(() => PopupButtons().Any(b => b.label == "Confirm")));
            // The local token survives until the player confirms the popup.
            Assert.True(Account.GetHasToken());
            var verify = Object.FindObjectOfType<VerifyAppData>();
            PopupButtons().First(b => b.label == "Confirm").button.onClick.Invoke();
            // A different VerifyAppData instance shows that the scene was reloaded after the token
            // was cleared.
            Assert.True(TestHost.RunUntil(() => !Account.GetHasToken() && Object.FindObjectOfType<VerifyAppData>() != verify));
            Assert.Equal(1, Account.IsGuestAccount);
            Assert.True(TestHost.RunUntil(() => Object.FindObjectOfType<LCLoginUIManager>().loginPanel.activeSelf));
        }

        [Fact]
        public void LogoutFromSettingsAndTheForcedLogoutWhenTheServerCannotBeReached()
        {
            string name = StartLoggedIn();
            var settings = Object.FindObjectOfType<SettingsPanelModel>();
            settings.OnSettingsBtnClick();
            // Passes the parental gate with the correct answer, which opens settings and shows the
            // logout button for a logged-in account.
            GateButton(true).OnBtnClick();
            Assert.True(((LCSettingsPanelView)settings.view).logoutButtonObject.activeSelf);
            settings.OnLogoutBtnClick();
            settings.OnLogoutConfirmBtnClick();
            // A new SettingsPanelModel instance shows that the scene reloaded after the logout;
            // the account falls back to a guest.
            Assert.True(TestHost.RunUntil(() => !Account.GetHasToken() && Object.FindObjectOfType<SettingsPanelModel>() != settings));
            Assert.Equal(1, Account.IsGuestAccount);

            // The server is out of reach: the game offers a forced logout, which clears the session anyway.
            MainPanel();
            // The login happens while the server is still reachable, and the cut only follows it,
            // so only the logout request fails.
            LogInAndWait(name);
            ServerReachable(false);
            settings = Object.FindObjectOfType<SettingsPanelModel>();
            settings.OnSettingsBtnClick();
            GateButton(true).OnBtnClick();
            settings.OnLogoutConfirmBtnClick();
            // The failed logout request turns into a popup offering the forced logout, and the
            // token is kept until that button is used.
            Assert.True(TestHost.RunUntil(() => PopupButtons().Any(b => b.label == "Log Out Anyway"), 20));
            Assert.Equal("We couldn't reach the server to log you out. Log out anyway?", PopupContent());
            Assert.True(Account.GetHasToken());
            PopupButtons().First(b => b.label == "Log Out Anyway").button.onClick.Invoke();
            Assert.True(TestHost.RunUntil(() => !Account.GetHasToken() && Object.FindObjectOfType<SettingsPanelModel>() != settings));
            // Restores the address that ServerReachable(false) saved; without that earlier call,
            // the static field would still be unset.
            ServerReachable(true);
        }

        /// <summary>
        /// Enters the Learning Kit scene from a fresh guest start by invoking the handler named
        /// LearningKitBtnClicked through TestHost's Call helper.
        /// </summary>
        static void EnterLearningKit()
        {
            TestHost.Fresh();
            BootToMainPanel();
            AcceptTerms();
            Call(Object.FindObjectOfType<VerifyAppData>(), "LearningKitBtnClicked");
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningKit", 20));
            // Runs one more frame before the caller looks up the scene's controllers.
            EngineHost.Frame();
        }

        [Fact]
        public void SignUpChecksTheFieldsThenRegistersAndResendsTheEmailAfterItsCountdown()
        {
            EnterLearningKit();
            var bind = Object.FindObjectOfType<LKAccountBindingController>();
            bind.OnBindingAccountBtnClick();
            bind.OnNewAccountBtnClick();
            // Fills the three sign-up fields and presses Sign Up, as the panel's button does.
            void SignUp(string user, string pw, string confirm)
            {
                bind.newAccountUserName.text = user; bind.newAccountPassword.text = pw; bind.newAccountConfirmPassword.text = confirm;
                bind.OnNewAccountPanelSignUpBtnClick();
            }
            // A three-character username and two different passwords fail all three checks; the
            // short password "pw1" is flagged as well.
            SignUp("abc", "pw1", "pw2");
            Assert.True(bind.newAccountUsernameFailObj.activeSelf && bind.newAccountPasswordFailObj.activeSelf && bind.newAccountConfirmPasswordFailObj.activeSelf);
            Assert.Equal("Username must be at least 8 characters.", bind.newAccountUsernameErrorTxt.text);
            Assert.Equal("The passwords do not match.", bind.newAccountConfirmPasswordErrorTxt.text);
            // A username containing "@" is checked as an email address, and "kid@x" fails that
            // check while the matching passwords pass.
            SignUp("kid@x", "password1", "password1");
            Assert.True(bind.newAccountUsernameFailObj.activeSelf);
            Assert.False(bind.newAccountPasswordFailObj.activeSelf || bind.newAccountConfirmPasswordFailObj.activeSelf);
            Assert.Equal("This email address is not valid.", bind.newAccountUsernameErrorTxt.text);
            Assert.False(Account.GetHasToken());

            // NewName makes the address unique, so the server registers a new account for it.
            string email = NewName() + "@example.com";
            SignUp(email, "password1", "password1");
            Assert.True(TestHost.RunUntil(() => bind.sentEmailPanelObj.activeSelf && Account.GetHasToken()));
            Assert.Equal(email, bind.userEmailTxt.text);
            Assert.Equal(email, Account.UserEmail);

            var timer = bind.resendEmailTimerController;
            var button = timer.resendEmailBtnObject.GetComponent<Button>();
            // Asking to resend starts a countdown: the button is disabled and the label ends in
            // "(59)".
            bind.OnSentEmailSendAgainBtnClick();
            Assert.True(TestHost.RunUntil(() => !button.interactable && timer.resendEmailText.text.EndsWith("(59)")));
            float started = Time.time;
            Assert.True(TestHost.RunUntil(() => button.interactable, 60));
            // Game time is measured so the button becomes usable again about 60 seconds later; the
            // range allows a little frame slack on each side.
            Assert.InRange(Time.time - started, 58f, 62f);
            Assert.Equal("Resend Email", timer.resendEmailText.text);
            Assert.Contains(TestHost.ServerState()["verifyEmails"].AsArray, v => v["email"].Value == email);
        }

        [Fact]
        public void ActivationCodeIsFormattedAndTheServersRefusalShowsTheInvalidCodeMessage()
        {
            EnterLearningKit();
            var lk = Object.FindObjectOfType<LKActivationController>();
            lk.OnBannerActivateBtnClick();
            lk.OnWelcomeActivateBtnClick();
            // Sets the raw code and then calls the change handler itself, as the field's change
            // event would; the handler uppercases it and groups it in fours with dashes.
            lk.activationCode.text = "abcd1234efgh5678";
            lk.OnActivationCodeIFValueChange(lk.activationCode.text);
            Assert.Equal("ABCD-1234-EFGH-5678", lk.activationCode.text);
            lk.OnActivationActivateBtnClick();
            Assert.True(TestHost.RunUntil(() => lk.codeInvalidObj.activeSelf));
            Assert.Equal("This code is not valid.", lk.codeInvalidTxt.text);
            // The server receives the code without its dashes, and refuses it.
            Assert.Equal("ABCD1234EFGH5678", TestHost.ServerState()["activationAttempts"].AsArray.Last()["activationCode"].Value);
            Assert.False(Account.HasActivatedLearningKit);
            Assert.False(Account.GetIsProgramCurrentlyValid(LCEnum.ProgramType.LearningKit));
        }

        [Fact]
        public void ProgramButtonsShowLocksTrialsAndExpiryFromWhatTheServerSaysTheAccountHolds()
        {
            string name = NewName();
            Register(name);
            // Sets the account's programs on the server through a test endpoint; remainingSecond
            // is sent as a string.
            void Programs(string remaining) => Assert.True(PostJson("/test/account/programs",
                "{\"username\":\"" + name + "\",\"programList\":[{\"type\":\"explorer-program\",\"remainingSecond\":\"" + remaining + "\"}]}")["success"].AsBool);
            // 259200 seconds is three days of Explorer trial.
            Programs("259200");
            TestHost.Fresh();
            BootToMainPanel();
            AcceptTerms();
            var verify = Object.FindObjectOfType<VerifyAppData>();
            // Before login the Explorer button is locked.
            Assert.True(verify.programBtn_EP.thumbnailLockObj.activeSelf);
            LogInAndWait(name);
            Assert.True(TestHost.RunUntil(() => verify.programBtn_EP.subTitleText.text == "2 days left"));
            Assert.False(verify.programBtn_EP.thumbnailLockObj.activeSelf);
            Assert.True(verify.programBtn_Full.thumbnailLockObj.activeSelf);
            Assert.True(Account.GetIsProgramCurrentlyValid(LCEnum.ProgramType.Explorer));
            Assert.False(Account.GetIsProgramCurrentlyValid(LCEnum.ProgramType.FullVersion));
            // Hour of Code counts as valid even though the account holds no such program.
            Assert.True(Account.GetIsProgramCurrentlyValid(LCEnum.ProgramType.HourOfCode));

            // The trial ran out on the server: the next start's profile makes it expired.
            Programs("-60");
            // A remainingSecond of -60 puts the trial's end a minute in the past.
            Relaunch();
            verify = Object.FindObjectOfType<VerifyAppData>();
            Assert.True(TestHost.RunUntil(() => verify.programBtn_EP.subTitleText.text == "Trial expired"));
            // The account still holds the Explorer program, but it no longer counts as valid.
            Assert.True(Account.HasExplorerProgram);
            Assert.False(Account.GetIsProgramCurrentlyValid(LCEnum.ProgramType.Explorer));
            // The Full Version button is locked, yet clicking it still opens the level with
            // FullVersion selected.
            verify.programBtn_Full.OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            Assert.Equal(LCEnum.ProgramType.FullVersion, Account.LCSelectedProgramType);
        }

        [Fact]
        public void MersLoginAsksForGenderAndNicknameThenOpensTheLevelMapWithTheOldSettingsPanel()
        {
            string name = NewName();
            // The account is registered with the "merspass" login type that the Modern Publisher
            // set logs in with.
            Register(name, loginType: "merspass");
            TestHost.Fresh();
            TestHost.Boot("Modern Publisher Local", "Login");
            var login = Object.FindObjectOfType<LoginManager>();
            Assert.True(TestHost.RunUntil(() => login.loginUI.activeInHierarchy, 20));
            login.usernameField.text = name;
            login.passwordField.text = "password1";
            login.OnLoginBtnClick();
            // The first login of this account stops at the gender and nickname choice.
            Assert.True(TestHost.RunUntil(() => Account.GetHasToken() && login.chooseGenderUI.activeSelf));
            login.nicknameField.text = "Mia";
            login.OnFemaleBtnClick();
            login.OnConfirmGenderAndNicknameBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelMap", 20));
            Assert.Equal("Mia", Account.DisplayName);
            // The choice is stored on the server's account as well as in the game.
            var account = TestHost.ServerState()["accounts"].AsArray.First(a => a["username"].Value == name);
            Assert.Equal("female", account["gender"].Value);

            // The old settings panel keeps music and sound in the same PlayerPrefs keys.
            var old = Object.FindObjectOfType<SettingsPanel>();
            old.OpenSettingsPanel();
            old.TurnMusicOff();
            old.TurnSoundOff();
            // Turning music and sound off writes 0 to both keys, and turning music back on writes
            // 1.
            Assert.Equal(0, PlayerPrefs.GetInt("useMusic"));
            Assert.Equal(0, PlayerPrefs.GetInt("useSound"));
            old.TurnMusicOn();
            Assert.Equal(1, PlayerPrefs.GetInt("useMusic"));
        }

        [Fact]
        public void MersRetryAfterAFailedVersionCheckRunsTheVersionCheckAgain()
        {
            TestHost.Fresh();
            // The handler cuts the server only when the Login scene loads, so the boot reaches
            // that scene but its version check fails; it is removed after Boot so that later loads
            // are left alone.
            System.Action<Scene, LoadSceneMode> cut = (scene, mode) => { if (scene.name == "Login") ServerReachable(false); };
            SceneManager.sceneLoaded += cut;
            TestHost.Boot("Modern Publisher Local", "Login");
            SceneManager.sceneLoaded -= cut;
            var login = Object.FindObjectOfType<LoginManager>();
            Assert.True(TestHost.RunUntil(() => login.errorMessagePanel.activeSelf, 20));
            ServerReachable(true);
            // Retry with the server back in reach runs the version check again, and the login
            // screen appears.
            login.OnRetryBtnClick();
            Assert.True(TestHost.RunUntil(() => login.loginUI.activeInHierarchy, 20));
            // Only the version check gives a first install its id.
            Assert.False(string.IsNullOrEmpty(Account.UniqueId));
        }

        [Fact]
        public void SettingsOpenBehindTheGateAndSwitchSoundLanguageLinksAndTerms()
        {
            TestHost.Fresh();
            BootToMainPanel();
            AcceptTerms();
            var settings = Object.FindObjectOfType<SettingsPanelModel>();
            var view = (LCSettingsPanelView)settings.view;
            // Closes the panel first, so that opening it starts from the closed state.
            settings.OnCloseSettingsBtnClick(); // closed, as the scene starts
            settings.OnSettingsBtnClick();
            GateButton(false).OnBtnClick();
            // After a wrong answer, more than 1.2 seconds of game time passes and the settings
            // panel still stays closed.
            float t0 = Time.time;
            Assert.True(TestHost.RunUntil(() => Time.time > t0 + 1.2f));
            Assert.False(view.settingsBasePanel.activeSelf);
            GateButton(true).OnBtnClick();
            Assert.True(view.settingsBasePanel.activeSelf && view.settingsMainPanel.activeSelf);
            EngineHost.Frame();
            // A frame after the correct answer, the gate object is gone.
            Assert.Null(Object.FindObjectOfType<ParentalGateController>());

            settings.OnTurnBGMOffBtnClick();
            settings.OnTurnSFXOffBtnClick();
            Assert.Equal(0, PlayerPrefs.GetInt("useMusic"));
            Assert.Equal(0, PlayerPrefs.GetInt("useSound"));
            Assert.True(view.bgmOffButton.activeSelf && !view.bgmOnButton.activeSelf);

            // The title is cleared first, so the check below proves that ChangeLanguage rewrote
            // it.
            view.mainPanelTitleText.text = "";
            settings.ChangeLanguage(LanguageManager.LangType.SimplifiedChinese);
            Assert.Equal(LanguageManager.LangType.SimplifiedChinese, Singleton<LanguageManager>.Instance.Lang);
            Assert.Equal((int)LanguageManager.LangType.SimplifiedChinese, PlayerPrefs.GetInt("SETTING_LANG"));
            // The expected title is the Simplified Chinese text; the chosen language is also saved
            // as its enum value under SETTING_LANG.
            Assert.Equal("设置", view.mainPanelTitleText.text);
            // Switches back to English so the English text checks that follow still hold.
            settings.ChangeLanguage(LanguageManager.LangType.English);

            settings.OnAboutUsBtnClick();
            settings.OnGetSupportBtnClick();
            // Each link button opens one URL, so about-us is the second-to-last entry and support
            // is the last.
            Assert.Contains("about-us", Application.OpenedUrls[Application.OpenedUrls.Count - 2]);
            Assert.Contains("support", Application.OpenedUrls.Last());

            // Terms opened from settings can be closed and have no accept button.
            settings.OnTNCBtnClick();
            var tnc = settings.tncPanelManager.view;
            Assert.True(tnc.closeBtn.activeSelf);
            Assert.False(tnc.acceptBtn.gameObject.activeSelf);
            Assert.Contains("Terms of use", tnc.uiTextViewRectTransform.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void WithTheServerOutOfReachTheGuestStartShowsTheNetworkErrorAndItsRetryGoesOn()
        {
            TestHost.Fresh();
            BootToMainPanel();
            AcceptTerms();
            ServerReachable(false);
            Object.FindObjectOfType<VerifyAppData>().programBtn_HOC.OnBtnClick();
            // Waits for the network error popup with its two buttons; the loading canvases must
            // all be hidden behind it.
            Assert.True(TestHost.RunUntil(() => PopupButtons().Count == 2, 20));
            Assert.Equal(new[] { "Close", "Try Again" }, PopupButtons().Select(b => b.label));
            Assert.Equal("Can't connect to the server. Please check your internet connection and try again.", PopupContent());
            var loading = Object.FindObjectsOfType<Canvas>().Where(c => c.name.StartsWith("LCGeneralLoadingCanvas"));
            Assert.All(loading, c => Assert.False(c.enabled));

            ServerReachable(true);
            // Index 1 is "Try Again", by the button order checked above; once the server is back
            // in reach, the retry goes on into the level as a guest.
            PopupButtons()[1].button.onClick.Invoke();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 20));
            Assert.Equal(1, Account.IsGuestAccount);
        }
    }
}
