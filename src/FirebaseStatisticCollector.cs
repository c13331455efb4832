using UnityEngine;

/// <summary>
/// Reports the player's progress to the analytics service as events: each level reached and each
/// quest completed, while collecting is on. The analytics plug-in is not part of this build, so the
/// events are written to the log in the plug-in's event form (name, parameter, value).
/// </summary>
public class FirebaseStatisticCollector : IStatisticCollector
{
    private bool needCollect;

    public void Initialize()
    {
        User.UserLvlUp += OnLevelUp;
        QuestManager.QuestCompleteEvent += OnQuestComplete;
        StartCollect();
    }

    private void OnLevelUp(string level)
    {
        LogEvent("level_up", "level", level);
    }

    private void OnQuestComplete(object sender, QuestEventArgs args)
    {
        LogEvent("quest_complete", "quest_id", args.QuestID.ToString());
    }

    private void LogEvent(string name, string parameter, string value)
    {
        // Events that happen while collecting is stopped are dropped.
        if (!needCollect)
            return;
        Debug.Log("Analytics event " + name + " {" + parameter + ": " + value + "}");
    }

    public void StartCollect()
    {
        needCollect = true;
    }

    public void StopCollect()
    {
        needCollect = false;
    }
}
