using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds the player's data from the save for the open scene: tutorial flag, unit ids, open zones,
/// heroes and slaves, port and hold levels, and the server's and a visited friend's data.
/// </summary>
public class UserController : MonoBehaviour
{
    private static UserController _instance;

    public bool isTutorial;
    // The last unit id given out; new units take the next one.
    public long id;
    public int portLevel;
    public int backPackLevel;
    public List<int> openZones = new List<int>();

    // The friend whose world is open, with the friend's data as the server sent it.
    public string friendID = string.Empty;
    public JsonData friendJsonFile;
    // The player's own data as the server keeps it ("user", "worlds", ...).
    public JsonData serverUserJsonFile;

    public Dictionary<int, Hero> heros = new Dictionary<int, Hero>();
    public Dictionary<int, Hero> slaves = new Dictionary<int, Hero>();
    public Dictionary<int, Hero> freeHero = new Dictionary<int, Hero>();

    // Units converted from the old island format.
    public Dictionary<string, UnitData> unitData = new Dictionary<string, UnitData>();
    public Dictionary<string, object> userData = new Dictionary<string, object>();

    public event EventHandler<UserClickResourceEventArgs> UserClickResource;

    private OpenCharacters openCharacters;

    public static UserController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UserController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The user's save as parsed for this scene.
    /// </summary>
    public JsonData userJsonFile
    {
        get { return SceneGameData.instance != null ? SceneGameData.instance.userJsonFile : null; }
    }

    public Island[] Islands
    {
        get { return FindObjectsOfType<Island>(); }
    }

    private OpenCharacters Characters
    {
        get
        {
            if (openCharacters == null)
            {
                openCharacters = new OpenCharacters();
                openCharacters.LoadCharactersFromSave();
            }
            return openCharacters;
        }
    }

    void Start()
    {
        // The save is parsed in LoadManager's Awake.
        JsonData save = userJsonFile;
        if (save != null && save.IsObject && save.Keys.Contains("holdLevel"))
        {
            backPackLevel = int.Parse(save["holdLevel"].ToString());
        }
    }

    public void AddOpenCharacter(int sid)
    {
        if (!Characters.CheckKey(sid))
        {
            Characters.AddOpenCharacter(sid);
        }
    }

    /// <summary>
    /// The open characters for the save, as OpenCharacters.saveData puts them in userData.
    /// </summary>
    public object GetCharactersToSave()
    {
        userData.Remove(OpenCharacters.jsonName);
        Characters.saveData();
        return userData[OpenCharacters.jsonName];
    }

    /// <summary>
    /// Marks the hero busy in the instance with this sid, or free again (false, 0).
    /// </summary>
    public void SetBusy(int sid, bool busy, int instanceSid)
    {
        Characters.SetBusy(sid, busy, instanceSid);
    }

    /// <summary>
    /// The heroes busy in the instance with this sid.
    /// </summary>
    public List<int> getSidsFromInstance(int instanceSid)
    {
        return Characters.getSidsFromInstance(instanceSid);
    }
}
