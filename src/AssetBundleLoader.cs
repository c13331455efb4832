/*
 * Downloads the Unity asset bundles listed in a remote JSON manifest and gives each bundle a
 * version number, so the Unity cache fetches a bundle again only when its hashes change.
 * Initialize waits for UnixTime, restores the saved maps through PrefsManager, fetches and parses
 * the manifest, and saves the maps back. It then starts CheckAssetBundlesAvailability, which runs
 * DownloadBundle coroutines five at a time while RefreshDownloadProgress sums their progress. Once
 * every download finishes, it starts ScriptableDownload to load SalesData assets, and
 * isBundlesLoaded is set as soon as that coroutine starts, not when it ends.
 */
using LitJson;

///////////////////////
// Class: AssetBundleLoader
///////////////////////
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CustomLogger;
using SaveManagerNamespace;

public class AssetBundleLoader : MonoBehaviour
{
    private string URL = "https://assets.example/resources/AssetBundles/Android/";
    /// <summary>
    /// Cap on entries in downloadingProgress; CheckAssetBundlesAvailability waits before starting
    /// another DownloadBundle while the count is at or above it.
    /// </summary>
    private const int MAX_SIMULTANEOUS_DOWNLOAD_COUNT = 5;
    /// <summary>
    /// Seconds of Time.timeSinceLevelLoad between connectivity checks inside DownloadBundle.
    /// </summary>
    private const int CHECK_INTERNET_PERIOD = 10;

    private const string DEPENDENCIES_FILE_NAME = "Dependencies.json";

    private static AssetBundleLoader _instance;

    private int _maxTimeWait = 1;

    /// <summary>
    /// Bundle name to load state: false while a load is running, true once its assets are taken in,
    /// absent if it was never requested or failed; later callers see false and only wait.
    /// </summary>
    private Dictionary<string, bool> loadedBundles;
    /// <summary>
    /// In-flight WWW requests; the count drives the concurrency cap and the progress sum.
    /// </summary>
    private List<WWW> downloadingProgress;


    /// <summary>
    /// Bundle name to a map of "version", "hashAssetFile" and "hashTypeTree" strings; values are
    /// object because the map round-trips through MiniJSON.
    /// </summary>
    Dictionary<string, object> bundleNamesAndVersion = new Dictionary<string, object>();
    /// <summary>
    /// Asset name (sid) to the bundle name that holds it.
    /// </summary>
    Dictionary<string, object> sidToBundleNameDependency = new Dictionary<string, object>();

    private bool isBundlesLoaded;

    private float downloadProgress;
    private int wwwCountToDownload;
    private int bundlesDownloaded;

    public static AssetBundleLoader instance
    {
        get
        {
            // The Unity Object bool test is also false for a destroyed instance, which triggers a
            // fresh scene search; the property is null if none exists.
            if (!_instance) {
                _instance = FindObjectOfType(typeof(AssetBundleLoader)) as AssetBundleLoader;
            }
            return _instance;
        }
    }

