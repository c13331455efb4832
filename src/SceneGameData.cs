using UnityEngine;
using SaveManagerNamespace;

using LitJson;
using System.Resources;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Holds the parsed user save and current world JSON, plus the shop list and ship hold.
/// ParseSceneData must run first: LoadShop and LoadShip read userJsonFile, and LoadShip fills the
/// dictionary it creates.
/// </summary>
public class SceneGameData : MonoBehaviour
{

   private static SceneGameData _instance;
    
    // Json-объект, хранящий информацию о текущем мире. Обновляется каждый раз при каком либо действии пользователя в игре.
    // Структуру данных см. в JsonDataStructure.txt
    public JsonData userJsonFile;
    public JsonData userCurrentWorldFile;

    List<int> _shopItemsData;
    // Список-всех-предметов-магазина JsonData

    public ProtectedDictionary shipSidAndCount;

    #region public propertys...
    public static SceneGameData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SceneGameData>();
            }
            return _instance;
        }
    }
    public List<int> ShopItemsData { get { return _shopItemsData; } }

    #endregion

    #region public functions...
    /// <summary>
    /// Считывает данные из файла на диске, и передает файлы в соотвествующие переменные
    /// После, обращаясь к соотвествующим переменным, можно получить информаци о сцене
    /// </summary>
    public void ParseSceneData()
    {
        PaiLogger.AddLog("ParseSceneData");
        // Вытаскиваем из префс пользователя, что успел сохранить
        string userJson = PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.User).ToString();
        shipSidAndCount = new ProtectedDictionary();
        userJsonFile = JsonMapper.ToObject(userJson);
        App.WriteFile("USER_SAVE_DATA", userJson);// перезаписываем файл на диске
        string curSceneName = SceneManager.GetActiveScene().name;   // название текущей сцены
        string sceneData = PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.SceneName).ToString();

        // An empty prefs string means no world was saved yet. The default world for this scene is
        // loaded from Resources and stored back, so later launches read it from prefs.
        if (sceneData == string.Empty)
        {
            Debug.LogError("ReadDefaultSaveFile");
            CustomLogger.DebugLogger.Log(this, "curscenedata = null", CustomLogger.LogColor.Red);
            //в случае если это первый запуск сейва, берем файл для загрузки информации по текущей сцене из ассетов
            sceneData = ReadDefaultSaveFile(curSceneName);

            // Перезаписываем-префс
            PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.SceneName, sceneData);
        }
        userCurrentWorldFile = JsonMapper.ToObject(sceneData);    // считали текущую-информацию-по сцене
        App.WriteFile("CUR_WORLD_DATA_mERGED", sceneData);        // перезаписываем-файл-на-диске
    }

    // Магазин пользователя
    public void LoadShop()
    {
        JsonData shopItems = userJsonFile.Keys.Contains("shop") ? userJsonFile["shop"] : null;

        _shopItemsData = new List<int>();
        // A missing shop entry leaves an empty list; every entry must parse as an int.
        if (shopItems != null)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                int val = System.Int32.Parse(shopItems[i].ToString());
                _shopItemsData.Add(val);
            }
        }
    }

    // Корабль пользователя
    public void LoadShip()
    {
        JsonData shipLoads = userJsonFile["shipHold"];
        Stock.instance.backPackValue = 0;
        // Перебираем все содержимое корабля в одном из сейвов пользователя
        int n = 0;
        // Values are read by position n while keys come from Keys, so each count pairs with its
        // sid only if both follow the same order. Example: hold {"5":3,"9":2} sets backPackValue
        // to 5.
        foreach (var key in shipLoads.Keys)
        {
            int itemSid = int.Parse(key.ToString());
            int itemCount = int.Parse(shipLoads[n].ToJson());
            shipSidAndCount.Add(itemSid, itemCount);
            Stock.instance.backPackValue += itemCount;
            n++;
        }
    }

    private string ReadDefaultSaveFile(string fileName)
    {
        Debug.LogError("ReadDefaultSaveFile");
        TextAsset stage = (TextAsset)Resources.Load("Worlds/" + fileName, typeof(TextAsset));
        MemoryStream streamData = new MemoryStream(stage.bytes);
        StreamReader sr = new StreamReader(streamData);
        string output = string.Empty;
                
        while (!sr.EndOfStream)
        {
            // ReadLine drops line breaks, so the lines are joined with nothing between them.
            output = output + sr.ReadLine();
        }
        sr.Close();

        return output;
    }

    /// <summary>
    /// Needs LoadShop first so the list exists; duplicates are appended as they are.
    /// </summary>
    public void AddNewShopItem(int itemSid)
    {
        _shopItemsData.Add(itemSid);
    }

    public void ClearSceneJsonData()
    {
        userCurrentWorldFile = null;
    }

    #endregion
}
