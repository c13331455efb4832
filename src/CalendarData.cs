/*
 * Holds a Unity asset listing calendar months, each with a reward, a skip value, a title, a
 * background view name and per-day arrays of ids and counts.
 */
using System;
using UnityEngine;
/// <summary>
/// Календарь
/// </summary>
public class CalendarData : ScriptableObject
{
    public MonthData[] DataData;

    [Serializable]
    public class MonthData
    {
        public int reward;
        public int skip;
        public string title;
        public string backview;
        public int[] daysid;
        public int[] daycount;

    }
}
