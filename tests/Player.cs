using System;
using System.IO;
using UnityEngine;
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

        public void Dispose()
        {
            PlayerLoop.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
