/*
 * Holds many sid-keyed game tables in one asset: map objects, plants, animals, zones, wigwams,
 * collections, goldens, oracles, guests, and real-money and coin offers. Map objects in sidsdobj
 * are found by binary search, so that array must stay sorted ascending by sid; the other tables
 * are scanned and give the first match. Misses are logged through PaiLogger and return null,
 * except FindBySid, which returns an empty SidOnMapObject, and the LINQ lookups, which return null
 * without logging. A map object's _price reads DataUtility.buildingdata and UnitsManager to price
 * buildings by how many are already placed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UnityEngine.Events;

public class StorageList : ScriptableObject
{
    [System.Serializable]
    public class RealsData
    {
        /// <summary>
        /// The two string prices are parsed here. On a parse failure TryParse leaves the field at 0
        /// and an error is logged, but construction still completes.
        /// </summary>
        public RealsData(int sid,int _price,string _social,string _socialprice,string _extra)
        {
            Id = sid;
            price = _price;
            social = _social;
            if (!int.TryParse(_socialprice, out socialprice))
            {
                Debug.LogError("real " + sid.ToString() +" _socialprice:" + _socialprice);
               
            }

            if (!int.TryParse(_extra, out extra))
            {
                Debug.LogError("real " + sid.ToString() + " extra:" + _extra);
                
            }
            
        }
        public int Id;
        public int price;
        public string social;
        public int socialprice;
        public int extra;
    }



    [System.Serializable]
    public class GuestData
    {
        public int _sid;
        public int _actionsCount;
        public int _order;
        public List<int> _rewardSid;
        public List<int> _rewardCount;

        public GuestData()
        {
            _rewardSid = new List<int>();
            _rewardCount = new List<int>();
        }
    }

    [System.Serializable]
    public class OraculData
    {
        public int _sid;

        public List<int> _rewardSid;
        public List<int> _rewardCount;

        public OraculData()
        {
            _rewardSid = new List<int>();
            _rewardCount = new List<int>();
        }
    }

    [SerializeField]
    public SidOnMapObject[] sidsdobj;

    /// <summary>
    /// Cache for GetAllPlantSids. It has no SerializeField, so it starts empty when the asset
    /// loads.
    /// </summary>
    List<int> PlantSidsList = new List<int>();

    /// <summary>
    /// Parallel with collections_collections: index i of one list pairs with index i of the other.
    /// </summary>
    public List<int> collections_material;
    public List<int> collections_collections;

    public RealsData[] reals;
    public RealsData[] coins;


    [System.Serializable]
    public class PlantData
    {
        public int sid;
        public int leveltime;
        public int level;
        public List<int> outsid;
        public List<int> outcount;
    }

    [SerializeField]
    List<PlantData> plantsData;

    #region source_data
    /// <summary>
    /// outsid/outcount and animalfoodsid/animalfoodcount are parallel pairs, with one count per sid
    /// at the same index.
    /// </summary>
    [System.Serializable]
    public class AnimalData
    {
        public int sid;
        public int duration;
        public string treasure;
        public List<int> outsid;
        public List<int> outcount;

        public List<int> animalfoodsid;
        public List<int> animalfoodcount;
    }

    [SerializeField]
    List<AnimalData> animals;

    [System.Serializable]
    public class ZoneData
    {
        public int sid;
        public int island;
        public List<int> requiredsid;
        public List<int> requiredcount;
    }
    [SerializeField]
    List<ZoneData> zoneSid;


    [System.Serializable]
    public class WigwamData
    {
        public int sid;
        public int outs;
        public int[] receptlist;
        public int time;
        public int pest;
    }
    [SerializeField]
    List<WigwamData> wigwams;

    [System.Serializable]
    public class CollectionData
    {
        public int sid;
        public List<int> rewardsid;
        public List<int> rewardcount;
    }
    [SerializeField]
    List<CollectionData> colllections;


    [System.Serializable]
    public class GoldenData
    {
        public int sid;
        public int time;

        public GoldenData(int sid, int time)
        {
            this.sid = sid;
            this.time = time;
        }
    }
    [SerializeField]
    List<GoldenData> goldens;

    [SerializeField]
    List<OraculData> Oracul;
    public List<GuestData> Guests;

    [SerializeField]
    List<int> noDeletedSids;

    [SerializeField]
    List<int> mTypeEquals6;

    #endregion
    public List<int> GetAllPlantSids()
    {
        // The cache is rebuilt whenever it is empty, so with no plant data the scan repeats on
        // every call; once it is filled, later changes to plantsData are not picked up.
        if (PlantSidsList.Count == 0)
        {

            List<int> plantSids = new List<int>();

            for (int i = 0; i < plantsData.Count; i++)
            {
                plantSids.Add(plantsData[i].sid);
            }
            PlantSidsList = plantSids;
        }
        return PlantSidsList;
    }


    /// <summary>
    /// Returns the collection paired with the first occurrence of matSid, or 0 after logging.
    /// Example: materials {10, 20} and collections {3, 4} with matSid 20 gives 4.
    /// </summary>
    public int GetCollectionByMaterial(int matSid)
    {

        for (int i = 0; i < collections_material.Count; i++)
        {
            if (collections_material[i] == matSid)
            {
                return collections_collections[i];
            }
        }

        PaiLogger.AddLog("Not Found material" + matSid.ToString() + " in collections");
        return 0;
    }


    /// <summary>
    /// Binary search with a probe that carries only the sid; a miss logs and returns a fresh object
    /// with sid 0 and null strings.
    /// </summary>
    public SidOnMapObject FindBySid(int sid)
    {
        SidOnMapObject tempData = new SidOnMapObject();
        tempData.sid = sid;
        int index = System.Array.BinarySearch(sidsdobj, tempData, new CompareCustomDataType());
        if (index > -1)
        {
            return sidsdobj[index];
        }
        else
        {

            PaiLogger.AddLog("sid " + sid.ToString() + " not found in StorageList");

            return new SidOnMapObject();
        }
    }

    /// <summary>
    /// FirstOrDefault returns null when no animal has this sid, without logging.
    /// </summary>
    public AnimalData AnimalBySid(int sid)
    {
        return animals.FirstOrDefault(name => name.sid == sid);

    }

    public PlantData PlantBySid(int sid)
    {
        return plantsData.FirstOrDefault(name => name.sid == sid);
    }

    /// <summary>
    /// Returns the first matching zone's island, or 0 after logging when the sid is unknown.
    /// </summary>
    public int GetIslandforZone(int Sid)
    {
        for (int i = 0; i < zoneSid.Count; i++)
        {
            if (zoneSid[i].sid == Sid)
            {
                return zoneSid[i].island;
            }
        }

        PaiLogger.AddLog("No island for zone " + Sid.ToString());
        return 0;
    }

    /// <summary>
    /// Same scan as GetIslandforZone, but returns the whole record, or null on a miss.
    /// </summary>
    public ZoneData GetZone(int Sid)
    {
        for (int i = 0; i < zoneSid.Count; i++)
        {
            if (zoneSid[i].sid == Sid)
            {
                return zoneSid[i];
            }
        }

        PaiLogger.AddLog("No island for zone " + Sid.ToString());
        return null;
    }

    public CollectionData GetCollection(int Sid)
    {
        for (int i = 0; i < colllections.Count; i++)
        {
            if (colllections[i].sid == Sid)
            {
                return colllections[i];
            }
        }

        PaiLogger.AddLog("No colllections for zone " + Sid.ToString());
        return null;
    }
    public WigwamData GetWigwam(int Sid)
    {
        for (int i = 0; i < wigwams.Count; i++)
        {
            if (wigwams[i].sid == Sid)
            {
                return wigwams[i];
            }
        }

        PaiLogger.AddLog("No wigwams for zone " + Sid.ToString());
        return null;
    }
    public GoldenData GetGolden(int Sid)
    {
        for (int i = 0; i < goldens.Count; i++)
        {
            if (goldens[i].sid == Sid)
            {
                return goldens[i];
            }
        }

        PaiLogger.AddLog("No goldens for zone " + Sid.ToString());
        return null;
    }

    public OraculData GetOracle(int Sid)
    {
        for (int i = 0; i < Oracul.Count; i++)
        {
            if (Oracul[i]._sid == Sid)
            {
                return Oracul[i];
            }
        }

        PaiLogger.AddLog("No oracle for zone " + Sid.ToString());
        return null;
    }

    /// <summary>
    /// Guests is public and matched on _sid; a miss logs and returns null.
    /// </summary>
    public GuestData GetGuest(int Sid)
    {
        for (int i = 0; i < Guests.Count; i++)
        {
            if (Guests[i]._sid == Sid)
            {
                return Guests[i];
            }
        }

        PaiLogger.AddLog("No guest " + Sid.ToString());
        return null;
    }

    #region structs 


    [System.Serializable]
    public class SidOnMapObject
    {
        public int sid;
        public int width;
        public int height;
        public int capacity;
        public int order;
        public bool pricecurrencyGems;
        public int price;
        public int cost;
        public string type;

        public string preview;

        public bool visible;

        public string treasure;

        public int markettype;

        /// <summary>
        /// For building, twigwam and pharmacy types, the price is the first pricecount entry of the
        /// building record for the next instance to place; all other types use the stored price.
        /// </summary>
        public int _price
        {
            get
            {
                if (type == "building" || type == "twigwam" || type == "pharmacy")
                {
                    int instanceCount = DataUtility.buildingdata.GetInstanceCount(sid);
                    if (instanceCount > 1)
                    {
                        int placedCount = UnitsManager.instance.GetCount(sid);
                        // The next instance is one past the placed count, clamped to
                        // 1..instanceCount. Example: instanceCount 3 with 1 placed gives instance
                        // 2; with 5 placed it gives 3, so further copies keep the last price.
                        int nextInstanceIndex = Mathf.Clamp(placedCount + 1, 1, instanceCount);

                        return DataUtility.buildingdata.BuildingBySid(sid, nextInstanceIndex).pricecount[0];
                    }
                    else
                        return DataUtility.buildingdata.BuildingBySid(sid, 1).pricecount[0];
                }
                else
                    return price;
            }
            // Writes the stored price, which the getter ignores for the building-like types above.
            set
            {
                price = value;
            }
        }
    }

    #endregion

    public class CompareCustomDataType : IComparer<SidOnMapObject>
    {
        public int Compare(SidOnMapObject x, SidOnMapObject y)
        {
            // A null y sorts before any object; otherwise objects are ordered by sid, the order
            // FindBySid depends on.
            if (y == null)
            {
                return 1;
            }
            if (x.sid == y.sid)
            {
                return 0;
            }
            return x.sid > y.sid ? 1 : -1;
        }

    }
}
