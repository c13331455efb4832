using SaveManagerNamespace;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LoaderSceneTests : Player
    {
        [Fact]
        public void TheLoaderGetsTheServerTimeAndTheBundlesThenPlaysTheIntroOnTheFirstStart()
        {
            // The local server is disposed when the test ends.
            using (var server = new GameServer.Server())
            {
                server.Start();
                // Settings and routes must be ready before the loader starts asking for time and
                // bundles.
                Host.PointSettingsAt(server);
                Routes.RegisterAll(server);
                // The flag is static; it is reset so the wait below needs this start's sales data.
                SalesManager.SalesDataReady = false;

                Load(Scenes.PreGame);
                RunFramesUntil(() => AssetBundleLoader.instance.IsBundlesLoaded && SalesManager.SalesDataReady);

                Assert.True(UnixTime.instance.IsTimeGet);
                Assert.True(AssetBundleLoader.instance.ContainsInbundles("80"));   // the shop's chest, in the "units" bundle
                // The first start goes on to scene "4".
                Assert.Equal("4", PrefsManager.GetObj(PrefsTypes.LastSceneName));
                // FirstStart is written only after the intro.
                Assert.False(PlayerPrefs.HasKey("FirstStart"));

                // The intro runs 12.5 s, then records the first start.
                PlayerLoop.RunFrames(400);
                Assert.True(PlayerPrefs.HasKey("FirstStart"));
            }
        }
    }
}
