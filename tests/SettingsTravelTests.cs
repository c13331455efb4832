using System;
using System.Collections.Generic;
using SaveManagerNamespace;
using Start;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTravelTests : PlayerWithServer
    {
        static void OpenSettingsTab(string tab)
        {
            Host.Command("click canvas/TopPanel/SettingsButton");
            Host.Command("send canvas/SettingsWindowUI(Clone)/Tabs " + tab);
            // Ten frames let the tab's window open.
            Host.Command("frames 10");
        }

        [Fact]
        public void PickingALanguageSavesItAndTheReloadedSceneShowsIt()
        {
            StartTheGame();
            OpenSettingsTab("LanguageBtn");
            Assert.True(WindowManager.instance.IsWindowOpen<ChooseLangWindow>());
            // Nine language items, the inactive ones included.
            Assert.Equal(9, Host.Find("canvas/ChooseLangWindow(Clone)").GetComponentsInChildren<ChooseLangItem>(true).Length);

            // The 5 coins added before the reload show the stock kept across it: 300 plus 5 is the
            // 305 checked.
            Stock.instance.Add(Stock.COINS, 5);
            Host.Command("send canvas/ChooseLangWindow(Clone)/de SetLang");
            // SetLang picks German; Click confirms and reloads the scene.
            Host.Command("send canvas/ChooseLangWindow(Clone) Click");
            Host.Command("frames 10");
            Assert.Equal("de", PrefsManager.GetObj(PrefsTypes.CurrentLanguage).ToString());
            Assert.Equal(305, Stock.instance.GetMaterialCount(Stock.COINS));
            Host.Command("click canvas/TopPanel/SettingsButton");
            Host.Command("frames 2");
            Assert.Equal("Einstellungen", Text("canvas/SettingsWindowUI(Clone)/Tabs/SettingsLabel"));
        }

        [Fact]
        public void FeedbackReachesTheServerAndASecondSendTooSoonIsHeldBack()
        {
            LoadNewPlayersWorld();
            OpenSettingsTab("FeedbackBtn");
            GameObject window = Host.Find("canvas/FeedBackWindow(Clone)");
            window.transform.Find("Window/Mail").GetComponent<TMP_InputField>().text = "player@mail.example";
            window.transform.Find("Window/Message").GetComponent<TMP_InputField>().text = "Nice island";
            Host.Command("send canvas/FeedBackWindow(Clone) Send");
            RunFramesUntil(() => server.Store.ContainsKey("feedback"));
            Assert.Contains("Nice island", server.Store["feedback"]);
            Host.Command("frames 10");
            Assert.Equal("Thank you! Your message was sent.", Text("canvas/SimpleWindow(Clone)/Message"));
            Host.Command("send canvas/SimpleWindow(Clone) Click");

            OpenSettingsTab("FeedbackBtn");
            Host.Find("canvas/FeedBackWindow(Clone)/Window/Mail").GetComponent<TMP_InputField>().text = "player@mail.example";
            // The second send comes within the wait and is refused with the wait message.
            Host.Command("send canvas/FeedBackWindow(Clone) Send");
            Host.Command("frames 10");
            Assert.Equal("Please wait a few minutes before the next message.", Text("canvas/SimpleWindow(Clone)/Message"));
        }

        [Fact]
        public void OurGamesOpensALink()
        {
            LoadNewPlayersWorld();
            var links = new List<string>();
            // The link shows as a log message starting "Application.OpenURL"; the handler is taken
            // off right after the send, so later logs are not counted.
            Application.LogCallback log = (message, stack, type) => { if (message.StartsWith("Application.OpenURL")) links.Add(message); };
            Application.logMessageReceived += log;
            OpenSettingsTab("OurGamesBtn");
            Assert.Equal("Go", Text("canvas/OurGamesWindow(Clone)/Window/Go1"));
            Host.Command("send canvas/OurGamesWindow(Clone) GoToDome");
            Application.logMessageReceived -= log;
            // The private dome_url field, read by reflection, is the one link expected.
            object url = typeof(OurGamesWindow).GetField("dome_url", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Host.Find("canvas/OurGamesWindow(Clone)").GetComponent<OurGamesWindow>());
            Assert.Equal(new[] { "Application.OpenURL: " + url }, links);
        }

        [Fact]
        public void TheRateWindowOpensWithTheRateQuestAndARatingIsRemembered()
        {
            // Quest 501's three stone open the rate quest (1155).
            UseSave(NewPlayersSave.Replace("\"quests\": {}", "\"quests\": {\"501\": {\"missionAndCount\": {\"1\": 0}, \"finished\": 0}}"));
            LoadNewPlayersWorld();
            Stock.instance.Add(21, 3);
            Host.Command("frames 30");
            Host.Command("send canvas/QuestRewardWindow(Clone) CloseWithSound");
            Assert.False(WindowManager.instance.IsWindowOpen<RateWindow>());
            // Its reminder counts 600 one-second ticks.
            PlayerLoop.RunFrames(30 * 640);
            Assert.True(WindowManager.instance.IsWindowOpen<RateWindow>());
            Assert.Equal("Do you like the game?", Text("canvas/RateWindow(Clone)/Window/Title"));

            Host.Command("send canvas/RateWindow(Clone) RateNow");
            Host.Command("frames 60");
            Assert.False(WindowManager.instance.IsWindowOpen<RateWindow>());
            // A rating stores 1 under ClickRateButton.
            Assert.Equal(1, (int)PrefsManager.GetObj(PrefsTypes.ClickRateButton));
        }

        [Fact]
        public void TravellingToTheSecondWorldAndBackKeepsEachWorld()
        {
            // World 4 as the player leaves it: zone 111 opened for 100 coins, 50 left.
            UseSave(NewPlayersSaveWithStock("{\"2\": 150}"));
            var errors = CollectErrors();
            StartTheGame();
            Host.Command("click Zone111");
            Host.Command("send canvas/OpenZoneWindow(Clone) Click");
            Assert.Contains(111, UserController.instance.openZones);

            Host.Command("click canvas/TopPanel/MapButton");
            Assert.Equal("Coral reef", Host.Find("canvas/TravelWindow(Clone)/Back/5/Title").GetComponent<UILabel>().text);
            Host.Command("send canvas/TravelWindow(Clone)/Back/5 Click");
            Host.Command("frames 30");
            Assert.Equal("5", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // World 5's area 5_1 holds only the sawmill (sid 60); the coins come along from world
            // 4.
            Assert.Equal("60", Assert.Single(Host.Find("5_1").GetComponentsInChildren<Unit>()).sid);
            Assert.Equal(50, Stock.instance.GetMaterialCount(2));

            Host.Command("click canvas/TopPanel/MapButton");
            Host.Command("frames 10");
            Host.Command("send canvas/TravelWindow(Clone)/Back/4 Click");
            Host.Command("frames 30");
            Assert.True(errors.Count == 0, string.Join("\n", errors));
            Assert.Equal("4", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains(111, UserController.instance.openZones);
            // Back in world 4 the opened zone comes from the save: no fog, and unit 3 unblocked.
            Assert.Null(GameObject.Find("Zone111"));
            Assert.False(UnitPool.Instance.GetUnit(3).replace.isBlocked);
            Assert.Equal(50, Stock.instance.GetMaterialCount(2));

            // World 4 left with its map open and the quest tips' arrow waiting for the last close leaves no
            // handler behind: a window closed in world 5 leaves the queue working, and the map opens again.
            Host.Command("click canvas/TopPanel/MapButton");
            Host.Command("send canvas/TravelWindow(Clone)/Back/5 Click");
            Host.Command("frames 30");
            Host.Command("click canvas/TopPanel/SettingsButton");
            Host.Command("send canvas/SettingsWindowUI(Clone) CloseWithSound");
            Host.Command("click canvas/TopPanel/MapButton");
            Assert.True(WindowManager.instance.IsWindowOpen<TravelWindow>());
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        [Fact]
        public void TheMapsUpgradeInWorld4ShowsThePickedUnitsNextStageAndBuildsIt()
        {
            // A watchtower put down from the stock, not built: its data holds its next stage (the built tower's are floors).
            WorldWithStock("\"406\": 1, \"20\": 2");
            Host.Command("send canvas/TopPanel OpenStock");
            Host.Command("send canvas/StockWindow(Clone)/Scroll/Content/Row0/Item0 Click");
            Host.Command("send canvas/StockBuildWindow(Clone) Confirm");
            Host.Command("frames 5");
            // The taps pick the tower, so the map's upgrade acts on it.
            Host.Command("click 4_1/406(Clone)");
            Host.Command("frames 5");
            Host.Command("click 4_1/406(Clone)");
            Host.Command("send canvas/ConstructWindow(Clone) CloseWithSound");
            Host.Command("click canvas/TopPanel/MapButton");
            Host.Command("frames 30");
            Host.Command("send canvas/TravelWindow(Clone) OpenUpgradeWindow");
            Host.Command("frames 5");
            Assert.False(WindowManager.instance.IsWindowOpen<TravelWindow>());
            // The next stage takes one minute.
            Assert.Equal("00:01:00", Text("canvas/ConstructWindow(Clone)/Time"));
            Assert.Equal("2/2", Text("canvas/ConstructWindow(Clone)/Grid/Material(Clone)/Count"));
            Host.Command("send canvas/ConstructWindow(Clone) Click");
            Assert.Equal(0, Stock.instance.GetMaterialCount(20));
            // While it builds, the tower takes no taps.
            Assert.True(Host.Find("4_1/406(Clone)").GetComponent<Floors>().cantClick);
        }

        [Fact]
        public void ASaveOneDevicePushedLoadsOnAnotherAfterTheServersRestart()
        {
            // Device A puts down the chest (100 coins) and pushes its save: its sync window's first row.
            UseSave(NewPlayersSaveWithStock("{\"2\": 150}"));
            StartTheGame();
            Host.Command("send canvas/TopPanel OpenShop");
            Host.Command("click canvas/UIShopWindow(Clone)/Sections/ShopSection(Clone)[1]");
            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)");
            Host.Command("click 4_1/80(Clone)");
            // A's id is the key of the pushed save, "save/" + a.
            string a = User.StaticUserID;
            SyncWindowChoosesRow("other", 0);
            RunFramesUntil(() => server.Store.ContainsKey("save/" + a));
            Host.Command("quit");
            // The server stops here; the one below opens the same store file, so only the pushed
            // save carries over.
            server.Dispose();

            // Device B: its own data folder, a new start with a new server on the same store file.
            PlayerLoop.Reset();
            // A reset player loop and a new data folder keep A's local save away from B, so the
            // chest and 50 coins can come only from the server.
            Application.persistentDataPath = System.IO.Path.Combine(DataPath, "B");
            UseSave(NewPlayersSave);
            using (var again = new GameServer.Server())
            {
                again.Start();
                Routes.RegisterAll(again);
                Host.PointSettingsAt(again);
                StartTheGame();
                SyncWindowChoosesRow(a, 1);
                // The wait holds until the pulled save has set the coins.
                RunFramesUntil(() => Stock.instance.GetMaterialCount(2) == 50);
                Host.Command("frames 10");
                Assert.Equal("50", Text("canvas/TopPanel/Coins"));
                Assert.NotNull(Host.Find("4_1/80(Clone)"));
            }
        }

        static void SyncWindowChoosesRow(string uid, int row)
        {
            // The sync answer is faked with a single user under uid; the row number then picks an
            // item in the sync window's grid.
            Host.Command("send SyncManager OpenSyncWindow {\"data\": {\"users\": [{\"uID\": \"" + uid + "\", \"name\": \"Tablet\", \"level\": 1, \"exp\": 0, \"coins\": 150, \"reals\": 0, \"time\": 1700000000, \"version\": \"1.0\"}]}}");
            Host.Command("send canvas/GameSyncWindow(Clone)/Grid/SyncItem(Clone)[" + row + "] Choose");
            Host.Command("send canvas/GameSyncWindow(Clone) Confirm");
        }
    }
}
