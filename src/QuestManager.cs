/*
 * Tracks the player's quest progress. LoadQuests rebuilds open and finished quests from the saved
 * user JSON. CheckAction receives gameplay actions as controller/event/target triples:
 * GetAppropriateQuests narrows them to open quests indexed under that controller and event, and
 * GetChengedQuests raises the matching mission counters. The CheckQuestComplete coroutine then
 * marks satisfied missions, finishes quests, adds or removes bonus items and opens child quests
 * through OpenChildQuests. openQuests holds unfinished quests and questDataDictionary holds every
 * known quest, both sharing the same QuestItemData objects; openQuests is only created by
 * LoadQuests, so that call has to come before quests are opened or completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using LitJson;
using SaveManagerNamespace;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference filled lazily by the instance getter.
    /// </summary>
    private static QuestManager _instance;

    public int needSellFromQuestCount;
    /// <summary>
    /// Quests still in progress, keyed by quest id as a string; CheckQuestComplete removes an entry
    /// once the quest is finished.
    /// </summary>
    public Dictionary<string, QuestItemData> openQuests;
    [SerializeField]
    private string needOpenQuest;
    /// <summary>
    /// Index of quest ids per controller and event, used to find candidate quests for an action.
    /// </summary>
    private QuestIndexData questsData;
    /// <summary>
    /// Quest definitions (type, missions, parent, children, bonuses) looked up by id.
    /// </summary>
    private QuestsData questsObj;
    /// <summary>
    /// Chapter number read from the save's openedChapter field and returned by
    /// GetChapterDataToSave.
    /// </summary>
    private int openedChapter;
    /// <summary>
    /// Every loaded or opened quest, finished or not, keyed by id string; IsQuestPassed reads
    /// finish times from here.
    /// </summary>
    public Dictionary<string, QuestItemData> questDataDictionary = new Dictionary<string, QuestItemData>();
    [SerializeField]
    private List<int> newUpdateQuestsID = new List<int>();

    public static QuestManager instance
    {
        get
        {
            // A found instance is cached, so later calls skip the scene search.
            if (_instance == null)
            {
                _instance = FindObjectOfType<QuestManager>();
            }
            return _instance;
        }
    }

    public event EventHandler<MissionEventArgs> MissionCompleteEvent;
    /// <summary>
    /// Static, so listeners subscribe on the type itself rather than on the instance.
    /// </summary>
    public static event EventHandler<QuestEventArgs> QuestCompleteEvent;
    public event EventHandler<QuestEventArgs> NoneMissionsQuestAddEvent;
    public event EventHandler<QuestEventArgs> NoneMissionsQuestCloseEvent;
    /// <summary>
    /// Raised first in CheckAction with the raw controller, event and target, before any quest
    /// filtering.
    /// </summary>
    public event Action<string, string, string> UnitActionEvent;

    /// <summary>
    /// Returns the live list rather than a copy, so changes by callers alter the new-quest flags.
    /// </summary>
    public List<int> GetNewUpdatetQuestID()
    {
        return newUpdateQuestsID;
    }

    /// <summary>
    /// Raises the add event only when it has subscribers; Start subscribes ShowQuestDialogWindow.
    /// </summary>
    public void CallNoneMissionsQuestAddEvent(object obj, QuestEventArgs eventArgs)
    {
        if (NoneMissionsQuestAddEvent != null)
        {
            NoneMissionsQuestAddEvent(obj, eventArgs);
        }
    }

    public void CallNoneMissionsQuestCloseEvent(object obj, QuestEventArgs eventArgs)
    {
        if (NoneMissionsQuestCloseEvent != null)
        {
            NoneMissionsQuestCloseEvent(obj, eventArgs);
        }
    }

    public QuestsData GetQuestData()
    {
        return questsObj;
    }

    private void Start()
    {
        // The data assets are only fetched here if LoadQuests has not already fetched them.
        if (questsObj == null)
        {
            questsObj = ScriptableObjectManager.Instance.GetData<QuestsData>();
        }
        if (questsData == null)
        {
            questsData = ScriptableObjectManager.Instance.GetData<QuestIndexData>();
        }
        // The territory check runs after a 0.7 second delay, and Invoke finds the method by its
        // name string, so renaming CheckTerritoryQuestsComplete silently breaks this call.
        Invoke("CheckTerritoryQuestsComplete", 0.7f);

        // The chapter stays 0 unless the save has a non-null openedChapter value; int.Parse throws
        // if that value is not numeric.
        if (SceneGameData.instance.userJsonFile.Keys.Contains("openedChapter") && SceneGameData.instance.userJsonFile["openedChapter"] != null)
        {
            openedChapter = int.Parse(SceneGameData.instance.userJsonFile["openedChapter"].ToString());
        }

        if (!string.IsNullOrEmpty(needOpenQuest))
        {
            // Children are opened only when none of them is in the save already, so a reload does
            // not reopen them.
            bool childAlreadySaved = checkQuest(needOpenQuest);
            if (!childAlreadySaved)
            {
                OpenChildQuests(int.Parse(needOpenQuest));
                TopPanelUI.instance.questPresenter.UpdateQuestScroll();
            }
        }

        // These handlers are attached only after the opening above, so quests opened during Start
        // do not reach them and raise no dialog windows from here.
        NoneMissionsQuestAddEvent += ShowQuestDialogWindow;
        NoneMissionsQuestCloseEvent += ShowQuestWindowAfterNonMission;
    }

    /// <summary>
    /// A quest with no dream entries, or with 0 as the first one, counts in every world; otherwise
    /// any entry that is an open zone of the current island or equals the current world name
    /// qualifies. Example: dream [12, 40] in a world named "40" returns true.
    /// </summary>
    private bool IsThisWorld(string qId)
    {
        bool isThisWorld = false;
        QuestsData.quest_data quest = questsObj.GetQuest(int.Parse(qId));
        if (quest.dream.Count == 0 || quest.dream[0] == 0)
        {
            return true;
        }
        for (int i = 0; i < quest.dream.Count; i++)
        {
            string dream = quest.dream[i].ToString();
            if (WorldManager.instance.currentIsland.IsOpenZone(dream))
            {
                isThisWorld = true;
            }
            if (dream == WorldManager.instance.currentWorldName)
            {
                isThisWorld = true;
            }
        }
        return isThisWorld;
    }

    /// <summary>
    /// Returns the open quests indexed under the controller and event; fId plays no part here,
    /// since target matching happens in GetChengedQuests. Missing index data, event or controller
    /// yields an empty list, except that an unindexed "read" controller returns every open Dialog
    /// quest.
    /// </summary>
    private List<int> GetAppropriateQuests(string controller, string _event, string fId)
    {
        List<int> quests = new List<int>();
        if (questsData == null)
        {
            Debug.Log("No questDATA");
            return quests;
        }

        QuestIndexData.Qcontroller qController = questsData.GetController(controller);
        if (qController != null)
        {
            QuestIndexData.Qevent qEvent = qController.GetEvent(_event);
            if (qEvent != null)
            {
                for (int i = 0; i < qEvent.qsid.Count; i++)
                {
                    // Only ids still in openQuests pass, so finished quests are never returned.
                    if (openQuests != null && openQuests.ContainsKey(qEvent.qsid[i].ToString()))
                    {
                        PaiLogger.AddLog("AddQuest qId=" + qEvent.qsid[i].ToString());
                        quests.Add(qEvent.qsid[i]);
                    }
                }
            }
            else
            {
                PaiLogger.AddLog("No Event " + _event + " in contoller " + controller);
            }
        }
        else
        {
            PaiLogger.AddLog("No Controller " + controller);
            if (controller != null && controller.Equals("read"))
            {
                // This branch reads openQuests directly, so it relies on LoadQuests having created
                // it.
                foreach (KeyValuePair<string, QuestItemData> pair in openQuests)
                {
                    if (questsObj.GetQuest(int.Parse(pair.Key)).questtype == QuestsData.Questtype.Dialog)
                    {
                        quests.Add(int.Parse(pair.Key));
                        PaiLogger.AddLog("Add DialogQuest qId=" + pair.Key);
                    }
                }
            }
        }
        return quests;
    }

    /// <summary>
    /// Applies the action to each candidate and returns the quests it touched; a quest is added
    /// once per matching mission, and CheckQuestComplete removes the repeats with Distinct. Quests
    /// outside the current world are skipped.
    /// </summary>
    private List<int> GetChengedQuests(List<int> quests, string controller, string _event, string fId, int count)
    {
        List<int> changed = new List<int>();
        foreach (int qId in quests)
        {
            if (!IsThisWorld(qId.ToString()))
            {
                DebugLogger.Log(this, "No this world  " + qId, LogColor.red, LogPriority.Low);
                continue;
            }

            QuestsData.quest_data quest = questsObj.GetQuest(qId);
            string key = qId.ToString();

            if (quest.questtype == QuestsData.Questtype.Quest || quest.questtype == QuestsData.Questtype.Secret)
            {
                // Each mission whose controller and event both equal the action's is checked, so
                // several missions of one quest can advance from one action.
                for (int m = 0; m < quest.missions.Length; m++)
                {
                    DaylicsData.missiondata mission = quest.missions[m];
                    if (controller != mission.controller)
                    {
                        continue;
                    }
                    if (_event != mission._event)
                    {
                        continue;
                    }

                    int missionId = mission.ID;
                    try
                    {
                        // Only the first target equal to fId counts. Example: count 3 on a counter
                        // at 2 leaves it at 5.
                        for (int t = 0; t < mission.target.Count; t++)
                        {
                            string target = mission.target[t].ToString();
                            if (fId == target)
                            {
                                changed.Add(qId);
                                openQuests[key].missionAndCount[missionId] += count;
                                // Removing and re-adding the key stores the openQuests entry in
                                // questDataDictionary whether or not the key was there before.
                                questDataDictionary.Remove(key);
                                questDataDictionary.Add(key, openQuests[key]);
                                RemoveNewStatus(key);
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On any exception from the target loop the quest is still reported as
                        // changed and the mission counter rises by exactly one, whatever count or
                        // target was given.
                        DebugLogger.Log(this, "Catch  " + _event + " " + ex.ToString(), LogColor.red, LogPriority.Low);
                        changed.Add(qId);
                        openQuests[key].missionAndCount[missionId]++;
                        RemoveNewStatus(key);
                        questDataDictionary.Remove(key);
                        questDataDictionary.Add(key, openQuests[key]);
                    }
                }
            }

            // Dialog quests have no counters; any action that reaches them marks them changed, and
            // CheckQuestComplete then finishes them because its mission check covers only Quest
            // and Secret types.
            if (quest.questtype == QuestsData.Questtype.Dialog)
            {
                changed.Add(qId);
                questDataDictionary.Remove(key);
                questDataDictionary.Add(key, openQuests[key]);
            }
        }
        return changed;
    }

    /// <summary>
    /// Entry point for gameplay actions. It notifies UnitActionEvent listeners and the daily quest
    /// manager first, then updates matching open quests and, if any changed, starts
    /// CheckQuestComplete as a coroutine with the given delay.
    /// </summary>
    public void CheckAction(string controller, string _event, string fId, float delay = 0.5f, int count = 1)
    {
        DebugLogger.Log(this, "CheckAction " + controller + " / " + _event + " / " + fId + " count " + count, LogColor.green, LogPriority.Low);
        if (UnitActionEvent != null)
        {
            UnitActionEvent(controller, _event, fId);
        }
        DailyQuestManager.instance.CheckAction(controller, _event, fId, count);

        List<int> appropriate = GetAppropriateQuests(controller, _event, fId);
        DebugLogger.Log(this, "GetAppropriateQuests " + appropriate.Count.ToString(), LogColor.green, LogPriority.Low);
        if (appropriate.Count > 0)
        {
            List<int> changed = GetChengedQuests(appropriate, controller, _event, fId, count);
            DebugLogger.Log(this, "GetChengedQuests " + changed.Count.ToString(), LogColor.green, LogPriority.Low);
            if (changed.Count > 0)
            {
                StartCoroutine(CheckQuestComplete(changed, delay));
            }
        }
    }

    /// <summary>
    /// Coroutine that finishes each distinct changed quest whose missions are all met. Quest and
    /// Secret types need every counter at or above its mission's need; the first unmet mission
    /// stops the check and the quest stays open. Every other type is treated as complete at once.
    /// </summary>
    public IEnumerator CheckQuestComplete(List<int> changedQuests, float delay = 0.5f)
    {
        foreach (int qId in changedQuests.Distinct())
        {
            // Each id must still be in openQuests at this point; the indexer throws for an id that
            // has already been finished.
            Dictionary<int, int> questMissionAndCount = openQuests[qId.ToString()].missionAndCount;
            QuestsData.quest_data quest = questsObj.GetQuest(qId);
            bool questIsComplete = true;

            if (quest.questtype == QuestsData.Questtype.Quest || quest.questtype == QuestsData.Questtype.Secret)
            {
                // Keys are copied into a list before the loop writes counters back into the same
                // dictionary.
                List<int> missionIds = new List<int>(questMissionAndCount.Keys);
                foreach (int missionId in missionIds)
                {
                    if (quest.GetMissionByID(missionId).need <= questMissionAndCount[missionId])
                    {
                        // A met counter is pinned to 999999, so MissionCompleteEvent fires only
                        // once per mission. Example: need 5 and counter 5 fires the event and
                        // becomes 999999; the next check sees 999999 >= 5 and skips the event.
                        if (questMissionAndCount[missionId] < 999999)
                        {
                            EventHandler<MissionEventArgs> missionHandler = MissionCompleteEvent;
                            if (missionHandler != null)
                            {
                                missionHandler(this, new MissionEventArgs { QuestID = qId, MissionID = missionId });
                            }
                        }
                        questMissionAndCount[missionId] = 999999;
                    }
                    else
                    {
                        questIsComplete = false;
                        break;
                    }
                }
            }

            if (!questIsComplete)
            {
                continue;
            }

            PaiLogger.AddLog("Сomplete quest " + qId.ToString());
            // Completion is announced before rewards are applied and before the quest leaves
            // openQuests.
            EventHandler<QuestEventArgs> handler = QuestCompleteEvent;
            if (handler != null)
            {
                handler(this, new QuestEventArgs { QuestID = qId });
            }

            // Bonuses are split by sign: positive counts are added to stock, and other counts go
            // to removal with their absolute value (a zero count removes 0). bonuscount is read at
            // the same index as bonussid, so the two lists must line up, and a repeated sid throws
            // on Dictionary.Add.
            Dictionary<int, int> receivedReward = new Dictionary<int, int>();
            Dictionary<int, int> removedItems = new Dictionary<int, int>();
            if (quest.bonussid != null)
            {
                for (int i = 0; i < quest.bonussid.Count; i++)
                {
                    int sid = quest.bonussid[i];
                    int bonusCount = quest.bonuscount[i];
                    if (bonusCount > 0)
                    {
                        receivedReward.Add(sid, bonusCount);
                    }
                    else
                    {
                        removedItems.Add(sid, Mathf.Abs(bonusCount));
                    }
                }
            }

            // The finish time is stamped before the quest leaves openQuests; questDataDictionary
            // keeps the entry, so IsQuestPassed reports it as passed.
            openQuests[qId.ToString()].finish = UnixTime.instance.GetNowTime();
            questDataDictionary[qId.ToString()] = openQuests[qId.ToString()];
            openQuests.Remove(qId.ToString());
            Stock.instance.AddAll(receivedReward);
            Stock.instance.RemoveAllFromStock(removedItems);

            // Stock changes happen before this 0.2 second pause; the reward window, child quests
            // and scroll refresh come after it.
            yield return new WaitForSeconds(0.2f);

            Hashtable table = new Hashtable();
            table.Add("id", qId.ToString());
            table.Add("bonuses", receivedReward);
            // Only regular quests outside the tutorial queue the reward window; Secret and Dialog
            // quests still open their children but show no reward.
            if (quest.questtype == QuestsData.Questtype.Quest && !UserController.instance.isTutorial)
            {
                WindowManager.instance.AddWindowToQueue<QuestRewardWindow>(WindowPriority.High, table);
            }

            // Opening children can start another CheckQuestComplete for children that are already
            // satisfied when they open.
            OpenChildQuests(qId);
            TopPanelUI.instance.questPresenter.UpdateQuestScroll();
            SalesManager.Instance.UpdateOffers();
        }
    }

    /// <summary>
    /// Opens every enabled quest whose parent is qId, seeding its mission counters from the current
    /// game state, then starts CheckQuestComplete for the newly opened regular quests whose
    /// missions were all satisfied already.
    /// </summary>
    public void OpenChildQuests(int qId)
    {
        PaiLogger.AddLog("OpenChildQuests for " + qId.ToString());
        List<int> completedOnOpen = new List<int>();

        foreach (QuestsData.quest_data quest in questsObj.GetAllquest())
        {
            if (quest.parent != qId)
            {
                continue;
            }

            PaiLogger.AddLog("OpenChildQuests  =  " + quest.ID.ToString());
            // A quest tied to an update is skipped unless the update data's "Android" network
            // contains that update's short id.
            if (quest.update != string.Empty)
            {
                string update = quest.update;
                int shortId = DataUtility.updateData.GetShortId(update);
                if (!DataUtility.updateData.GetNetwork("Android").HasUpdateID(shortId))
                {
                    PaiLogger.AddLog("OpenChildQuests cont " + quest.ID.ToString() + " update " + update + " short " + shortId.ToString());
                    continue;
                }
            }

            if (!quest.enable)
            {
                PaiLogger.AddLog("OpenChildQuests enable " + quest.ID.ToString());
                continue;
            }

            // Non-mission types raise the add event and are flagged new; they are still added to
            // openQuests below, with empty counters.
            bool hasMissions = quest.questtype == QuestsData.Questtype.Quest || quest.questtype == QuestsData.Questtype.Secret;
            if (!hasMissions)
            {
                string questId = quest.ID.ToString();
                CallNoneMissionsQuestAddEvent(this, new QuestEventArgs { QuestID = int.Parse(questId) });
                AddToNewQuest(questId);
            }

            Dictionary<int, int> missionAndCount = new Dictionary<int, int>();
            int completedMissions = 0;
            if (hasMissions)
            {
                for (int i = 0; i < quest.missions.Length; i++)
                {
                    int missionId = quest.missions[i].ID;
                    missionAndCount.Add(missionId, 0);
                    DaylicsData.missiondata mission = quest.missions[i];
                    // Only missions flagged score are seeded from the existing state; the others
                    // start at 0. target[0] is read before the event check, so a scored mission
                    // needs at least one target.
                    if (!mission.score)
                    {
                        continue;
                    }

                    int targetSid = mission.target[0];
                    if (mission._event == null || mission._event == string.Empty)
                    {
                        continue;
                    }

                    switch (mission._event)
                    {
                        // instance sets the counter to the number of units with the target sid,
                        // and any positive number counts as completed whatever the need is.
                        case "instance":
                            if (UnitsManager.instance.GetCount(targetSid) > 0)
                            {
                                missionAndCount[missionId] = UnitsManager.instance.GetCount(targetSid);
                                completedMissions++;
                            }
                            break;
                        // upgrade sums the unit levels plus one for each unit with a nonzero
                        // upgrade. Example: units at levels 2 and 3, one of them upgraded, give 6.
                        case "upgrade":
                            if (UnitsManager.instance.GetCount(targetSid) > 0)
                            {
                                List<Unit> units = UnitsManager.instance.FindAllBySid(targetSid);
                                foreach (Unit unit in units)
                                {
                                    if (unit.sid == targetSid.ToString())
                                    {
                                        missionAndCount[missionId] += unit.unitLevel;
                                        if (unit.upgrade > 0)
                                        {
                                            missionAndCount[missionId]++;
                                        }
                                    }
                                }
                                if (missionAndCount[missionId] >= mission.need)
                                {
                                    completedMissions++;
                                }
                            }
                            break;
                        // buy adds level plus one for each matching unit. Example: units at levels
                        // 0 and 2 give 1 + 3 = 4.
                        case "buy":
                            if (UnitsManager.instance.GetCount(targetSid) > 0)
                            {
                                List<Unit> units = UnitsManager.instance.FindAllBySid(targetSid);
                                foreach (Unit unit in units)
                                {
                                    if (unit.sid == targetSid.ToString())
                                    {
                                        missionAndCount[missionId] += unit.unitLevel;
                                        missionAndCount[missionId]++;
                                    }
                                }
                                if (missionAndCount[missionId] >= mission.need)
                                {
                                    completedMissions++;
                                }
                            }
                            break;
                        // Outside a treasure world, zone sets the counter to 1 if zonesData holds
                        // the target zone.
                        case "zone":
                            if (WorldManager.instance.worldState != WorldState.TREASURE_WORLD)
                            {
                                if (WorldManager.instance.zonesData.ContainsKey(targetSid.ToString()))
                                {
                                    missionAndCount[missionId]++;
                                }
                                if (missionAndCount[missionId] >= mission.need)
                                {
                                    completedMissions++;
                                }
                            }
                            break;
                        // facebook and rate read a stored preference flag cast to int, and a value
                        // of 1 adds one to the counter; only the social controller is handled.
                        case "facebook":
                            if (mission.controller == "social")
                            {
                                int connected = (int)PrefsManager.GetObj(PrefsTypes.NeedConnectFb);
                                if (connected == 1)
                                {
                                    missionAndCount[missionId]++;
                                }
                                if (missionAndCount[missionId] >= mission.need)
                                {
                                    completedMissions++;
                                }
                            }
                            break;
                        case "rate":
                            if (mission.controller == "social")
                            {
                                int rated = (int)PrefsManager.GetObj(PrefsTypes.ClickRateButton);
                                if (rated == 1)
                                {
                                    missionAndCount[missionId]++;
                                }
                                if (missionAndCount[missionId] >= mission.need)
                                {
                                    completedMissions++;
                                }
                            }
                            break;
                        // state counts 1 only when the current world name equals the target sid,
                        // and completion is checked only in that case.
                        case "state":
                            if (WorldManager.instance.currentWorldName == targetSid.ToString())
                            {
                                missionAndCount[missionId]++;
                                if (missionAndCount[missionId] >= mission.need)
                                {
                                    completedMissions++;
                                }
                            }
                            break;
                    }
                }
            }

            // Only the Quest type with every mission satisfied is queued for completion right
            // after opening; Secret quests wait for an action. A Quest with no missions also
            // qualifies, since 0 equals 0.
            if (quest.questtype == QuestsData.Questtype.Quest && completedMissions == quest.missions.Length)
            {
                completedOnOpen.Add(quest.ID);
            }

            SoundManager.Instance.PlaySingle("NewQuest");
            // New entries start with finish 0, which marks them as unfinished.
            QuestItemData itemData = new QuestItemData(0, missionAndCount);
            string key = quest.ID.ToString();
            // An id that is already open keeps its existing progress; the fresh counters are
            // dropped and only an error is logged.
            if (openQuests.ContainsKey(key))
            {
                Debug.LogError("Quest already open qid=" + key);
            }
            else
            {
                openQuests.Add(key, itemData);
                questDataDictionary[key] = itemData;
                AddToNewQuest(key);
            }
        }

        // Runs even for an empty list, in which case the coroutine does nothing.
        checkWhenClose(completedOnOpen);
    }

    private void checkWhenClose(List<int> list)
    {
        StartCoroutine(CheckQuestComplete(list, 0.5f));
    }

    /// <summary>
    /// True when any child id of the given quest is a key in the saved quests object; a quest with
    /// no children gives false.
    /// </summary>
    private bool checkQuest(string key)
    {
        JsonData savedQuests = SceneGameData.instance.userJsonFile["quests"];
        QuestsData.quest_data quest = questsObj.GetQuest(int.Parse(key));

        List<string> childIds = new List<string>();
        for (int i = 0; i < quest.childs.Count; i++)
        {
            childIds.Add(quest.childs[i].ToString());
        }

        List<string> savedIds = new List<string>(savedQuests.Keys);
        for (int i = 0; i < childIds.Count; i++)
        {
            for (int j = 0; j < savedIds.Count; j++)
            {
                if (childIds[i] == savedIds[j])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true for every id.
    /// </summary>
    public bool ShowThisQuestInThisWorld(string qId)
    {
        return true;
    }

    /// <summary>
    /// The labels are refreshed on every call, even when the id was not in the list.
    /// </summary>
    private void RemoveNewStatus(string qID)
    {
        if (newUpdateQuestsID.Contains(int.Parse(qID)))
        {
            newUpdateQuestsID.Remove(int.Parse(qID));
        }
        TopPanelUI.instance.questPresenter.UpdateNewLabels();
    }

    private void AddToNewQuest(string qID)
    {
        int id = int.Parse(qID);
        if (!newUpdateQuestsID.Contains(id))
        {
            newUpdateQuestsID.Add(id);
        }
    }

    /// <summary>
    /// Flags a loaded quest as new only when none of its counters is above zero; a quest with no
    /// counters counts as having no progress.
    /// </summary>
    private void AddToNewQuest(string qID, Dictionary<int, int> missionandcount)
    {
        bool noProgress = true;
        foreach (KeyValuePair<int, int> pair in missionandcount)
        {
            if (pair.Value > 0)
            {
                noProgress = false;
            }
        }
        if (noProgress)
        {
            AddToNewQuest(qID);
        }
    }

    /// <summary>
    /// Rebuilds state from the saved quests: every entry goes into questDataDictionary, and entries
    /// whose finish is 0 or less also go into openQuests. questDataDictionary must not already hold
    /// any saved key, since Add throws on duplicates.
    /// </summary>
    public void LoadQuests()
    {
        if (questsObj == null)
        {
            questsObj = ScriptableObjectManager.Instance.GetData<QuestsData>();
        }
        if (questsData == null)
        {
            questsData = ScriptableObjectManager.Instance.GetData<QuestIndexData>();
        }

        openQuests = new Dictionary<string, QuestItemData>();
        JsonData savedQuests = SceneGameData.instance.userJsonFile["quests"];
        foreach (string key in savedQuests.Keys)
        {
            JsonData questInfo = savedQuests[key];
            Dictionary<int, int> missionAndCount = LoadMissionAndCount(questInfo);
            int finished = LoadFinished(questInfo);
            // Flags are set before the finished check, so finished quests without progress are
            // flagged as new too.
            AddToNewQuest(key, missionAndCount);
            QuestItemData itemData = new QuestItemData(finished, missionAndCount);
            questDataDictionary.Add(key, itemData);
            if (finished > 0)
            {
                continue;
            }
            openQuests.Add(key, itemData);
        }

        questsObj = ScriptableObjectManager.Instance.GetData<QuestsData>();
        questsData = ScriptableObjectManager.Instance.GetData<QuestIndexData>();
        CheckForNewUpdateQuest();
    }

    /// <summary>
    /// For each quest missing from the save whose parent is saved and no longer open, it opens that
    /// parent's children. Several missing siblings call OpenChildQuests for the same parent once
    /// each, and the later calls only hit the already-open check.
    /// </summary>
    private void CheckForNewUpdateQuest()
    {
        foreach (QuestsData.quest_data quest in questsObj.GetAllquest())
        {
            int parent = quest.parent;
            string questId = quest.ID.ToString();
            if (questDataDictionary.ContainsKey(questId))
            {
                continue;
            }
            if (questDataDictionary.ContainsKey(parent.ToString()) && !openQuests.ContainsKey(parent.ToString()))
            {
                Debug.LogError("Find quest " + quest.ID.ToString() + " parent " + parent.ToString());
                OpenChildQuests(parent);
            }
        }
    }

    /// <summary>
    /// Reads counters from a nested missionAndCount object when present. Otherwise every numeric
    /// key directly on the entry is taken as a mission id, and non-numeric keys such as finish are
    /// skipped.
    /// </summary>
    private Dictionary<int, int> LoadMissionAndCount(JsonData questInfo)
    {
        Dictionary<int, int> missionAndCount = new Dictionary<int, int>();
        if (questInfo.Keys.Contains("missionAndCount"))
        {
            foreach (string key in questInfo["missionAndCount"].Keys)
            {
                missionAndCount.Add(int.Parse(key), int.Parse(questInfo["missionAndCount"][key].ToString()));
            }
        }
        else
        {
            foreach (KeyValuePair<string, JsonData> pair in questInfo.Cast<KeyValuePair<string, JsonData>>())
            {
                int missionId;
                if (!int.TryParse(pair.Key, out missionId))
                {
                    continue;
                }
                int count = int.Parse(pair.Value.ToString());
                missionAndCount.Add(missionId, count);
            }
        }
        return missionAndCount;
    }

    /// <summary>
    /// Falls back to the finished key when finish is absent; the value must parse as an int.
    /// </summary>
    private int LoadFinished(JsonData questInfo)
    {
        string key = "finish";
        if (!questInfo.Keys.Contains("finish"))
        {
            key = "finished";
        }
        string value = questInfo[key].ToString();
        return int.Parse(value);
    }

    /// <summary>
    /// In the player's own world it reports a state action with the world name, which drives state
    /// missions; in a friend's world it reports a visit to both quests and achievements.
    /// </summary>
    private void CheckTerritoryQuestsComplete()
    {
        if (!WorldManager.instance.IsFriendWorld)
        {
            CheckAction("user", "state", WorldManager.instance.currentWorldName, 0.5f, 1);
        }
        else
        {
            CheckAction("user", "visit", "1", 0.5f, 1);
            AchivementManager.instance.CheckAction("user", "visit", 3, 1);
        }
    }

    private void ReadQuestsControllers()
    {
        questsData = ScriptableObjectManager.Instance.GetData<QuestIndexData>();
    }

    private void CheckChapterStart(string questId)
    {
    }

    private void CheckChapterEnd(string questId)
    {
    }

    private void CheckChapterStory(string questId)
    {
    }

    public int GetChapterDataToSave()
    {
        return openedChapter;
    }

    /// <summary>
    /// Replaces all new flags with just this id.
    /// </summary>
    public void NewUpdateQuestComing(string newQuest)
    {
        newUpdateQuestsID.Clear();
        newUpdateQuestsID.Add(int.Parse(newQuest));
    }

    public List<int> GetNewQuests()
    {
        return newUpdateQuestsID;
    }

    /// <summary>
    /// newId must be numeric, because int.Parse throws otherwise.
    /// </summary>
    public bool CheckIfNew(string newId)
    {
        return newUpdateQuestsID.Contains(int.Parse(newId));
    }

    public void CheckUpdatesInSave()
    {
    }

    /// <summary>
    /// After a non-mission quest closes, queues a dialog QuestWindow for the first open regular
    /// quest whose parent is the closed quest; dictionary order decides which one when several
    /// match.
    /// </summary>
    private void ShowQuestWindowAfterNonMission(object sender, QuestEventArgs e)
    {
        foreach (string key in openQuests.Keys)
        {
            QuestsData.quest_data quest = questsObj.GetQuest(int.Parse(key));
            if (quest.parent == e.QuestID && quest.questtype == QuestsData.Questtype.Quest)
            {
                Hashtable table = new Hashtable();
                table.Add("questId", key);
                table.Add("dialog", true);
                WindowManager.instance.AddWindowToQueue<QuestWindow>(WindowPriority.Low, table);
                break;
            }
        }
    }

    /// <summary>
    /// Queues the dialog variant of QuestWindow for a newly added non-mission quest.
    /// </summary>
    private void ShowQuestDialogWindow(object sender, QuestEventArgs e)
    {
        Hashtable table = new Hashtable();
        table.Add("questId", e.QuestID.ToString());
        table.Add("dialog", true);
        WindowManager.instance.AddWindowToQueue<QuestWindow>(WindowPriority.Low, table);
    }

    /// <summary>
    /// True only for quests in questDataDictionary with a positive finish time.
    /// </summary>
    public bool IsQuestPassed(int qId)
    {
        return questDataDictionary.ContainsKey(qId.ToString()) && questDataDictionary[qId.ToString()].finish > 0;
    }
}
