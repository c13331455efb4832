// The huts (Wigwam, WigwamTraveler and their workers), the castle and the floors as their prefabs hold
// them: the castle's stage sprites, the floors' animator, the reward sample and the construction sign
// the PrefabsManager hands them; the hut's hire window (profession tabs, recipe grid, hire button),
// the traveller's window (price rows, send button), its reward list, the castle's and the floors'
// windows (NGUI), the construction window, the stock's placing window and the storehouse window.
// Buttons are wired in the prefabs to ProductPress, Product, RewardsListOpen, Build, BuyKicks,
// Confirm, Click: the host's `send`.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>Units this area makes that no world holds: the stock's watchtower and the huts' workers (free, trained, traveller).</summary>
        static readonly string[] HutSids = { "406", "8", "584", "402" };

        /// <summary>
        /// Only Castle and Floors get extra parts; every other unit's prefab is left as it is.
        /// </summary>
        static void CastleUnitParts(GameObject prefab, Unit unit)
        {
            // The castle restarts its product on each collect.
            if (unit is Castle) unit.Set("stage", new[] { Sprite.Placeholder("castle0"), Sprite.Placeholder("castle1") }).Set("productBonus", true);
            if (unit is Floors) Add<Animator>(prefab);
        }

        /// <summary>
        /// Fills in the window prefabs held in `prefabs` in place. Each window type used here must
        /// already be a key, or the indexer throws KeyNotFoundException.
        /// </summary>
        static void CastlePrefabs(Dictionary<Type, GameObject> prefabs)
        {
            GameObject sample = PlayerLoop.CreatePrefab("MaterialSample");
            Add<SpriteRenderer>(sample, "sprite", Sprite.Placeholder("sample"));
            // One particle system is shared by MaterialSample and BonusItem on the same sample.
            var particles = Add<ParticleSystem>(Scenes.Child(sample, "Particles"));
            // Member names are passed as strings, so they must match the component's fields
            // exactly, spelling included.
            Add<MaterialSample>(sample, "partycles", particles);
            // itemsprite is the SpriteRenderer added above, so both components drive the same
            // picture.
            Add<BonusItem>(sample, "partycles", particles, "itemsprite", sample.GetComponent<SpriteRenderer>());
            GameObject sign = PlayerLoop.CreatePrefab("ConstructConfirm");
            Add<ConstructConfirm>(sign, "inWork", Scenes.Child(sign, "InWork"), "complete", Scenes.Child(sign, "Complete"));
            // Needs a PrefabsManager already in the loaded scene to hand the sample and the sign
            // to.
            UnityEngine.Object.FindObjectOfType<PrefabsManager>().Set("materialSample", sample).Set("constructConfirm", sign);

            // Built once and shared: both the hire window and the traveller window get this row as
            // constructionItem.
            GameObject row = UiPrefab("Material");
            Add<ConstructionItem>(row, "icon", Add<Image>(Ui("Icon", row.transform).gameObject), "countLabel", Label(row.transform, "Count"),
                "findButton", Ui("Find", row.transform).gameObject, "_plusButton", Ui("Plus", row.transform).gameObject, "_equalyButton", Ui("Equals", row.transform).gameObject);

            Transform hire = prefabs[typeof(WigwamInfoWindow)].transform, panel = Ui("Window", hire), hireButton = Ui("HireButton", panel);
            // Three tabs, each a Toggle with an Icon image. The array keeps the Tab0 to Tab2 order
            // that ButtonsProf receives.
            var tabs = Enumerable.Range(0, 3).Select(i => { Transform tab = Ui("Tab" + i, panel); Add<Toggle>(tab.gameObject); return Add<Image>(Ui("Icon", tab).gameObject); }).ToArray();
            // The same icon array is given to both _octo and _squid.
            Sprite[] icons = Enumerable.Range(0, 3).Select(i => Sprite.Placeholder("profession" + i)).ToArray();
            hire.GetComponent<WigwamInfoWindow>().Set("WigwamWindow", panel.gameObject).Set("grid", Ui("Grid", panel).gameObject).Set("constructionItem", row)
                .Set("windowTitle", Label(panel, "Title")).Set("JobTitle", Label(panel, "Job")).Set("questsLeftlabel", Label(panel, "LeftTitle"))
                .Set("CountofOcto", Label(panel, "Left")).Set("hireButtonLabel", Label(hireButton, "Label")).Set("HireButton", Add<Button>(hireButton.gameObject))
                .Set("objectSprite", Add<UI2DSprite>(Ui("Picture", panel).gameObject)).Set("LeftOcto", Add<Image>(Ui("Worker", panel).gameObject))
                .Set("RightOcto", Add<Image>(Ui("Trained", panel).gameObject)).Set("ButtonsProf", tabs).Set("_octo", icons).Set("_squid", icons)
                .Set("SpriteSign", new[] { UiPrefab("Plus"), UiPrefab("Equals") });

            Transform travel = prefabs[typeof(WigwamTravelerWindow)].transform, trip = Ui("Window", travel), send = Ui("SendButton", trip);
            Add<Button>(send.gameObject);
            // AnimalSprites takes sprite names, not sprites.
            travel.GetComponent<WigwamTravelerWindow>().Set("thisWigwamWindow", trip.gameObject).Set("SendLabel", Label(send, "Label"))
                .Set("objectSprite", Add<Image>(Ui("Picture", trip).gameObject)).Set("constructionItem", row).Set("AnimalSprites", new[] { "travel0", "travel1" });

            GameObject reward = UiPrefab("Reward");
            Add<Image>(reward);
            Add<TipCollider>(reward);
            Transform rewards = prefabs[typeof(WindowWigwamRewardListUI)].transform, list = Ui("Window", rewards);
            rewards.GetComponent<WindowWigwamRewardListUI>().Set("rewardListWindow", list.gameObject).Set("rewardItemPrefab", reward)
                .Set("titleLabel", Label(list, "Title")).Set("grid", Ui("Grid", list).gameObject);

            Transform floors = prefabs[typeof(FloorsWindow)].transform;
            // The floors, castle and storehouse windows take NLabel labels; the other windows take
            // Label.
            floors.GetComponent<FloorsWindow>().Set("titleLabel", NLabel(floors, "Title")).Set("floorLabel", NLabel(floors, "Floor"))
                .Set("kicksLabel", NLabel(floors, "Kicks")).Set("buyPriceLabel", NLabel(floors, "Price"))
                .Set("buildButton", Ui("BuildButton", floors).gameObject).Set("buyKicksButton", Ui("BuyKicksButton", floors).gameObject);

            Transform construct = prefabs[typeof(ConstructWindow)].transform;
            // A second "Material" prefab, separate from the shared row, holding only an image and
            // a Count label for the construct window's slots.
            GameObject slot = UiPrefab("Material");
            Add<Image>(slot);
            // The result is not kept; the call only gives the slot its Count child.
            Label(slot.transform, "Count");
            construct.GetComponent<ConstructWindow>().Set("titleLabel", Label(construct, "Title")).Set("timeLabel", Label(construct, "Time"))
                .Set("itemPrefab", slot).Set("buildButton", Ui("BuildButton", construct).gameObject).Set("grid", Ui("Grid", construct).gameObject);

            Transform castle = prefabs[typeof(CastleWindow)].transform, collect = Ui("CollectButton", castle), invite = Ui("InviteButton", castle);
            Add<UISprite>(Ui("Back", collect).gameObject);
            // NGUI buttons take clicks through a collider, so the collect button needs one.
            Add<BoxCollider>(collect.gameObject);
            GameObject view = UiPrefab("View");
            Add<ChangeableItem>(view, "sprite", Add<UI2DSprite>(Ui("Picture", view.transform).gameObject), "titleLabel", NLabel(view.transform, "Title"), "_lock", Ui("Lock", view.transform).gameObject);
            castle.GetComponent<CastleWindow>().Set("titleLabel", NLabel(castle, "Title")).Set("guestLabel", NLabel(castle, "Guests"))
                .Set("incomeLabel", NLabel(castle, "Income")).Set("incomeMoneyLabel", NLabel(castle, "Kicks")).Set("changeableItem", view)
                .Set("inviteButton", invite.gameObject).Set("inviteButtonLabel", NLabel(invite, "Label"))
                .Set("collectButton", collect.gameObject).Set("collectButtonLabel", NLabel(collect, "Label")).Set("grid", Ui("Grid", castle).gameObject);
            // Must come after the Set of "grid" above, since it adds the UIGrid to the object the
            // window now holds.
            Add<UIGrid>(castle.GetComponent<CastleWindow>().grid);

            Transform place = prefabs[typeof(StockBuildWindow)].transform, box = Ui("Window", place);
            place.GetComponent<StockBuildWindow>().Set("_window", box.gameObject).Set("ItemIcon", Add<Image>(Ui("Icon", box).gameObject))
                .Set("itemCountLabel", Label(box, "Count")).Set("itemNameLabel", Label(box, "Name")).Set("DiscriptionTitleLabel", Label(box, "Description"))
                .Set("ConfirmButtonTitle", Label(Ui("ConfirmButton", box), "Label"));

            Transform store = prefabs[typeof(StorehouseWindow)].transform, upgrade = Ui("UpgradeButton", store);
            store.GetComponent<StorehouseWindow>().Set("unitSprite", Add<UI2DSprite>(Ui("Picture", store).gameObject)).Set("levelLabel", NLabel(store, "Level"))
                .Set("productUnitName", NLabel(store, "Name")).Set("buttonUpgrade", upgrade.gameObject).Set("upgradeLabel", NLabel(upgrade, "Label"))
                .Set("progressBar", Add<UISprite>(Ui("Progress", store).gameObject)).Set("progressLabel", NLabel(store, "ProgressLabel"))
                .Set("upgradeButtonParticles", Ui("Particles", upgrade).gameObject);
        }
    }
}
