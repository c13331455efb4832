// Stand-in for the Unity engine's Application: the player's settings (data folders, version,
// platform), the old level-loading calls that hand on to SceneManager, Quit and the log callback.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string persistentPath;

        /// <summary>The folder PlayerPrefs and saved files go to: the setting GAME_PERSISTENT_DATA_PATH,
        /// else a folder "PersistentData" in the working directory. Tests and the host may set it.
        /// As on a device, the folder exists once the game asks for it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                    persistentPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            // Unity's persistentDataPath has no setter; here a set value replaces the folder.
            set { persistentPath = value; }
        }
        /// <summary>The project's data folder (the editor's Assets folder), where tools write files: the
        /// setting GAME_DATA_PATH, else a folder "GameData" in the working directory. Tests may set it.</summary>
        public static string dataPath
        {
            get { return dataFolder ?? (dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "GameData")); }
            set { dataFolder = value; }
        }
        static string dataFolder;
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static string identifier { get; set; } = "com.game.islands";
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get; set; } = "Islands";
        public static string companyName { get; set; } = "";
        /// <summary>
        /// platform, systemLanguage and internetReachability have setters and fixed defaults here;
        /// in Unity they are read-only and come from the device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// isEditor and isPlaying are fixed here (false and true), and isFocused is always true,
        /// whereas Unity reports the editor, play mode and whether the player window has focus.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        [Obsolete] public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
        [Obsolete] public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        [Obsolete] public static bool isLoadingLevel { get { return false; } }
        [Obsolete] public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        [Obsolete] public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index); }
        [Obsolete] public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); }

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { PlayerLoop.Quit(); }
        [Obsolete] public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }

        internal static void RaiseLog(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }
    }
}
