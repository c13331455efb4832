// The stock window and the shop as their prefabs hold them: the parts their scripts read, art blank.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void StockShopWindows(Dictionary<Type, GameObject> prefabs)
        {
            // The stock: titles, the search field, the two side tweens and a scroll view of row slots,
            // each row with its StockWindow._itemsInGroup items.
            Transform stock = prefabs[typeof(StockWindow)].transform;
            Transform view = Ui("Scroll", stock), content = Ui("Content", view);
            ((RectTransform)view).sizeDelta = new Vector2(844f, 600f);
            var rows = Enumerable.Range(0, 4).Select(r => StockRow(content, "Row" + r)).ToArray();
            stock.GetComponent<StockWindow>().Set("_title", Label(stock, "Title")).Set("_SearchFieldtitle", Label(stock, "SearchTitle"))
                .Set("_discription", Label(stock, "Description"))
                .Set("_tweenPositionRight", Add<TweenPositionUI>(Ui("Right", stock).gameObject, "to", new Vector2(200f, 0f), "duration", 0.3f))
                .Set("_tweenPositionLeft", Add<TweenPositionUI>(Ui("Left", stock).gameObject, "to", new Vector2(-200f, 0f), "duration", 0.3f))
                .Set("inputField", Add<TMP_InputField>(Ui("Search", stock).gameObject))
                .Set("_scroll", Add<ScrollView>(view.gameObject, "_scrollView", (RectTransform)view, "_scrollContentField", (RectTransform)content,
                    "_scrollDirection", ScrollDirection.Vertical, "_scrollItemPrefabs", rows));

            // The shop: the section tabs' toggle group and grid, a tab prefab and an item prefab (a
            // button with its icon and price).
            Transform shop = prefabs[typeof(UIShopWindow)].transform;
            GameObject tab = UiPrefab("ShopSection");
            Add<UIShopTypeButton>(tab, "toggle", Add<Toggle>(tab), "typeimage", Add<Image>(Ui("Icon", tab.transform).gameObject));
            GameObject item = UiPrefab("ShopItem");
            Add<Image>(item);
            Add<Button>(item);
            Label(item.transform, "Price");
            shop.GetComponent<UIShopWindow>().Set("sectionsRoot", Add<ToggleGroup>(Ui("Sections", shop).gameObject))
                .Set("grid", Ui("Grid", shop).gameObject).Set("sectionButtonPrefab", tab).Set("itemPrefab", item);
        }

        // A stock row slot: its items, each with an icon, name, count, the sell and build marks, the
        // help tween (its button calls Click, wired in the prefab: the host's `send`).
        static RectTransform StockRow(Transform content, string name)
        {
            Transform row = Ui(name, content);
            var items = Enumerable.Range(0, StockWindow._itemsInGroup).Select(i =>
            {
                Transform slot = Ui("Item" + i, row);
                Add<Image>(slot.gameObject);
                return Add<StockItem>(slot.gameObject, "_itemSprite", Add<Image>(Ui("Icon", slot).gameObject),
                    "nameLabel", Label(slot, "Name"), "countLabel", Label(slot, "Count"),
                    "sellIcon", Ui("Sell", slot).gameObject, "BuildIcon", Ui("Build", slot).gameObject, "_helpTween", Add<TweenScale>(slot.gameObject));
            }).ToArray();
            Add<StockGroupItem>(row.gameObject, "_items", items);
            return (RectTransform)row;
        }
    }
}
