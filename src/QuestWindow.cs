/*
 * Shows one open quest in a reusable window: its title, description, character portrait, reward
 * items and, for Quest-type quests, one mission row per mission. OpenWindow routes each request
 * first: a quest from other updates is swapped for a simple message window, a Dialog quest for
 * QuestDialogWindow, and any other quest goes through Initialization. Initialization gathers the
 * pageable quests into questsId, which PrevNextQuest then walks. ShowQuest only adds children to
 * the grids and records them in refreshMissions, so ClearMissions must run before another quest is
 * shown. Closing unloads the portrait, clears the spawned objects, raises WindowDisableEvent and
 * tells QuestManager when the shown quest had no missions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;
public class QuestWindow : Window, IButtonTip
{
	public GameObject mainContainer;
	public GameObject BackContainer;
	public GameObject fade;
	public GameObject[] scrollArrows;
	public GameObject rewardItem;
    public GameObject missionItem;
    public GameObject missionsGrid;
    public GameObject rewardGrid;

	public QuestsData _questsData;
	public QuestsData.quest_data quest_Data;	

	[SerializeField] private TextMeshProUGUI questTitle;
	[SerializeField] private TextMeshProUGUI questDescription;
    [SerializeField] private Button okButton;
    [SerializeField] private TextMeshProUGUI okButtonLabel;
    [SerializeField] private TextMeshProUGUI rewardLabel;

    private Sprite loadedSprite;
    [SerializeField] private Image characterSprite;

	[SerializeField] private Image downPanelDecor;
	[SerializeField] private RectTransform background;
	[SerializeField] private Image RewardBacking;
	[SerializeField] private Image upPanelBacking;

	[SerializeField] private UIFont titleMainFont;
	[SerializeField] private UIFont descriptionMainFont;
	[SerializeField] private UIFont storyFont;

	/// <summary>
	/// Every reward and mission row that ShowQuest spawns goes here, and ClearMissions destroys
	/// them. Each row is also added to objectsToClear, so ClearObjects reaches it through both
	/// lists.
	/// </summary>
	[SerializeField] private List<GameObject> refreshMissions;
	/// <summary>
	/// Ids that PrevNextQuest can page through, in the order Initialization found them among
	/// QuestManager's open quests.
	/// </summary>
	[SerializeField] private List<int> questsId;	
	/// <summary>
	/// Index in questsId of the shown quest. FindIndex in ShowQuest sets it to -1 when the shown id
	/// is not in the list.
	/// </summary>
	[SerializeField] private int iterator;
    /// <summary>
    /// The id the window was opened with. Every event this window raises runs it through int.Parse,
    /// so it must be numeric.
    /// </summary>
    [SerializeField] private string init_questID;

    [SerializeField] private List<MissionItem> locMissions;

    /// <summary>
    /// Both values size the background in SetWindowDimension, and FreeWindowWidth serves there as
    /// the base height.
    /// </summary>
    [SerializeField] private int missionItemHeight;
    [SerializeField] private int FreeWindowWidth;

    private Vector2 _backgroundStartPosition;

	public event EventHandler<QuestEventArgs> WindowDisableEvent = delegate {};
	public event EventHandler<QuestEventArgs> WindowEnabledEvent = delegate {};
	/// <summary>
	/// Static, so listeners hear every QuestWindow, once after each ShowQuest.
	/// </summary>
	public static event EventHandler<EventArgs> MissionsInitEvent = delegate {};
    [SerializeField]  private int _character;


	private void Awake()
	{
		// The layout position, taken once: SetWindowDimension offsets the background from it and
		// the window is reused, so a later open must not take the offset position as its start.
		_backgroundStartPosition = background.anchoredPosition;
	}

	/// <summary>
	/// Used when the open parameters hold "dialog". questsId is not rebuilt here, so the arrows and
	/// paging work from whatever the list already holds, and the tutorial and okButton steps of
	/// Initialization do not run.
	/// </summary>
	public void InitDialogQuest(string questId)
    {
        okButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
        init_questID = questId;
        int intQuest;
        bool stringToInt = int.TryParse(questId, out intQuest);
        if (stringToInt)
        {
            ShowQuest(intQuest);
        }
    }

    private void Initialization(string questId)
	{
        okButtonLabel.text  = Lang.localeDictionary["flash:1382952380298"];
        rewardLabel.text = Lang.localeDictionary["flash:1382952380000"];
        init_questID = questId;
		var locQuestType = _questsData.GetQuest(int.Parse(questId)).questtype;
		questsId.Clear();

        // Keeps open quests that are unfinished (finish not above 0) and whose type is neither
        // Other nor Dialog.
        foreach (var item in QuestManager.instance.openQuests)
		{
			if(item.Value.finish > 0) continue;
			var itemType = _questsData.GetQuest(int.Parse(item.Key)).questtype;
			if(itemType == QuestsData.Questtype.Other) continue;
			if(itemType == QuestsData.Questtype.Dialog) continue;
			questsId.Add(int.Parse(item.Key));
		}

		iterator = 0;
		int found = questsId.IndexOf(int.Parse(questId));
		
		// A requested quest that the filter dropped, such as a finished one, closes the window at
		// once.
		if(found < 0 || found >= questsId.Count) { CloseWindow(); return; }
		
		ShowQuest(questsId[found]);

        // When missions exist, okButton is repointed to the first mission's help button, so
        // GetButtonForTip returns that button from then on.
        if (locMissions != null && locMissions.Count > 0)
        {
            MissionItem locMission = locMissions[0];
            okButton = locMission.buttonHelp.GetComponent<Button>();
        }

        windowLoadFullyEvent();

        // In the tutorial every child button is disabled, and the help arrow goes to the first
        // mission not yet complete. With missions done, done, open, index 2 gets the arrow, and
        // with all of them done none does. The parameterless CloseWindow turns the buttons back
        // on.
        if (UserController.instance.isTutorial)
        {
			Button[] buttons = GetComponentsInChildren<Button>();
        	foreach (Button button in buttons)
            {
                button.enabled = false;
            }
            var locMissionItem = 0;
			while(locMissionItem<locMissions.Count && locMissions[locMissionItem].IsMissionComplete())
				locMissionItem++;
			if(locMissionItem < locMissions.Count) locMissions[locMissionItem].HelpArrowTip();
        }
	}

	public void ShowQuest(int id)
	{
        // Stops an open animation that is still running and resets a scale it left below 1, so a
        // quest shown mid-tween is not stuck shrunk.
        if (iTween.Count(mainContainer) > 0)
		{
            DestroyImmediate(mainContainer.GetComponent<iTween>());
		}
		if(mainContainer.transform.localScale.x < 1)
			mainContainer.transform.localScale = Vector3.one;

        fade.SetActive(true);
        
        // The paging arrows appear only when more than one quest can be paged to.
        if(questsId.Count <= 1)
		{	for(int j = 0; j < scrollArrows.Length; j++) 
				scrollArrows[j].SetActive(false);
		}
		else
		{	for(int i = 0; i < scrollArrows.Length; i++) 
				scrollArrows[i].SetActive(true);
		}

        questTitle.text = Locale.__e("quests:" + id.ToString() + ":title");
		questDescription.text = Locale.__e("quests:" + id.ToString() + ":description");
		_character = _questsData.GetQuest(id).character;

		// The portrait is kept in loadedSprite so that CloseWindow can unload it.
		loadedSprite = Resources.Load<Sprite>(QuestDialogWindow.GetCharacterName(_character));
		characterSprite.sprite = loadedSprite;

		// bonussid and bonuscount are parallel lists read by the same index, and negative counts
		// are skipped. With counts 5, -1 and 2, two reward items are added.
		for(int i = 0; i < _questsData.GetQuest(id).bonussid.Count; i++)
		{
			var bonusCount = _questsData.GetQuest(id).bonuscount[i];
			if(bonusCount < 0) continue;
			GameObject locRewardItem = NGUITools.AddChild(rewardGrid, rewardItem);

			locRewardItem.GetComponent<RewardItem>().SetData(SpriteManager.instance.GetSprite(_questsData.GetQuest(id).bonussid[i]), bonusCount.ToString());
			locRewardItem.GetComponent<TipCollider>().message = Locale.__e("storage:"+_questsData.GetQuest(id).bonussid[i]+":description");
			refreshMissions.Add(locRewardItem);
            objectsToClear.Add(locRewardItem);
        }

        // The list is rebuilt on every show, and only Quest-type quests, the ones QuestManager counts
        // missions for, get missions. An empty list at close raises the none-missions event.
        locMissions = new List<MissionItem>();
        int locMissionsCount = 0;
		if (_questsData.GetQuest (id).questtype == QuestsData.Questtype.Quest) 
		{
            locMissionsCount = _questsData.GetQuest(id).missions.Length;
			for (int i = 0; i < locMissionsCount; i++) 
			{
				GameObject locMissionItem = NGUITools.AddChild (missionsGrid, missionItem);
                MissionItem locMissionCS = locMissionItem.GetComponent<MissionItem>();
                locMissions.Add(locMissionCS);
                locMissionCS.Init(id, i);
                refreshMissions.Add(locMissionItem);
                objectsToClear.Add(locMissionItem);
			}
		}
       
        SetWindowDimension(locMissionsCount);
        iterator = questsId.FindIndex(x => x == id);
        MissionsInitEvent.Invoke(this, new EventArgs());
    }

    private void SetWindowDimension(int missionsCount)
    {
        // Each mission row adds its height plus 25. With missionItemHeight 100 and 3 missions, the
        // height is FreeWindowWidth + 375.
        float locNewBackgorundHeight = FreeWindowWidth + missionsCount * (missionItemHeight + 25);
        background.sizeDelta = new Vector2(background.sizeDelta.x, locNewBackgorundHeight);
        // Beyond the first mission, the panel is raised by half a row per extra mission, in
        // integer math. With height 100 and 3 missions, 125 / 2 = 62, times 2 = 124. One or zero
        // missions leaves it at the start position.
        background.anchoredPosition = new Vector2(_backgroundStartPosition.x, _backgroundStartPosition.y + (missionsCount > 1 ? (missionItemHeight + 25) / 2 * (missionsCount - 1) : 0));
    }

	/// <summary>
	/// A direction of 1 pages forward, and any other value pages backward.
	/// </summary>
	public void PrevNextQuest(int direction)
	{
		if(questsId.Count <= 1) return;
		
		// The previous quest's items are removed just before the next is shown, because ShowQuest
		// only adds to the grids. With no quest to page to, the shown one stays.
        DestroyImmediate(GetComponent<iTween>());
        ParticleManager.instance.StopVisualEffects();
		switch(direction)
		{
				case 1:
					// This walks the list with wraparound. It stops when an entry is shown in
					// this world, is not Secret, and is not from other updates, or after one full pass.
					for(int n = 0; n < questsId.Count; n++)
					{
						iterator++;
						if(iterator > questsId.Count-1) iterator = 0;
						if(
                            QuestManager.instance.ShowThisQuestInThisWorld(questsId[iterator].ToString())
							&& ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(questsId[iterator]).questtype != QuestsData.Questtype.Secret
                            && !DataUtility.updateData.IsQuestFromOtherUpdates(questsId[iterator])
								)
						{
							ClearMissions();
							ShowQuest(questsId[iterator]);
						   break;
						}
					}
				break;
				default:
					for(int n = 0; n < questsId.Count; n++)
					{
				        // The same filter as the forward walk, stepping down and wrapping from
				        // index 0 to the last one. An iterator of -1 becomes -2 and wraps to the
				        // end.
				        iterator--;
						if(iterator < 0) iterator = questsId.Count-1;
						if(
                            QuestManager.instance.ShowThisQuestInThisWorld(questsId[iterator].ToString())
							&& ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(questsId[iterator]).questtype != QuestsData.Questtype.Secret
                            && !DataUtility.updateData.IsQuestFromOtherUpdates(questsId[iterator])
						)
						{
							ClearMissions();
							ShowQuest(questsId[iterator]);
						   break;
						}
					}
				break;
		}
	}
	
	/// <summary>
	/// The base class clears objectsToClear, and ClearMissions then destroys and empties
	/// refreshMissions.
	/// </summary>
	public override void ClearObjects()
	{
		base.ClearObjects();
		ClearMissions();
	}
	
	// Remove All Missions
    public void ClearMissions()
    {
        foreach (GameObject item in refreshMissions)
        {
            Destroy(item);
        }
        // Destroy takes effect at the end of the frame, but the list is emptied now so that the
        // next ShowQuest starts tracking from nothing.
        refreshMissions.Clear();
    }

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		int intQuest;
 		// contentParams must carry "questId" as a string, and it must parse as an int on every
 		// path past this check.
 		bool stringToInt = int.TryParse(contentParams["questId"] as string, out intQuest);
       	// This window is removed from the queue and closed through the base close, so the close
       	// logic below and its events do not run.
       	if (stringToInt && DataUtility.updateData.IsQuestFromOtherUpdates(intQuest))
		{
			Hashtable locParams = new Hashtable();
			locParams.Add("title", Lang.localeDictionary["flash:1481879219779"]);
			locParams.Add("message", Lang.localeDictionary["flash:1423495911093"]);
			WindowManager.instance.RemoveWindowFromQueue(id);
			WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, locParams);
			base.CloseWindow(false);
			return;
		}
		_questsData = ScriptableObjectManager.Instance.GetData<QuestsData>();
        // Dialog quests are handed on to QuestDialogWindow with the same parameters.
        if (_questsData.GetQuest(int.Parse(contentParams["questId"] as string)).questtype == QuestsData.Questtype.Dialog)
		{
			base.CloseWindow(false);
			WindowManager.instance.RemoveWindowFromQueue(id);
			WindowManager.instance.AddWindowToQueue<QuestDialogWindow>(WindowPriority.Normal, contentParams);
			return;
		}

		base.OpenWindow(id, null);
		if(!contentParams.ContainsKey("dialog"))
		{
			if(!contentParams.ContainsKey("questId")) Debug.LogError("No key questId");
			Initialization(contentParams["questId"] as string);
		}
		else
		{
            InitDialogQuest(contentParams["questId"] as string); 
		}

		// Raised only after the content has been built by either init path.
		WindowEnabledEvent.Invoke(this, new QuestEventArgs(){ QuestID = int.Parse(init_questID)});
	}

	/// <summary>
	/// Parameterless close for UI buttons. It first re-enables the buttons that the tutorial
	/// disabled.
	/// </summary>
	public void CloseWindow()
	{

		if (UserController.instance.isTutorial)
		{
			Button[] buttons = GetComponentsInChildren<Button>();
			if(buttons!=null)
				foreach (Button button in buttons)
					button.enabled = true;
		}
		CloseWindow(false);
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
        // The Image's reference is dropped before the asset is unloaded.
        if (characterSprite != null)
            characterSprite.sprite = null;

        // A sprite with that one name is kept loaded, and every other portrait is unloaded on
        // close.
        if (loadedSprite != null && loadedSprite.name != "octopus_jonhy")
            Resources.UnloadAsset(loadedSprite);

        if (ParticleManager.instance != null)
        {
            ParticleManager.instance.StopVisualEffects();
        }
        ClearObjects();
        base.CloseWindow(CascadeClose);

		WindowDisableEvent.Invoke(this, new QuestEventArgs(){ QuestID = int.Parse(init_questID)});

        // locMissions is null only before the first ShowQuest. An empty list means the shown quest
        // was not a Quest type or had no missions.
        if (locMissions != null && locMissions.Count == 0)
        {
            OpenChildQuestAfterNoneMissionWindow();
        }
    }

    private void OpenChildQuestAfterNoneMissionWindow()
    {
        // quest done close all missions
        QuestManager.instance.CallNoneMissionsQuestCloseEvent(this, new QuestEventArgs() { QuestID = int.Parse(init_questID) });
    }

    /// <summary>
    /// For each child id listed for the given quest, raises QuestManager's add event with that id.
    /// </summary>
    private void OpenChildQuestWindow(int questId)
    {
        QuestsData.quest_data locParentData = _questsData.GetQuest(questId);
        int[] child = locParentData.childs.ToArray();

        foreach (var item in child)
        {
            //quest done open next quest
            QuestManager.instance.CallNoneMissionsQuestAddEvent(this, new QuestEventArgs() { QuestID = item });
        }
    }

    /// <summary>
    /// Disables the Button on mission number's help button and adds an EventTrigger with two
    /// PointerClick entries, so one click runs newaction and then newaction2. number must be a
    /// valid index into locMissions, and each call adds one more EventTrigger component.
    /// </summary>
    public void ChangeHelpButton(int number, UnityEngine.Events.UnityAction newaction, UnityEngine.Events.UnityAction newaction2)
    {
        locMissions[number].buttonHelp.GetComponent<Button>().enabled = false;
        EventTrigger trigger = locMissions[number].buttonHelp.AddComponent<EventTrigger>();
        EventTrigger.Entry pointEnter = new EventTrigger.Entry();
        pointEnter.eventID = EventTriggerType.PointerClick;
        pointEnter.callback.AddListener((eventData) => { newaction.Invoke(); });
        trigger.triggers.Add(pointEnter);

        EventTrigger.Entry pointExit = new EventTrigger.Entry();
        pointExit.eventID = EventTriggerType.PointerClick;
        pointExit.callback.AddListener((eventData) => { newaction2.Invoke(); });
        trigger.triggers.Add(pointExit);
    }

    /// <summary>
    /// Returns okButton, which Initialization may have swapped for the first mission's help button.
    /// </summary>
    public GameObject GetButtonForTip
    {
        get { return okButton.gameObject; }
    }
}
