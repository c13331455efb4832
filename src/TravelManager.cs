using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the player to another territory: the current one is saved, the territory's scene is
/// loaded (its name is the territory's sid), and OnTerritoryLoad tells the sid once it is open.
/// Kept across scene loads, so the load it starts outlives the scene it leaves.
/// </summary>
public class TravelManager : MonoBehaviour
{
    private static TravelManager _instance;

    public static event Action<string> OnTerritoryLoad;

    private bool traveling;

    public static TravelManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<TravelManager>();
                if (!_instance)
                {
                    GameObject go = new GameObject("TravelManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<TravelManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// A second call while a load runs is ignored. To the player's own island the visited friend
    /// is forgotten first.
    /// </summary>
    public void LoadTerritory(string territorySid, TravelType travelType)
    {
        if (traveling)
            return;
        if (travelType == TravelType.ToOwnIsland)
            FriendData.instance.ClearFriendData();
        App.instance.needChangeWorld = true;
        App.instance.SetChangeWorldName(territorySid);
        if (SaveManager.instance != null)
            SaveManager.instance.SaveUserData();
        StartCoroutine(Load(territorySid));
    }

    private IEnumerator Load(string territorySid)
    {
        traveling = true;
        AsyncOperation ao = SceneManager.LoadSceneAsync(territorySid);
        yield return ao;
        traveling = false;
        Action<string> handler = OnTerritoryLoad;
        if (handler != null)
            handler(territorySid);
    }
}
