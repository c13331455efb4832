using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using StateMachine;
using UnityEngine;
using UserSaveExtensions;

/// <summary>
/// The player's link to the game server and the social network. Requests that must reach the server
/// (unit syncs, the save push, floors data) wait in a queue and go out one by one while the device
/// has a network; each answer, "ERROR" too, goes to the request's handler. The social sign-in runs
/// through FacebookStateMachine: the player counts as signed in once it reaches FBComplete (the
/// profile and the friends list both arrived). Kept across scene loads.
/// </summary>
public class SocialNetworking : MonoBehaviour
{
    private static SocialNetworking _instance;

    // Seconds between two looks at the network while it is missing.
    private const float OFFLINE_WAIT = 5f;

    private readonly Queue<KeyValuePair<Action<string>, Dictionary<string, string>>> preSendRequests = new Queue<KeyValuePair<Action<string>, Dictionary<string, string>>>();
    private bool sending;

    /// <summary>
    /// Found in the scene, or made on first use.
    /// </summary>
    public static SocialNetworking instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<SocialNetworking>();
                if (!_instance)
                {
                    GameObject go = new GameObject("SocialNetworking");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<SocialNetworking>();
                }
            }
            return _instance;
        }
    }

    public string UserId
    {
        get { return User.StaticUserID; }
    }

    public string UserAka
    {
        get { return User.instance != null && !string.IsNullOrEmpty(User.instance.aka) ? User.instance.aka : PlayerPrefs.GetString("aka"); }
    }

    /// <summary>
    /// A photo's address the way the server keeps it (Base64 of its text).
    /// </summary>
    public static string EncodingPhotoLink(string link)
    {
        return WebRequestPost.EncodeBaseString(link);
    }

    public bool IsLoggedToFB()
    {
        return FacebookStateMachine.Instance.CurState == FacebookState.FBComplete;
    }

    /// <summary>
    /// Starts the sign-in: the SDK is initialised first when it is not yet. The sign-in itself is
    /// the service's: the machine waits at Init until the profile and the friends list arrive.
    /// </summary>
    public void ConnectToFB()
    {
        if (FB.IsInitialized)
            OnFBInit();
        else
            FB.Init(OnFBInit);
    }

    private void OnFBInit()
    {
        FB.ActivateApp();
        FacebookStateMachine.Instance.SetState(FacebookState.Init);
        if (!IsLoggedToFB())
            Debug.Log("SocialNetworking: the player is not signed in to the social network");
    }

    /// <summary>
    /// Each entry is a request and the handler of its answer; they are sent in the order added.
    /// </summary>
    public void AddToPreSendRequest(Dictionary<Action<string>, Dictionary<string, string>> requests)
    {
        foreach (KeyValuePair<Action<string>, Dictionary<string, string>> request in requests)
            preSendRequests.Enqueue(request);
        if (!sending)
            StartCoroutine(SendPreSendRequests());
    }

    private IEnumerator SendPreSendRequests()
    {
        sending = true;
        while (preSendRequests.Count > 0)
        {
            if (!NetworkManager.checkInternetQuick())
            {
                yield return new WaitForSeconds(OFFLINE_WAIT);
                continue;
            }
            KeyValuePair<Action<string>, Dictionary<string, string>> request = preSendRequests.Dequeue();
            WebRequestResult result = WebRequestPost.StartSocketWebRequest(request.Value, WebRequestPost.RouteType.NULL);
            while (!result.finish)
                yield return new WaitForSeconds(WebRequestPost.WAIT);
            if (request.Key != null)
                request.Key(result.resultString);
        }
        sending = false;
    }

    /// <summary>
    /// Records the live unit's current state in the world's save and sends it (else its loaded state)
    /// to the server's copy of the world.
    /// </summary>
    public void SyncUnit(string replaceId)
    {
        foreach (Unit live in FindObjectsOfType<Unit>())
            if (live.replace != null && live.replace.unitIsland != null && live.replace.id.ToString() == replaceId)
                WorldManager.instance.UpdateUnit(live.replace.unitIsland.name, live);
        UnitData unit = FindUnitData(WorldManager.instance.helper.CurrentUnitChanges, replaceId) ?? FindUnitData(WorldManager.instance.unitData, replaceId);
        if (unit == null)
        {
            Debug.LogWarning("SyncUnit: no unit " + replaceId + " in the world");
            return;
        }
        Dictionary<string, string> request = new Dictionary<string, string>
        {
            {"ctr", "sync"},
            {"act", "unit"},
            {"uID", UserId},
            {"wID", WorldManager.instance.currentWorldName},
            {"id", replaceId},
            {"unit", JsonConvert.SerializeObject(unit)}
        };
        AddToPreSendRequest(new Dictionary<Action<string>, Dictionary<string, string>> { { LogAnswer, request } });
    }

    private static UnitData FindUnitData(Dictionary<string, Dictionary<string, UnitData>> islands, string replaceId)
    {
        foreach (Dictionary<string, UnitData> units in islands.Values)
        {
            UnitData unit;
            if (units.TryGetValue(replaceId, out unit))
                return unit;
        }
        return null;
    }

    /// <summary>
    /// Sends the whole save in the server's layout, the one a pull of it gives back (see
    /// LoadUserSaveSingleton): every save entry at its server path, the synced prefs under user,
    /// and the open world under worlds.
    /// </summary>
    public void StartPushUserDataToServer()
    {
        if (SaveManager.instance == null)
        {
            Debug.LogWarning("StartPushUserDataToServer: no SaveManager in the scene");
            return;
        }
        JObject json = new JObject();
        foreach (UserSaveType type in Enum.GetValues(typeof(UserSaveType)))
            SetAtPath(json, type.GetServerPath(), JToken.FromObject(SaveManager.instance.GetObjectForSave(type) ?? string.Empty));
        foreach (PrefsTypes pref in PrefsData.GetSyncList())
            SetAtPath(json, "data/json/user/" + pref, JToken.FromObject(PrefsManager.GetObj(pref)));
        // The world as it stands: the units changed since the last merge join it first, as a load does.
        if (!WorldManager.instance.IsFriendWorld)
            WorldManager.instance.MergeUnitData();
        string world = PrefsManager.GetObj(PrefsTypes.SceneName).ToString();
        if (world != string.Empty)
        {
            foreach (KeyValuePair<string, JToken> pair in JObject.Parse(world))
                SetAtPath(json, "data/json/worlds/" + pair.Key, pair.Value);
        }

        Dictionary<string, string> request = new Dictionary<string, string>
        {
            {"ctr", "sync"},
            {"act", "push"},
            {"uID", UserId},
            {"aka", UserAka},
            {"json", json["data"]["json"].ToString(Formatting.None)}
        };
        AddToPreSendRequest(new Dictionary<Action<string>, Dictionary<string, string>> { { LogAnswer, request } });
    }

    private static void SetAtPath(JObject root, string path, JToken value)
    {
        string[] parts = path.Split('/');
        JObject node = root;
        for (int i = 0; i < parts.Length - 1; i++)
        {
            if (!(node[parts[i]] is JObject))
                node[parts[i]] = new JObject();
            node = (JObject)node[parts[i]];
        }
        node[parts[parts.Length - 1]] = value;
    }

    private static void LogAnswer(string answer)
    {
        if (answer == "ERROR")
            Debug.LogWarning("SocialNetworking: the server did not take the request");
    }
}
