/*
 * Holds a Unity asset of floor definitions with stage levels, stage treasures and lists of kicks
 * for the player and for friends, which GetFloorBySid finds by sid.
 */
using UnityEngine;
using System.Collections.Generic;
public class FloorsData : ScriptableObject
{
    public List<FloorData> floorsdata;
    [SerializeField]
    private UpdateData updateData;

    public FloorData GetFloorBySid(int _sid)
    {
        // A linear scan that returns the first floor with a matching sid, or null.
        foreach (FloorData fd in floorsdata)
        {
            if (fd.sid == _sid)
                return fd;
        }
        return null;
    }

    public enum KickType
    {
        None,
        Energy,
        Donate,
        Storage
    }
    [System.Serializable]
    public class KickData
    {
        public int sid;
        public int count;
        public KickType TypeOfKick;
        public string treasure;
    }
    [System.Serializable]
    public class FloorData
    {
        public int sid;
        public List<int> stageLevel;
        public List<string> stageTreasure;
        public List<KickData> myKick;
        public List<KickData> friendKick;
    }

}
