/*
 * Replaces local progress with a save received from the server as JSON, then loads scene "4". The
 * JSON is parsed before anything else, then all PlayerPrefs are wiped. Next, the user data
 * selected by each UserSaveType path is written as one object, each world's data and its
 * Temped_Workers block are written per scene name, and every synced pref is copied from
 * data/json/user. The sync flag is set last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UserSaveExtensions;
using CustomLogger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

public class LoadUserSaveSingleton
{
    /// <summary>
    /// Single instance created with the class; the private constructor blocks any other.
    /// </summary>
    public static LoadUserSaveSingleton Instance { get { return instance; } }
    private static readonly LoadUserSaveSingleton instance = new LoadUserSaveSingleton();

    /// <summary>
    /// Slash path to the object holding one value per synced pref.
    /// </summary>
    const string PlayerPrefsData = "data/json/user";
    /// <summary>
    /// Slash path to the object keyed by world scene name.
    /// </summary>
    const string WorldsData = "data/json/worlds";

    private LoadUserSaveSingleton()
    {
    }

    public void Load(String JSONStr)
    {
        // JObject.Parse throws on malformed or non-object JSON before any prefs are deleted.
        JObject jo = JObject.Parse(JSONStr);

        DeleteAllPrefs();

        //Новая загрузка данных
        LoadUserData(jo);
        LoadUniques(jo);

        JToken prefs = GetPlayerPrefsData(jo);
        SaveToPrefs(prefs);

        AssetBundleLoader.instance.ClearLoadedBundlesList();

        // Set after the wipe; setting it before DeleteAll would erase it.
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedSyncSave, 1);
        SceneManager.LoadScene("4");
    }

    #region Необходимые методы для загрузки

    static JToken GetPlayerPrefsData(JToken sourceData)
    {
        return GetTokenData(sourceData, PlayerPrefsData);
    }

    static JToken GetTokenData(JToken parent, string path)
    {
        var enumerable = GetSeparatedString(path);
        // Walks one key per segment, so "data/json/user" reads parent["data"]["json"]["user"]. A
        // missing last key yields null, while a missing earlier key makes the next indexing throw.
        return enumerable.Aggregate(parent, (current, str) => current[str]);
    }

    /// <summary>
    /// Splits on '/' and keeps empty segments: "a/b" gives a and b, and "a//b" gives a, an empty
    /// segment and b.
    /// </summary>
    static IEnumerable<string> GetSeparatedString(string sourceData)
    {
        int start = -1, end;
        List<string> parts = new List<string>();

        do
        {
            int startIndex = start + 1;//ищем со следующего символа
            start = sourceData.IndexOf("/", startIndex, StringComparison.Ordinal); //находим разделитель
            end = start == -1 ? sourceData.Length : start; //если начало не найдено, то это последний элемент

            int length = end - startIndex;
            string currPath = sourceData.Substring(startIndex, length);
            parts.Add(currPath);
        } while (start != -1);

        return parts;
    }

    /// <summary>
    /// Restores only prefs in PrefsData's sync list.
    /// </summary>
    static void SaveToPrefs(JToken prefsData)
    {
        var syncPrefsList = SaveManagerNamespace.PrefsData.GetSyncList(); //все явно сохраняемые префы
        foreach (var prefsType in syncPrefsList)
        {
            SaveOnePrefs(prefsData, prefsType);
        }
    }

    static void SaveOnePrefs(JToken prefsData, SaveManagerNamespace.PrefsTypes type)
    {
        string stringType = type.ToString();
        var tokenValue = prefsData[stringType];

        // A type missing from the JSON gives a null token, and ToString on it throws; conversion
        // to the pref's type is left to SetObjWithCheckDataType.
        string obj = tokenValue.ToString();
        SaveManagerNamespace.PrefsManager.SetObjWithCheckDataType(type, obj);
    }

    public static void DeleteAllPrefs()
    {
        // DeleteAll removes every key, so Stock.SaveKey runs after it rather than before.
        UnityEngine.PlayerPrefs.DeleteAll();
        Stock.instance.SaveKey();
    }

    /// <summary>
    /// Maps each UserSaveType's save name to the token at its server path, stores the result as the
    /// User pref and also writes it to the file UserSAVEFromServer. Two types with the same save
    /// name make Dictionary.Add throw.
    /// </summary>
    void LoadUserData(JToken parent)
    {
        var userSaveTypes = Enum.GetValues(typeof(UserSaveExtensions.UserSaveType));
        var adder = new Dictionary<string, JToken>();

        foreach (UserSaveExtensions.UserSaveType type in userSaveTypes)
        {
            string serverPath = type.GetServerPath();
            string saveName = type.GetSaveName();

            var tokenData = GetTokenData(parent, serverPath);
            adder.Add(saveName, tokenData);
        }

        string data = JsonConvert.SerializeObject(adder);
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.User, data);
        App.WriteFile("UserSAVEFromServer", data);
    }

    void LoadWorlds(JToken parent)
    {
        var worldData = GetTokenData(parent, WorldsData); //данные каждого мира
        // The cast throws unless the worlds token is a JSON object.
        var worlds = (JObject)worldData;

        foreach (var world in worlds)
        {
            var sceneName = world.Key; //текущий id мира
            var currWorldData = world.Value; //данные текущего мира

            // Each world is stored under its scene name as a one-entry object wrapping its data.
            var worldDataKV = new Dictionary<string, JToken>
            {
                {sceneName, currWorldData}
            };

            string data = JsonConvert.SerializeObject(worldDataKV);
            DebugLogger.Log(this, data);

            SaveManagerNamespace.PrefsManager.SetObjLoadFromSave(SaveManagerNamespace.PrefsTypes.SceneName, sceneName, data);
            LoadTempedWorkers(currWorldData, sceneName);
        }
    }

    void LoadTempedWorkers(JToken worldData, string sceneName)
    {
        const string TemebdWorkersProp = "Temped_Workers";
        // A world without Temped_Workers gives a null token, and ToString on it throws.
        var workersObj = worldData[TemebdWorkersProp];
        string data = workersObj.ToString();

        SaveManagerNamespace.PrefsManager.SetObjLoadFromSave(SaveManagerNamespace.PrefsTypes.TempedWorkers, sceneName, data);
    }

    void LoadUniques(JToken parent)
    {
        LoadWorlds(parent);
    }
    #endregion

    #region Необходимые методы для выгрузки
    /// <summary>
    /// Reads SERVER_USER_SAVE relative to the working directory with Encoding.Default, joining the
    /// lines without line breaks; any exception is logged and null is returned.
    /// </summary>
    private string readJSONFromFile()
    {
        string path = "SERVER_USER_SAVE";
        StringBuilder jsonStringBuilder = new StringBuilder();

        try
        {
            //Pass the file path and file name to the StreamReader constructor
            using (StreamReader sr = new StreamReader(path))
            {
            }
            using (StreamReader sr = new StreamReader(path, Encoding.Default))
            {
                string temp;

                while ((temp = sr.ReadLine()) != null)
                {
                    jsonStringBuilder.Append(temp);
                }
            }

            return jsonStringBuilder.ToString();
        }
        catch (Exception exc)
        {
            UnityEngine.Debug.Log("Exception:" + exc.Message);
            return null;
        }
    }
    #endregion
}
