using System;
using System.IO;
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
            Start.Scenes.RegisterAll();
        }

        protected static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            PlayerLoop.RunFrame();
        }

        /// <summary>The new player's save in scene "4", with the game scene's data holders a test builds.</summary>
        protected static void LoadNewPlayersWorld()
        {
            PlayerLoop.RegisterScene("4", scene =>
            {
                new GameObject("App").AddComponent<App>();
                new GameObject("SceneGameData").AddComponent<SceneGameData>();
                new GameObject("UserController").AddComponent<UserController>();
                new GameObject("WorldManager").AddComponent<WorldManager>();
                new GameObject("QuestManager").AddComponent<QuestManager>();
                new GameObject("User").AddComponent<User>();
            });
            Load("4");
            var save = (TextAsset)Resources.Load("DefaultSaveData/Save", typeof(TextAsset));
            PrefsManager.SetObj(PrefsTypes.User, save.text);
            SceneGameData.instance.ParseSceneData();
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
