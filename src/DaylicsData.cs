/*
 * Holds a Unity asset of daily quest stages, each with its missions and its own bonus lists.
 * GetStage takes a one-based stage number, and GetMission then finds a mission inside that stage
 * by its ID. Both log an error and return null when nothing matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Daylics quests data
/// </summary>
public class DaylicsData : ScriptableObject
{
    [SerializeField]
    private stageday[] stages;
    public DaylicsData() { }
    public stageday GetStage(int _stage)
    {
        // Stage numbers are one-based, but only 1 to 3 pass the range check: stage 1 reads
        // stages[0], while stage 4 logs 3 and returns null.
        int stageId = _stage - 1;
        if (stageId >= 0 && stageId < 3)
        {
            return stages[stageId];
        }
        else
        {
            Debug.LogError("Stage = " + stageId);
            return null;
        }
    }
    public int MaxStage()
    {
        // Reports the number of stages stored in the asset.
        return stages.Length;
    }
    [Serializable]
    public class stageday
    {
        [SerializeField]
        private missiondata[] missions;
        public List<int> bonussid;
        public List<int> bonuscount;
        public stageday() { }
        public missiondata GetMission(int mId)
        {
            // A linear search that returns the first mission with this ID.
            for (int i = 0; i < missions.Length; i++)
            {
                if (missions[i].ID == mId)
                {
                    return missions[i];
                }
            }
            Debug.LogError("daylic mission = " + mId);
            return null;
        }
        public missiondata[] GetAllMission()
        {
            // Returns the stored array itself, so changes made by a caller reach the asset's data.
            return missions;
        }
    }
    [Serializable]
    public class missiondata
    {
        public int ID;
        public int levelStart;
        public int levelFinish;
        public string controller;
        public string _event;
        public int need;
        public int find;
        public List<int> target;
        public List<int> map;
        public List<int> bonussid;
        public List<int> bonuscount;
        public int skip;
        public bool score;
    }
}
