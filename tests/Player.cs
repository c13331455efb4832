using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using SaveManagerNamespace;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh start of the player for each test: its own data folder, the host's scenes.</summary>
    public abstract class Player : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected Player()
        {
            PlayerLoop.Reset();
            Application.persistentDataPath = DataPath;
            // The server stand-in keeps its store in the test's own folder too.
            Environment.SetEnvironmentVariable("GAME_SERVER_DATA_PATH", Path.Combine(DataPath, "Server"));
            ForgetTheLastStart();
            // The player has been through the new player's tutorial (its own test starts without a save).
            UseSave(NewPlayersSave);
        }

        static void ForgetTheLastStart()
        {
            Start.Scenes.RegisterAll();
            // The game keeps the stock, the unit pool and the offers in plain singletons, one per process: a new
            // start of the player begins without them.
            typeof(Stock).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(UnitPool).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SalesManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // So are the countdowns of the units (TimerCallback): a new start has none of the last one's.
            typeof(TimerCallback).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The statistics collector of a scene "4" listens to the tutorial's end on a static event: a new start begins without those listeners.
            typeof(TutorialController).GetField("TutorialComplete", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // So do the quest tips and the tutorial on the windows' and the unit pool's static events.
            foreach (var e in new[] { (typeof(WindowManager), "OnCloseLastWindow"), (typeof(Window), "OnOpenWindow"), (typeof(Window), "OnCloseWindow"), (typeof(UnitPool), "OnAllUnitsLoad") })
                e.Item1.GetField(e.Item2, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Units that count down (a mega field) listen to the clock's static ticks and syncs: a new start begins without them.
            typeof(Timer).GetField("OnTick", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(UnixTime).GetField("OnServerTimeSync", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (Action)delegate { });
            // The language the loader picks at its start (the device's), for tests that open the game scene directly.
            Application.systemLanguage = SystemLanguage.English;
            Lang.PickLanguage();
        }

        /// <summary>The player quits, and starts the game again on the same data folder: scene "4" and its first 30 frames.</summary>
        protected static void QuitAndStartAgain()
        {
            Start.Host.Command("quit");
            PlayerLoop.Reset();
            ForgetTheLastStart();
            Load("4");
            Start.Host.Command("frames 30");
        }

        /// <summary>Runs frames until done, for an answer that comes over the network (at most 10 s).</summary>
        protected static void RunFramesUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "no answer");
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
        }

        protected static void Load(string scene)
        {
            // A game scene opened directly gets the clock (with its Timer) the loader scene leaves to it,
            // set to the time the loader got: the countdowns start from it, as after the loader.
            if (scene != Start.Scenes.PreGame && UnixTime.instance.GetNowTime() == 0)
                typeof(UnixTime).GetField("serverTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UnixTime.instance, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            SceneManager.LoadScene(scene);
            PlayerLoop.RunFrame();
        }

        /// <summary>The game scene "4" as the host builds it, with the new player's save.</summary>
        protected static void LoadNewPlayersWorld()
        {
            Load("4");
            PlayerLoop.RunFrames(5);
        }

        /// <summary>
        /// The game scene's window layer as its scene data sets it: a canvas, the interface (no
        /// groups) and a WindowManager holding a prefab of each window type given.
        /// </summary>
        protected static void LoadWindows(params Type[] windowTypes)
        {
            const BindingFlags Field = BindingFlags.NonPublic | BindingFlags.Instance;
            if (WorldManager.instance == null) new GameObject("WorldManager").AddComponent<WorldManager>();
            if (UserController.instance == null) new GameObject("UserController").AddComponent<UserController>();
            if (App.instance == null) new GameObject("App").AddComponent<App>();
            var canvas = new GameObject("canvas", typeof(RectTransform));
            var ui = new GameObject("InterfaceManager").AddComponent<InterfaceManager>();
            typeof(InterfaceManager).GetField("InterfaceGroup", Field).SetValue(ui, new InterFaceGroup[0]);
            var states = new InterFaceState[Enum.GetValues(typeof(InterfaceState)).Length];
            for (int i = 0; i < states.Length; i++) states[i] = new InterFaceState { ShowGroup = new bool[0] };
            typeof(InterfaceManager).GetField("Interfacestates", Field).SetValue(ui, states);
            var prefabs = new List<GameObject>();
            foreach (Type type in windowTypes)
            {
                var prefab = new GameObject(type.Name, typeof(RectTransform));
                prefab.SetActive(false);
                prefab.AddComponent(type);
                prefabs.Add(prefab);
            }
            var manager = new GameObject("WindowManager").AddComponent<WindowManager>();
            typeof(WindowManager).GetField("windowsPrefabs", Field).SetValue(manager, prefabs);
            typeof(WindowManager).GetField("UIroot", Field).SetValue(manager, canvas);
            PlayerLoop.RunFrame();
        }

        /// <summary>The new player's save as the game ships it (src/Resources/DefaultSaveData/Save.json), its tutorial over.</summary>
        protected static string NewPlayersSave
        {
            get { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "DefaultSaveData", "Save.json")).Replace("\"isTutorial\": true", "\"isTutorial\": false"); }
        }

        /// <summary>The new player's save with the stock given (a JSON object of sid: count) in place of its own.</summary>
        protected static string NewPlayersSaveWithStock(string stock)
        {
            return System.Text.RegularExpressions.Regex.Replace(NewPlayersSave, "\"stock\": \\{[^}]*\\}", "\"stock\": " + stock);
        }

        /// <summary>The game scene "4" with the new player's save holding the stock given (`"sid": count, ...`).</summary>
        protected static void WorldWithStock(string stock)
        {
            UseSave(NewPlayersSaveWithStock("{" + stock + "}"));
            Load("4");
            Start.Host.Command("frames 30");
        }

        /// <summary>The text of the TextMeshPro label at the path.</summary>
        protected static string Text(string path) { return Start.Host.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text; }

        /// <summary>The save the game loads at its next scene load.</summary>
        protected static void UseSave(string save) { PrefsManager.SetObj(PrefsTypes.User, save); }

        /// <summary>The errors and exceptions the game logs from now until the test ends.</summary>
        protected List<string> CollectErrors()
        {
            var errors = new List<string>();
            collect = (message, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += collect;
            return errors;
        }

        Application.LogCallback collect;

        public void Dispose()
        {
            if (collect != null) Application.logMessageReceived -= collect;
            PlayerLoop.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }

    /// <summary>A start of the player with the game's server stand-in on this machine and the settings pointed at it.</summary>
    public abstract class PlayerWithServer : Player, IDisposable
    {
        protected readonly GameServer.Server server;

        protected PlayerWithServer()
        {
            server = new GameServer.Server();
            server.Start();
            Start.Routes.RegisterAll(server);
            Start.Host.PointSettingsAt(server);
        }

        /// <summary>What a test puts back before the server stops.</summary>
        protected virtual void Restore() { }

        void IDisposable.Dispose()
        {
            Restore();
            server.Dispose();
            Dispose();
        }

        // A start of the player: the loader (server time, locale, bundles, the intro), then scene "4".
        protected static void StartTheGame()
        {
            Load(Start.Scenes.PreGame);
            PlayerLoop.RunFrames(500);
        }
    }
}
