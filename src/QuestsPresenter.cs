/*
 * Keeps one QuestsCharapter story button for each update that has open non-secret quests.
 * UpdateQuestScroll diffs QuestManager's open quests against the ids saved by the previous call.
 * New ids add a story and the quest; vanished ids remove the quest, and the story too once nothing
 * in its update is open. It then saves the new list, updates the arrow indicator and raises
 * OnQuestsUpdate. A quest is matched to its story by turning the quest's update fullid into a
 * short id and comparing it with each story's uid. Mission completion events add a progress tip on
 * the matching story.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quests;

public class QuestsPresenter : MonoBehaviour
{
    /// <summary>
    /// Created lazily through QuestScrollItems, so reads through the property never see null.
    /// </summary>
    List<QuestScrollItem> _questScrollItems;
 
    [SerializeField]
    GameObject StoryScrollItemPrefab;

    [SerializeField]ScrollArrowIndicator _arrowIndicator;

    public EventHandler OnQuestsUpdate;
    public event EventHandler<QuestEventArgs> QuestItemAddEvent;
    int sortingQuestName = 200;
    /// <summary>
    /// MoreBothVisibleItems becomes true once there are more than this many items; the default is
    /// 4.
    /// </summary>
    public int BothVisibleItems = 4;
    /// <summary>
    /// The open non-secret quest ids saved by the previous UpdateQuestScroll call, used as the
    /// baseline for the next diff.
    /// </summary>
    [SerializeField] List<int> openquests = new List<int>();
    [SerializeField] List<int> NewStories = new List<int>();

    public List<QuestsCharapter> _questScrollStories = new  List<QuestsCharapter>();
    public bool MoreBothVisibleItems
        {
            get { return QuestScrollItems.Count > BothVisibleItems; }
        }

        //Properties.
    List<QuestScrollItem> QuestScrollItems
        {
            get { return _questScrollItems ?? (_questScrollItems = new List<QuestScrollItem>()); }
        }

        //Unity methods and events.
    protected void Start()
        {
            QuestManager.instance.MissionCompleteEvent += missionsHandler;
        }

        //Public functions.
    public bool IsQuestScrollItemsLessTwo()
    {
        return QuestScrollItems.Count < 2;
    }
    
        public void UpdateNewLabels()
        {
            foreach (var item in QuestScrollItems)
            {
                item.InvokedCheck();
            }
        }

        public void UpdateQuestScroll()
        {
            List<int> tempArray = new List<int>();
            // A missing manager or open-quest table leaves tempArray empty, and then every
            // previously open quest is treated as passed.
            if (QuestManager.instance != null && QuestManager.instance.openQuests != null)
            {
                foreach (var item in QuestManager.instance.openQuests)
                {
                    if (QuestManager.instance.GetQuestData().GetQuest(int.Parse(item.Key)).questtype != QuestsData.Questtype.Secret)
                    {
                        tempArray.Add(int.Parse(item.Key));
                    }
                }
            }

            // In a friend's world the method returns before diffing, so the stories and the
            // baseline stay as they were.
            if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
                return;

            if (tempArray.Count > 0 || openquests.Count > 0)
            {
                foreach (var item in tempArray)
                {
                                        
                    if (!openquests.Contains(item))
                    {
                        PaiLogger.AddLog("Add quest " + item);
                        AddStoryByQid(item);
                        // The story is added first so that GetStoryByQId can find it. AddQuest may
                        // then open the panel.
                        GetStoryByQId(item).AddQuest(item);                        
                        if (QuestItemAddEvent != null)
                            QuestItemAddEvent(this, new QuestEventArgs { QuestID = item, Item = GetStoryByQId(item).gameObject });
                    }

                }
                // Walks the old list. Each quest missing from the new list is removed from its
                // story, and DeleteStoryByQid keeps the story if the new list still has a quest
                // from the same update.
                foreach (var item in openquests)
                {
                    if (!tempArray.Contains(item))
                    {
                        PaiLogger.AddLog("Quest is passed " + item);
                        GetStoryByQId(item).RemoveQuest(item); 
                        DeleteStoryByQid(item,tempArray);
                    }
                }
            }
            // The new list replaces the baseline for the next diff.
            openquests = tempArray;
            _arrowIndicator.ArrowUpdate();
            if(OnQuestsUpdate!=null)
            OnQuestsUpdate(null, null);
        }

        //Private functions.
        void missionsHandler(object sender, MissionEventArgs e)
        {
            
            PaiLogger.AddLog("Add progress arrow");

            // Returns null when no story button exists for the quest's update, and then no tip is
            // added.
            var qqc = GetStoryByQId(e.QuestID); 
            if(qqc!=null)
                qqc.AddTipProgressQuest(e);
            
            _arrowIndicator.ArrowUpdate();
        }

        void AddStoryByQid(int qId)
        {
            string fullid = QuestManager.instance.GetQuestData().GetQuest(qId).update;
            int updateidshort = DataUtility.updateData.GetShortId(fullid);
            // Only one story per short id; an update that already has a story is not added again.
            if (!_questScrollStories.Any(item => item.uid == updateidshort))
            {
                AddStory (updateidshort);
            }
            
            _arrowIndicator.ArrowUpdate();
        }
        void AddStory(int newstory)
        {
            PaiLogger.AddLog("Add story" + newstory.ToString());  
                
            // NGUITools.AddChild instantiates the prefab as a child of this object.
            GameObject go = NGUITools.AddChild(gameObject, StoryScrollItemPrefab);
            QuestsCharapter item = go.GetComponent<QuestsCharapter>();
            item.Init(this, newstory);
            _questScrollStories.Add(item);
                        
            _arrowIndicator.ArrowUpdate();
        }
        void DeleteStoryByQid(int qId, List<int>openQuestList)
        {
            string fullid = QuestManager.instance.GetQuestData().GetQuest(qId).update;
            int updateidshort = DataUtility.updateData.GetShortId(fullid);

            // One remaining open quest from the same update is enough to keep the story.
            foreach(int quest in openQuestList) {
                if(QuestManager.instance.GetQuestData().GetQuest(quest).update == fullid) {
                    return;
                }
            }
            
            PaiLogger.AddLog("Удалена история " + updateidshort);  
            DeleteStory(updateidshort);

            _arrowIndicator.ArrowUpdate();
            
        }
        void DeleteStory(int deletedstory)
        {
            QuestsCharapter delete = _questScrollStories.FirstOrDefault(item => item.uid == deletedstory);
            _questScrollStories.Remove(delete);
                        
            Destroy(delete.gameObject);
        }

        /// <summary>
        /// Turns the quest's update fullid into a short id and returns the first story whose uid
        /// matches, or null if none does. Missing quest data is reported through Debug.LogError.
        /// </summary>
        public QuestsCharapter GetStoryByQId(int qId)
        {
            if (QuestManager.instance != null)
            {
                if (QuestManager.instance.GetQuestData() == null)
                    Debug.LogError("QuestManager.instance.GetQuestData ()");
                if (QuestManager.instance.GetQuestData().GetQuest(qId) == null)
                    Debug.LogError("QuestManager.instance.GetQuestData ().allquests [qId]");

                string fullid = QuestManager.instance.GetQuestData().GetQuest(qId).update;
                int updateidshort = DataUtility.updateData.GetShortId(fullid);
                return _questScrollStories.FirstOrDefault(item => item.uid == updateidshort);
            }
            else
            {
                Debug.LogError("GetStoryByQId");
                return null;
            }
        }

}
