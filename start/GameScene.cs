// The game scene "4" (the new player's world), built as its scene file would be: the managers that
// LoadManager's start sequence and the instance getters look for, the HUD, the camera, the island,
// the unit prefabs the world's save names, and the WindowManager's window prefabs. Art is blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        public static void Build(Scene scene)
        {
            Transform canvas = BuildHud();
            ProgressHud(canvas);
            // The clock the loader leaves (UnixTime, its Timer), made as its getter makes it when this scene is loaded first: it wakes before LoadManager, whose scene-load event starts the units' timers.
            _ = UnixTime.instance;

            // Root order is wake order: LoadManager's Awake, last of the managers, reads what the others
            // hold; the island comes last, so the managers' Start runs before it places its units.
            var managers = new GameObject("Managers");
            Add<PrefabsManager>(managers, "unitPrefabs", UnitPrefabs());
            Add<UnitsManager>(managers);
            Add<SceneGameData>(managers);
            Add<SpriteManager>(managers);
            Add<User>(managers, "usersNameListing", new[] { "Islander" });
            Add<UserController>(managers);
            Add<GuestBonusManager>(managers);   // before WorldManager: its OnDisable reads it
            Add<WorldManager>(managers);
            Add<QuestManager>(managers);
            Add<EnergyManager>(managers);
            Add<TipsController>(managers);
            Add<App>(managers);
            Add<WorkersController>(managers);
            Add<WorkersManager>(managers);
            Add<TechnoManager>(managers);
            Add<DuplicateController>(managers);
            Add<SaveManager>(managers);
            Add<NotificationManager>(managers);
            // One group, the top panel, shown in the states with a top (the InterfaceState order).
            Add<InterfaceManager>(managers,
                "InterfaceGroup", new[] { new InterFaceGroup { Name = "top", Elements = new[] { canvas.Find("TopPanel").gameObject } } },
                "Interfacestates", new[] { true, true, true, true, false, false, true }.Select(show => new InterFaceState { ShowGroup = new[] { show } }).ToArray());
            Add<WindowManager>(managers, "UIroot", canvas.gameObject, "windowsPrefabs", WindowPrefabs());
            Add<LoadManager>(managers);
            FarmScene(managers);

            var sound = new GameObject("SoundManager");
            Add<AudioNames>(sound);
            Add<SoundManager>(sound, "musicSource", Add<AudioSource>(sound), "birdsSource", Add<AudioSource>(sound),
                "gameSounds", new[] { Add<AudioSource>(sound), Add<AudioSource>(sound) });

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Add<Camera>(camera, "orthographic", true, "orthographicSize", 5f);
            Add<CameraControl>(camera);
            Add<CameraScale>(camera);
            Add<RaycastThrow>(camera);
            ResourcesAndWorkers(managers.GetComponent<PrefabsManager>());

            // The world's island: its map is Resources/Islands/<world>_1; world 4's zones are in
            // GameScene.Zones.cs, another world's island is one open zone (GameScene.Travel.cs).
            var zones = new IslandZoneManager();
            zones.Set("zoneStructure", scene.name == "4" ? IslandZones() : WorldZones(scene.name));
            // The island's ground sprite (blank): a finished construction stage's stars take its sorting.
            Add<SpriteRenderer>(Add<Island>(new GameObject(scene.name + "_1"), "zoneManager", zones).gameObject);
        }

        // The HUD: the canvas windows open under, the top panel with the stock's labels, the quest
        // and sale presenters, and the panel's buttons (ButtonManager's handlers).
        static Transform BuildHud()
        {
            Transform canvas = Ui("canvas", null);
            Transform top = Ui("TopPanel", canvas);
            Add<TweenPositionUI>(top.gameObject, "from", Vector2.zero, "to", new Vector2(0f, 200f), "duration", 0.3f);
            Transform quests = Ui("Quests", top), sales = Ui("Sales", top);
            Add<TopPanelUI>(top.gameObject,
                "questPresenter", Add<QuestsPresenter>(quests.gameObject, "_arrowIndicator", Add<ScrollArrowIndicator>(quests.gameObject,
                    "scrollRect", Add<ScrollRect>(quests.gameObject, "content", Ui("Content", quests)),
                    "arrowUp", Ui("ArrowUp", quests).gameObject, "arrowDown", Ui("ArrowDown", quests).gameObject),
                    "StoryScrollItemPrefab", PlayerLoop.CreatePrefab("StoryScrollItem")),
                "salesPresenter", Add<SalesPresenter>(sales.gameObject, "salesGrid", Ui("Grid", sales).gameObject, "scroll", Add<ScrollRect>(sales.gameObject)),
                "coinsLabel", Label(top, "Coins"), "gemsLabel", Label(top, "Gems"), "energyLabel", Label(top, "Energy"),
                "levelLabel", Label(top, "Level"), "expLabel", Label(top, "Exp"), "guestActionsLabel", Label(top, "GuestActions"),
                "expBar", Add<Image>(Ui("ExpBar", top).gameObject), "homeButtonLight", Ui("HomeLight", top).gameObject,
                "coinsIcon", Ui("CoinsIcon", top), "gemsIcon", Ui("GemsIcon", top), "energyIcon", Ui("EnergyIcon", top),
                "expIcon", Ui("ExpIcon", top), "guestActionsIcon", Ui("GuestActionsIcon", top));

            ButtonManager buttons = Add<ButtonManager>(top.gameObject);
            Add<Button>(Ui("SettingsButton", top).gameObject).onClick.AddListener(buttons.OpenCloseSettingsWindow);
            return canvas;
        }

        // ---- the WindowManager's window prefabs: one per Window class, inactive until opened -----

        static List<GameObject> WindowPrefabs()
        {
            var prefabs = typeof(Window).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Window)) && !t.IsAbstract && !t.ContainsGenericParameters)
                .ToDictionary(t => t, t => WindowPrefab(t));
            // The window the HUD's settings button opens, with its two toggles.
            Transform settings = prefabs[typeof(SettingsWindowUI)].transform;
            settings.GetComponent<SettingsWindowUI>().Set("musicToggle", Add<Toggle>(Ui("Music", settings).gameObject));
            settings.GetComponent<SettingsWindowUI>().Set("soundToggle", Add<Toggle>(Ui("Sound", settings).gameObject));
            StockShopWindows(prefabs);
            ProductionPrefabs(prefabs);
            BankQuestsPrefabs(prefabs);
            QuestsPrefabs(prefabs);
            CommonWindows(prefabs);
            StockSellPrefabs(prefabs);
            AchievementsPrefabs(prefabs);
            ZonesPrefabs(prefabs);
            AnimalsPrefabs(prefabs);
            CastlePrefabs(prefabs);
            SalesPrefabs(prefabs);
            SocialPrefabs(prefabs);
            SpecialsPrefabs(prefabs);
            SpeedPrefabs(prefabs);
            FieldsPrefabs(prefabs);
            ProgressPrefabs(prefabs);
            SettingsPrefabs(prefabs);
            TravelPrefabs(prefabs);
            return prefabs.Values.ToList();
        }

        /// <summary>A UI prefab: a RectTransform, in no scene.</summary>
        static GameObject UiPrefab(string name)
        {
            GameObject prefab = PlayerLoop.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            return prefab;
        }

        static GameObject WindowPrefab(Type window)
        {
            GameObject prefab = UiPrefab(window.Name);
            prefab.SetActive(false);
            Fill(prefab.AddComponent(window));
            return prefab;
        }

        // ---- scene data --------------------------------------------------------------------------

        static Transform Ui(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go.transform;
        }

        static TextMeshProUGUI Label(Transform parent, string name) { return Add<TextMeshProUGUI>(Ui(name, parent).gameObject); }

        /// <summary>
        /// A component as the scene file holds it: its serialized fields the scene leaves empty as
        /// the engine's serializer gives them (empty lists, arrays and strings, new serializable
        /// classes), then the given fields or properties (public or private) set by name.
        /// </summary>
        static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T c = Fill(go.AddComponent<T>());
            for (int i = 0; i < fields.Length; i += 2) c.Set((string)fields[i], fields[i + 1]);
            return c;
        }

        static T Fill<T>(T c) where T : Component
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(c) == null) f.SetValue(c, Empty(f.FieldType));
            return c;
        }

        static object Empty(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(LoadManager).Assembly && type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}
