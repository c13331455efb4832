/*
 * Holds a Unity asset of daily bonus entries, each a sid and a count, read by a zero-based day
 * index.
 */
using UnityEngine;
using System;
/// <summary>
/// Данные ежедневных бонусов
/// </summary>
public class EveryDayData : ScriptableObject
{
    [SerializeField]
    private DayData[] DayDatas;

    public DayData GetDay(int day)
    {
        // Only days 0 to 4 are accepted; any other value logs an error and returns null.
        if (day >= 0 && day < 5)
        {
            return DayDatas[day];
        }
        else
        {
            Debug.LogError("EverydayBonus error " + day);
            return null;
        }
    }



    [Serializable]
    public class DayData
    {
        public int sid;
        public int count;

    }
}
