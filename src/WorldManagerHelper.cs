/*
 * Buffers unit and zone changes per island and later merges them into WorldManager.instance.
 * AddToCurrentChanges and AddZoneToCurrentChanges fill the buffer, and MergeUnitData applies it
 * and then empties it. Zone entries share the buffer with units and are told apart by their key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CustomLogger;
public class WorldManagerHelper
{
    private Dictionary<string, Dictionary<string, UnitData>> currentUnitChanges = new Dictionary<string, Dictionary<string, UnitData>>();

    public void MergeUnitData()
    {

        foreach (string island in currentUnitChanges.Keys)
        {

            foreach (KeyValuePair<string, UnitData> unit in currentUnitChanges[island])
            {
                // Any key containing zone is treated as a zone entry, so unit ids must not contain
                // that text.
                if (!unit.Key.Contains("zone"))
                {
                    // Existing units are replaced, or removed when the change carries id 0. New
                    // units are added only with a nonzero id, which also becomes
                    // UnitsManager.instance.id, so after the loop it holds the id of the last unit
                    // added in iteration order.
                    if (WorldManager.instance.unitData[island].ContainsKey(unit.Key))
                    {
                        if(unit.Value.id != 0)
                            WorldManager.instance.unitData[island][unit.Key] = unit.Value;
                        else
                        {
                            CustomLogger.DebugLogger.Log(this,"[Error]:(unitWithId = 0):" + unit.Value.sid, CustomLogger.LogColor.red);
                            WorldManager.instance.unitData[island].Remove(unit.Key);
                        } 
                    }
                    else if (unit.Value.id != 0)
                    {
                        WorldManager.instance.unitData[island].Add(unit.Key, unit.Value);
                        UnitsManager.instance.id = unit.Value.id;
                    }
                    else
                    {
                        CustomLogger.DebugLogger.Log(this, "[Error]:(unitWithId = 0):" + unit.Value.sid, CustomLogger.LogColor.red);
                    }
                }
                else
                {
                    // Each zone maps its id, as a string, to the island; a zone already recorded
                    // keeps its first island.
                    if (WorldManager.instance.zonesData.ContainsKey("" + unit.Value.id) == false)
                    {
                        WorldManager.instance.zonesData.Add("" + unit.Value.id, island);
                    }
                }
            }
        }
        // The buffer is emptied after every merge, so each change is applied once.
        currentUnitChanges.Clear();
    }

    public void AddToCurrentChanges(string islandName,string id,UnitData uData)
    {
        // A second change for the same island and id overwrites the first, so only the latest one
        // reaches the merge.
        if (currentUnitChanges.ContainsKey(islandName) == true)
        {
            if(currentUnitChanges[islandName].ContainsKey(id) == true)
                currentUnitChanges[islandName][id] = uData;
            else currentUnitChanges[islandName].Add(id,uData);
        }
        else
        {
            Dictionary<string, UnitData> dic = new Dictionary<string, UnitData>();
            dic.Add(id, uData);
            currentUnitChanges.Add(islandName, dic);
        }
    }

    public void AddZoneToCurrentChanges(string zoneSid,string islandName)
    {
        UnitData data = new UnitData();
        // Int32.Parse throws on a non-numeric sid; for zoneSid 42 the entry is keyed zone42 with
        // id 42.
        data.id = Int32.Parse(zoneSid);
        if (currentUnitChanges.ContainsKey(islandName) == true)
        {
            
            // Unlike unit changes, this uses Add, which throws if the same zone is buffered twice
            // for one island before a merge.
            currentUnitChanges[islandName].Add("zone"+zoneSid, data);
        }
        else
        {
            Dictionary<string, UnitData> dic = new Dictionary<string, UnitData>();
            dic.Add("zone" + zoneSid, data);
            currentUnitChanges.Add(islandName, dic);
        }
    }

    /// <summary>
    /// Returns the live buffer, not a copy, so callers see and can change pending entries.
    /// </summary>
    public Dictionary<string, Dictionary<string, UnitData>> CurrentUnitChanges
    {
        get
        {
            return currentUnitChanges;
        }
    }
}
