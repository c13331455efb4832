using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ProductionWindowsTests : Player
    {
        [Fact]
        public void ACollectionIsExchangedForItsRewardOnlyWithEveryMaterial()
        {
            LoadNewPlayersWorld();
            LoadWindows(typeof(CollectionWindow));
            new GameObject("SpriteManager").AddComponent<SpriteManager>();
            var window = WindowManager.instance.GetWindow<CollectionWindow>();
            window.titleLabel = window.gameObject.AddComponent<TextMeshProUGUI>();
            window.grid = new GameObject("Grid");
            window.rewardsRoot = new GameObject("Rewards").transform;
            window.exchangeButton = new GameObject("Exchange");
            window.itemPrefab = new GameObject("Slot", typeof(RectTransform), typeof(Image));
            new GameObject("Count").AddComponent<TextMeshProUGUI>().transform.SetParent(window.itemPrefab.transform, false);
            WindowManager.instance.AddWindowToQueue<CollectionWindow>(WindowPriority.Normal, new Hashtable { { "collection", "90" } });
            int reals = Stock.instance.GetMaterialCount(3);
            Assert.False(window.exchangeButton.activeSelf);

            window.Click();
            Assert.Equal(reals, Stock.instance.GetMaterialCount(3));

            Stock.instance.Add(91, 1);
            window.Click();
            Assert.Equal(0, Stock.instance.GetMaterialCount(91));
            Assert.Equal(reals + 5, Stock.instance.GetMaterialCount(3));
        }
    }
}
