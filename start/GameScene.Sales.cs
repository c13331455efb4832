// Sales and offers in the game scene "4", as their prefabs hold them: the HUD's energy buttons
// and hint, the sale row's bank bonus item; the offer windows (PromoWindow and its building and premium variants, MiraWindow,
// BigsaleWindow, SalesSetsWindow: NGUI labels, the item grid and item prefab; the prefab wires the buy button to
// BuyAction: the host's `send`); the changeable unit's views (ChangeableWindow, its ChangeableItem
// rows, opened by a tap on a Changeable unit) and the price of a locked view (ActionUniversalWindow, its Confirm button); and the scene's
// ParticleManager with a blank particle for each ParticleType.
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
        static void SalesPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            // The HUD's energy: its buy button (the shop on the energy items) and the hint a tap on its icon shows.
            var buttons = UnityEngine.Object.FindObjectOfType<ButtonManager>();
            Transform top = buttons.transform, hint = Ui("EnergyHint", top);
            Add<Button>(Ui("EnergyButton", top).gameObject).onClick.AddListener(buttons.OpenEnergyPurchase);
            var tip = Add<EnergyHintWindow>(hint.gameObject, "titleLabel", Label(hint, "Title"), "descriptionLabel", Label(hint, "Description"), "timeLabel", Label(hint, "Time"));
            hint.gameObject.SetActive(false);
            Add<Button>(top.Find("EnergyIcon").gameObject).onClick.AddListener(() => buttons.OpenEnergyHint(tip));

            GameObject bank = UiPrefab("SaleBankItem");
            Add<SaleBankItem>(bank, "timerLabel", Label(bank.transform, "Timer"));
            UnityEngine.Object.FindObjectOfType<SalesPresenter>().Set("bankItemPrefab", bank);
            if (UnityEngine.Object.FindObjectOfType<ParticleManager>() == null)
                Add<ParticleManager>(new GameObject("ParticleManager"), "particlesPrefabs", Enum.GetNames(typeof(ParticleType)).Select(n =>
                {
                    GameObject p = PlayerLoop.CreatePrefab(n);
                    Add<ParticleSystem>(p);
                    return p;
                }).ToList());

            // An offer's item: its picture, count and the tip of its description.
            GameObject item = UiPrefab("SaleItem");
            Add<UI2DSprite>(Ui("Icon", item.transform).gameObject);
            NLabel(item.transform, "Count");
            Add<TipCollider>(item);

            foreach (Type type in new[] { typeof(PromoWindow), typeof(BuildingSaleWindow), typeof(PremiumSaleWindow) })
            {
                Transform window = prefabs[type].transform, body = Ui("Window", window);
                window.GetComponent<PromoWindow>().Set("windowBody", body.gameObject).Set("saleItemPrefab", item).Set("grid", NGrid(body, "Grid"))
                    .Set("titleLabel", NLabel(body, "Title")).Set("descriptionLabel", NLabel(body, "Description"))
                    .Set("priceLabel", NLabel(body, "Price")).Set("timerLabel", NLabel(body, "Timer"));
                string main = type == typeof(BuildingSaleWindow) ? "building" : "main";
                if (type != typeof(PromoWindow))
                    window.GetComponent<PromoWindow>().Set(main + "Sprite", Add<UI2DSprite>(Ui("Main", body).gameObject))
                        .Set(main + "Title", NLabel(body, "MainTitle")).Set(type == typeof(BuildingSaleWindow) ? "buildingDescription" : "mainCount", NLabel(body, "MainText"));
            }

            Transform mira = prefabs[typeof(MiraWindow)].transform;
            GameObject fly = UiPrefab("CollectedItem");
            Add<CollectedItem>(fly);
            mira.GetComponent<MiraWindow>().Set("buyedItem", fly).Set("ribbonDescription", NLabel(mira, "Ribbon")).Set("priceLabel", NLabel(mira, "Price"))
                .Set("titleLabel", NLabel(mira, "Title")).Set("descriptions", new List<UILabel> { NLabel(mira, "Text1"), NLabel(mira, "Text2") })
                .Set("miraSprite", Add<UI2DSprite>(Ui("Mira", mira).gameObject));

            // The big sale: the items' grid, the extra items' grid after the plus sign, the timer.
            GameObject row = UiPrefab("BigsaleItem");
            Transform r = row.transform, picture = Ui("Icon", r);
            Add<TipCollider>(picture.gameObject);
            Add<BigsaleItem>(row, "buyPriceLabel", NLabel(r, "Price"), "oldPriceLabel", NLabel(r, "OldPrice"), "countLabel", Label(r, "Count"),
                "bestDeal", Ui("BestDeal", r).gameObject, "back", Add<Image>(row), "itemSprite", Add<Image>(picture.gameObject), "itemTitle", Label(r, "Title"));
            Transform big = prefabs[typeof(BigsaleWindow)].transform, panel = Ui("Window", big), timer = Ui("TimeTable", panel);
            big.GetComponent<BigsaleWindow>().Set("bigSaleWindow", panel.gameObject).Set("grid", NGrid(panel, "Grid")).Set("mainGrid", NGrid(panel, "Extra"))
                .Set("bigsalePrefab", row).Set("plusSign", Ui("Plus", panel).gameObject).Set("TimeTable", timer.gameObject)
                .Set("titleLabel", Label(panel, "Title")).Set("timerTitleLabel", Label(timer, "Title")).Set("timerLabel", Label(timer, "Time"))
                .Set("buyBtnLabel", Label(panel, "Price")).Set("description", Label(panel, "Description"));

            // The sets window: pages of four sets (a container with its grid) in a scroll centred on a
            // page, the page buttons (the first is the prefab's own), the arrows (wired to
            // ScrollNextStep and ScrollPrevStep), the title, description and timer labels.
            GameObject page = UiPrefab("SetsPage");
            Add<UIGrid>(page);
            GameObject set = UiPrefab("SetsItem");
            Add<SalesSetsItem>(set, "titleLabel", NLabel(set.transform, "Title"), "countLabel", NLabel(set.transform, "Count"), "icon", Add<UI2DSprite>(Ui("Icon", set.transform).gameObject));
            GameObject decorSet = UiPrefab("SetsDecorItem");
            Add<SalesSetsDecorItem>(decorSet, "titleLabel", NLabel(decorSet.transform, "Title"), "countLabel", NLabel(decorSet.transform, "Count"), "icon", Add<UI2DSprite>(Ui("Icon", decorSet.transform).gameObject));
            Transform sets = prefabs[typeof(SalesSetsWindow)].transform, scroll = Ui("Scroll", sets), pages = Ui("Pages", sets), first = Ui("1", pages);
            Add<UIPanel>(scroll.gameObject);
            var scrollView = Add<UIScrollView>(scroll.gameObject);
            GameObject setsGrid = NGrid(scroll, "Grid");
            NLabel(first, "Label");
            Add<UISprite>(Ui("Back", first).gameObject);
            sets.GetComponent<SalesSetsWindow>().Set("grid", setsGrid).Set("salesSetsContainer", page).Set("salesSetsItem", set).Set("salesSetsDecorItem", decorSet)
                .Set("pageButtonPrefab", first.gameObject).Set("pageButtonGrid", Add<UIGrid>(pages.gameObject).gameObject).Set("center", Add<UICenterOnChild>(setsGrid))
                .Set("nextButton", Ui("Next", sets).gameObject).Set("prevButton", Ui("Prev", sets).gameObject)
                .Set("titleLabel", NLabel(sets, "Title")).Set("descriptionLabel", NLabel(sets, "Description"))
                .Set("timerTitleLabel", NLabel(sets, "TimerTitle")).Set("timerLabel", NLabel(sets, "Timer"))
                .Set("sharpScroll", Add<SharpScroll>(scroll.gameObject, "grid", setsGrid.GetComponent<UIGrid>()))
                .Set("paginatorScr", Add<PaginatorScroll>(pages.gameObject, "scroll", scrollView));

            // The changeable decor (sid 550) with a picture for each of its three views; a tap shows
            // them. Each row's picture, name and lock; its button calls ChangeSprite.
            GameObject decor = UnityEngine.Object.FindObjectOfType<PrefabsManager>().unitPrefabs.First(p => p.name == "550");
            Add<Changeable>(decor, "stage", new[] { 1, 2, 3 }.Select(v => Sprite.Placeholder("statue_" + v)).ToArray());
            GameObject view = UiPrefab("ChangeableItem");
            Add<ChangeableItem>(view, "sprite", Add<UI2DSprite>(Ui("Icon", view.transform).gameObject), "titleLabel", NLabel(view.transform, "Title"),
                "_lock", Ui("Lock", view.transform).gameObject);
            Transform views = prefabs[typeof(ChangeableWindow)].transform;
            views.GetComponent<ChangeableWindow>().Set("changeableItem", view).Set("titleLabel", NLabel(views, "Title")).Set("grid", NGrid(views, "Grid"));

            GameObject need = UiPrefab("RequireItem");
            Add<UI2DSprite>(Ui("Icon", need.transform).gameObject);
            NLabel(need.transform, "Count");
            Transform price = prefabs[typeof(ActionUniversalWindow)].transform;
            price.GetComponent<ActionUniversalWindow>().Set("requireItemPrefab", need).Set("descriptionLabel", NLabel(price, "Description")).Set("grid", NGrid(price, "Grid"));
        }

        static UILabel NLabel(Transform parent, string name) { return Add<UILabel>(Ui(name, parent).gameObject); }

        static GameObject NGrid(Transform parent, string name) { return Add<UIGrid>(Ui(name, parent).gameObject).gameObject; }
    }
}
