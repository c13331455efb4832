/*
 * Event argument types for quest and mission notifications, with MissionEventArgs adding a mission
 * id to the quest id, plus a static table of quest type codes stored as strings.
 */
using System;
using CustomLogger;
using UnityEngine;

using LitJson;

public class QuestEventArgs : EventArgs
{
    public int QuestID { get; set; }
    public GameObject Item { get; set; }
}

public class MissionEventArgs : QuestEventArgs
{
    public int MissionID { get; set; }
}

public static class QuestType
{
    public static string Quest = "0";
    public static string Message = "1";
    public static string StartMission = "2";
    public static string Reminder = "3";
    public static string EndMission = "4";
    public static string Secret = "5";
    public static string Story = "6";
    public static string Narrative = "7";
}
