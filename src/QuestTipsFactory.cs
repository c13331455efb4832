/*
 * Builds quest tip arrows and per-quest groups of hint controllers, and controls which handler
 * listens for quest item additions. Until all units load, added quest items are only remembered.
 * After loading, the factory replays the last item on territory "4" and switches to
 * HandleTutorial. Once the tutorial is over, it switches again to NewArrow, which defers the arrow
 * until the last window closes. The createHandle methods assemble tip controllers around the
 * quest's target unit, start them and store them under the quest ID, and UnHandle later stops and
 * drops that group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class QuestTipsFactory
{
	private TipsController tipController;
	/// <summary>
	/// Tip controller groups keyed by quest ID string; each createHandle adds one entry with
	/// Dictionary.Add, so building the same quest twice before UnHandle throws ArgumentException.
	/// </summary>
	Dictionary<string, List<TipController>> tips = new Dictionary<string, List<TipController>>();


    /// <summary>
    /// Last quest item event seen before units load; only the most recent one survives, because
    /// earlier ones are overwritten.
    /// </summary>
    private object sender;
    private QuestEventArgs qea;
    /// <summary>
    /// Arguments for the pending arrow, read when the last window closes.
    /// </summary>
    private QuestEventArgs e_kost;
    public QuestTipsFactory(TipsController tipController)
	{
		this.tipController = tipController;
        TopPanelUI.instance.questPresenter.QuestItemAddEvent += SaveQuestData;
		UnitPool.OnAllUnitsLoad += OnUnitsLoadEvent;
	}

	private void OnUnitsLoadEvent()
	{
        // The handler swap happens once: the load handler unsubscribes itself, so a later load
        // event does not run this again.
        TopPanelUI.instance.questPresenter.QuestItemAddEvent -= SaveQuestData;
        TopPanelUI.instance.questPresenter.QuestItemAddEvent += HandleTutorial;
		UnitPool.OnAllUnitsLoad -= OnUnitsLoadEvent;
        // The saved event is replayed only if one arrived before loading and the current territory
        // is "4"; otherwise it is dropped.
        if (qea != null && WorldManager.instance.IsCurrentTerritory("4"))
            HandleTutorial(sender, qea);
	}

    private void SaveQuestData(object sender, QuestEventArgs e)
    {
        this.sender = sender;
        this.qea = e;
    }

    public void NewArrow(object sender, QuestEventArgs e)
    {
        // Each call adds another subscription while e_kost keeps only the latest args, so two
        // calls before a close build two arrows, both for the last item.
        WindowManager.OnCloseLastWindow += CreateQuestWindow;
        e_kost = e;
    }

    public void CreateQuestWindow()
    {
        // One-shot: unsubscribes before building the arrow. The event is static: a factory whose
        // scene has ended (its TipsController destroyed) only unsubscribes.
        WindowManager.OnCloseLastWindow -= CreateQuestWindow;
        if (tipController != null && tipController.firstGroupLoaded)
        {
            createQuestItemArrowNew(e_kost);
        }
    }

    public void ProgArrow(object sender, QuestEventArgs e)
    {
        // Requests made before TipsController's first frame has passed are dropped, not queued.
        if (tipController.firstGroupLoaded)
        {
            createQuestItemArrowProg(e);
        }
    }

    public void HandleTutorial(object sender, QuestEventArgs e)
    {
        // During the tutorial the handler stays subscribed and does nothing, so the first quest
        // item added after the tutorial is the one that switches to NewArrow.
        if (WorldManager.instance.worldState == WorldState.TUTORIAL)
            return;
        TopPanelUI.instance.questPresenter.QuestItemAddEvent -= HandleTutorial;
        TopPanelUI.instance.questPresenter.QuestItemAddEvent += NewArrow;
        NewArrow( sender, e); 
    }

	public void UnHandle(QuestEventArgs e)
	{
		// A quest with no stored group is ignored; otherwise each controller still alive is told
		// to UnHandle and the group is removed.
		if (tips.ContainsKey(e.QuestID.ToString()))
		{
			foreach (TipController controller in tips[e.QuestID.ToString()])
			{
				// Destroyed Unity objects compare equal to null, so controllers already destroyed
				// elsewhere are skipped.
				if (controller != null && controller.gameObject != null)
				{
					controller.UnHandle();
				}
			}
			tips.Remove(e.QuestID.ToString());
		}
	}
	
	private Unit findUnit(string quest_id)
	{
		// The target is the first map entry of mission "1" in the quest's JSON; int.Parse throws
		// FormatException if that entry is not a plain integer.
		string buildingID = GameData.instance.jsonData["quests"][quest_id]["missions"]["1"]["map"][0].ToString();
		List<int> list = new List<int>();
		list.Add(int.Parse(buildingID));
		return SearchUnit.SearchUnitModule.Instance.FindUnitFromHelp(list, null);
	}
	
	/// <summary>
	/// Queues a QuestWindow at low priority, passing the quest ID as a string under "questId".
	/// </summary>
	private void openQuestWindow(int quest_id)
	{
		Hashtable ht = new Hashtable();
        ht.Add("questId", quest_id.ToString());
		WindowManager.instance.AddWindowToQueue<QuestWindow>(WindowPriority.Low, ht);
	}
	
	/// <summary>
	/// When a QuestWindow closes, this clears the whole window queue and then detaches itself, so
	/// it acts once.
	/// </summary>
	private void closeQuestWindow(Window wnd, bool CascadeClose)
	{
		if (wnd.GetType() == typeof(QuestWindow))
		{
			WindowManager.instance.ClearQueue();
			Window.OnCloseWindow -= closeQuestWindow;
		}
	}



    /// <summary>
    /// The arrow points right, is sized from the quest item's own UIWidget and carries localized
    /// text; QuestArrowController shows it after 1 s and destroys it 5 s later.
    /// </summary>
    private void createQuestItemArrowNew(QuestEventArgs e)
    {
        UIWidget buttonWidget = e.Item.GetComponent<UIWidget>();

        string text = Lang.localeDictionary["flash:1382952379743"];
        Tip arrow = Tip.PutTipUI(e.Item, tipController.ArrowQuestPrefab,
            "parSize", new Vector2(buttonWidget.width, buttonWidget.height),
            "dir", ArrowUITip.Direction.Right, "text", text);
        QuestArrowController controller = arrow.gameObject.AddComponent<QuestArrowController>();
        controller.Initialize();
    }

    private void createQuestItemArrowProg(QuestEventArgs e)
    {
        // Skips the item if any child already carries an arrow tip, so repeated progress events do
        // not stack arrows.
        if(e.Item.GetComponentInChildren<ArrowUITip>() != null)
        {
            return;
        }
        UIWidget buttonWidget = e.Item.GetComponent<UIWidget>();

        string text = Lang.localeDictionary["flash:1382952379797"];
        Tip arrow = Tip.PutTipUI(e.Item, tipController.ArrowQuestPrefab,
            "parSize", new Vector2(buttonWidget.width, buttonWidget.height),
            "dir", ArrowUITip.Direction.Right, "text", text);
        QuestArrowController controller = arrow.gameObject.AddComponent<QuestArrowController>();
        controller.Initialize();
    }



    //
    //137 квест.
    //
    private void handle137(QuestEventArgs eventArgs)
    {
        // Acts only while the quest is still in openQuests.
        if (QuestManager.instance.openQuests.ContainsKey(eventArgs.QuestID.ToString()))
        {
            Unit unit = findUnit(eventArgs.QuestID.ToString());
            createHandle137(eventArgs, unit);
        }
    }

    /// <summary>
    /// This group holds a queued quest window, an arrow tip and a camera tip on the unit, a tip
    /// text window on the root panel, and a UI arrow pointing right at ConstructWindow's tip
    /// button; every controller is initialized first and handled afterwards.
    /// </summary>
    private void createHandle137(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        ArrowController arrow = unit.gameObject.AddComponent<ArrowController>();
        arrow.Initialize(unit, tipController.ArrowUnitPrefab);

        CameraTipController camera = unit.gameObject.AddComponent<CameraTipController>();
        camera.Initialize(unit);

        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID.ToString());

        // The tip text window is parented to RootPanel at the origin; its QuestTipsController is
        // later handled with the unit and the quest ID.
        QuestTipWindow tip = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, "text", text, "pos", Vector3.zero).GetComponent<QuestTipWindow>();
        QuestTipsController finger = tip.gameObject.AddComponent<QuestTipsController>();

        UIArrowController uiarrow = unit.gameObject.AddComponent<UIArrowController>();
        uiarrow.Initialize(typeof(ConstructWindow), tipController.ArrowUIPrefab, ArrowUITip.Direction.Right);

        finger.Handle(unit, eventArgs.QuestID.ToString());
        arrow.Handle();
        camera.Handle();
        uiarrow.Handle();

        List<TipController> result = new List<TipController>();
        result.Add(finger);
        result.Add(arrow);
        result.Add(camera);
        result.Add(uiarrow);

        tips.Add(eventArgs.QuestID.ToString(),result);
    }

    //
    //138 квест.
    //
    private void handle138(QuestEventArgs eventArgs)
    {
        if (QuestManager.instance.openQuests.ContainsKey(eventArgs.QuestID.ToString()))
        {
            Unit unit = findUnit(eventArgs.QuestID.ToString());
            createHandle138(eventArgs, unit);
        }
    }

    /// <summary>
    /// Same as createHandle137, except that a finger slide over ProductionWindow, moving between
    /// the two fixed points below, takes the place of the UI arrow.
    /// </summary>
    private void createHandle138(QuestEventArgs eventArgs, Unit unit)
    {
        openQuestWindow(eventArgs.QuestID);

        ArrowController arrow = unit.gameObject.AddComponent<ArrowController>();
        arrow.Initialize(unit, tipController.ArrowUnitPrefab);

        CameraTipController camera = unit.gameObject.AddComponent<CameraTipController>();
        camera.Initialize(unit);

        string text = QuestTextDecoder.GetTipText(eventArgs.QuestID.ToString());

        QuestTipWindow tip = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, "text", text, "pos", Vector3.zero).GetComponent<QuestTipWindow>();
        QuestTipsController finger = tip.gameObject.AddComponent<QuestTipsController>();

        FingerSlideWindowController slider_finger = unit.gameObject.AddComponent<FingerSlideWindowController>();
        Vector3 mainScale = new Vector3(15f, 96f, 0);
        Vector3 endScale = new Vector3(-193, -268, 0);
        slider_finger.Initialize(typeof(ProductionWindow), unit, tipController.FingerUIPrefab, mainScale, endScale);

        finger.Handle(unit, eventArgs.QuestID.ToString());
        arrow.Handle();
        camera.Handle();
        slider_finger.Handle();

        List<TipController> result = new List<TipController>();
        result.Add(finger);
        result.Add(arrow);
        result.Add(camera);
        result.Add(slider_finger);

        tips.Add(eventArgs.QuestID.ToString(), result);
    }

    //
    //128 квест.
    //
	private void handle128(QuestEventArgs eventArgs)
	{
		if (QuestManager.instance.openQuests.ContainsKey(eventArgs.QuestID.ToString()))
		{
			Unit unit = findUnit(eventArgs.QuestID.ToString());
			createHandle128(eventArgs, unit);
		}
	}
	
	/// <summary>
	/// Same shape as createHandle137, but the UI arrow points up at ProductionWindow and is placed
	/// only once that window has fully loaded.
	/// </summary>
	private void createHandle128(QuestEventArgs eventArgs, Unit unit)
	{
		openQuestWindow(eventArgs.QuestID);
		
		ArrowController arrow = unit.gameObject.AddComponent<ArrowController>();
		arrow.Initialize(unit, tipController.ArrowUnitPrefab);
		
		CameraTipController camera = unit.gameObject.AddComponent<CameraTipController>();
		camera.Initialize(unit);
		
		string text = QuestTextDecoder.GetTipText(eventArgs.QuestID.ToString());
		
		QuestTipWindow tip = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, "text", text, "pos", Vector3.zero).GetComponent<QuestTipWindow>();
		QuestTipsController finger = tip.gameObject.AddComponent<QuestTipsController>();

        UIArrowController uiarrow = unit.gameObject.AddComponent<UIArrowController>();
        uiarrow.Initialize(typeof(ProductionWindow), tipController.ArrowUIPrefab, ArrowUITip.Direction.Top, true);

		finger.Handle(unit, eventArgs.QuestID.ToString());
		arrow.Handle();
		camera.Handle();
        uiarrow.Handle();
		
		List<TipController> result = new List<TipController>();
		result.Add(finger);
		result.Add(arrow);
		result.Add(camera);
        result.Add(uiarrow);
		
		tips.Add(eventArgs.QuestID.ToString(),result);
	}



    //
    //145 квест.
    //
	private void handle145(QuestEventArgs eventArgs)
	{
		if (QuestManager.instance.openQuests.ContainsKey(eventArgs.QuestID.ToString()))
		{
			Unit unit = findUnit(eventArgs.QuestID.ToString());
			// Without a unit nothing is created for this quest, not even the quest window.
			if (unit != null)
			{
				createHandle145(eventArgs, unit);
			}
			
		}
	}
	
	
	private void createHandle145(QuestEventArgs eventArgs, Unit unit)
	{
		openQuestWindow(eventArgs.QuestID);

        if (unit == null)
        {
            Debug.LogError("unit");
        }

        if (unit.gameObject == null)
        {
            Debug.LogError("unit GO");
        }


		ArrowController arrow = unit.gameObject.AddComponent<ArrowController>();
		arrow.Initialize(unit, tipController.ArrowUnitPrefab);
		
		CameraTipController camera = unit.gameObject.AddComponent<CameraTipController>();
		camera.Initialize(unit);
		
		// Adds a clicking finger on the unit at a fixed offset and starts it at once, before the
		// other controllers.
		FingerClickTipController finger_click = unit.gameObject.AddComponent<FingerClickTipController>();
		finger_click.Initialize(unit.gameObject, tipController.fingerPrefab, new Vector3(0.36f, 0.39f));
		finger_click.Handle();
		
		string text = QuestTextDecoder.GetTipText(eventArgs.QuestID.ToString());
		
		QuestTipWindow tip = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, "text", text, "pos", Vector3.zero).GetComponent<QuestTipWindow>();
		QuestTipsController finger = tip.gameObject.AddComponent<QuestTipsController>();
		
		FingerSlideWindowController slider_finger = unit.gameObject.AddComponent<FingerSlideWindowController>();
		Vector3 mainScale = new Vector3(-113f, 93f, 0);
		Vector3 endScale = new Vector3(169f, -261f, 0);
		Vector3 forthScale = new Vector3(443f, -415f, 0);
		// Three-point slide over ProductFieldWindow; this group holds five controllers, the most
		// of any group here.
		slider_finger.Initialize(typeof(ProductFieldWindow), unit, tipController.FingerUIPrefab, mainScale, endScale, forthScale);
		
		finger.Handle(unit, eventArgs.QuestID.ToString());
		arrow.Handle();
		camera.Handle();
		slider_finger.Handle();
		
		List<TipController> result = new List<TipController>();
		result.Add(finger);
		result.Add(arrow);
		result.Add(camera);
		result.Add(slider_finger);
		result.Add(finger_click);
		
		tips.Add(eventArgs.QuestID.ToString(),result);
	}



    //
    //7 квест.
    //
	private void handle7(QuestEventArgs eventArgs)
	{
		if (QuestManager.instance.openQuests.ContainsKey(eventArgs.QuestID.ToString()))
		{
			Unit unit = findUnit(eventArgs.QuestID.ToString());
			createHandle7(eventArgs, unit);
		}
	}
	
	/// <summary>
	/// No unit arrow in this group: it holds only the tip window, the camera and a three-point
	/// slide over ProductFieldWindow.
	/// </summary>
	private void createHandle7(QuestEventArgs eventArgs, Unit unit)
	{
		openQuestWindow(eventArgs.QuestID);
		
		CameraTipController camera = unit.gameObject.AddComponent<CameraTipController>();
		// Overwrites the found unit's sid before the camera is initialized, so the camera is set
		// up with this sid and the unit keeps it afterwards.
		unit.sid = "277";
		camera.Initialize(unit);
		
		string text = QuestTextDecoder.GetTipText(eventArgs.QuestID.ToString());
		
		QuestTipWindow tip = Tip.PutTipUI(tipController.RootPanel, tipController.QuestTipPrefab, "text", text, "pos", Vector3.zero).GetComponent<QuestTipWindow>();
		QuestTipsController finger = tip.gameObject.AddComponent<QuestTipsController>();
		
		FingerSlideWindowController slider_finger = unit.gameObject.AddComponent<FingerSlideWindowController>();
		Vector3 mainScale = new Vector3(-45f, 100f, 0);
		Vector3 endScale = new Vector3(150f, -280f, 0);
		Vector3 forthScale = new Vector3(250f, -320f, 0);
		slider_finger.Initialize(typeof(ProductFieldWindow), unit, tipController.FingerUIPrefab, mainScale, endScale, forthScale);
		
		finger.Handle(unit, eventArgs.QuestID.ToString());
		camera.Handle();
		slider_finger.Handle();
		
		List<TipController> result = new List<TipController>();
		result.Add(finger);
		result.Add(camera);
		result.Add(slider_finger);
		
		tips.Add(eventArgs.QuestID.ToString(),result);
	}
}