    void Start()
    {
        // Keeps the loader and its running coroutines alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    #region Инициализация зависимостей
    /// <summary>
    /// Инициализация словаря зависимостей и загрузка ресурсов
    /// </summary>
    /// <returns></returns>
    public IEnumerator Initialize()
    {
        // Fresh collections on each call, because OnApplicationPause can rerun Initialize; the two
        // manifest maps are not reset here.
        loadedBundles = new Dictionary<string, bool>();
        downloadingProgress = new List<WWW>();
        bundlesDownloaded = 0;

        while (!UnixTime.instance.IsTimeGet)
        {
            yield return null;
        }

        // Must run before ParseManifest so the saved hashes and versions are there to compare
        // against.
        ReadFromPlayerPrefs();

        WWW www = new WWW(URL + DEPENDENCIES_FILE_NAME);
        yield return (www);

        // On failure the saved maps stay as they were, and downloads still start from them (or
        // from nothing if none were saved).
        if (string.IsNullOrEmpty(www.error))
        {
            ParseManifest(www.text);

            SaveToPlayerPrefs();
        }
        else
        {
            Debug.LogError(www.error);
        }

        // Started, not yielded, so Initialize ends while downloads continue.
        StartCoroutine(CheckAssetBundlesAvailability());
    }

    public bool ContainsInbundles(string unitSid)
    {
        return sidToBundleNameDependency.ContainsKey(unitSid);
    }

    /// <summary>
    /// Expects a JSON object keyed by bundle name, each entry holding an "assetNames" array and a
    /// "hash" array whose first two items are the asset-file and type-tree hashes. Bundles present
    /// only in saved data are never removed.
    /// </summary>
    private void ParseManifest(string jsonstring)
    {
        JsonData json = JsonMapper.ToObject(jsonstring);
        foreach (string var in json.Keys) {

            JsonData itemData = json[var];
            JsonData Assets = itemData["assetNames"];
            JsonData Dependency = itemData["hash"];

            // If several bundles list the same asset, the bundle parsed last wins.
            for (int i = 0; i < Assets.Count; i++)
            {
                if (!sidToBundleNameDependency.ContainsKey(Assets[i].ToString()))
                { //Если не в сиди бандл област содержить
                    sidToBundleNameDependency.Add(Assets[i].ToString(), var);
                }
                else
                {
                    sidToBundleNameDependency[Assets[i].ToString()] = var;
                }
            }

            if (!bundleNamesAndVersion.ContainsKey(var))
            { //Вообще нету этого сиди
                Dictionary<string, object> val = new Dictionary<string, object>();

                val.Add("version", "1");
                val.Add("hashAssetFile", Dependency[0].ToString());
                val.Add("hashTypeTree", Dependency[1].ToString());
                
                DebugLogger.Log(this, "Add Bundle " + var);
                bundleNamesAndVersion.Add(var, val);
            }
            else
            {
                //Ссылка этого сиди бандл не равна прогнанному и версья увеличевается на 1
                if (!(Dependency[0].ToString()).Equals(((Dictionary<string, object>)bundleNamesAndVersion[var])["hashAssetFile"].ToString())
                || !(Dependency[1].ToString()).Equals(((Dictionary<string, object>)bundleNamesAndVersion[var])["hashTypeTree"].ToString()))
                {
                    Dictionary<string, object> val = new Dictionary<string, object>();

                    // A changed hash bumps the saved version, e.g. saved "3" with hashes A,B and
                    // manifest A,C gives "4"; unchanged hashes keep "3", and a new bundle starts
                    // at "1".
                    val.Add("version", (int.Parse(((Dictionary<string, object>)bundleNamesAndVersion[var])["version"].ToString()) + 1).ToString());
                    val.Add("hashAssetFile", Dependency[0].ToString());
                    val.Add("hashTypeTree", Dependency[1].ToString());
                    bundleNamesAndVersion[var] = val;

                }

            }
        }
    }

    /// <summary>
    /// Проверка наличия ассетов
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckAssetBundlesAvailability()
    {
        // The total counts every key in bundleNamesAndVersion, including ones kept only from saved
        // data.
        wwwCountToDownload = bundleNamesAndVersion.Keys.Count;

        // StartCoroutine runs the refresher up to its first yield at once, so it reads this total.
        StartCoroutine(RefreshDownloadProgress());

        foreach (string bundlename in bundleNamesAndVersion.Keys){
            while (downloadingProgress.Count >= MAX_SIMULTANEOUS_DOWNLOAD_COUNT)
            {
                yield return null;
            }

            StartCoroutine(DownloadBundle(bundlename));
        }

        while (downloadingProgress.Count > 0)
        {
            yield return null;
        }

        //Качаем scriptable
        StartCoroutine(ScriptableDownload());
        // Stops the RefreshDownloadProgress loop.
        isBundlesLoaded = true;
    }

    private IEnumerator RefreshDownloadProgress()
    {
        while (!isBundlesLoaded)
        {
            downloadProgress = 0;

            for (int i = 0; i < downloadingProgress.Count; i++)
            {
                if (downloadingProgress.Count > i)
                {
                    downloadProgress += downloadingProgress[i].progress;
                }
            }

            // Partial progress of in-flight requests plus finished ones over the total, e.g. 4 of
            // 10 done and two at 0.5 and 0.25 gives (0.75 + 4) / 10 = 0.475.
            downloadProgress += bundlesDownloaded;
            downloadProgress /= wwwCountToDownload;
            
            yield return null;
        }
    }

    /// <summary>
    /// Загрузка ассетов
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    private IEnumerator DownloadBundle(string bundleName){

		// The stored version is the cache version, so a bumped version makes Unity download
		// instead of reusing the cached copy.
		WWW www = WWW.LoadFromCacheOrDownload(URL + bundleName, int.Parse(((Dictionary<string, object>)bundleNamesAndVersion[bundleName])["version"].ToString()));
		
        // Added before the first yield, so the throttle loop in the caller already counts it when
        // it checks again.
        downloadingProgress.Add(www);

        // _maxTimeWait is in minutes: a download on a working connection warns only after it.
        float maxTime = Time.time + _maxTimeWait * 60;
        // Every 10 seconds of level time the connection is tested; the window opens if the quick
        // check fails or the deadline has passed. After the deadline it reopens on every check
        // while the download is still running.
        float time = Time.timeSinceLevelLoad;
        while (!www.isDone)
        {
            if (Time.timeSinceLevelLoad > time + CHECK_INTERNET_PERIOD)
            {
                if (!NetworkManager.checkInternetQuick() || Time.time > maxTime)
                {
                    // Outside PreGameScene the WindowManager shows the window; inside it, a scene
                    // object named "NoInternetWindow" is activated if found.
                    if (Application.loadedLevelName != "PreGameScene")
                    {
                        WindowManager.instance.helper.OpenSimpleWindow(BonusWindowsId.NO_INTERNET, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
                    }
                    else
                    {
                        GameObject noInternet = GameObject.Find("NoInternetWindow");
                        if (noInternet != null)
                        {
                            noInternet.SetActive(true);
                        }
                    }
                }

                time = Time.timeSinceLevelLoad;
            }

            yield return null;
        }

        downloadingProgress.Remove(www);
        www.Dispose();
        bundlesDownloaded++;
    }
    #endregion

    #region DEPRECATED
    /// <summary>
    /// Loads every GameObject in the bundle holding sid into PrefabsManager under its name. On
    /// error the entry is removed so waiters stop and a later call can try again.
    /// </summary>
    public IEnumerator AddToPrefabsManager(string sid)
    {
        string assetBundleName = FindContainingAssetBundle(sid);

        if (assetBundleName == null)
        {
            UnityEngine.Debug.LogError("Bundle name null for " + sid);
            yield break;
        }

        // LoadFromCacheOrDownload needs the cache system ready first.
        while (!Caching.ready)
        {
            yield return null;
        }

        string assetBundleNameURL = URL + assetBundleName;

        if (assetBundleName != null && !loadedBundles.ContainsKey(assetBundleName))
        {
            loadedBundles.Add(assetBundleName, false);

            WWW www = WWW.LoadFromCacheOrDownload(assetBundleNameURL, int.Parse(((Dictionary<string, object>)bundleNamesAndVersion[assetBundleName])["version"].ToString()));
            yield return (www);

            if (string.IsNullOrEmpty(www.error))
            {
                AssetBundle assetBundle = www.assetBundle;

                GameObject[] go = assetBundle.LoadAllAssets<GameObject>();
                
                foreach (GameObject var in go)
                {
                    PrefabsManager.instance.AddUnit(var.name, var);
                }

                // false drops the bundle data but keeps the loaded objects now held by
                // PrefabsManager.
                assetBundle.Unload(false);
                www.Dispose();
                loadedBundles[assetBundleName] = true;
            }
            else
            {
                Debug.LogError(www.error);
                www.Dispose();
                loadedBundles.Remove(assetBundleName);
            }
        }

        while (loadedBundles.ContainsKey(assetBundleName) && !loadedBundles[assetBundleName])
        {
            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// Any exception from the lookup, such as a missing key, is logged and turned into null.
    /// </summary>
    private string FindContainingAssetBundle(string sid)
    {
        try
        {
            return sidToBundleNameDependency[sid].ToString();
        }
        catch
        {
            UnityEngine.Debug.Log("Not found int AssetBundle sid " + sid);
            return null;
        }
    }

    #region Загрузка зависимостей из плеер префс
    private void ReadFromPlayerPrefs()
    {
        // An empty stored string means nothing was saved, and the current map is kept.
        string tempBundles = PrefsManager.GetObj(PrefsTypes.BundleVersionData).ToString();
        if (tempBundles != string.Empty)
        {
            bundleNamesAndVersion = new Dictionary<string, object>();
            bundleNamesAndVersion = (Dictionary<string, object>)MiniJSON.Json.Deserialize(tempBundles);
        }

        string dictString = PrefsManager.GetObj(PrefsTypes.SidToBundleNameDependency).ToString();
        if (dictString != string.Empty)
        {
            sidToBundleNameDependency = new Dictionary<string, object>();
            sidToBundleNameDependency = (Dictionary<string, object>)MiniJSON.Json.Deserialize(dictString);
        }
    }

    /// <summary>
    /// Сохранение в реестр
    /// </summary>
    private void SaveToPlayerPrefs()
    {
        string bundleString = MiniJSON.Json.Serialize(bundleNamesAndVersion);
        PrefsManager.SetObj(PrefsTypes.BundleVersionData, bundleString);

        string dictString = MiniJSON.Json.Serialize(sidToBundleNameDependency);
        PrefsManager.SetObj(PrefsTypes.SidToBundleNameDependency, dictString);
    }
    #endregion

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only on resume in PreGameScene: every coroutine, downloads included, is stopped and
        // loading restarts from scratch.
        if (!pauseStatus)
        {
            if (Application.loadedLevelName == "PreGameScene")
            {
                StopAllCoroutines();
                StartCoroutine(Initialize());
            }
        }
    }

    public void ClearLoadedBundlesList()
    {
        // Lets AddToPrefabsManager and ScriptableDownload load their bundles again.
        loadedBundles.Clear();
    }

    public bool IsBundlesLoaded
    {
        get
        {
            return isBundlesLoaded;
        }
    }

    public string DownloadProgressString()
    {
        // Truncates, e.g. 0.475 with 4 of 10 gives "47% (4/10)".
        return (int)(downloadProgress * 100) + "% (" + bundlesDownloaded + "/" + wwwCountToDownload + ")";
    }

    public float DownloadProgress
    {
        get
        {
            return downloadProgress;
        }
    }

    /// <summary>
    /// Loads the bundle named "scriptable" and tries each asset in it as SalesData. Assets that are
    /// not SalesData are logged and skipped, and each match goes to ScriptableObjectManager and
    /// marks SalesManager data ready. It uses the same loadedBundles guard and wait as
    /// AddToPrefabsManager.
    /// </summary>
    public IEnumerator ScriptableDownload()
    {
        string assetBundleName = "scriptable";

        while (!Caching.ready)
        {
            yield return null;
        }

        string assetBundleNameURL = URL + assetBundleName;

        if (!loadedBundles.ContainsKey(assetBundleName))
        {

            loadedBundles.Add(assetBundleName, false);

            WWW www = WWW.LoadFromCacheOrDownload(assetBundleNameURL, int.Parse(((Dictionary<string, object>)bundleNamesAndVersion[assetBundleName])["version"].ToString()));
            yield return (www);

            if (string.IsNullOrEmpty(www.error))
            {
                AssetBundle assetBundle = www.assetBundle;
                foreach (string nameasset in assetBundle.GetAllAssetNames())
                {
                    DebugLogger.Log(this, "Load scriptrable from bundle---" + nameasset, LogColor.cyan);
                    
                    SalesData sdata = assetBundle.LoadAsset<SalesData>(nameasset);
                    if (sdata == null)
                    {
                        DebugLogger.Log(this, "Dont have salesdata-" + nameasset, LogColor.gray);
                    }
                    else
                    {
                        ScriptableObjectManager.Instance.SetData(sdata);
                        SalesManager.SalesDataReady = true;

                    }
                    
                }

                assetBundle.Unload(false);
                www.Dispose();
                loadedBundles[assetBundleName] = true;
            }
            else
            {
                Debug.LogError(www.error);
                www.Dispose();
                loadedBundles.Remove(assetBundleName);
            }
        }
        else
        {
            // Reached when the bundle is already loaded or loading; the wait below covers the
            // loading case.
            DebugLogger.Log(this, " No bundle = "+ assetBundleName, LogColor.gray);
        }

        while (loadedBundles.ContainsKey(assetBundleName) && !loadedBundles[assetBundleName])
        {
            yield return null;
        }
    }
}
