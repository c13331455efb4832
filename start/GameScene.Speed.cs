// The speed-up, purchase, confirm and hold windows as their prefabs hold them: SpeedWindow (its labels,
// the unit's picture, the progress bar, the price and free parts; its button calls Click, wired in the
// prefab: the host's `send`), SpeedWindowExtended (NGUI: labels, bar, the from/to icons with their tips,
// the capacity and timer modules), PurchaseWindow (the title, a scroll with the row grid and the row
// prefab PurchaseItem), ConfirmWindow (the count and the material's picture) and HoldWindow (NGUI: title,
// text, pictures and the button prefab its rows are copied from).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void SpeedPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            UILabel NLabel(Transform parent, string name) => Add<UILabel>(Ui(name, parent).gameObject);
            Transform speed = prefabs[typeof(SpeedWindow)].transform, click = Ui("SpeedButton", speed);
            Add<Button>(click.gameObject);
            Transform price = Ui("Price", click), free = Ui("Free", click);
            speed.GetComponent<SpeedWindow>().Set("clickButton", click.gameObject).Set("speedUnitName", Label(speed, "Name"))
                .Set("leftTimeLabel", Label(speed, "LeftTime")).Set("leftTimeDescriptionLabel", Label(speed, "LeftTimeTitle"))
                .Set("descriptionLabel", Label(speed, "Description")).Set("objectSprite", Add<Image>(Ui("Picture", speed).gameObject))
                .Set("progressBar", Add<Image>(Ui("Progress", speed).gameObject)).Set("speedLabel", Label(click, "Label"))
                .Set("priceGo", price.gameObject).Set("speedPrice", Label(price, "Count"))
                .Set("freepartGo", free.gameObject).Set("fertilizeButtonLabel", Label(free, "Label"));

            Transform ext = prefabs[typeof(SpeedWindowExtended)].transform, timer = Ui("Timer", ext), capacity = Ui("Capacity", ext);
            Transform extClick = Ui("SpeedButton", ext), from = Ui("From", capacity), to = Ui("To", capacity);
            Add<ClickTipOnCollider>(from.gameObject);
            Add<ClickTipOnCollider>(to.gameObject);
            ext.GetComponent<SpeedWindowExtended>().Set("Background", Add<UISprite>(Ui("Background", ext).gameObject).gameObject)
                .Set("mainBack", Add<UI2DSprite>(Ui("Back", ext).gameObject)).Set("clickButton", extClick.gameObject)
                .Set("fertilizeButton", Ui("FertilizeButton", ext).gameObject).Set("capacitymodule", capacity.gameObject).Set("timermodule", timer.gameObject)
                .Set("speedPrice", NLabel(extClick, "Price")).Set("speedLabel", NLabel(extClick, "Label")).Set("speedUnitName", NLabel(ext, "Name"))
                .Set("leftTimeLabel", NLabel(timer, "LeftTime")).Set("timeleftLabel", NLabel(timer, "LeftTimeTitle"))
                .Set("progressBar", Add<UISprite>(Ui("Progress", timer).gameObject)).Set("descriptionlabel", NLabel(ext, "Description"))
                .Set("disappearTimeTitleLabel", NLabel(capacity, "Title")).Set("disappearTimeLabel", NLabel(capacity, "Count"))
                .Set("fromIcon", Add<UI2DSprite>(from.gameObject)).Set("toIcon", Add<UI2DSprite>(to.gameObject));

            // A pack row: its labels, picture, buy and search buttons (wired to BuyItem and Search in
            // the prefab), the icon that flies to the stock when bought, and the tip its tap shows.
            GameObject row = UiPrefab("PurchaseItem");
            Add<TipCollider>(row);
            GameObject bought = PlayerLoop.CreatePrefab("BoughtItem");
            Add<UI2DSprite>(Ui("Icon", bought.transform).gameObject);
            Add<CollectedItem>(bought);
            Transform buy = Ui("BuyButton", row.transform), search = Ui("SearchButton", row.transform);
            Add<PurchaseItem>(row, "titleLabel", Label(row.transform, "Title"), "priceLabel", Label(buy, "Price"), "countLabel", Label(row.transform, "Count"),
                "buyButtonLabel", Label(buy, "Label"), "searchButtonLabel", Label(search, "Label"), "sprite", Add<Image>(Ui("Icon", row.transform).gameObject),
                "messageLabelTop", Ui("MessageTop", row.transform).gameObject, "messageLabelBottom", Ui("MessageBottom", row.transform).gameObject,
                "buyButton", buy.gameObject, "searchButton", search.gameObject, "buyedItem", bought, "glowSprite", Ui("Glow", row.transform).gameObject);
            Transform purchase = prefabs[typeof(PurchaseWindow)].transform, panel = Ui("Window", purchase), view = Ui("Scroll", panel), grid = Ui("Grid", view);
            purchase.GetComponent<PurchaseWindow>().Set("purchaseItem", row).Set("purchaseWindow", panel.gameObject).Set("titleWindowLabel", Label(panel, "Title"))
                .Set("background", Add<Image>(panel.gameObject)).Set("scroll", Add<ScrollRect>(view.gameObject, "content", grid))
                .Set("_grid", Add<HorizontalLayoutGroup>(grid.gameObject)).Set("grid", grid.gameObject);

            Transform confirm = prefabs[typeof(ConfirmWindow)].transform;
            confirm.GetComponent<ConfirmWindow>().Set("countLabel", Label(confirm, "Count")).Set("materialSprite", Add<Image>(Ui("Icon", confirm).gameObject));

            // HoldWindow copies its button prefab once per button and sets the copy's label.
            GameObject button = PlayerLoop.CreatePrefab("HoldButton");
            Add<UIButton>(button);
            NLabel(button.transform, "Label");
            Transform hold = prefabs[typeof(HoldWindow)].transform;
            hold.GetComponent<HoldWindow>().Set("titleWindow", NLabel(hold, "Title")).Set("descriptionText", NLabel(hold, "Message"))
                .Set("spriteDefault", Add<UISprite>(Ui("Default", hold).gameObject)).Set("sprite", Add<UI2DSprite>(Ui("Picture", hold).gameObject))
                .Set("outline", Add<UI2DSprite>(Ui("Outline", hold).gameObject)).Set("buttonGO", button);
        }
    }
}
