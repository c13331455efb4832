/*
 * Holds Resource_Data records with a capacity, a treasure name and parallel output and requirement
 * sid/count lists. FindBySid binary searches UnitsData by sid, so the array must be sorted
 * ascending by sid. A miss logs and returns an empty record with sid 0 instead of null.
 */
using System.Collections.Generic;
using UnityEngine;
public class ResourceData : ScriptableObject
{
    [System.Serializable]
    public class Resource_Data
    {
        public int sid;
        public int capacity;
        public string treasure;
        public List<int> outsid;
        public List<int> outcount;

        public List<int> requiresid;
        public List<int> requirecount;

    }

    public class CompareCustomDataType : IComparer<Resource_Data>
    {
        public int Compare(Resource_Data x, Resource_Data y)
        {
            // A null y sorts before any record; otherwise records are ordered by sid.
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

    public Resource_Data[] UnitsData;
    public Resource_Data FindBySid(int sid)
    {
        Resource_Data tempData = new Resource_Data();
        tempData.sid = sid;
        int index = System.Array.BinarySearch(UnitsData, tempData, new CompareCustomDataType());
        if (index > -1)
        {
            return UnitsData[index];
        }
        else
        {

            Debug.Log("NotFind " + sid);
            return new Resource_Data();
        }
    }
}
