/*
 * Runs the boot sequence for the pregame scene. Start initialises in-app purchases, sets up the
 * Play Games platform when Play Services are available, and makes sure a last-scene preference
 * exists. It then starts LoadAsync, which waits for the asset bundles before LoadScene begins
 * loading the saved scene with activation held back. ConnectToServices then decides when
 * activation is released, may authenticate the social user and may initialise Facebook. The
 * NeedConnectGameServices preference carries state between launches: 0 skips authentication, 2
 * requests it, and 1 is stored after a successful sign-in.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.Generic;
using LitJson;
using Facebook.Unity;
using GooglePlayGames;
using Google.Protobuf.Collections;
using GooglePlayGames.BasicApi;

public class ApplicationLoader : MonoBehaviour
{
    /// <summary>
    /// Holds the scene load created in LoadScene. ConnectToServices and its authentication
    /// callbacks set allowSceneActivation on it, so it must be assigned before they run.
    /// </summary>
    AsyncOperation ao;
    public AsyncOperation AsyncOp {
        get { return ao; }
        set { ao = value; }
    }

    public bool startLoad = false;

    bool versionChecked = false;

    [SerializeField] GameObject noInternetWindow;
    [SerializeField] LoaderWait loaderWindow;
    /// <summary>
    /// Serialized so the inspector shows whether scene activation has been released; it is kept
    /// equal to ao.allowSceneActivation.
    /// </summary>
    [SerializeField] bool AoAllowLoad = false;

    void Awake()
    {
        QuasatoLogger.AddLog("Awake ApplictionLoader");
        // Subscribed here and removed in OnDestroy, so the static event does not call a destroyed
        // loader.
        NetworkManager.OnNoInternetFound += OpenNoInternetInPregame;
        Lang.PickLanguage();
    }

    void GetProductInfoFromStore(List<IAPSystem.IapProductStoreItem> iapProductStoreItems)
    {
        Debug.Log("finish " + iapProductStoreItems.Count);
        foreach (var storeItem in iapProductStoreItems)
        {
            Debug.Log("storeItem:" + storeItem.PriceAmountMicros);
        }
    }

    // Use this for initialization
    void Start()
    {
        IAPSystem.IapManager.Instance.Init();

        // Play Games is set up only when Play Services report available and FirstStart is already
        // saved. A stored 0 is promoted to 2 so ConnectToServices tries to authenticate; any other
        // path forces 0, which skips authentication.
        if (IsPlayServicesAvailable() && PlayerPrefs.HasKey("FirstStart"))
        {
            int playServicesState = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedConnectGameServices);
            if (playServicesState == 0)
            {
                SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedConnectGameServices, 2);
            }
            var config = new PlayGamesClientConfiguration.Builder().Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
        }
        else
        {
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedConnectGameServices, 0);
        }
        

        startLoad = false;
        // An empty stored name is replaced with "4" before LoadAsync starts, so the read in
        // LoadScene always finds a value to pass to LoadLevelAsync.
        var _lastSceneName = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.LastSceneName).ToString();
        if (_lastSceneName == string.Empty)
        {
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.LastSceneName, "4");
        }


        StartCoroutine(LoadAsync());
    }
    /// <summary>
    /// Sends a request whose binding delegate pins the local endpoint to any IPv6 address. If the
    /// remote endpoint is not IPv6 it throws, so the connection fails instead of falling back to
    /// IPv4.
    /// </summary>
    void TestApiv6()
    {
        string url = "http://google.com";
        HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(url);
        request.ServicePoint.BindIPEndPointDelegate = (servicePount, remoteEndPoint, retryCount) =>
        {
            if (remoteEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                return new IPEndPoint(IPAddress.IPv6Any, 0);
            }

            throw new InvalidOperationException("no IPv6 address");
        };

        request.BeginGetResponse(new AsyncCallback(GetResponseCallback), request);
    }

    /// <summary>
    /// Finishes the request-stream half of a POST by writing PostData as UTF-8 bytes. It then
    /// starts the response read with the same state object, so GetResponseCallback can recover the
    /// request. A failed write is only logged, and the response is still requested.
    /// </summary>
    static void GetRequestStreamCallback(IAsyncResult asynchronousResult)
    {
        WebRequestObject requestObject = (WebRequestObject)asynchronousResult.AsyncState;
        HttpWebRequest request = requestObject.workSocket;

        try
        {
            using (Stream postStream = request.EndGetRequestStream(asynchronousResult))
            {
                byte[] byteArray = Encoding.UTF8.GetBytes(requestObject.PostData.ToString());
                // Write to the request stream.
                postStream.Write(byteArray, 0, byteArray.Length);
                Debug.Log("EndEndGetRequestStream");
            }
        } catch(Exception e)
        {
            Debug.Log("Exception:" + e.Message);
        }

        // Start the asynchronous operation to get the response
        request.BeginGetResponse(new AsyncCallback(GetResponseCallback), requestObject);

    }

    /// <summary>
    /// Reads the whole response body into a string and logs it. Any exception from EndGetResponse
    /// or from reading is caught and logged, so nothing escapes the callback thread.
    /// </summary>
    static void GetResponseCallback(IAsyncResult result)
    {
        WebRequestObject requestObject = (WebRequestObject)result.AsyncState;
        HttpWebRequest request = requestObject.workSocket;

        try
        {
            using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result))
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader readStream = new StreamReader(stream))
                    {
                        Debug.Log("StartStreamRead");
                        string resultString = readStream.ReadToEnd();
                        bool isOK = (int)response.StatusCode == 200;
                        Debug.Log(resultString);
                    }
                }
            }
        } catch(Exception e)
        {
            Debug.Log("exception:" + e);
        }

    }

    private IEnumerator LoadAsync()
    {
        string save = string.Empty;

        // The bundle-progress display starts first, then the loop yields one frame at a time until
        // AssetBundleLoader reports all bundles loaded.
        loaderWindow.StartShowBundlesLoad();
        while (!AssetBundleLoader.instance.IsBundlesLoaded)
        {
            yield return null;
        }
        QuasatoLogger.AddLog("Bundles Load");

        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        var lastSceneName = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.LastSceneName ).ToString();
        // With activation off, Unity loads the scene but does not switch to it until
        // ConnectToServices or an authentication callback sets allowSceneActivation to true.
        ao = Application.LoadLevelAsync(lastSceneName);
        ao.allowSceneActivation = false;
        AoAllowLoad = false;
        QuasatoLogger.AddLog("AoAllowLoad = false;");
        ConnectToServices();
        loaderWindow.StartShowProgress(ao);
        yield return null;

    }

    /// <summary>
    /// Releases activation according to the stored state. State 2 authenticates and releases in the
    /// callback whatever the outcome, storing 1 on success and 2 on failure so the next launch
    /// retries. State 1 authenticates and releases only if FirstStart exists. Any other state
    /// releases at once when FirstStart exists. The block after the branches also releases whenever
    /// FirstStart exists, so with that key activation is never left waiting on a callback. Without
    /// it, only the state-2 callback releases.
    /// </summary>
    void ConnectToServices()
    {
        int needPlayServices = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedConnectGameServices);
        if (needPlayServices == 2)
        {
            Social.Active.localUser.Authenticate((bool success) =>
            {
                SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedConnectGameServices, (success) ? 1 : 2);
                ao.allowSceneActivation = true;
                AoAllowLoad = true;
                QuasatoLogger.AddLog("AoAllowLoad = true;");
            });
        }
        else if (needPlayServices == 1)
        {
            Social.Active.localUser.Authenticate((bool success) => {
                if (PlayerPrefs.HasKey("FirstStart"))
                {
                    ao.allowSceneActivation = true;
                    AoAllowLoad = true;
                    QuasatoLogger.AddLog("AoAllowLoad = true;");
                }
                    
            });
        }
        else {
            if (PlayerPrefs.HasKey("FirstStart")) {
                ao.allowSceneActivation = true;
                AoAllowLoad = true;
                QuasatoLogger.AddLog("AoAllowLoad = true;");
            }
        }

        if (PlayerPrefs.HasKey("FirstStart")) {
            ao.allowSceneActivation = true;
            AoAllowLoad = true;
            QuasatoLogger.AddLog("AoAllowLoad = true;");
        }

        
        // Facebook is initialised only when NeedConnectFb is stored as 1, with ConnectToFB passed
        // as the init callback.
        int needFacebook = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedConnectFb);
        if(needFacebook == 1)
        {
            FB.Init(this.ConnectToFB);
        }

    }

    void ConnectToFB()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
    }

    private string ReadLevel()
    {

        // Reads lastLevel from the JSON stored under the User preference. An empty save returns
        // "4", the same default used for the last scene name.
        string save = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.User).ToString();
        if (save == string.Empty)
        {
            return "4";
        }

        JsonData jd = JsonMapper.ToObject(save);
        string _lastLvl = jd["lastLevel"].ToString();

        return _lastLvl;
    }

    /// <summary>
    /// Asks Android's GoogleApiAvailability about the current Unity activity through JNI. A result
    /// of 0 is the success code, so any other status counts as unavailable.
    /// </summary>
    public bool IsPlayServicesAvailable()
    {
        AndroidJavaClass client = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
        AndroidJavaObject instance = client.CallStatic<AndroidJavaObject>("getInstance");

        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");

        int result = instance.Call<int>("isGooglePlayServicesAvailable", activity);
        return result == 0;
    }

    /// <summary>
    /// Posts ctr=user, act=version with the static user ID, then polls the result in a coroutine
    /// instead of blocking the frame.
    /// </summary>
    public void CheckAppVersionWebRequest()
    {
        Dictionary<string, string> d = new Dictionary<string, string>();
        d.Add("ctr", "user");
        d.Add("act", "version");
        d.Add("uID", User.StaticUserID);

        WebRequestResult result = WebRequestPost.StartSocketWebRequest(d, WebRequestPost.RouteType.NULL);
        StartCoroutine(CheckAppVersionWebRequestCoroutine(result));
    }

    /// <summary>
    /// Polls every WebRequestPost.WAIT seconds until the request finishes. "ERROR", or a server
    /// version newer than the local one, leaves versionChecked false. An empty reply counts as a
    /// pass.
    /// </summary>
    IEnumerator CheckAppVersionWebRequestCoroutine(WebRequestResult result)
    {
        while (!result.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }

        string resultText = result.resultString;
        if (resultText == "ERROR")
        {
            yield break;
        }

        if (resultText != string.Empty)
        {
            JsonData jd = JsonMapper.ToObject(resultText);
            string appVer = jd["data"]["appVersion"].ToString();
            bool isCorrectVer = CheckVersion(appVer);
            if (isCorrectVer == false)
            {
                yield break;
            }
        }

        versionChecked = true;
    }

    /// <summary>
    /// Compares the dot-separated numeric parts of the local and server versions left to right; the
    /// first part that differs decides. Only as many parts as the shorter string has are compared.
    /// Examples: "1.2.10" against "1.3" gives 2 &lt; 3, so false. "1.2" against "1.2.5" compares
    /// two equal parts, so true. Splitting keeps at most four parts, so "1.2.3.4.5" leaves "4.5" as
    /// the last part, and int.Parse throws on it.
    /// </summary>
    bool CheckVersion(string gameVersion)
    {
        string version = Application.version;
        int CNT = 4;

        string[] curArray = version.Split(new char[] { '.' }, CNT);
        string[] recevArray = gameVersion.Split(new char[] { '.' }, CNT);

        for (int i = 0; i < Mathf.Min(curArray.Length, recevArray.Length ); i++)
        {
            int curGameVersion = int.Parse(curArray[i]);
            int receiveGameVersion = int.Parse(recevArray[i]);
            if (curGameVersion > receiveGameVersion)
            {
                return true;
            }
            if (curGameVersion < receiveGameVersion)
            {
				Debug.LogError(false);
                return false;
            }
        }

        return true;
    }

    private void OpenNoInternetInPregame()
    {
        noInternetWindow.SetActive(true);
    }

    void OnDestroy()
    {
        NetworkManager.OnNoInternetFound -= OpenNoInternetInPregame;
    }

}
