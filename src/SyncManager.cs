/*
 * Handles the choice between the local save and saves stored on the server. OpenSyncWindow parses
 * the server reply. If the reply lists no users, it keeps the current save; otherwise it writes
 * the reply to a file and queues the sync window with the user list. LoadAnotherSave requests a
 * chosen save by device id, polls until the request finishes, then stores and loads the result.
 */
using LitJson;
using SaveManagerNamespace;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SyncManager : MonoBehaviour
{
    private static SyncManager _instance;
    public static SyncManager instance
    {
        get
        {
            // The instance is found on first use. FindObjectOfType returns null if no SyncManager
            // is in the scene, and the lookup is repeated on each access until one is found.
            if (_instance == null)
                _instance = FindObjectOfType<SyncManager>();
            return _instance;
        }
    }

    public void OpenSyncWindow(string serverInfo)
    {
        JsonData jd = JsonMapper.ToObject(serverInfo);
        JsonData users = jd["data"]["users"];
        if (users.Count <= 0)
        {
            ChooseCurrentVersion();
            return;
        }
        Hashtable args = new Hashtable();
        args.Add("data", users);
        App.WriteFile("TempFromFB", serverInfo);
        Debug.LogError("Open GameSyncWindow");
        WindowManager.instance.AddWindowToQueue<GameSyncWindow>(WindowPriority.Normal, args);
    }

    public void ChooseCurrentVersion()
    {
        PrefsManager.SetObj(PrefsTypes.NeedSyncSave, 1);
        SocialNetworking.instance.StartPushUserDataToServer();
    }

    public void LoadAnotherSave(string devId)
    {
        LoadAnotherSaveWebRequest(devId);
    }

    private void LoadAnotherSaveWebRequest(string devID)
    {
        Debug.Log("LoadAnotherSaveWebRequest");
        Debug.Log("set first start");
        // NeedFirstStart is set to 1 before the request is sent, whatever the request's outcome.
        TimeTraveler.instance.NeedFirstStart = 1;
        var result = WebRequestPost.StartSocketWebRequest(new Dictionary<string, string>() { { "ctr", "sync" }, { "act", "pop" }, { "uID", devID } });
        StartCoroutine(LoadAnotherSaveWebRequestCoro(result, null));
    }

    private IEnumerator LoadAnotherSaveWebRequestCoro(WebRequestResult res, Hashtable h)
    {
        while (!res.finish)
        {
            // Polls the result every WebRequestPost.WAIT seconds until it reports finish.
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        LoadAnotherSave_RequestComplete(null, res, h);
    }

    private void LoadAnotherSave_RequestComplete(object sender, WebRequestResult e, Hashtable h)
    {
        string data = e.resultString;
        if (data != string.Empty)
        {
            App.WriteFile("PLAYERS_SAVE", data);
            // Only a reply containing json is loaded. Otherwise, the ban value in the current
            // server user file, not in this reply, decides whether all prefs are deleted and scene
            // 4 is loaded.
            if (data.Contains("json"))
            {
                App.WriteFile("SYNC_USER", data);
                LoadUserSaveSingleton.Instance.Load(data);
            }
            else if (UserController.instance.serverUserJsonFile["user"].Keys.Contains("ban") && int.Parse(UserController.instance.serverUserJsonFile["user"]["ban"].ToString()) > 0)
            {
                LoadUserSaveSingleton.DeleteAllPrefs();
                SceneManager.LoadScene("4");
                return;
            }
        }
        else
        {
            Debug.LogError("Error LoadSave:" + data);
        }
    }
}
