/*
 * Maps zone string ids to map ids, Z offsets, move triggers and highlight views, all held in one
 * serialized array that is filled in the inspector. Every lookup is a linear scan with string
 * equality. A miss returns "0" for id lookups, or a lazily created empty default structure for
 * structure lookups. MoveToZone hands off to the zone's trigger, and InitHighlighters gives each
 * view its zone's numeric id, so zone sids are expected to parse as integers.
 */
using System;
using UnityEngine;


[Serializable]
public class IslandZoneManager {
    [Serializable]
    public class ZoneStructure {
        public string zoneSid;
        public string mapId;
        public IslandZoneTrigger islandZoneTrigger;
        public float zoneOffsetZ;
        public TerrainType terrainType;
        public CSHighlighterController ZoneView;
    }

    [SerializeField]
    private ZoneStructure[] zoneStructure;

    /// <summary>
    /// Created on first access and then reused, so every failed lookup returns this same instance
    /// with default field values, for example a zoneOffsetZ of 0.
    /// </summary>
    private ZoneStructure _defaulZone;
    public ZoneStructure defaultZone {
        get {
            if (_defaulZone == null) {
                _defaulZone = new ZoneStructure();
            }
            return _defaulZone;
        }
    }

    public int GetCount() {
        return zoneStructure.Length;
    }

    public float GetZoneOffsetZ(int zoneID) {
        // The numeric id is turned into its decimal string before matching, so zone 3 matches a
        // zoneSid of exactly "3" but not "03".
        ZoneStructure structure = GetZoneStructure(zoneID.ToString());
        float offset = structure == null ? defaultZone.zoneOffsetZ : structure.zoneOffsetZ;
        return offset;
    }

    public bool ContainsZoneId(string zoneSid) {
        for (int i = 0; i < zoneStructure.Length; i++) {
            if (zoneStructure[i].zoneSid == zoneSid) {
                return true;
            }
        }
        return false;       
    }

    /// <summary>
    /// Returns the mapId of the first entry whose zoneSid matches; with duplicates, later entries
    /// are never reached.
    /// </summary>
    public string GetMapId(string zoneSid) {
        for (int i = 0; i < zoneStructure.Length; i++) {
            if (zoneStructure[i].zoneSid == zoneSid) {
                return zoneStructure[i].mapId;
            }
        }
        return "0";
    }

    /// <summary>
    /// Reverse of GetMapId: first entry whose mapId matches, or "0" when none does.
    /// </summary>
    public string GetZoneSid(string mapId) {
        for (int i = 0; i < zoneStructure.Length; i++) {
            if (zoneStructure[i].mapId == mapId) {
                return zoneStructure[i].zoneSid;
            }
        }
        return "0";
    }

    /// <summary>
    /// Never returns null: an unknown id yields the shared defaultZone, whose trigger and view are
    /// null.
    /// </summary>
    public ZoneStructure GetZoneStructure(string zoneId) {
        for (int i = 0; i < zoneStructure.Length; i++) {
            string id = zoneStructure[i].zoneSid;
            if (id == zoneId) {
                return zoneStructure[i];
            }
        }
        return defaultZone;
    }

    public void MoveToZone(string zoneId) {
        // Unknown ids are ignored without logging; only a known zone with no trigger assigned logs
        // an error.
        if (ContainsZoneId(zoneId)) {
            ZoneStructure structure = GetZoneStructure(zoneId);
            if (structure != null) {
                IslandZoneTrigger trigger = structure.islandZoneTrigger;
                if (trigger != null) {
                    trigger.MoveToZone();
                }
                else {
                    Debug.LogError("Zone DONT contains island trigger " + zoneId);
                }
            }
            else {
                Debug.LogError("Zone structure DONT contains zone " + zoneId);
            }
        }
    }

    public int GetNearestZoneSid() {
		// Takes the first array entry as it stands; int.Parse throws FormatException if that sid
		// is not an integer string, and an empty array gives 0.
		if(zoneStructure.Length > 0){
			return int.Parse(zoneStructure[0].zoneSid);
		}
		return 0;
    }

    public void InitHighlighters() {
        // The loop variable shadows the field of the same name; zones without a view are skipped
        // before their sid is parsed.
        foreach (var zoneStructure in zoneStructure) {
            var viewController = zoneStructure.ZoneView;
            if (viewController == null) {
                continue;
            }

            int zoneSid = int.Parse(zoneStructure.zoneSid);
            viewController.InitHighlighter(zoneSid);
        }
    }
}
