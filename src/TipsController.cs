/*
 * Scene-wide hub for tips: it holds the prefabs and root panel the factories build from, creates
 * the quest and sale factories, and routes quest completion to the quest factory's cleanup.
 * Initialize must run before any factory exists; in friend and treasure worlds it disables the
 * component and creates nothing. firstGroupLoaded turns true one frame after Start and gates arrow
 * creation in both factories.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TipsController : MonoBehaviour 
{
	public event EventHandler<TipEventArgs> TipEvent;

	public GameObject RootPanel;
	public GameObject QuestTipPrefab;
	public GameObject fingerPrefab;
	public GameObject FingerUIPrefab;
	public GameObject ArrowUIPrefab;
	public GameObject ArrowUnitPrefab;
	public GameObject ArrowQuestPrefab;
	
	public bool firstGroupLoaded = false;
	
	private QuestTipsFactory questFactory;
	private SaleTipsFactory saleFactory;
	
	private int MAX_LVL = 7;

	private static TipsController _instance;
	public static TipsController instance
	{
		get
		{
			// Found lazily with FindObjectOfType and cached; a destroyed instance compares equal
			// to null, so the next access searches again.
			if(_instance == null)
				_instance = FindObjectOfType<TipsController>();
			return _instance;
		}
	}

    public bool HasArrow;

    IEnumerator Start()
	{
		// One frame passes before tips may be built.
		yield return null;
		firstGroupLoaded = true;
	}
	
	public void Initialize()
	{
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD || WorldManager.instance.worldState == WorldState.TREASURE_WORLD)
		{
			this.enabled = false;
			return;
		}
		
		questFactory = new QuestTipsFactory(this);
		
		TopPanelUI.instance.questPresenter.QuestItemAddEvent += questAddHandler;
		
		QuestManager.QuestCompleteEvent += questCompleteHandler;
		
		saleFactory = new SaleTipsFactory(this);
	    SubscribeOnQuestWindow();
    }

	private void questAddHandler(object sender, QuestEventArgs e)
	{
		try
		{
		}
		catch (Exception ex)
		{
			Debug.LogError("TipsController.questAddHandler: " + ex.Message);
		}
	}
	
	private void saleAddHandler(object sender, SaleEventArg e)
	{
		saleFactory.Handle(e);
	}
	
	private void questCompleteHandler(object sender, QuestEventArgs e)
	{
		questFactory.UnHandle(e);
	}

    void SubscribeOnQuestWindow()
    {
        // Users at level 7 or lower get an arrow on the QuestWindow's tip button; the controller
        // removes itself at the first full window load after the level passes 7, for example at
        // level 8.
        if(User.instance.userLevel <= MAX_LVL)
        {
            UIArrowController controller = this.gameObject.AddComponent<UIArrowController>();
            controller.Initialize(typeof(QuestWindow), ArrowUIPrefab, ArrowUITip.Direction.Top, true, MAX_LVL);
            controller.Handle();
        }
    }
}

public class TipEventArgs : EventArgs
{
    public string ID { get; set; }
}
