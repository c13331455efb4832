/*
 * Holds treasure definitions with parallel sid, count and probability lists, found by name and
 * action type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TreasureData : ScriptableObject
{



    [System.Serializable]
    public class treasure_data
    {
        public string Name;

        public string actiontype;

        public List<int> sid;
        public List<int> count;
        public List<int> probability;

        public List<int> tryint;
        public int rcount;
    }

    [SerializeField]
    List<treasure_data> treasures;

    public treasure_data GetTresure(string ID, string ActionType = "")
    {
        // An empty action type defaults to the name, so a one-argument call matches only entries
        // whose actiontype equals their Name; with no match, null is returned.
        if (ActionType == string.Empty)
            ActionType = ID;

        return treasures.FirstOrDefault(obj => obj.Name.Equals(ID) && obj.actiontype.Equals(ActionType));      
    }
}
