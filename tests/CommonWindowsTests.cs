using System;
using System.Collections;
using SaveManagerNamespace;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CommonWindowsTests : PlayerWithServer
    {
        [Fact]
        public void AMessageOpensWithItsTitleAndTextAndClosesOnOk()
        {
            StartTheGame();
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
            Host.Command("frames 5");

            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            // Expected texts come from the loaded dictionary, so the test holds in whichever
            // language is current.
            Assert.Equal(Lang.localeDictionary["flash:1474469531767"], Text("canvas/SimpleWindow(Clone)/Title"));
            Assert.Equal(Lang.localeDictionary["flash:1507822800175"], Text("canvas/SimpleWindow(Clone)/Message"));
            // A NoInternet message offers only OK.
            Assert.False(Host.Find("canvas/SimpleWindow(Clone)/CancelButton").activeSelf);

            // Click is the OK action; the window closes at once, with no frames run.
            Host.Command("send canvas/SimpleWindow(Clone) Click");
            Assert.False(WindowManager.instance.IsWindowOpen<SimpleWindow>());
        }

        [Fact]
        public void ReachingTheNextLevelsExpOpensTheLevelUpWindowAndPaysItsReward()
        {
            StartTheGame();
            // The level reward is measured as the rise of material 2.
            int coins = Stock.instance.GetMaterialCount(2);

            Stock.instance.Add(1, 30); // level 2 needs 30 exp (LevelList.json) and pays 50 coins
            // The level and its reward change within the Add call, before any frame runs.
            Assert.Equal(2, User.instance.userLevel);
            Assert.Equal(coins + 50, Stock.instance.GetMaterialCount(2));
            Host.Command("frames 40"); // the window is queued a second later

            Assert.True(WindowManager.instance.IsWindowOpen<LevelUpWindow>());
            Assert.Equal("2", Text("canvas/LevelUpWindow(Clone)/Level"));
            Assert.Equal("50", Text("canvas/LevelUpWindow(Clone)/Rewards/LevelUpItem(Clone)/Count"));
            Host.Command("send canvas/LevelUpWindow(Clone) Close");
            Assert.False(WindowManager.instance.IsWindowOpen<LevelUpWindow>());
        }

        [Fact]
        public void TheDailyBonusOpensAtTheDaysFirstStartAndPaysOnce()
        {
            // Yesterday's start set today's checkpoint, which has passed.
            PrefsManager.SetObj(PrefsTypes.TimeCheckpoint, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600);

            StartTheGame();
            Assert.True(WindowManager.instance.IsWindowOpen<EverydayBonusWindow>());
            // The shine marks day 1 as the reward being offered.
            Assert.True(Host.Find("canvas/EverydayBonusWindow(Clone)/Window/Day1/Shine").activeSelf);
            int coins = Stock.instance.GetMaterialCount(2);

            Host.Command("send canvas/EverydayBonusWindow(Clone) TakeReward");
            Assert.False(WindowManager.instance.IsWindowOpen<EverydayBonusWindow>());
            Assert.Equal(coins + 100, Stock.instance.GetMaterialCount(2)); // day 1: 100 coins
            // Taking the reward advances the day number, so the next day's bonus is day 2.
            Assert.Equal(2, (int)PrefsManager.GetObj(PrefsTypes.DayNumber));

            // Another start the same day (the game saved as the player left): no bonus.
            SaveManager.instance.SaveUserData();
            // Unchanged coins and no window show the bonus is not paid twice in one day.
            StartTheGame();
            Assert.Equal(coins + 100, Stock.instance.GetMaterialCount(2));
            Assert.False(WindowManager.instance.IsWindowOpen<EverydayBonusWindow>());
        }
    }
}
