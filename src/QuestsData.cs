/*
 * Stores quest definitions in allquests and resolves them by ID. GetQuest binary searches the
 * array, which expects it sorted ascending by ID, and then falls back to a logged linear scan.
 * GetMissionByID searches a quest's missions linearly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestsData : ScriptableObject
{

    [System.Serializable]
    public class quest_data
    {
        public int ID;
        public int parent;
        public List<int> childs;
        public int character;
        public List<int> dream;

        public Questtype questtype;

        public List<int> bonussid;
        public List<int> bonuscount;
        public string social;
        public bool tutorial;
        public string update;
        public bool enable;

        public DaylicsData.missiondata[] missions;

        /// <summary>
        /// Returns the first mission with this ID, or logs an error and returns null.
        /// </summary>
        public DaylicsData.missiondata GetMissionByID(int ID)
        {
            for (int i = 0; i < missions.Length; i++)
            {
                if (missions[i].ID == ID)
                {
                    return missions[i];
                }
            }

            Debug.LogError("No mission ID " + ID.ToString());
            return null;
        }

    }

    public class CompareCustomDataType : IComparer<quest_data>
    {
        public int Compare(quest_data x, quest_data y)
        {
            // A null quest sorts before any other, and a non-null x sorts after a null y.
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            if (x.ID == y.ID)
            {
                return 0;
            }
            return x.ID > y.ID ? 1 : -1;
        }

    }

    public int f1;

    public enum Questtype
    {
        Quest, Dialog, Secret, Other
    }

    [SerializeField]
    quest_data[] allquests;

    public quest_data GetQuest(int id)
    {

        quest_data TempObj = new quest_data();
        TempObj.ID = id;
        int index = System.Array.BinarySearch(allquests, TempObj, new CompareCustomDataType());
        if (index > -1)
        {
            return allquests[index];
        }
        else
        {
            // A binary-search miss can also come from an unsorted array, so the linear scan below
            // still finds the quest then; if that fails too, an empty quest_data with ID 0 is
            // returned instead of null.
            Debug.LogError("Quest " + id + " not found");

            for (int i = 0; i < allquests.Length; i++)
            {
                if (allquests[i].ID == id)
                    return allquests[i];
            }
            return new quest_data();
        }
    }

    public quest_data[] GetAllquest()
    {
        return allquests;
    }


}
