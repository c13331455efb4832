using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataManagersTests : Player
    {
        [Fact]
        public void AChestRollsItsTableAndAFriendGetsItsVariant()
        {
            // A bare component is enough; no scene is loaded for the rolls.
            var treasures = new GameObject("Treasures").AddComponent<Treasures>();

            Assert.Equal(new Dictionary<int, int> { { 2, 50 }, { 20, 3 } }, treasures.Generate("chest"));
            // With true, the same chest adds 2 of material 3. The FRIEND type rolls its own
            // smaller table.
            Assert.Equal(new Dictionary<int, int> { { 2, 50 }, { 20, 3 }, { 3, 2 } }, treasures.Generate("chest", true));
            Assert.Equal(new Dictionary<int, int> { { 2, 10 } }, treasures.Generate("chest", false, Treasures.TreasureType.FRIEND));
            // An unknown table gives an empty roll, not an exception.
            Assert.Empty(treasures.Generate("nothing"));
        }

        [Fact]
        public void ABoostAchievementIsAnnouncedOnceAndPaysItsStage()
        {
            LoadNewPlayersWorld();
            // Achievements are loaded after the world so the manager holds the new player's
            // entries.
            AchivementManager.instance.LoadAchivements();
            var announced = new List<string>();
            AchivementManager.OnUnblockAchivement += announced.Add;
            try
            {
                int coins = Stock.instance.GetMaterialCount(Sid.Coin);

                // Four boosts raise one announcement only.
                for (int i = 0; i < 4; i++)
                    AchivementManager.instance.CheckAction("boost", "boost", 0, 1);

                Assert.Equal(new[] { "1" }, announced);
                Assert.Equal(20, AchivementManager.instance.TakeReward(1)[Sid.Coin]);
                Assert.Equal(coins + 20, Stock.instance.GetMaterialCount(Sid.Coin));
                Assert.Equal(1, AchivementManager.instance.achivements[1].stage);
                // A second take returns an empty dictionary and pays nothing.
                Assert.Empty(AchivementManager.instance.TakeReward(1));
            }
            finally
            {
                AchivementManager.OnUnblockAchivement -= announced.Add;
            }
        }
    }
}
