using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class HostTests : Player
    {
        [Fact]
        public void TheLoaderSceneIsBuiltAndRunsFramesUntilQuit()
        {
            Load(Scenes.PreGame);
            Host.Command("frames 30");

            Assert.Equal(Scenes.PreGame, SceneManager.GetActiveScene().name);
            Assert.Equal(31, Time.frameCount);
            Assert.Contains("ApplicationLoader", Host.Tree());
            Assert.NotNull(Host.Find("AssetBundleLoader"));

            Host.Command("quit");
            Assert.True(PlayerLoop.QuitRequested);
        }
    }
}
