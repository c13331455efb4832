/*
 * Holds two sid-keyed tables in a ScriptableObject asset: MaterialSearch entries that carry search
 * stages, and matproductor entries that pair a material sid with a material type and a list of
 * productor ids. Lookups use List.BinarySearch with the sid comparers, so both serialized lists
 * must stay sorted ascending by sid for matches to be found. A miss returns a fresh placeholder
 * with sid 0 rather than null, so callers check the result's fields. FindBySidNotSorted scans the
 * productor list linearly when its order is not known.
 */
using System.Collections.Generic;
using UnityEngine;
public class MaterialProductorsData : ScriptableObject
{
    [SerializeField]
    List<MaterialHelp> MaterialSearch;

    [SerializeField]
    List<matproductor> materialsProductors;

    [SerializeField]
    public List<int> _freeMaterials = new List<int>();


   /// <summary>
   /// True only when the found entry has at least one stage; the miss placeholder has null stages,
   /// so an unknown sid gives false.
   /// </summary>
   public bool SearchHasSid(int sid)
   {
       if (SearchBySid(sid).stages != null && SearchBySid(sid).stages.Length > 0 )
           return true;
       else
           return false;


   }
    public MaterialHelp SearchBySid(int sid)
    {
        
        // BinarySearch compares elements of the list type, so a probe carrying only the sid stands
        // in for the wanted entry.
        MaterialHelp TempObj = new MaterialHelp(sid);
        int index = MaterialSearch.BinarySearch(TempObj, new CompareMaterialHelp());


        
        // On a miss BinarySearch returns the negative complement of the insertion point, so any
        // non-negative index is an exact sid match.
        if (index > -1)
        {
            return MaterialSearch[index];
        }
        else
        {
            return new MaterialHelp(0);
        }
    }
    [System.Serializable]
    public class MaterialHelp
    {
        public MaterialHelp(int _sid)
        {
            name = _sid.ToString();
            sid = _sid;
            stages = null;
        }
        public string name;
        public int sid;
        public SearchStage[] stages;
    }

    /// <summary>
    /// Orders entries by sid ascending, and a null y sorts before any x.
    /// </summary>
    public class CompareMaterialHelp : IComparer<MaterialHelp>
    {
        public int Compare(MaterialHelp x, MaterialHelp y)
        {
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



    /// <summary>
    /// Returns the first entry with this sid whatever the list order, unlike FindBySid.
    /// </summary>
    public matproductor FindBySidNotSorted(int sid)
    {
        for (int i = 0; i < materialsProductors.Count; i++)
        {
            if (materialsProductors[i].sid == sid)
            {
                return materialsProductors[i];
            }
        }
        return new matproductor(0);
    }


    public matproductor FindBySid(int sid)
    {

        matproductor TempObj = new matproductor(sid);
        int index = materialsProductors.BinarySearch(TempObj, new CompareCustomDataType());

        if (index > -1)
        {
            return materialsProductors[index];
        }
        else
        {
            return new matproductor(0);
        }
    }

    bool ContainSidNotSorted(int sid)
    {
        bool exist = false;
        for (int i = 0; i < materialsProductors.Count; i++)
        {
            if (materialsProductors[i].sid == sid)
            {
                exist = true;
            }
        }
        return exist;
    }

    public bool Contain(int sid)
    {
        matproductor TempObj = new matproductor(sid);
        int index = materialsProductors.BinarySearch(TempObj, new CompareCustomDataType());

        if (index > -1)
            return true;
        else
            return false;
    }

    [System.Serializable]
    public class matproductor
    {
        public int sid;
        public int materialtype;
        public List<int> productors;


        /// <summary>
        /// materialtype stays 0 and productors starts empty, so a sid 0 instance can serve as the
        /// miss placeholder.
        /// </summary>
        public matproductor(int _sid)
        {

            if (sid == 1)
            {
                Debug.LogError("1");
            }
            sid = _sid;
            productors = new List<int>();
        }
    }

    public class CompareCustomDataType : IComparer<matproductor>
    {

        public int Compare(matproductor x, matproductor y)
        {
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
