// The "materials missing" window and the stock's sell window as their prefabs hold them: the labels
// and icons their scripts fill, art blank. The sell window's buttons (plus, minus, sell) and the
// missing window's find button are wired in the prefabs: the host's `send`.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void StockSellPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            Transform need = prefabs[typeof(NeedResWindow)].transform;
            need.GetComponent<NeedResWindow>().Set("titleLabel", Label(need, "Title")).Set("messageLabel", Label(need, "Message"))
                .Set("materialSprite", Add<Image>(Ui("Icon", need).gameObject));

            Transform sell = prefabs[typeof(StockSellWindow)].transform, panel = Ui("Window", sell);
            sell.GetComponent<StockSellWindow>().Set("ItemIcon", Add<Image>(Ui("Icon", panel).gameObject))
                .Set("itemCountLabel", Label(panel, "Have")).Set("sellCountLabel", Label(panel, "Sell")).Set("priceCountLabel", Label(panel, "Price"))
                .Set("itemNameLabel", Label(panel, "Name")).Set("PriceTitleLabel", Label(panel, "PriceTitle")).Set("sellButtonTitle", Label(panel, "SellLabel"))
                .Set("_window", panel.gameObject).Set("_tweenScale", Add<TweenScale>(panel.gameObject));

            // The coins a sale drops fly from the canvas's top layer (a scene object).
            if (UnityEngine.Object.FindObjectOfType<OverDepthItems>() == null)
                Add<OverDepthItems>(Ui("OverDepthItems", UnityEngine.Object.FindObjectOfType<TopPanelUI>().transform.parent).gameObject);
        }
    }
}
