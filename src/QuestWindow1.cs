/*
 * Shows one quest in a popup that scales up from zero, with its title, description, reward icons
 * and one row per mission, sized to the number of missions. OpenWindow sends Dialog-type quests to
 * QuestDialogWindow. For other quests, Initialization collects the open, unfinished quests into
 * questsId, and PrevNextQuest uses iterator to cycle through them. ShowQuest adds each reward and
 * mission object to both refreshMissions and objectsToClear, and ClearMissions destroys them
 * between quests. WindowEnabledEvent and WindowDisableEvent report init_questID on open and close,
 * and closing a quest that had no mission rows also notifies QuestManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestWindow1 : Window, IButtonTip
{
    public event EventHandler<QuestEventArgs> WindowDisableEvent;
    public event EventHandler<QuestEventArgs> WindowEnabledEvent;

    public GameObject mainContainer;
    public GameObject BackContainer;
    public GameObject fade;
    public GameObject[] scrollArrows;
    public GameObject rewardItem;
    public GameObject missionItem;

    [SerializeField] BoxCollider buttonCloseWindowOk;

    public GameObject missionsGrid;
    public GameObject rewardGrid;


    /// <summary>
    /// OpenWindow loads this from ScriptableObjectManager, and every quest lookup in this class
    /// goes through it, so OpenWindow has to run before any other method.
    /// </summary>
    public QuestsData _questsData;
    public QuestsData.quest_data quest_Data;

    public UILabel questTitle;
    public UILabel questDescription;

    public UIButton okButton;
    public UILabel okButtonLabel;


    private Sprite loadedSprite;
    [SerializeField] private UI2DSprite characterSprite;

    [SerializeField] private UISprite downPanelDecor;
    [SerializeField] private UISprite backgroundSprite;
    [SerializeField] private UISprite RewardBacking;

    [SerializeField] private UISprite upPanelBacking;

    [SerializeField] private UIFont titleMainFont;
    [SerializeField] private UIFont descriptionMainFont;
    [SerializeField] private UIFont storyFont;

    /// <summary>
    /// Holds the reward and mission objects created by ShowQuest. ClearMissions destroys them and
    /// empties the list.
    /// </summary>
    [SerializeField] private List<GameObject> refreshMissions;
    /// <summary>
    /// Ids of the quests the scroll arrows can switch between, filled by Initialization. iterator
    /// is the index of the shown quest in this list, or -1 when that quest is not in it.
    /// </summary>
    [SerializeField] private List<int> questsId;
    [SerializeField] private int iterator;

    private int missionItemHeight;

    private int _character;

    [SerializeField] private string init_questID;

    /// <summary>
    /// Mission rows of the shown quest, rebuilt by ShowQuest. The list stays empty for quests that
    /// are not of type Quest.
    /// </summary>
    [SerializeField] private List<MissionItem> locMissions;

    public static event EventHandler<EventArgs> MissionsInitEvent;

    /// <summary>
    /// Shows the quest without filling questsId, so the arrows only offer quests from an earlier
    /// fill. A non-numeric id only changes the button label and init_questID.
    /// </summary>
    public void InitDialogQuest(string questId)
    {
        okButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
        init_questID = questId;

        int idInt;

        if (int.TryParse(questId, out idInt))
        {
            ShowQuest(idInt);
        }
    }

    private void Initialization(string questId)
    {
        okButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
        init_questID = questId;

        QuestsData.Questtype questType = _questsData.GetQuest(int.Parse(questId)).questtype;

        questsId.Clear();

        foreach (KeyValuePair<string, QuestItemData> quest in QuestManager.instance.openQuests)
        {
            // Quests with finish above zero are left out of the switch list, and so are Other and
            // Dialog types.
            if (quest.Value.finish > 0) continue;

            QuestsData.Questtype loopType = _questsData.GetQuest(int.Parse(quest.Key)).questtype;

            if (loopType == QuestsData.Questtype.Other) continue;

            if (loopType == QuestsData.Questtype.Dialog) continue;

            questsId.Add(int.Parse(quest.Key));
        }

        iterator = 0;
        // When the requested quest was filtered out, IndexOf gives -1 and its id is still shown
        // directly.
        int indexOf = questsId.IndexOf(int.Parse(questId));
        ShowQuest(indexOf >= 0 ? questsId[indexOf] : int.Parse(questId));

		// Repoints okButton at the first mission's help button, so GetButtonForTip returns that
		// button from then on.
		if (locMissions != null && locMissions.Count>0)
		{
			MissionItem mi = locMissions[0];
			okButton = mi.buttonHelp.GetComponent<UIButton>();
		}

        windowLoadFullyEvent();

        // In the tutorial, the loop skips complete rows and the first incomplete one gets the help
        // arrow. Example: rows complete, incomplete, incomplete gives index 1. If every row is
        // complete, no arrow is shown.
        if (UserController.instance.isTutorial)
        {
            var firstCompleteMission = 0;
            for (; firstCompleteMission < locMissions.Count && locMissions[firstCompleteMission].IsMissionComplete(); firstCompleteMission++)
            {
                
            }
            if (firstCompleteMission < locMissions.Count)
            {
                locMissions[firstCompleteMission].HelpArrowTip();
            }
        }
    }

    public void ShowQuest(int id)
    {
        // Removes any running tween and restores full scale before the new 0.5 s scale-from-zero,
        // so switching quests mid-animation does not start from a partial scale.
        if (iTween.Count(mainContainer) > 0)
        {
            DestroyImmediate(mainContainer.GetComponent<iTween>());
        }

        if (mainContainer.transform.localScale.x < 1)
        {
            mainContainer.transform.localScale = Vector3.one;
        }

        fade.SetActive(true);

        iTween.ScaleFrom(mainContainer, iTween.Hash("scale", Vector3.zero, "time", 0.5f));


        // The arrows appear only when at least two quests can be switched between.
        // SetWindowDimension hides them again for a quest with no missions.
        if (questsId.Count <= 1)
        {
            for (int i = 0; i < scrollArrows.Length; i++)
            {
                NGUITools.SetActive(scrollArrows[i], false);
            }
        }
        else
        {
            for (int i = 0; i < scrollArrows.Length; i++)
            {
                NGUITools.SetActive(scrollArrows[i], true);
            }
        }

        questTitle.text = Locale.__e("quests:" + id + ":title");
        questDescription.text = Locale.__e("quests:" + id + ":description");

        //proceed to sprite
        _character = _questsData.GetQuest(id).character;

        characterSprite.sprite2D = loadedSprite;
        characterSprite.MakePixelPerfect();


        for (int i = 0; i < _questsData.GetQuest(id).bonussid.Count; i++)
        {
            int count = _questsData.GetQuest(id).bonuscount[i];

            // Negative reward counts get no icon, while a count of zero still gets one.
            if (count < 0) continue;

            // Each reward goes into refreshMissions so that switching quests removes it, and into
            // objectsToClear for the base ClearObjects.
            var _rewardItem = NGUITools.AddChild(rewardGrid, rewardItem);

            var bonusItemSprite = _rewardItem.GetComponent<UI2DSprite>();
            bonusItemSprite.sprite2D = SpriteManager.instance.GetSprite(_questsData.GetQuest(id).bonussid[i]);
            SpriteManager.MakeSpritePerfect(bonusItemSprite, 68, 68);

            _rewardItem.GetComponentInChildren<UILabel>().text = count.ToString();

            _rewardItem.GetComponent<ClickTipOnCollider>().Initialization(gameObject, _questsData.GetQuest(id).bonussid[i], false, false);

            refreshMissions.Add(_rewardItem);
            objectsToClear.Add(_rewardItem);
        }

        locMissions = new List<MissionItem>();

        var missionsCount = 0;

        // Only Quest-type quests get mission rows. Others leave locMissions empty, which
        // CloseWindow checks.
        if (_questsData.GetQuest(id).questtype == QuestsData.Questtype.Quest)
        {
            missionsCount = _questsData.GetQuest(id).missions.Length;
            for (int i = 0; i < missionsCount; i++)
            {
                GameObject _missionItem = NGUITools.AddChild(missionsGrid, missionItem);

                var mi = _missionItem.GetComponent<MissionItem>();

                locMissions.Add(mi);

                mi.Init(id, i);
                refreshMissions.Add(_missionItem);
                objectsToClear.Add(_missionItem);
            }
        }

        UpdateQuestRewardBackground(id);

        SetWindowDimension(missionsCount);


        ParticleManager.instance.CreateVisualEffects(_character.ToString(), characterSprite);

        // FindIndex gives -1 when the id is not in questsId. PrevNextQuest then steps forward from
        // -1 to 0, or backward from -1 to -2, which wraps to the last index.
        iterator = questsId.FindIndex(x => x == id);

        // Layout is deferred to a coroutine so the children added above are positioned after the
        // frame ends.
        StartCoroutine(Reposition());

        MissionsInitEvent?.Invoke(this, new EventArgs());
    }

    private void UpdateQuestRewardBackground(int questId)
    {
        var found = false;
        for (int i = 0; i < _questsData.GetQuest(questId).bonussid.Count; i++)
        {
            int count = _questsData.GetQuest(questId).bonuscount[i];

            if (count > 0)
            {
                found = true;
            }
        }

        // Width grows by 70 per reward slot plus 250, and the height stays at 120. Slots skipped
        // for negative counts are counted too, so 3 slots give 460 x 120.
        RewardBacking.SetDimensions( _questsData.GetQuest(questId).bonussid.Count * 70 +250, 120);
    }

    private void SetWindowDimension(int missionsCount)
    {
        // The background height is the grid cell height times the mission count. Example: cell 80
        // with 3 missions gives 240, and the back container becomes 800 x 600.
        missionItemHeight = (int) missionsGrid.GetComponent<UIGrid>().cellHeight;
        backgroundSprite.SetDimensions(backgroundSprite.width, missionItemHeight * missionsCount);

        if (missionsCount <= 0)
        {
            foreach (var a in scrollArrows)
            {
                NGUITools.SetActive(a, false);
            }
        }

        questDescription.SetDimensions(questDescription.width, 130);
        questDescription.transform.localPosition = new Vector3(0, 37.5f, 0);

        //setting background heights

        BackContainer.GetComponent<UIWidget>().SetDimensions(800, 360 + missionItemHeight * missionsCount);
    }

    private void SwitchStyle(string questType)
    {
    }

    /// <summary>
    /// A direction of 1 moves forward and any other value moves backward, wrapping at both ends.
    /// The loop keeps stepping until QuestManager says the quest shows in this world and its type
    /// is not Secret.
    /// </summary>
    public void PrevNextQuest(int direction)
    {
        if (questsId.Count <= 1)
        {
            return;
        }

        ClearMissions();

        DestroyImmediate(GetComponent<iTween>());

        ParticleManager.instance.StopVisualEffects();

        if (direction == 1)
        {
            while (true)
            {
                iterator++;
                if (iterator > questsId.Count - 1)
                {
                    iterator = 0;
                }

                if (QuestManager.instance.ShowThisQuestInThisWorld(questsId[iterator].ToString()) && ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(questsId[iterator]).questtype != QuestsData.Questtype.Secret)
                {
                    ShowQuest(questsId[iterator]);
                    break;
                }
            }
        }
        else
        {
            while (true)
            {
                iterator--;
                if (iterator < 0)
                {
                    iterator = questsId.Count - 1;
                }

                if (QuestManager.instance.ShowThisQuestInThisWorld(questsId[iterator].ToString()) && ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(questsId[iterator]).questtype != QuestsData.Questtype.Secret)
                {
                    ShowQuest(questsId[iterator]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Repositions the mission grid once and the reward table three times: at end of frame, 0.1 s
    /// later, and 0.5 s after that.
    /// </summary>
    IEnumerator Reposition()
    {
        yield return new WaitForEndOfFrame();

        missionsGrid.GetComponent<UIGrid>().Reposition();
        rewardGrid.GetComponent<UITable>().Reposition();


        yield return new WaitForSeconds(0.1f);

        rewardGrid.GetComponent<UITable>().Reposition();

        yield return new WaitForSeconds(0.5f);

        rewardGrid.GetComponent<UITable>().Reposition();

    }

    public override void ClearObjects()
    {
        base.ClearObjects();
        ClearMissions();
    }

    public void ClearMissions()
    {
        foreach (var a in refreshMissions)
        {
            Destroy(a);
        }

        refreshMissions.Clear();
    }

    /// <summary>
    /// contentParams must hold "questId" as a numeric string. It is parsed here before anything
    /// else.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        _questsData = ScriptableObjectManager.Instance.GetData<QuestsData>();

        // Dialog quests close this window and queue QuestDialogWindow with the same parameters
        // instead.
        if (_questsData.GetQuest(int.Parse(contentParams["questId"] as string)).questtype == QuestsData.Questtype.Dialog)
        {
            base.CloseWindow(false);
            WindowManager.instance.RemoveWindowFromQueue(id);
            WindowManager.instance.AddWindowToQueue<QuestDialogWindow>(WindowPriority.Normal, contentParams);
        }
        else
        {
            base.OpenWindow(id);

            // Only the presence of the "dialog" key matters, not its value.
            if (contentParams.ContainsKey("dialog"))
            {
                InitDialogQuest(contentParams["questId"] as string);
            }
            else
            {
                if (!contentParams.ContainsKey("questId"))
                {
                    Debug.LogError("No key questId");
                }

                Initialization(contentParams["questId"] as string);
            }

            //send event, for switching quest
            WindowEnabledEvent?.Invoke(this,
                new QuestEventArgs() {QuestID = int.Parse(init_questID)});
        }
    }

    /// <summary>
    /// Clears the character sprite before unloading it, stops the effects, and destroys the created
    /// objects before the base close and the disable event.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        characterSprite.sprite2D = null;

        Resources.UnloadAsset(loadedSprite);

        ParticleManager.instance.StopVisualEffects();

        ClearObjects();

        base.CloseWindow(CascadeClose);
        //send event, for switching quest
        WindowDisableEvent?.Invoke(this,
            new QuestEventArgs() {QuestID = int.Parse(init_questID)});

        // An empty list means the shown quest had no mission rows. A null list, from a window
        // never shown, skips the notification.
        if (locMissions != null && locMissions.Count == 0)
        {
            OpenChildQuestAfterNoneMissionWindow();
        }
    }

    private void OpenChildQuestAfterNoneMissionWindow()
    {
        QuestManager.instance.CallNoneMissionsQuestCloseEvent(this,
            new QuestEventArgs() {QuestID = int.Parse(init_questID)});
    }

    /// <summary>
    /// Asks QuestManager to add each child quest of the given quest.
    /// </summary>
    private void OpenChildQuestWindow(int questId)
    {
        foreach (var child in _questsData.GetQuest(questId).childs)
        {
            QuestManager.instance.CallNoneMissionsQuestAddEvent(this, new QuestEventArgs() { QuestID = child});
        }

    }

    /// <summary>
    /// Swaps the help button's click handlers on mission row number. It keeps the first existing
    /// delegate, replaces the whole list with the two given ones, and returns the kept one so the
    /// caller can restore it. The button needs at least one onClick entry.
    /// </summary>
    public EventDelegate ChangeHelpButton(int number, EventDelegate newaction, EventDelegate newaction2)
    {
        var del = locMissions[number].buttonHelp.GetComponent<UIButton>().onClick[0];
        locMissions[number].buttonHelp.GetComponent<UIButton>().onClick.Clear();

        locMissions[number].buttonHelp.GetComponent<UIButton>().onClick.Add(newaction);
        locMissions[number].buttonHelp.GetComponent<UIButton>().onClick.Add(newaction2);

        return del;
    }

    /// <summary>
    /// Returns okButton, which Initialization may have switched to the first mission's help button.
    /// </summary>
    public GameObject GetButtonForTip => okButton.gameObject;
}
