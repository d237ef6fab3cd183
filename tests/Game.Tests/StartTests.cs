using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsFromGameConfigWithTheProductionSetIntoTheFirstScene()
        {
            TestHost.Fresh();
            Start.Host.Boot();
            // Boot only loads GameConfig; the move to VerifyAppData happens over later frames, so
            // it is awaited below.
            Assert.Equal("GameConfig", SceneManager.GetActiveScene().name);

            // Fails rather than hangs if the scene has not switched within the 30f limit.
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "VerifyAppData", 30f));
            Assert.Equal("https://coding.example", GameConfig.BaseURL);
            Assert.NotNull(Object.FindObjectOfType<VerifyAppData>());
            // Unity runs Start before an object's first frame update, so one frame must pass
            // before the sound preference is read.
            EngineHost.Frame();
            // VerifyAppData.Start switches sound and music on for a first run.
            Assert.Equal(1, PlayerPrefs.GetInt("useSound"));
        }

        [Fact]
        public void WithALocalSetTheVersionCheckRunsAgainstTheServerAndTheMainPanelShowsTheProgramButtons()
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var verify = Object.FindObjectOfType<VerifyAppData>();
            var ui = Object.FindObjectOfType<VerifyAppDataUIManager>();
            // The server's level pack and terms are downloaded before the main panel shows.
            string terms = System.IO.Path.Combine(Application.persistentDataPath, "TNCPP", "en_US.html");
            Assert.True(TestHost.RunUntil(() => System.IO.File.Exists(terms) && ui.mainPanel.activeSelf && ui.programBtnCanvasObj.activeSelf));
            Assert.Equal("Full Version", verify.programBtn_Full.titleText.text);
            Assert.True(verify.programBtn_HOC.gameObject.activeInHierarchy);
            Assert.False(string.IsNullOrEmpty(Singleton<AccountManager>.Instance.UniqueId));
        }
    }
}
