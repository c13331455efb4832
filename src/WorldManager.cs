using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the open world: its name and state, its units per island, its open zones. The world save
/// is {"&lt;world&gt;": {"units": {"&lt;id&gt;": {unit, "island": name}}, "zones": {"&lt;zone&gt;": island}}}, as
/// the server keeps it; a friend's world comes from UserController.friendJsonFile. Changes made in
/// play are buffered in the helper, saved as CurrentSceneChanges and merged into the world save on the
/// next load or when the player travels.
/// </summary>
public class WorldManager : MonoBehaviour
{
    private static WorldManager _instance;

    public WorldState worldState = WorldState.NONE;
    public string currentWorldName = string.Empty;
    public Island currentIsland;

    // island name -> unit id -> unit
    public Dictionary<string, Dictionary<string, UnitData>> unitData = new Dictionary<string, Dictionary<string, UnitData>>();
    // zone sid -> island name of every opened zone
    public Dictionary<string, string> zonesData = new Dictionary<string, string>();

    public WorldManagerHelper helper = new WorldManagerHelper();

    public static WorldManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WorldManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The zones the player has opened, kept with the user's data.
    /// </summary>
    public List<int> openZones
    {
        get { return UserController.instance.openZones; }
    }

    public bool IsFriendWorld { get { return worldState == WorldState.FRIEND_WORLD; } }

    public bool IsTutorial { get { return worldState == WorldState.TUTORIAL; } }

    public bool IsMainWorld { get { return worldState == WorldState.MAIN_WORLD; } }

    public bool IsCurrentTerritory(string worldName)
    {
        return currentWorldName == worldName;
    }

    /// <summary>
    /// Reads the open scene's world: from the friend's data when visiting one, otherwise from the
    /// player's save (SceneGameData) with the open zones and the changes not merged yet.
    /// </summary>
    public void LoadWorld()
    {
        currentWorldName = SceneManager.GetActiveScene().name;
        unitData = new Dictionary<string, Dictionary<string, UnitData>>();
        zonesData = new Dictionary<string, string>();

        UserController user = UserController.instance;
        bool friendWorld = !string.IsNullOrEmpty(user.friendID) && user.friendJsonFile != null;
        JsonData worlds = friendWorld ? user.friendJsonFile["data"]["json"]["worlds"] : SceneGameData.instance.userCurrentWorldFile;
        worldState = friendWorld ? WorldState.FRIEND_WORLD : WorldState.MAIN_WORLD;

        if (worlds != null && worlds.IsObject && worlds.Keys.Contains(currentWorldName))
        {
            ReadWorld(worlds[currentWorldName]);
        }

        if (friendWorld)
            return;

        // New units take the ids after the highest one the world and its saved changes hold.
        foreach (var island in unitData.Values)
            foreach (string id in island.Keys)
                KeepHighestId(user, id);

        user.openZones.Clear();
        JsonData zones = SceneGameData.instance.userJsonFile.Keys.Contains("openZones") ? SceneGameData.instance.userJsonFile["openZones"] : null;
        if (zones != null && zones.IsArray)
        {
            for (int i = 0; i < zones.Count; i++)
            {
                user.openZones.Add(int.Parse(zones[i].ToString()));
            }
        }

        // Changes saved before the last quit; LoadManager merges them once the rest is loaded.
        string changes = PrefsManager.GetObj(PrefsTypes.CurrentSceneChanges).ToString();
        if (changes != string.Empty)
        {
            var saved = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, UnitData>>>(changes);
            foreach (var island in saved)
            {
                foreach (var unit in island.Value)
                {
                    helper.AddToCurrentChanges(island.Key, unit.Key, unit.Value);
                    KeepHighestId(user, unit.Key);
                }
            }
        }
    }

    private static void KeepHighestId(UserController user, string id)
    {
        long value;
        if (long.TryParse(id, out value) && value > user.id)
            user.id = value;
    }

    private void ReadWorld(JsonData world)
    {
        if (world.Keys.Contains("units"))
        {
            foreach (string id in world["units"].Keys)
            {
                JsonData unit = world["units"][id];
                string island = unit.Keys.Contains("island") ? unit["island"].ToString() : string.Empty;
                if (!unitData.ContainsKey(island))
                    unitData.Add(island, new Dictionary<string, UnitData>());
                unitData[island][id] = JsonConvert.DeserializeObject<UnitData>(unit.ToJson());
            }
        }

        if (world.Keys.Contains("zones"))
        {
            foreach (string zone in world["zones"].Keys)
            {
                zonesData[zone] = world["zones"][zone].ToString();
            }
        }
    }

    /// <summary>
    /// Applies the buffered changes to the world's units and zones. The merged world becomes the
    /// world's save (the open scene's SceneName prefs, which the next load reads and a push sends), so
    /// the buffered changes are done with.
    /// </summary>
    public void MergeUnitData()
    {
        foreach (string island in helper.CurrentUnitChanges.Keys)
        {
            if (!unitData.ContainsKey(island))
                unitData.Add(island, new Dictionary<string, UnitData>());
        }
        helper.MergeUnitData();

        string saved = PrefsManager.GetObj(PrefsTypes.SceneName).ToString();
        JObject worlds = saved == string.Empty ? new JObject() : JObject.Parse(saved);
        JObject world = worlds[currentWorldName] as JObject ?? new JObject();
        JObject units = new JObject();
        foreach (KeyValuePair<string, Dictionary<string, UnitData>> island in unitData)
        {
            foreach (KeyValuePair<string, UnitData> unit in island.Value)
            {
                JObject json = JObject.FromObject(unit.Value);
                json["island"] = island.Key;
                units[unit.Key] = json;
            }
        }
        world["units"] = units;
        world["zones"] = JObject.FromObject(zonesData);
        worlds[currentWorldName] = world;
        PrefsManager.SetObj(PrefsTypes.SceneName, worlds.ToString(Formatting.None));
        PrefsManager.SetObj(PrefsTypes.CurrentSceneChanges, string.Empty);
    }

    /// <summary>
    /// Records the unit's current state as a change of its island. A friend's world is not the
    /// player's to change.
    /// </summary>
    public void UpdateUnit(string islandName, Unit unit)
    {
        if (IsFriendWorld)
            return;

        if (unit.unitData == null)
        {
            unit.unitData = new UnitData();
            unit.unitData.id = unit.replace.id;
        }

        UnitData data = unit.unitData;
        data.sid = unit.sid;
        data.level = unit.unitLevel;
        data.capacity = unit.capacity;
        data.crafted = unit.crafted;
        data.upgrade = unit.upgrade;
        data.formulaId = unit.formulaId;
        data.x = (int)unit.replace.positionInGrid.x;
        data.z = (int)unit.replace.positionInGrid.y;

        helper.AddToCurrentChanges(islandName, data.id.ToString(), data);
    }

    /// <summary>
    /// Takes the unit out of the world: a change with id 0 removes it on merge.
    /// </summary>
    public void DestroyUnit(Replace replace)
    {
        if (IsFriendWorld)
            return;

        UnitData removed = new UnitData();
        helper.AddToCurrentChanges(replace.unitIsland.name, replace.id.ToString(), removed);
    }
}
