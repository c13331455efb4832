using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuestTests : Player
    {
        const string Icon = "canvas/TopPanel/Quests/StoryScrollItem(Clone)/QuestsScroolview(Clone)/Content/0";
        const string Mission = "canvas/QuestWindow(Clone)/Main/Missions/MissionItem(Clone)/";

        /// <summary>
        /// The stock and quests go into the save by text replacement, so the save must hold
        /// "\"quests\": {}" exactly as written or the quests are left out.
        /// </summary>
        static void WorldWithSave(string stock, string quests)
        {
            UseSave(NewPlayersSaveWithStock("{" + stock + "}").Replace("\"quests\": {}", "\"quests\": {" + quests + "}"));
            Load("4");
            Host.Command("frames 30");
        }

        [Fact]
        public void TheFirstQuestShowsInTheHudOpensWithItsMissionAndPaysWhenTheStockGetsTheWood()
        {
            // The stock starts at 10 coins, so the quest's 50 coins make the "60" checked later.
            WorldWithSave("\"2\": 10", "");

            // The HUD lists the new player's first quest; a tap on its icon opens the window.
            Assert.Equal("2", Host.Find(Icon).GetComponent<QuestScrollItem>().questId);
            Host.Command("send " + Icon + " Click");
            Assert.True(WindowManager.instance.IsWindowOpen<QuestWindow>());
            Assert.Equal("Wood for the camp", Text("canvas/QuestWindow(Clone)/Main/Title"));
            Assert.Equal("Get 5 wood", Text(Mission + "Description"));
            Assert.Equal("0/5", Text(Mission + "Count"));

            // Five wood into the stock meet the mission: the quest ends, pays 50 coins, shows the
            // reward window and opens the next quest.
            Stock.instance.Add(20, 5);
            Host.Command("frames 30");
            Assert.Equal("60", Text("canvas/TopPanel/Coins"));
            Assert.True(QuestManager.instance.IsQuestPassed(2));
            Assert.True(QuestManager.instance.openQuests.ContainsKey("3"));
            // The reward window waits in the queue while the quest window is open; it opens only
            // after that window closes.
            Assert.True(WindowManager.instance.IsWindowInQueue<QuestRewardWindow>());
            Host.Command("send canvas/QuestWindow(Clone) CloseWindow");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<QuestRewardWindow>());
        }

        [Fact]
        public void AQuestTheSaveHoldsOpenIsListedInTheHudAtLoad()
        {
            // Quest 2's mission 1 is saved at 2, which shows as "2/5".
            WorldWithSave("\"2\": 10", "\"2\": {\"finish\": 0, \"1\": 2}");
            Assert.Equal("2", Host.Find(Icon).GetComponent<QuestScrollItem>().questId);
            Host.Command("send " + Icon + " Click");
            Assert.Equal("2/5", Text(Mission + "Count"));
        }

        [Fact]
        public void TheLastOpenQuestsIconGoesWhenItEnds()
        {
            // Quest 2 is finished and quest 3 is open with both missions at 0; five wood and three
            // stone meet quest 3, and with no quest after it the HUD list empties.
            WorldWithSave("\"2\": 10", "\"2\": {\"finish\": 5}, \"3\": {\"finish\": 0, \"1\": 0, \"2\": 0}");
            Stock.instance.Add(20, 5);
            Stock.instance.Add(21, 3);
            Host.Command("frames 30");
            Assert.True(QuestManager.instance.IsQuestPassed(3));
            Assert.Empty(QuestManager.instance.openQuests);
            Assert.Empty(TopPanelUI.instance.questPresenter._questScrollStories);
        }
    }
}
