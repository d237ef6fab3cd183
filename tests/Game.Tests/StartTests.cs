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
            Assert.Equal("GameConfig", SceneManager.GetActiveScene().name);

            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "VerifyAppData", 30f));
            Assert.Equal("https://coding.example", GameConfig.BaseURL);
            Assert.NotNull(Object.FindObjectOfType<VerifyAppData>());
            EngineHost.Frame();
            // VerifyAppData.Start switches sound and music on for a first run.
            Assert.Equal(1, PlayerPrefs.GetInt("useSound"));
        }
    }
}
