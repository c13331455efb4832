// The special units of scene "4" and their windows, as the scene and prefab assets hold them: the
// treasure over a ready golden chest and the notice over a unit (PrefabsManager), the snail (a
// walking golden), the lanterns' spawner with its lantern, the mission house's chest, the
// pharmacy's remedies; the snail's, mission's, oracle's and pharmacy's windows. Art is blank.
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
        static void SpecialsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            PrefabsManager manager = UnityEngine.Object.FindObjectOfType<PrefabsManager>();
            GameObject bonus = PlayerLoop.CreatePrefab("BonusItem");
            Add<BonusItem>(bonus, "partycles", Add<ParticleSystem>(Child("Sparkles", bonus.transform)), "itemsprite", Add<SpriteRenderer>(Child("Item", bonus.transform)));
            GameObject notice = PlayerLoop.CreatePrefab("Notification");
            Add<SpriteRenderer>(notice);
            // A reward a window pays flies from it (UITreasure's drop item).
            GameObject drop = UiPrefab("UIDropItem");
            Add<UIDropItem>(drop, "tweenAlpha", Add<TweenAlphaUI>(drop), "tweenPosition", Add<TweenPosition>(drop), "itemSprite", Add<Image>(Ui("Icon", drop.transform).gameObject), "countLabel", Label(drop.transform, "Count"));
            manager.Set("bonusItem", bonus).Set("notificationSample", notice).Set("UIDropPrefabs", new List<GameObject> { drop });

            // The walking golden of this world is the snail; the mission house shows its chest; the pharmacy's customers ask for the remedy.
            Func<string, GameObject> unit = sid => manager.unitPrefabs.First(p => p.name == sid);
            unit("350").GetComponent<WalkenGolden>().Set("isSnail", true);
            unit("352").GetComponent<Instance>().instanceSample = InstanceSamplePrefab();
            unit("354").GetComponent<Pharmacy>().drugSids = new[] { 355 };

            // The lanterns fly between two sides above the island's units (no lower on each crossing); the spawner keeps one.
            if (UnityEngine.Object.FindObjectOfType<InstanceManager>() == null) Add<InstanceManager>(new GameObject("InstanceManager"));
            var spawner = new GameObject("LanternSpawner");
            GameObject lantern = PlayerLoop.CreatePrefab("Lantern"), light = Child("351", lantern.transform);
            Add<SpriteRenderer>(light, "sprite", Sprite.Placeholder("351"));
            Add<BoxCollider>(light);
            Add<Replace>(light, "isStatic", true);
            Add<Lantern>(light).sid = "351";
            Add<LanternSpawner>(spawner, "prefabs", new List<GameObject> { lantern }, "poolSize", 1, "lanternSpeed", 1, "lanternDelay", 2, "yShifting", 0f,
                "LeftSide", Child("LeftSide", spawner.transform, new Vector3(-3f, 3f, 0f)), "RightSide", Child("RightSide", spawner.transform, new Vector3(3f, 3f, 0f)));

            Transform snail = prefabs[typeof(SnailInfoWindow)].transform, box = Ui("Window", snail);
            snail.GetComponent<SnailInfoWindow>().Set("snailWindow", box.gameObject).Set("titleLabel", Label(box, "Title")).Set("descriptionLabel", Label(box, "Description"))
                .Set("leftTimeLabel", Label(box, "LeftTime")).Set("objectSprite", Add<Image>(Ui("Picture", box).gameObject)).Set("progressBar", Add<Image>(Ui("Progress", box).gameObject));

            // The oracle's window: the prefab wires its free button to GiveTreasure, the charged one to BuyTreasure.
            Transform oracle = prefabs[typeof(OracleWindowUI)].transform, free = Ui("Free", oracle), charge = Ui("Charge", oracle), timer = Ui("Timer", oracle), item = Ui("Item", oracle);
            oracle.GetComponent<OracleWindowUI>().Set("_undefinedImage", Sprite.Placeholder("undefined")).Set("_itemIcon", Add<Image>(item.gameObject)).Set("_itemTween", Add<TweenScale>(item.gameObject))
                .Set("_ItemCountLabel", Label(item, "Count")).Set("_WindowNameLabel", Label(oracle, "Title")).Set("_WindowLabel", Label(oracle, "Prediction"))
                .Set("_freeButton", free.gameObject).Set("_freeButtonLabel", Label(free, "Label")).Set("_chargeButton", charge.gameObject).Set("_chargeButtonLabel", Label(charge, "Label"))
                .Set("_timer", timer.gameObject).Set("_timeLabel", Label(timer, "Label")).Set("_timeCount", Label(timer, "Count"));

            // The pharmacy's window: three customers in a row; a customer's order calls FishBuyDrugs.
            Transform pharmacy = prefabs[typeof(PharmacyWindow)].transform, row = Ui("Grid", pharmacy);
            Add<HorizontalLayoutGroup>(row.gameObject);
            pharmacy.GetComponent<PharmacyWindow>().Set("grid", row.gameObject).Set("pharmacyItem", PharmacyItemPrefab()).Set("BackGroundSprite", Add<Image>(Ui("Background", pharmacy).gameObject))
                .Set("Title", Label(pharmacy, "Title")).Set("PharmSprite", Add<Image>(Ui("Pharmacy", pharmacy).gameObject));

            InstanceWindowPrefab(prefabs[typeof(InstanceWindow)].transform);
        }

        static GameObject Child(string name, Transform parent, Vector3 position = default)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        // A customer: the fish, its order (remedy, count, price) and the find button.
        static GameObject PharmacyItemPrefab()
        {
            GameObject cell = UiPrefab("PharmacyItem");
            Add<TweenPositionUI>(cell);
            Transform fish = Ui("Fish", cell.transform), order = Ui("Order", cell.transform), price = Ui("Price", order);
            Add<Image>(fish.gameObject);
            Add<PharmacyItem>(cell, "Fish", fish.gameObject, "FishOrder", order.gameObject, "Drugsprite", Add<Image>(Ui("Remedy", order).gameObject),
                "drugCount", Label(order, "Count"), "FishSprites", new[] { Sprite.Placeholder("fish") }, "findbutton", Ui("Find", order).gameObject,
                "PriceLabel", price.gameObject, "DrugPriceLabel", Add<TextMeshProUGUI>(price.gameObject));
            return cell;
        }

        // The chest over the mission house while the team is away: its sprite, progress bar and sparkles.
        static GameObject InstanceSamplePrefab()
        {
            GameObject chest = PlayerLoop.CreatePrefab("InstanceSample");
            // Nearer the camera than the house under it, so a tap takes the chest.
            Add<BoxCollider>(chest, "center", new Vector3(0f, 0f, -0.5f));
            GameObject bar = Child("ProgressBar", chest.transform);
            Add<InstanceSample>(chest, "thisSprite", Add<SpriteRenderer>(chest), "background", Child("Background", chest.transform),
                "progressBar", Add<ProgressBar>(bar, "FillBar", Child("Fill", bar.transform)), "partycles", Add<ParticleSystem>(Child("Sparkles", chest.transform)));
            return chest;
        }

        // The mission window (NGUI): the team's stands and the free heroes' cards (a card's OnClick
        // sends the hero), what the mission requires and gives, the go button (Click), buy (Buy) and speed-up (Speed).
        static void InstanceWindowPrefab(Transform window)
        {
            Func<Transform, string, UILabel> label = (parent, name) => Add<UILabel>(Ui(name, parent).gameObject);
            Func<string, GameObject> grid = name => { GameObject go = Ui(name, window).gameObject; Add<UIGrid>(go); return go; };
            GameObject item = UiPrefab("InstanceItem"), hero = UiPrefab("InstanceHero");
            Add<InstanceItem>(item, "icon", Add<UI2DSprite>(Ui("Icon", item.transform).gameObject), "countLabel", label(item.transform, "Count"), "chanceLabel", label(item.transform, "Chance"));
            Add<InstanceHero>(hero, "icon", Add<UI2DSprite>(Ui("Icon", hero.transform).gameObject), "nameLabel", label(hero.transform, "Name"));
            Transform heroes = Ui("Heroes", window), stand = Ui("Stand1", Ui("Stands", window)), go = Ui("Go", window), buy = Ui("Buy", window);
            Add<UISprite>(go.gameObject);
            Add<UIButton>(go.gameObject);
            var card = Add<InstanceHero>(Ui("353", heroes).gameObject, "icon", Add<UI2DSprite>(Ui("Icon", heroes.Find("353")).gameObject), "nameLabel", label(heroes.Find("353"), "Name"));
            card.sid = 353;
            window.GetComponent<InstanceWindow>().Set("instanceItem", item).Set("instanceHeroPrefab", hero).Set("Heroes", new List<InstanceHero> { card })
                .Set("heroStands", new[] { Add<InstanceHeroStand>(stand.gameObject, "standName", "Stand1", "heroIcon", Add<UI2DSprite>(Ui("Hero", stand).gameObject)) })
                .Set("requireGrid", grid("Require")).Set("outsGrid", grid("Outs")).Set("decorHeroesGrid", grid("Team")).Set("output100Grid", grid("Sure")).Set("maybeGrid", grid("Maybe"))
                .Set("goButton", go.gameObject).Set("goButtonSprite", go.GetComponent<UISprite>()).Set("goButtonLabel", label(go, "Label")).Set("startButtonParticles", Ui("Particles", go).gameObject)
                .Set("buttons", new[] { Ui("Speed", window).gameObject, buy.gameObject }).Set("buyButtonLabel", label(buy, "Label")).Set("buyButtonPriceLabel", label(buy, "Price"))
                .Set("empty", Ui("Empty", window).gameObject).Set("full", Ui("Full", window).gameObject).Set("bonusContainer", Ui("Bonus", window))
                .Set("output100Label", label(window, "SureTitle")).Set("maybeLabel", label(window, "MaybeTitle")).Set("outsLabel", label(window, "OutsTitle"))
                .Set("requireLabel", label(window, "RequireTitle")).Set("needTimeLabel", label(window, "NeedTime")).Set("leftTimeLabel", label(window, "LeftTime"))
                .Set("timerLabel", label(window, "TimerTitle")).Set("heroCameLabel", label(window, "HeroCame")).Set("speedUpLabel", label(window, "SpeedUp"));
        }
    }
}
