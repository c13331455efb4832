/*
 * A story button for one update. It shows a "finished/total" quest count and shares a single quest
 * panel with every other story button. Two statics hold the shared state: the panel object and the
 * uid of the story that last opened it. Click does one of three things: it closes the panel and
 * reopens it here through OnFinished, it closes this story's own panel, or it opens the panel
 * directly. AddQuest and RemoveQuest edit the quest list, recount the label and refresh the panel
 * only while it is showing this story. Tip arrows announce a new story, and they announce quest
 * progress when the panel is not showing this story.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Quests
{
public class QuestsCharapter : MonoBehaviour
{
    public int uid;
    [SerializeField] string fullid;
    [SerializeField]  Image StorySprite;
    [SerializeField] TextMeshProUGUI LabelCount;
    [SerializeField] GameObject QuestsScroolviewPrefab;
    /// <summary>
    /// Static, so the first instance to run InitObjects creates the panel and all later instances
    /// reuse it.
    /// </summary>
    static GameObject QuestsScroolview;
    /// <summary>
    /// The uid of the story that owns the panel. Zero means no owner yet, so the first story to
    /// initialize claims it.
    /// </summary>
    static int ActiveQuestsCharapter;
    public int _ActiveQuestsCharapter;

    [SerializeField] private QuestScroolViewContainer questScroolViewContainer;
    
    [SerializeField] private UITip QuestTip;

    [SerializeField] private List<int> questList = new List<int>();

    public List<int> GetQuestsList()
    {
        return questList;
    }
    

    public void Init(QuestsPresenter qpresenter, int _uid)
    {
        uid = _uid;
        StorySprite.sprite = SpriteManager.instance.GetUpdateIcon(uid);
        // UpdateQuests compares this fullid against each quest's update field.
        fullid = DataUtility.updateData.GetUpdate(uid).fullid;

        InitObjects();
        AddTipNewStory();

    }

    void OnDestroy(){

    }

        //Public functions.
    public void ClearQuestList()
    {
        questList.Clear();
    }

    public void AddQuest(int _qid)
    {
        // A duplicate id is not added again, but the count is still recomputed and an open is
        // still requested.
        if (!questList.Contains(_qid))
        {
            questList.Add(_qid);
        }

        UpdateQuests();
        
        NeedOpenPanel();
    }

    public void RemoveQuest(int _qid)
    {
        if (questList.Contains(_qid))
        {
            questList.Remove(_qid);
        }
        UpdateQuests();
    }

    void InitObjects()
    {
        if (QuestsScroolview == null)
        {
            // The panel is created off to the side at (1000, 1000) under this story;
            // ReparentAndOpen later moves it.
            QuestsScroolview = Instantiate(QuestsScroolviewPrefab, new Vector3(1000, 1000, 0), Quaternion.identity, transform);
        }

        // The container is fetched on every call because the shared panel may have been created by
        // another instance.
        if (QuestsScroolview != null)
        {
            questScroolViewContainer = QuestsScroolview.GetComponent<QuestScroolViewContainer>();
        }

        if (ActiveQuestsCharapter == 0)
        {
            ActiveQuestsCharapter = uid;
        }

        UpdateQuests();
    }

    #region Buttons

    public void Click()
    {
        // During the tutorial, only a story that has a TutorialButton child reacts to clicks.
        if(UserController.instance.isTutorial)
            if (GetComponentInChildren<TutorialButton>() == null)
            {
                return;
            }

        SoundManager.Instance.PlaySingle("Click");

        InitObjects();

        // The panel belongs to another story. It is closed first and reopened here after the
        // closing tween ends.
        if (ActiveQuestsCharapter != uid)            {
            OpenViewPanel (false);    
            questScroolViewContainer.OnFinished = ReparentAndOpen;
        }
        else if (questScroolViewContainer.GetPanelState() != QuestScroolViewContainer.panelstate.Close)
        {
            // This story's panel is not fully closed, so it is closed and any pending reopen is
            // dropped.
            OpenViewPanel(false);                 
            questScroolViewContainer.OnFinished = null;
        }
        else {
            ReparentAndOpen ();            
        }
        UpdateQuests();
    }

    /// <summary>
    /// Removes the current tip arrow, moves the panel under this story, rebuilds its items and
    /// opens it, which makes this story the owner.
    /// </summary>
    void ReparentAndOpen ()
    {
        if (QuestTip != null)
        {
            QuestTip.DestroyHelpArrow(0);
        }
        
        questScroolViewContainer.Init(transform, this);
        OpenViewPanel(true);
    }
    #endregion

    void OpenViewPanel (bool open)
    {
        questScroolViewContainer.openpanel(open);

        // Ownership changes only on open, so a closed panel keeps its previous owner.
        if (open) ActiveQuestsCharapter = uid; 
    }

    bool IsThisQuestPanelOpen ()
    {
        // Opening also counts, so refreshes that arrive during the slide-in still reach the panel.
        return  ActiveQuestsCharapter == uid && (questScroolViewContainer.GetPanelState() == QuestScroolViewContainer.panelstate.Open   || questScroolViewContainer.GetPanelState() == QuestScroolViewContainer.panelstate.Opening ) ;
    }

    public void UpdateQuests() {

        // Finished quests are entries with a nonzero finish whose quest belongs to this fullid.
        // For example, 3 such entries out of 8 update quests show "3/8".
        int All = DataUtility.updateData.GetUpdate(uid).quests.Count;
        int current = 0;
        foreach(KeyValuePair<string,QuestItemData> pair in QuestManager.instance.questDataDictionary)
            if(pair.Value.finish!=0)
            {
                QuestsData data =  QuestManager.instance.GetQuestData();
                
                if (data.GetQuest(int.Parse(pair.Key)).update == this.fullid)
                {
                    current++;
                }
            }

        LabelCount.text = current.ToString() + "/" + All.ToString();

        PaiLogger.AddLog("Update quests in story " + uid.ToString() + " open?" + IsThisQuestPanelOpen().ToString());  
        
        if (IsThisQuestPanelOpen())
        {
              questScroolViewContainer.RefreshQuests(this);
        }


    }

        #region Tips
    public void AddTipNewStory()
    {
        PaiLogger.AddLog("Create Arrow for new story");
        // create arrow with text
        CreateArrow(Lang.localeDictionary["flash:1382952379743"]);
    }
    public void NeedOpenPanel(){
        // The open request is honored only from Close and is ignored in every other state. If the
        // closed panel sits under another story, it is reparented here.
        if (questScroolViewContainer.GetPanelState() == QuestScroolViewContainer.panelstate.Close)
        {
                ReparentAndOpen ();
        }
    }
    public void AddTipProgressQuest(QuestEventArgs e)
    {
        // The progress arrow is shown only when the panel is not already showing this story.
        if (!IsThisQuestPanelOpen())
        {
            // create arrow with text
            CreateArrow(Lang.localeDictionary["flash:1382952379797"]);
        }
    }
    void CreateArrow(string text)
    {
        // Replacing QuestTip keeps one arrow reference per story. The new arrow is passed 5
        // instead of the 0 used for the old one.
        if (QuestTip != null) {
            QuestTip.DestroyHelpArrow(0);// if you clicked and there arrow, destroy them
        }

        QuestTip = UITip.PutTipNewUI(GetComponent<RectTransform>(), PrefabsManager.instance.TipQuestPresenter, ArrowUITip.Direction.Right, text);
        QuestTip.DestroyHelpArrow(5);
    }
    #endregion
}
}
