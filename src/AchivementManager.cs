using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's achievement progress: id to (stage, count). The game's actions (controller and
/// event, as quests count them) are mapped to achievement ids by AchIndexData. A stage is done
/// when its count reaches the mission's need; its reward is then taken (TakeReward), which opens
/// the next stage. Each achievement has MAX_STAGE stages.
/// </summary>
public class AchivementManager
{
    public const int MAX_STAGE = 3;

    public static event Action<string> OnUnblockAchivement;

    static AchivementManager _instance;
    public static AchivementManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new AchivementManager();
            return _instance;
        }
    }

    public Dictionary<int, AchivementItemData> achivements = new Dictionary<int, AchivementItemData>();
    // Achievements whose ready stage was announced, so each is announced once.
    HashSet<int> announced = new HashSet<int>();

    /// <summary>
    /// Reads the saved progress ({"id": {"stage": s, "count": c}}) and starts every enabled
    /// achievement the save lacks at stage 0.
    /// </summary>
    public void LoadAchivements()
    {
        achivements = new Dictionary<int, AchivementItemData>();
        announced.Clear();
        JsonData save = SceneGameData.instance.userJsonFile;
        if (save.Keys.Contains("achivements") && save["achivements"] != null && save["achivements"].IsObject)
        {
            JsonData saved = save["achivements"];
            foreach (string key in saved.Keys)
                achivements[int.Parse(key)] = new AchivementItemData(int.Parse(saved[key]["stage"].ToString()), int.Parse(saved[key]["count"].ToString()));
        }
        AchievementsData.AchievementItem[] achs = DataUtility.achData.achs;
        for (int id = 0; id < achs.Length; id++)
        {
            if (achs[id] != null && achs[id].enabled && !achivements.ContainsKey(id))
                achivements.Add(id, new AchivementItemData(0, 0));
        }
        foreach (var pair in achivements)
            if (IsRewardReady(pair.Key))
                announced.Add(pair.Key);
    }

    /// <summary>
    /// Counts an action for the achievements that listen to it. An achievement with targets counts
    /// only a listed sid (sid 0 counts for any).
    /// </summary>
    public void CheckAction(string controller, string action, int sid = 0, int count = 1)
    {
        AchIndexData.Qcontroller index = ScriptableObjectManager.Instance.GetData<AchIndexData>().GetController(controller);
        AchIndexData.Qevent ev = index != null ? index.GetEvent(action) : null;
        if (ev == null || ev.qsid == null)
            return;
        foreach (int id in ev.qsid)
        {
            AchievementsData.AchievementItem ach = GetAch(id);
            AchivementItemData progress;
            if (ach == null || !ach.enabled || !achivements.TryGetValue(id, out progress) || progress.stage >= MAX_STAGE)
                continue;
            if (sid != 0 && ach.targets != null && ach.targets.Count > 0 && !ach.targets.Contains(sid))
                continue;
            progress.count += count;
        }
        CheckAchivementComplete();
    }

    /// <summary>
    /// Announces (OnUnblockAchivement, with the id) each achievement whose stage became ready.
    /// </summary>
    public void CheckAchivementComplete()
    {
        foreach (var pair in achivements)
        {
            if (IsRewardReady(pair.Key) && announced.Add(pair.Key) && OnUnblockAchivement != null)
                OnUnblockAchivement(pair.Key.ToString());
        }
    }

    public bool IsRewardReady(int id)
    {
        AchievementsData.AchievementItem ach = GetAch(id);
        AchivementItemData progress;
        if (ach == null || !achivements.TryGetValue(id, out progress) || progress.stage >= MAX_STAGE)
            return false;
        return progress.count >= ach.GetMission(progress.stage).need;
    }

    /// <summary>
    /// Puts the ready stage's bonus in the stock and opens the next stage; the count carries on.
    /// Returns the bonus, empty when no stage is ready.
    /// </summary>
    public Dictionary<int, int> TakeReward(int id)
    {
        Dictionary<int, int> bonus = new Dictionary<int, int>();
        if (!IsRewardReady(id))
            return bonus;
        AchivementItemData progress = achivements[id];
        AchievementsData.AchievementMission mission = GetAch(id).GetMission(progress.stage);
        for (int i = 0; i < mission.bonussid.Length; i++)
            bonus[mission.bonussid[i]] = mission.bonuscount[i];
        Stock.instance.AddAll(bonus);
        progress.stage++;
        announced.Remove(id);
        CheckAchivementComplete();
        return bonus;
    }

    static AchievementsData.AchievementItem GetAch(int id)
    {
        AchievementsData.AchievementItem[] achs = DataUtility.achData.achs;
        return id >= 0 && id < achs.Length ? achs[id] : null;
    }
}
