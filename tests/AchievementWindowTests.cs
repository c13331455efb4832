using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementWindowTests : Player
    {
        /// <summary>
        /// Path of the first achievement row; commands address the row itself, so the trailing
        /// slash is trimmed.
        /// </summary>
        const string Row = "canvas/AchivementWindow(Clone)/Window/Grid/AchivementItem(Clone)/";

        [Fact]
        public void TheHudOpensTheAchievementsAndTheWoodAchievementPaysOnceWhenTheStockCountsTen()
        {
            // A save that holds the wood achievement's progress (stage 0, 4 counted) lists it first.
            UseSave(NewPlayersSave.Replace("\"achivements\": {}", "\"achivements\": {\"2\": {\"stage\": 0, \"count\": 4}}"));
            Load("4");
            // Gives the scene time to build the HUD before its button is sent.
            Host.Command("frames 30");

            Host.Command("send canvas/TopPanel OpenAchivementWindow");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<AchivementWindow>());
            Assert.Equal("Achievements", Text("canvas/AchivementWindow(Clone)/Window/Title"));
            Assert.Equal("0/6", Text("canvas/AchivementWindow(Clone)/Window/Count"));
            Assert.Equal("Woodcutter", Text(Row + "Title"));
            Assert.Equal("1/3", Text(Row + "Stage"));
            Assert.Equal("4/10", Text(Row + "Progress"));
            // The Take button stays hidden until the count reaches the stage's target.
            Assert.False(Host.Find(Row + "Take").activeSelf);

            // Six wood into the stock meet the first stage: reopened, the row shows ready; taking pays
            // 10 coins once and opens the next stage.
            Stock.instance.Add(20, 6);
            Host.Command("send canvas/AchivementWindow(Clone) CloseWithSound");
            Host.Command("send canvas/TopPanel OpenAchivementWindow");
            Host.Command("frames 5");
            // The count is checked after the reopen, once the stock change has reached the
            // manager.
            Assert.Equal(10, AchivementManager.instance.achivements[2].count);
            Assert.True(Host.Find(Row + "Take").activeSelf);
            Assert.Equal("10/10", Text(Row + "Progress"));
            int coins = Stock.instance.GetMaterialCount(1);
            // Sent twice on purpose: the second take must pay nothing, so coins rise by 10 only.
            Host.Command("send " + Row.TrimEnd('/') + " TakeReward");
            Host.Command("send " + Row.TrimEnd('/') + " TakeReward");
            Assert.Equal(coins + 10, Stock.instance.GetMaterialCount(1));
            Assert.Equal("2/3", Text(Row + "Stage"));
            // The next stage starts from the same count, 10, against its own target of 50.
            Assert.Equal("10/50", Text(Row + "Progress"));
            Assert.False(Host.Find(Row + "Take").activeSelf);
        }
    }
}
