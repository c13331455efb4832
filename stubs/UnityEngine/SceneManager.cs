// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are built by builders that the
// host registers by name (their build index is the order of registration). A load replaces the open
// scenes (or adds one), then the new scene's scripts wake.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public bool isLoaded = true;
        public bool isBuilding;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public int buildIndex { get { return data?.buildIndex ?? -1; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public bool IsValid() { return data != null; }
        public int rootCount { get { return data?.roots.Count ?? 0; } }
        /// <summary>
        /// Every scene's path is built from its name, the nameless empty scene included. Unity
        /// gives the scene asset's real path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.Where(g => !g.destroyed).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        sealed class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool immediate; }

        static readonly List<(string name, Action<Scene> builder)> builders = new List<(string, Action<Scene>)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
        static SceneData active = NewEmptyScene();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveSceneRef { get { return active; } }

        static SceneData NewEmptyScene()
        {
            var scene = new SceneData { name = "", buildIndex = -1 };
            loaded.Add(scene);
            return scene;
        }

        internal static void Register(string name, Action<Scene> builder)
        {
            builders.RemoveAll(b => b.name == name);
            builders.Add((name, builder));
        }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            foreach (SceneData s in loaded.ToArray()) yield return s;
            yield return DontDestroyScene;
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return builders.Count; } }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene previous = GetActiveScene();
            active = scene.data;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(loaded.FirstOrDefault(s => s.buildIndex == index)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // As in the player, the load is done at the start of the next frame.
            Queue(sceneName, mode, true);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode, false); }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // This completes at once and will unload even the last open scene, which Unity refuses
            // to do.
            var op = new AsyncOperation();
            SceneData scene = loaded.FirstOrDefault(s => s.name == sceneName);
            if (scene != null) Unload(scene);
            op.Complete();
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        static string NameOf(int index) { return index >= 0 && index < builders.Count ? builders[index].name : index.ToString(); }

        static AsyncOperation Queue(string name, LoadSceneMode mode, bool immediate)
        {
            if (!builders.Any(b => b.name == name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var load = new PendingLoad { name = name, mode = mode, op = new AsyncOperation(), immediate = immediate };
            pending.Add(load);
            return load.op;
        }

        // Each frame: loads advance to 0.9 over a few frames, then wait for allowSceneActivation.
        // A plain LoadScene finishes on the first frame.
        internal static void Pump()
        {
            foreach (PendingLoad load in pending.ToArray())
            {
                if (load.immediate) load.op.progressValue = 0.9f;
                else if (load.op.progressValue < 0.9f) { load.op.progressValue = Math.Min(0.9f, load.op.progressValue + 0.3f); continue; }
                if (!load.op.allowSceneActivation) continue;
                pending.Remove(load);
                Activate(load.name, load.mode);
                load.op.Complete();
            }
        }

        static void Activate(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in loaded.ToArray()) Unload(old);
            int index = builders.FindIndex(b => b.name == name);
            var scene = new SceneData { name = name, buildIndex = index, isBuilding = true };
            loaded.Add(scene);
            SceneData previousActive = active;
            active = scene;
            try { builders[index].builder(new Scene(scene)); }
            finally { scene.isBuilding = false; if (mode == LoadSceneMode.Additive && loaded.Contains(previousActive)) active = previousActive; }
            foreach (GameObject root in scene.roots.ToArray()) root.Refresh();
            Time.LevelLoaded();
            if (active == scene && previousActive != scene) activeSceneChanged?.Invoke(new Scene(previousActive), new Scene(scene));
            sceneLoaded?.Invoke(new Scene(scene), mode);
            PlayerLoop.BroadcastAll("OnLevelWasLoaded", index);
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray()) root.DestroyNow();
            scene.isLoaded = false;
            loaded.Remove(scene);
            if (scene.buildIndex >= 0 || scene.name != "") sceneUnloaded?.Invoke(new Scene(scene));
        }

        internal static void UnloadAll()
        {
            pending.Clear();
            foreach (SceneData s in loaded.ToArray()) Unload(s);
            foreach (GameObject root in DontDestroyScene.roots.ToArray()) root.DestroyNow();
            active = NewEmptyScene();
        }
    }
}
