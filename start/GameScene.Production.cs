// The production window as its prefab holds it: the scroll content for the recipe tiles, the tile
// prefab (ProductItemUI: icon, arrow, lock, level and count labels; its button calls Craft, wired in
// the prefab: the host's `send`) and the recipe panel (RecipeWindow: ingredient slots, the result,
// the produce and close buttons, which call Create and Close).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void ProductionPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            Transform window = prefabs[typeof(ProductionWindow)].transform;

            GameObject tile = UiPrefab("ProductItem");
            Add<Image>(tile);
            Add<ProductItemUI>(tile, "button", Add<Button>(tile), "_tween", Add<TweenScale>(tile),
                "image", Add<Image>(Ui("Icon", tile.transform).gameObject), "Arrow", Ui("Arrow", tile.transform).gameObject,
                "LockObject", Ui("Lock", tile.transform).gameObject, "LevelNumber", Label(tile.transform, "Level"), "CountLabel", Label(tile.transform, "Count"));

            GameObject slot = PlayerLoop.CreatePrefab("RecipeItem");
            slot.AddComponent<RectTransform>().sizeDelta = new Vector2(120f, 120f);
            Add<ConstructionItem>(slot, "icon", Add<Image>(Ui("Icon", slot.transform).gameObject), "countLabel", Label(slot.transform, "Count"),
                "findButton", Ui("Find", slot.transform).gameObject, "_plusButton", Ui("Plus", slot.transform).gameObject, "_equalyButton", Ui("Equals", slot.transform).gameObject);

            Transform recipe = Ui("Recipe", window), result = Ui("Result", recipe);
            Add<TipCollider>(result.gameObject);
            Transform produce = Ui("Produce", recipe), close = Ui("Close", recipe);
            var panel = Add<RecipeWindow>(recipe.gameObject, "_core", window.GetComponent<ProductionWindow>(), "grid", Ui("Grid", recipe).gameObject,
                "productionItem", slot, "productButton", produce.gameObject, "productLabelButton", Label(produce, "Label"),
                "CloseproductButton", close.gameObject, "CloseproductLabelButton", Label(close, "Label"), "recipeBackground", (RectTransform)Ui("Background", recipe),
                "_resultIcon", Add<Image>(result.gameObject), "_resultName", Label(result, "Name"), "_resultCount", Label(result, "Count"),
                "_resultTime", Label(result, "Time"), "titleLabel", Label(recipe, "Title"));

            window.GetComponent<ProductionWindow>().Set("content", Ui("Content", window).gameObject).Set("productItemPrefab", tile).Set("recipeWindow", panel);
        }
    }
}
