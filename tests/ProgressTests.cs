using SaveManagerNamespace;
using System.Linq;
using Start;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests : Player
    {
        /// <summary>
        /// Every test here starts from the new player's world with 30 frames to settle.
        /// </summary>
        static void World()
        {
            LoadNewPlayersWorld();
            Host.Command("frames 30");
        }

        [Fact]
        public void TheDialogQuestShowsTheHerosLinesAndReadingThemGivesTheQuestAfterIt()
        {
            World();
            const string Icons = "canvas/TopPanel/Quests/StoryScrollItem(Clone)/QuestsScroolview(Clone)/Content/";
            // The icon at position 1 holds quest 500 before the dialog and quest 501 after it:
            // reading the lines replaces the icon's quest.
            Assert.Equal("500", Host.Find(Icons + "1").GetComponent<QuestScrollItem>().questId);
            Host.Command("send " + Icons + "1 Click");
            // The dialog takes frames to open, so it is not checked at once.
            Host.Command("frames 100");
            Assert.True(WindowManager.instance.IsWindowOpen<QuestDialogWindow>());
            Assert.Equal("Welcome to the island!", Text("canvas/QuestDialogWindow(Clone)/Case0/Text"));
            Assert.Equal("Build the camp with me: we need stone first.", Text("canvas/QuestDialogWindow(Clone)/Case1/Text"));
            Assert.True(Host.Find("canvas/QuestDialogWindow(Clone)/OkButton").activeSelf);

            // The window's NextButton action is what passes quest 500; the 30 frames let the next
            // quest reach the HUD.
            Host.Command("send canvas/QuestDialogWindow(Clone) NextButton");
            Host.Command("frames 30");
            Assert.False(WindowManager.instance.IsWindowOpen<QuestDialogWindow>());
            Assert.True(QuestManager.instance.IsQuestPassed(500));
            Assert.Equal("501", Host.Find(Icons + "1").GetComponent<QuestScrollItem>().questId);
        }

        [Fact]
        public void TheDaysQuestsAreCountedAsThePlayerActsAndPayOnce()
        {
            World();
            Host.Command("click canvas/TopPanel/DailyQuestsButton");
            // "1/3" is the first of three stages; the grid's three children are that stage's
            // quests.
            Assert.Equal("1/3", Text("canvas/DailyQuestWindow(Clone)/Window/Stage"));
            Assert.Equal(3, Host.Find("canvas/DailyQuestWindow(Clone)/Window/Grid").transform.childCount);
            Host.Command("send canvas/DailyQuestWindow(Clone) CloseWithSound");

            // Three wood meet the first quest (5 experience); more wood pays no more.
            int exp = Stock.instance.GetMaterialCount(1);
            Stock.instance.Add(20, 3);
            Assert.Equal(exp + 5, Stock.instance.GetMaterialCount(1));
            // The second three wood change neither the experience nor the count: progress stays at
            // 3, the quest's target.
            Stock.instance.Add(20, 3);
            Assert.Equal(exp + 5, Stock.instance.GetMaterialCount(1));
            Assert.Equal(3, DailyQuestManager.instance.GetQuestProgress(1));

            // A stone and a sold wood finish the stage: its 20 coins, and the second stage's quests.
            int coins = Stock.instance.GetMaterialCount(2);
            Stock.instance.Add(21, 1);
            // A call standing for the sale of one wood (material 20), without the shop.
            QuestManager.instance.CheckAction("stock", "sell", "20", 0, 1);
            Assert.Equal(2, DailyQuestManager.instance.Stage);
            Assert.Equal(coins + 20, Stock.instance.GetMaterialCount(2));
            // In the second stage the counter of quest 1 starts over at 0.
            Assert.Equal(0, DailyQuestManager.instance.GetQuestProgress(1));
        }

        [Fact]
        public void TheDaysQuestsProgressIsKeptAcrossAStart()
        {
            World();
            Host.Command("click 4_1/300(Clone)");
            Host.Command("frames 150");
            // One tap on unit 300 counts once for quest 1.
            Assert.Equal(1, DailyQuestManager.instance.GetQuestProgress(1));
            QuitAndStartAgain();
            Host.Command("click canvas/TopPanel/DailyQuestsButton");
            Assert.Equal(1, DailyQuestManager.instance.GetQuestProgress(1));
            // The "1/3" label is the quest's own counter, read back after the restart.
            Assert.Contains(Host.Find("canvas/DailyQuestWindow(Clone)/Window/Grid").GetComponentsInChildren<TextMeshProUGUI>(), label => label.text == "1/3");
        }

        [Fact]
        public void TheCollectionShowsItsItemsWithTheirCountsAndItsButtonExchangesThem()
        {
            World();
            // Items 502 and 503 are on the collection's second page, "Reef"; the counts show in
            // grid order.
            Stock.instance.Add(502, 1);
            Stock.instance.Add(503, 2);
            Host.Command("click canvas/TopPanel/CollectionButton");
            Assert.Equal("Shells", Text("canvas/CollectionWindow(Clone)/Title"));
            Host.Command("send canvas/CollectionWindow(Clone) Next");
            Assert.Equal("Reef", Text("canvas/CollectionWindow(Clone)/Title"));
            var counts = Host.Find("canvas/CollectionWindow(Clone)/Grid").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text);
            Assert.Equal(new[] { "1", "2" }, counts);
            Assert.True(Host.Find("canvas/CollectionWindow(Clone)/Exchange").activeSelf);

            int coins = Stock.instance.GetMaterialCount(2);
            Host.Command("send canvas/CollectionWindow(Clone) Click");
            // The exchange takes one of each item for 40 coins: 503 goes from 2 to 1, and with no
            // full set left the button hides.
            Assert.Equal(coins + 40, Stock.instance.GetMaterialCount(2));
            Assert.Equal(1, Stock.instance.GetMaterialCount(503));
            Assert.False(Host.Find("canvas/CollectionWindow(Clone)/Exchange").activeSelf);
        }

        [Fact]
        public void TheCalendarShowsTheMonthsDaysWithTodayMarkedAndTodaysGiftIsTakenOnce()
        {
            World();
            Host.Command("click canvas/TopPanel/CalendarButton");
            // Today comes from the game's UnixTime, so the month and the marked day follow it.
            var now = UnixTime.instance.DateTimeFromUnixTime();
            string days = "canvas/CalendarWindowView(Clone)/Days/";
            // "0/N", where N is the number of days in the current month: no gift has been taken
            // yet.
            Assert.Equal("0/" + System.DateTime.DaysInMonth(now.Year, now.Month), Text("canvas/CalendarWindowView(Clone)/DaysCount"));
            Assert.Equal(new Vector3(1.2f, 1.2f, 1f), Host.Find(days + now.Day).transform.localScale);

            int coins = Stock.instance.GetMaterialCount(2);
            Host.Command("click " + days + now.Day);
            // The second tap on the same day pays nothing: the 10 coins come once.
            Host.Command("click " + days + now.Day);
            Assert.Equal(coins + 10, Stock.instance.GetMaterialCount(2));
            // A taken day's image is turned off.
            Assert.False(Host.Find(days + now.Day).GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.StartsWith("1/", Text("canvas/CalendarWindowView(Clone)/DaysCount"));
        }

        [Fact]
        public void TheAchievementsTotemButtonShowsTheAmuletPiecesOwned()
        {
            // One amulet piece (material 821) of the twelve.
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"821\": 1}"));
            World();
            Host.Command("send canvas/TopPanel OpenAchivementWindow");
            Host.Command("send canvas/AchivementWindow(Clone) OpenTotemWindow");
            // The totem window stays open when the achievements window that opened it closes.
            Host.Command("send canvas/AchivementWindow(Clone) CloseWithSound");
            Assert.True(WindowManager.instance.IsWindowOpen<TotemWindow>());
            Assert.Equal("1/12", Host.Find("canvas/TotemWindow(Clone)/Count").GetComponent<UILabel>().text);
        }

        [Fact]
        public void AMissionsHelpTakesTheCameraToTheUnitThatMakesItsItem()
        {
            // Quest 501 is open with its mission at 0, so it is the icon at position 0.
            UseSave(NewPlayersSave.Replace("\"quests\": {}", "\"quests\": {\"501\": {\"finish\": 0, \"1\": 0}}"));
            World();
            Host.Command("send canvas/TopPanel/Quests/StoryScrollItem(Clone)/QuestsScroolview(Clone)/Content/0 Click");
            Host.Command("send canvas/QuestWindow(Clone)/Main/Missions/MissionItem(Clone) Help");
            Host.Command("frames 60");
            GameObject sawmill = Host.Find("4_1/60(Clone)");
            Assert.False(WindowManager.instance.IsWindowOpen<QuestWindow>());
            Assert.Same(sawmill, RaycastThrow.Instance.pickedUnit);
            // The camera's x must match the sawmill's x to three decimal places.
            Assert.Equal(sawmill.transform.position.x, Camera.main.transform.position.x, 3);
        }

        [Fact]
        public void ANewPlayersTutorialPointsAtEachStepsButtonAndEndsAfterTheLastTap()
        {
            UseSave(""); // a first start: the new player's save as it ships
            World();
            bool ended = false;
            TutorialController.TutorialComplete += () => ended = true;

            // The hero's dialog opens by itself; its OK is pointed at.
            Host.Command("frames 100");
            Host.Find("canvas/QuestDialogWindow(Clone)/OkButton/UIArrowNew(Clone)");
            Host.Command("send canvas/QuestDialogWindow(Clone) NextButton");
            Host.Command("frames 30");
            // Reading the hero's dialog moves the tutorial to phase 2.
            Assert.Equal(2, TutorialController.instance.tutoPhase);

            // The next quest's window points at its mission's help; the tap moves on, the help takes the camera to the sawmill.
            const string Help = "canvas/QuestWindow(Clone)/Main/Missions/MissionItem(Clone)/Help";
            Host.Find(Help + "/UIArrowNew(Clone)");
            Host.Command("click " + Help);
            Host.Command("send canvas/QuestWindow(Clone)/Main/Missions/MissionItem(Clone) Help");
            // The tap on the help moves the tutorial to phase 3.
            Assert.Equal(3, TutorialController.instance.tutoPhase);

            // The zone window points at its open button: the last tap ends the tutorial.
            Host.Command("click Zone111");
            Host.Find("canvas/OpenZoneWindow(Clone)/Window/OpenButton/UIArrowNew(Clone)");
            Host.Command("click canvas/OpenZoneWindow(Clone)/Window/OpenButton");
            Assert.True(ended);
            Assert.False(UserController.instance.isTutorial);
            // Once the tutorial ends, its controller's instance is gone, and the user prefs save
            // the flag as false.
            Assert.Null(TutorialController.instance);
            Assert.Contains("\"isTutorial\":false", PrefsManager.GetObj(PrefsTypes.User).ToString());

            // The button's own action opens the zone; the HUD, hidden in the tutorial, shows the coins it took.
            Host.Command("send canvas/OpenZoneWindow(Clone) Click");
            // 200 is what the coins show after the zone's 100-coin price.
            Assert.Equal("200", Text("canvas/TopPanel/Coins"));
        }

        [Fact]
        public void ANewQuestsArrowPointsAtItsStoryIconOnceTheWindowsCloseAndGoesAfterAWhile()
        {
            World();
            const string Story = "canvas/TopPanel/Quests/StoryScrollItem(Clone)";
            // Five wood meet a quest, so its reward window opens.
            Stock.instance.Add(20, 5);
            Host.Command("frames 30");
            // While the reward window is open the arrow does not show.
            Assert.Null(Host.Find(Story).GetComponentInChildren<QuestArrowController>());
            Host.Command("send canvas/QuestRewardWindow(Clone) CloseWithSound");
            // Forty frames after the close the arrow is there; two hundred frames later it has
            // gone.
            Host.Command("frames 40");
            var arrow = Host.Find(Story).GetComponentInChildren<QuestArrowController>();
            Assert.Equal("New quests!", arrow.GetComponentInChildren<UILabel>(true).text);
            Host.Command("frames 200");
            Assert.Null(Host.Find(Story).GetComponentInChildren<QuestArrowController>());
        }
    }
}
