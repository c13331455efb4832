/*
 * Holds a Unity asset of building definitions and wigwam requirements and looks them up by sid. A
 * building sid may appear several times, once per instance, so building lookups pair the sid with
 * an instance number.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuildingData : ScriptableObject
{
    [SerializeField]
    private List<buildingdata> buildings;
    [SerializeField]
    private List<TWigwamData> twagwams;

    [SerializeField]
    private UpdateData updateData;

    public int GetInstanceCount(int sid)
    {
        // Counts every entry that shares the sid, which is the number of instances defined for it;
        // an unknown sid gives 0.
        return buildings.Where(name => name.sid == sid).Count();
    }

    public buildingdata BuildingBySid(int sid, int instance = 1)
    {
        // Zero or negative instances are treated as the first, so BuildingBySid(5, 0) returns the
        // entry with sid 5 and instance 1, or null if there is none.
        if (instance <= 0)
            instance = 1;
        return buildings.FirstOrDefault(name => name.sid == sid && name.instance == instance);
    }

    public TWigwamData TwigwamBySid(int sid)
    {
        // Returns the first wigwam entry with this sid, or null.
        return twagwams.FirstOrDefault(name => name.sid == sid);
    }

    [System.Serializable]
    public class buildingdata
    {
        public int sid;
        public int maxlevel;
        public List<int> crafts;
        public int instance;
        public List<int> pricesid;
        public List<int> pricecount;
        public int neededLevel;
        public int skipprice;
        public int countonmap;

        public BuildingLevel[] levels;
    }

    [System.Serializable]
    public class BuildingLevel
    {
        public List<int> pricesid;
        public List<int> pricecount;
        public List<int> rewardsid;
        public List<int> rewardcount;
    }

    [System.Serializable]
    public class TWigwamData
    {
        public int sid;
        public List<int> requiredsid;
        public List<int> requiredcount;
    }
}
