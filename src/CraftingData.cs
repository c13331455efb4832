/*
 * Holds a Unity asset of craft recipes, each with input item ids and counts, one output sid and
 * count, a time and a required level.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Данные крафтов
/// </summary>
public class CraftingData : ScriptableObject
{
    public CraftData[] crafts;
    public CraftData GetCrafting(int ID)
    {
        // Indexes by array position, not by fid; an out-of-range ID throws
        // IndexOutOfRangeException.
        return crafts[ID];
    }

    [System.Serializable]
    public class CraftData
    {
        public int fid;
        public bool enabled;
        public List<int> itemsids;
        public List<int> itemcount;
        public int outsid;
        public int outcount;
        public int time;
        public string treasure;
        public int level;
    }
}
