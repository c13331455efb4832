/*
 * Holds a Unity asset with one entry per player level, giving experience, energy, jam, bonus and
 * extra reward ids with counts, and the sids that the level opens.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Уровни игрока
/// </summary>
public class LevelList : ScriptableObject
{
    public levelData[] LevelsData;
    [System.Serializable]
    public class levelData
    {
        public int experience;
        public int energy;
        public int jam;
        public List<int> bonus_sid;
        public List<int> bonus_count;
        public int[] extra_sid;
        public int[] extra_count;
        public List<int> openSids;
    }

}
