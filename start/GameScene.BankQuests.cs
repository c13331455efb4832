// The bank's and the quests' window prefabs in the game scene "4", as their prefab assets hold them,
// and the HUD's coins and gems buttons that open the bank (ButtonManager's handlers).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void BankQuestsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            // The HUD's coins and gems buttons (built before the window prefabs).
            var buttons = UnityEngine.Object.FindObjectOfType<ButtonManager>();
            Add<Button>(Ui("CoinsButton", buttons.transform).gameObject).onClick.AddListener(buttons.OpenBankCoins);
            Add<Button>(Ui("GemsButton", buttons.transform).gameObject).onClick.AddListener(buttons.OpenBankGems);

            // A bought pack drops its icons through Treasures (a scene object) from the bonus icon prefab.
            Add<Treasures>(new GameObject("Treasures"));
            GameObject icon = PlayerLoop.CreatePrefab("BonusItemResource");
            Add<BonusItemResource>(icon, "_spriteRenderer", Add<SpriteRenderer>(icon));
            UnityEngine.Object.FindObjectOfType<PrefabsManager>().bonusItemResource = icon;

            // The bank: two grids of BankItem rows, a tab for each (the prefab wires the tabs to ShowCoins
            // and ShowGems, and a row's buy button to BankItem.BuyIapWithReward: `send` calls them).
            Transform bank = prefabs[typeof(BankWindow)].transform;
            BankWindow window = bank.GetComponent<BankWindow>();
            window.Set("bankItemPrefab", BankItemPrefab()).Set("coinsGrid", Ui("Coins", bank).gameObject).Set("gemsGrid", Ui("Gems", bank).gameObject);
            window.Set("coinsTab", Add<Button>(Ui("CoinsTab", bank).gameObject)).Set("gemsTab", Add<Button>(Ui("GemsTab", bank).gameObject));
        }

        static GameObject BankItemPrefab()
        {
            GameObject item = UiPrefab("BankItem");
            Transform t = item.transform, old = Ui("OldCurrency", t), bestDeal = Ui("BestDeal", t);
            BankItem row = Add<BankItem>(item, "titleLabel", Label(t, "Title"), "priceLabel", Label(t, "Price"), "countLabel", Label(t, "Count"),
                "sprite", Add<Image>(Ui("Preview", t).gameObject), "currencySprite", Add<Image>(Ui("Currency", t).gameObject),
                "oldCurrencyContent", old.gameObject, "oldCurrencyLabel", Label(old, "Count"), "oldCurrencySprite", Add<Image>(Ui("Currency", old).gameObject),
                "bestDeal", bestDeal.gameObject, "usersChoice", Label(bestDeal, "Text"),
                "yellow_coin", Sprite.Placeholder("yellow_coin"), "yellow_crystals", Sprite.Placeholder("yellow_crystals"));
            row.buttonSprite = Add<Image>(Add<Button>(Ui("BuyButton", t).gameObject).gameObject);
            return item;
        }
    }
}
