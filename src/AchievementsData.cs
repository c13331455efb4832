/*
 * Holds a Unity asset of achievement entries, each with an enabled flag, target ids and an ordered
 * list of missions that carry a need value and bonus arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public class AchievementsData : ScriptableObject
{
    public AchievementItem[] achs;

    [Serializable]
    public class AchievementItem
    {
        public bool enabled;
        public List<int> targets;

        [SerializeField]
        private List<AchievementMission> missions;

        public AchievementItem() { }

        public AchievementMission GetMission(int id)
        {
            // Ids past the end log the id and fall back to the last mission, so with three
            // missions an id of 7 returns missions[2].
            if (id < missions.Count)
            {
                return missions[id];
            }
            else
            {
                Debug.Log("Achievment mission id = " + id);
                return missions[missions.Count - 1];
            }
        }
    }

    [Serializable]
    public class AchievementMission
    {
        public int need;
        public int[] bonussid;
        public int[] bonuscount;
    }


}
