/*
 * A field unit that grows crops: a seed dropped on it through the drag hand is paid for from stock
 * and started as timed work, the EventDrivenCore product hooks then move it from growing to ready,
 * and gathering pays out the harvest and empties the field. unitState follows the cycle None,
 * Product, NeedCollect, None. unitData.craftformula holds the planted seed sid until Collect sets
 * it back to 0. The UnitTimer is created lazily, either when all units finish loading or when work
 * starts. The help and search methods report whether this field can serve a quest or hint request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field for planting
/// formulaId[0] содержит id объекта, который выращивается (семена или предмет) 
/// </summary>
public class FieldTile : Unit, IHandCaller, IDuplicated, EventDrivenCore.IProduct, IHandCallerV2
{

	#region Variables

	public string productSid;

	/// <summary>
	/// Seconds left until the crop is ready, recomputed by RefreshTime as crafted minus the current
	/// time; left unchanged in a friend's world.
	/// </summary>
	public int workTime;

	/// <summary>
	/// Set in StartProduct to the last non-currency output of the planted crop.
	/// </summary>
	public int outSid;

	/// <summary>
	/// Sid passed in by OnHelp; OpenWindow forwards it to the field window once and then clears it
	/// to 0.
	/// </summary>
	[SerializeField]
	int helpsid;

    public Material outlineMaterial;

    /// <summary>
    /// Always 0 for fields.
    /// </summary>
    public int takeSid { 
		get {
			return 0;
		}
	}

	/// <summary>
	/// Raised from StartProduct after the state becomes Product and the harvest table is built.
	/// </summary>
	public event EventHandler FieldProductionStartEvent;

	FieldTileSample activePlantSample;

	/// <summary>
	/// Harvest table (item sid to count) built in StartProduct from the crop data and paid out by
	/// Collect(false), so a collect with payout needs StartProduct to have run first.
	/// </summary>
	Dictionary<int, int> outSidAndCount;

	private int grownTime = 0;
	/// <summary>
	/// Set once CheckForAnimation has fired the Grown trigger; FinishProduct clears it.
	/// </summary>
	private bool grownAnimation = false;
	Animator animator;

    /// <summary>
    /// Material restored by HighlightFieldOff.
    /// </summary>
    public Material ownMat;
    /// <summary>
    /// Child sprite renderers gathered in Start; the highlight methods need Start to have run.
    /// </summary>
    private SpriteRenderer[] unitRenders;

	private Dictionary<string, List<string>> actions;

	public static bool actionShowUp;

	/// <summary>
	/// Created lazily by StartWorkOnAllUnitsLoad or StartWork, and removed from the timer list in
	/// OnDestroy.
	/// </summary>
	private ITimer unittimer;
    
	#endregion

	#region Manage
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (unittimer != null) {
			unittimer.OnDestroy (); // удаление таймера из списка
		}
	}

	public override void Start()
	{
		base.Start();

		animator = GetComponent<Animator>();
		grownAnimation = false;

	    unitRenders = GetComponentsInChildren<SpriteRenderer>();
        
        // Particles stay off until FinishProduct turns them on for a ready crop.
        var particle = GetComponentInChildren<ParticleSystem>();
	    if (particle != null)
	    {
            var em = particle.emission;
            em.enabled = false;
        }
        
        // Fields placed from the shop skip restoring saved work.
        if (!replace.fromShop)
        {
            if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
            {
                // Saved work is restored only after every unit has loaded; the handler
                // unsubscribes itself after its first call.
                UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
            }
            else
            {
                // In a friend's world, an empty formula list falls back to crafting formula 78
                // before the grown look is played.
                if (formulaId.Count <= 0) unitData.craftformula = 78;
                FriendWorldAnimation (unitData.craftformula);
            }
		}
        
        if (replace != null)
			if (!replace.fromShop)
				replace.duplicatedDecor = true;
	}

	/// <summary>
	/// Runs once: builds the timer if needed, lets it resume saved work, then unsubscribes so later
	/// load events do not restart it.
	/// </summary>
	void StartWorkOnAllUnitsLoad()
	{
		if (unittimer == null) {
			unittimer = new UnitTimer (this);
		} 
		unittimer.OnLoad ();
		UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
	}
    void GenerateActionList() {
        Debug.LogError("GenerateActionList");
    }
    
	/// <summary>
	/// Pans the camera over one second to the field (the tile's x, two units below its parent's y),
	/// stores the helped sid and handles it as a click; param must be a numeric string or int.Parse
	/// throws.
	/// </summary>
	public override void OnHelp (object param)
	{
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("x", transform.position.x, "y", transform.parent.transform.position.y-2f, "time", 1f));
		string str = param as string;
		helpsid = int.Parse (str);
		Clicked (); 
	}

	void onfinishMove(){

		ProdwindowShift a = GetComponent<ProdwindowShift>();
		a.finish ();
	}

    /// <summary>
    /// Handles the drag hand being released on the field with item inSid: 0 gathers a ready crop,
    /// Manure boosts a growing one, and a plant sid in the field window's recipe list starts
    /// planting. The highlight goes off first when this field called the hand. The Manure branch
    /// does not return, so the sid is still tested as a plant afterwards.
    /// </summary>
    public void TakeHand(int inSid)
    {
        if (Hand.instance.calledUnit == gameObject)
            HighlightFieldOff();
        if (inSid == 0 && unitState == UnitState.NeedCollect) {
			Action ("Gather");
			return;
		}

		if (inSid == Sid.Manure && unitState == UnitState.Product)
		{
			Action(inSid.ToString());
		}

		if (StorageManager.GetSidType(inSid).Equals("plant"))
		{
			// Recipes are loaded before the check so the list is filled when it is searched.
			ProductFieldWindow.LoadRecipes();
			if (ProductFieldWindow.recipes.Contains(inSid))
			{
				Action(inSid.ToString());
			}
		}
    }

    /// <summary>
    /// Clicks do nothing in a friend's world. A growing field opens the speed-up window with the
    /// timer's current and total time. A ready field opens the gather hand with sid 0, which
    /// TakeHand maps to Gather. Any other state falls through to the base click.
    /// </summary>
    public override void Clicked()
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD) return;
        if (unitState == UnitState.Product)
        {
            int nowtime;
            int all;
            unittimer.GetTimerStatus(out nowtime, out all);
            WindowManager.instance.helper.OpenSpeedWindow(nowtime, all);
        }
        else if (unitState == UnitState.NeedCollect)
        {
            CreateHand(this, 0);
        }
        else base.Clicked();
	}

    /// <summary>
    /// The highlight is switched on before the hand appears; it goes off from TakeHand or when the
    /// hand is disposed.
    /// </summary>
    public void CreateHand(IHandCallerV2 unit, int materialSid)
    {
        HighlightFieldOn();
        Hand.instance.CreateHand(unit, materialSid.ToString());
    }

	public override void OpenWindow()
	{
		if (unitState == UnitState.Product)
		{
			int nowtime;
			int all;
			unittimer.GetTimerStatus(out nowtime, out all);
			WindowManager.instance.helper.OpenSpeedWindow(nowtime, all);
			return;
		}

		Hashtable param = new Hashtable();

		// helpsid is sent only when positive, and it is reset either way so the next normal open
		// carries no hint.
		if (helpsid > 0)
		{
			param.Add("helpsid", helpsid);
		}
		helpsid = 0;

		WindowManager.instance.AddWindowToQueue<ProductFieldWindow>(WindowPriority.Normal, param);
		
	}

	/// <summary>
	/// Dispatches a string command: the Manure sid boosts a growing crop, Gather collects a ready
	/// one, and any other value is read as the seed sid to plant. No planting happens while the
	/// crop grows or right after gathering, because the Gather check returns after Collect has set
	/// the state to None.
	/// </summary>
	public override void Action(string paramsString){
        if (paramsString == Sid.Manure.ToString() && unitState == UnitState.Product) {
			// One Manure is taken from stock; if none is available, the purchase window opens
			// instead and the crop keeps growing.
			if(!Stock.instance.Take(Sid.Manure, 1)){
				WindowManager.instance.helper.OpenPurchaseWindow(Sid.Manure, WindowPriority.Normal, null);
			} else {
				ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform, Vector3.zero, 5, Vector3.zero);
				QuestManager.instance.CheckAction(type, "boost", paramsString, 0.5f);
				FinishWork();
			}
			return;
		}

        // A ready field accepts only Gather; any other command is dropped until the crop is
        // collected.
        if (unitState == UnitState.NeedCollect){
            if (paramsString != "Gather") return;
            Collect(false);
        }
        if (unitState == UnitState.Product) return; 
        if (paramsString == "Gather") return;

        /* Посадка */
         Stock stock = Stock.instance;

		// Planting cost: resource 2 takes the seed's price and resource 7 takes one unit;
		// paramsString must parse as an int here.
		Dictionary<int, int> requiredResources = new Dictionary<int, int> {
			{ 2,	StorageManager.GetSid(int.Parse(paramsString)).price },
		    { 7,		1},
		};

		StatData statData = new StatData {
			StatType	= StatisticType.Object,
			Controller	= type,
			Action		= "crafting",
			Sid			= sid
		};

		if (stock.CheckMaterial(requiredResources))
		{
			SoundManager.Instance.PlaySingle("Plant");

			stock.TakeAll(requiredResources, statData);
		
			// Ready time is now plus the plant's leveltime, e.g. planted at 1000 with leveltime
			// 600 gives crafted 1600.
			int nowTime = UnixTime.instance.GetNowTime();
			crafted = nowTime + StorageManager.storagelist.PlantBySid(int.Parse(paramsString)).leveltime;

			ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform, Vector3.zero, 5, Vector3.zero);
			QuestManager.instance.CheckAction(type, "plant", paramsString, 0.5f);
			StartWork(0, crafted, paramsString);
		}
		else
		{
			// When stock is short, a coin shortage is reported first; otherwise the purchase
			// window opens for the first other missing resource, so at most one window opens. The
			// hand is released either way.
			bool flag = false;
			foreach (var data in requiredResources)
			{
				if (data.Key == Sid.Coin && !stock.CheckMaterial(data.Key, data.Value))
				{
					WindowManager.instance.helper.OpenPurchaseWindow(Sid.Coin, WindowPriority.Normal, null);
					flag = true;
					break;
				}
			}
			if (!flag)
			foreach (var data in requiredResources)
			{
				if (data.Key != Sid.Coin && !stock.CheckMaterial(data.Key, data.Value))
				{
					WindowManager.instance.helper.OpenPurchaseWindow(data.Key, WindowPriority.Normal, null);
					break;
				}
			}
			Hand.instance.MouseUp();
		}
    }

    public override void AfterPurchase() {
  		unitState = UnitState.None;
	}

	/// <summary>
	/// A formula id of 0 or less starts nothing; otherwise the base work is recorded and the timer,
	/// created here if still missing, starts for that seed.
	/// </summary>
	public override void StartWork(int upgrade, int crafted, string fId){
        if (int.Parse(fId) > 0)
        {
            base.StartWork(upgrade, crafted, fId);
            if (unittimer == null)
            {
                unittimer = new UnitTimer(this);
            }
            unittimer.StartTimer(int.Parse(fId));
        }
	}

	void CheckForAnimation()
	{
		// Fires once two thirds of grownTime exceed the remaining workTime, e.g. grownTime 90
		// gives 60, which fires while workTime is below 60.
		if (grownTime * 2f / 3 > workTime)
		{
			if (animator == null)
				animator = GetComponent<Animator>();
			animator.SetTrigger("Grown");
			grownAnimation = true;
		}
	}

	/// <summary>
	/// With isConstruct false, pays the harvest table into stock, reports quests and achievements
	/// for non-currency items, stops the ready particles and spawns bonus pickups. Every call then
	/// resets the animation, formula, ready time and state to an empty field and saves it.
	/// </summary>
	public override void Collect(bool isConstruct)
	{
		if(!isConstruct){
			foreach(KeyValuePair<int, int> i in outSidAndCount){
				Stock.instance.Add(i.Key, i.Value);
				try{
					if(!Stock.IsCurrency(i.Key))
					{
						// The quest type comes from the first Unit found under the parent object;
						// lookup or quest errors are caught and only logged, so the stock add
						// above is kept.
						string unittype = transform.parent.GetComponentInChildren<Unit>().type;
						QuestManager.instance.CheckAction(unittype, "harvest", i.Key.ToString(), 0f, i.Value);
						AchivementManager.instance.CheckAction(unittype, "harvest");
					}
				}catch{
					Debug.LogError("No pair TYPE-EVENT in quest.json");
				}
			}

            // Switches off the ready-crop particles that FinishProduct turned on.
            var particle = GetComponentInChildren<ParticleSystem>();
            if (particle != null)
            {
                var em = particle.emission;
                em.enabled = false;
            }

			Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(outSidAndCount, transform.position));
		}

        animator.SetInteger("SID", 0);
        animator.SetTrigger("Collect");

        // Clearing formulaId[0], crafted and craftformula together marks the field empty for
        // UseForHelp and IsFieldGrown.
        formulaId[0] = "0";
		crafted = 0;
		unitData.craftformula = 0;

		unitState = UnitState.None;

		// The pooled Gather particle's own local position and rotation are reused as the offset
		// for the spawned effect.
		GameObject obj = ParticleManager.instance.GetParticle(ParticleType.Gather);
		Vector3 localPosition = obj.transform.localPosition;
		Vector3 rotation = obj.transform.localEulerAngles;
		ParticleManager.instance.GenerateParticle(ParticleType.Gather, transform, localPosition, 5, rotation);

		// Saves the emptied field under its island's name.
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}
		   
	public override void FinishWork()
	{
		unittimer.FinishWork();
	}

	protected override void RefreshTime()
	{
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
			return;
		// E.g. crafted 1600 at time 1450 gives 150 seconds left; the value turns negative once the
		// crop is ready.
		workTime = crafted - UnixTime.instance.GetNowTime();
	}

	private void FriendWorldAnimation(int formulaID)
	{
		// Formula 0 means an empty field and keeps the idle animation; otherwise the crop's grown
		// look is shown at once, since no timer runs for friends.
		if (formulaID != 0) {
			animator.SetTrigger("Product");
			animator.SetInteger("SID", formulaID);
			animator.SetTrigger("Grown");
		}
	}
	#endregion

	/// <summary>
	/// Spawns one copy of this field next to it unless this one was already duplicated. The grid
	/// position is shifted for rotation: rotation 1 adds the width to x and rotation -1 subtracts
	/// the height from y, e.g. (10,4) with size (2,3) becomes (12,4) or (10,1). During the
	/// tutorial, the tutorial's next target position is used instead.
	/// </summary>
	public override void CheckForDuplicate()
	{
		if (!replace.duplicatedDecor)
		{
			Vector2 pos = replace.positionInGrid;
			// поправка на поворот
			float xpos = rotation == 1 ? GetSize().x : 0; 
			float ypos = rotation == -1 ? -GetSize().y : 0;
			pos = new Vector2(pos.x + xpos, pos.y + ypos);
			
			Vector2Int newpos = new Vector2Int((int) pos.x,(int)pos.y);
			if (UserController.instance.isTutorial && TutorialController.instance.NextReplaceTarget != null)
			{
				Vector2 target = TutorialController.instance.NextReplaceTarget.GetComponent<Replace>().positionInGrid;
				newpos = new Vector2Int((int)target.x, (int)target.y);
			}

            GameObject unit = DuplicateController.instance.DuplicateUnit(newpos, true, sid, 2, replace.priceCount, rotation);
			// Both flags are set so this field does not duplicate again.
			replace.isStart = true;
			replace.duplicatedDecor = true;
		}
	
		
    }

    /// <summary>
    /// Search states for collect requests; unlike the craft and boost sets, this one has four
    /// entries and no UNFINISHED state.
    /// </summary>
    private SearchUnit.SearchUnitModule.findUnitArg[] CreateCollectArgs()
    {
        SearchUnit.SearchUnitModule.findUnitArg[] args = new SearchUnit.SearchUnitModule.findUnitArg[4];
        args[0] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = null, del = null };
        args[1] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = null, del = null };
        args[2] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = null, del = null };
        args[3] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null };
        
        return args;
    }

    /// <summary>
    /// Craft set; it is the only set with a delegate, which opens the shop window for the BUSY
    /// state.
    /// </summary>
    private SearchUnit.SearchUnitModule.findUnitArg[] CreateCraftArgs()
    {
        SearchUnit.SearchUnitModule.findUnitArg[] args = new SearchUnit.SearchUnitModule.findUnitArg[5];
        args[0] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = null, del = null };
        args[1] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = null, del = null };
        args[2] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = null, del = SearchUnit.SearchUnitModule.Instance.OpenShopWindow };
		args[3] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED, addArg = null, del = null };
        args[4] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null };
        
        return args;
    }
    
    /// <summary>
    /// The same five states as the craft set, without the delegate and with BUSY moved to the
    /// front.
    /// </summary>
    private SearchUnit.SearchUnitModule.findUnitArg[] CreateBoostArgs()
    {
        SearchUnit.SearchUnitModule.findUnitArg[] args = new SearchUnit.SearchUnitModule.findUnitArg[5];
        args[0] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = null, del = null };
        args[1] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = null, del = null };
        args[2] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = null, del = null };
	    args[3] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED, addArg = null, del = null };
		args[4] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null };
        
        return args;
    }

    /// <summary>
    /// Picks the search state set from the help request's action type, falls back to the craft set
    /// for a null request or any other type, and lets the search module choose among units with the
    /// given sids.
    /// </summary>
    public override SearchUnit.SearchUnitModule.UnitSearchResult NewFindUnit(List<int> sids, bool needCollect, string targetSid = "", OnHelpParameterNew helpParam = null)
    {
        SearchUnit.SearchUnitModule.findUnitArg[] args = null;

        if (helpParam != null)
        {
            Debug.LogError("ActionType:"+helpParam.ActionType);
            switch (helpParam.ActionType)
            {
                case SearchUnit.ActionEnum.Collect:
                    args = CreateCollectArgs();
                    break;
                case SearchUnit.ActionEnum.Craft:
                    args = CreateCraftArgs();
                    break;
                case SearchUnit.ActionEnum.Boost:
                    args = CreateBoostArgs();
                    break;
                default:
                    args = CreateCraftArgs();
                    break;
            }
        }
        else
        {
            args = CreateCraftArgs();
        }
        SearchUnit.SearchUnitModule.UnitSearchResult result = SearchUnit.SearchUnitModule.Instance.ChooseUnitBySids(sids, args);
        

        return result;
    }

    /// <summary>
    /// Total grow time of the current seed; StartProduct compares the time left with half of it.
    /// </summary>
    public override int GetTimeToCraft()
	{
		return StorageManager.storagelist.PlantBySid(unitData.craftformula).leveltime;
	}

    /// <summary>
    /// Puts each child sprite on the outline material, carrying this object's main texture and
    /// alpha mask. Reading render.material after assigning it gives that renderer its own material
    /// instance, so the textures are set per renderer. A renderer tagged ConfirmReplaceBar ends the
    /// method, and the dispose-hand subscription is then skipped.
    /// </summary>
    public void HighlightFieldOn()
    {
        var tex = GetComponent<Renderer>().material.GetTexture("_MainTex");
        var tex2 = GetComponent<Renderer>().material.GetTexture("_AlphaMask");
		foreach (var render in unitRenders)
        {
			if (render.tag == "ConfirmReplaceBar") 
				return;
			render.material = outlineMaterial;
            render.material.SetTexture("_MainTex", tex);
            render.material.SetTexture("_AlphaMask", tex2);
        }
        Hand.OnDisposeHand += HighlightFieldOff;
    }

    /// <summary>
    /// Restores ownMat on child sprites up to the first ConfirmReplaceBar renderer, then
    /// unsubscribes from hand disposal.
    /// </summary>
    public void HighlightFieldOff()
    {
        foreach (var render in unitRenders)
        {
			if (render.tag == "ConfirmReplaceBar") 
				return;
            render.material = ownMat;
        }

        Hand.OnDisposeHand -= HighlightFieldOff;
    }

    /// <summary>
    /// Starts a crop cycle for craftformula: clears stale Grown triggers, builds the harvest table
    /// from the crop's parallel outsid and outcount lists, enters Product, raises
    /// FieldProductionStartEvent and schedules the half-way grow animation.
    /// </summary>
    void EventDrivenCore.IProduct.StartProduct()
    {
		Push(EventDrivenCore.PushTriggers.StartProduct);
        animator.ResetTrigger("Grown");
        animator.ResetTrigger("Grown_finish");

        animator.SetInteger("SID", unitData.craftformula);

        var plantData = StorageManager.storagelist.PlantBySid(unitData.craftformula);

        outSidAndCount = new Dictionary<int, int>();
        for (int i = 0; i < plantData.outsid.Count; i++)
        {
            // Dictionary.Add throws if the crop lists the same output sid twice.
            outSidAndCount.Add(plantData.outsid[i], plantData.outcount[i]);

			// If several outputs are non-currency, the last one is kept.
			if (!Stock.IsCurrency(plantData.outsid[i]))
				outSid = plantData.outsid[i];
        }

        unitState = UnitState.Product;

        var ev = FieldProductionStartEvent;
        if (ev != null) ev(this, EventArgs.Empty);

        var coef = GetTimeToCraft();
        var leftTime = unitData.crafted - UnixTime.instance.GetNowTime();

        // With a total time of 600, 200 seconds left is under half, so the grown look plays now;
        // 500 seconds left schedules it after 500 - 300 = 200 seconds.
        if (leftTime < coef * 0.5f)
        {
            AnimationGrow(false);
        }
        else
        {
            TimerCallback.Instance.AddTimer(leftTime - (int)(coef / 2f), AnimationGrow);
        }
    }

    /// <summary>
    /// Timer callback; its argument is ignored.
    /// </summary>
    void AnimationGrow(bool notused)
    {
        animator.SetTrigger("Grown");
    }

    /// <summary>
    /// Ends growth. During the tutorial, only an accelerated finish is accepted and the crop
    /// otherwise keeps growing. Otherwise the ready animations and particles play, the unit is
    /// saved and the state becomes NeedCollect.
    /// </summary>
    void EventDrivenCore.IProduct.FinishProduct(bool wasAccelerated)
    {
        if (UserController.instance.isTutorial && wasAccelerated == false) return;

        if (!grownAnimation)
            CheckForAnimation();
        animator.SetTrigger("Grown");
        animator.SetTrigger("Grown_finish");

        grownAnimation = false;

        iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));

        var particle = GetComponentInChildren<ParticleSystem>();
        if (particle != null)
        {
            var em = particle.emission;
            em.enabled = true;
        }

        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        unitState = UnitState.NeedCollect;

		Push(EventDrivenCore.PushTriggers.FinishProduct);
    }
		
	/// <summary>
	/// Returns a seed's planting price under resource 2 and sets outsid to the seed's first output,
	/// or to 0 for a sid of 0 or less.
	/// </summary>
	public Dictionary<int, int> GetPrice(int sidmaterial, out int outsid)
	{
        if (sidmaterial > 0)
        {
            outsid = StorageManager.storagelist.PlantBySid(sidmaterial).outsid[0];
        }
        else
        {
            outsid = 0;
        }

		// The same resource-2 price entry as the planting cost in Action, without the one unit of
		// resource 7.
		return new Dictionary<int, int> {
			{ 2,	StorageManager.GetSid(sidmaterial).price },
		};
	}

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// sid must be numeric; Int32.Parse throws otherwise.
    /// </summary>
    public int GetSid()
    {
        return Int32.Parse(sid);
    }

    public Unit.UnitState GetUnitState()
    {
        return unitState;
    }

    /// <summary>
    /// True while a planted crop is still growing, which is the only case where Manure can help.
    /// </summary>
    bool IsFieldGrown()
    {
        return (unitData.craftformula != 0 && GetUnitState() == UnitState.Product);

    }

    /// <summary>
    /// Matches either the planted seed sid or the crop's first output sid; an empty field never
    /// matches.
    /// </summary>
    bool IsFieldProductPlantOrMaterial(int plantOrmatsid)
    {
        if (unitData.craftformula != 0)
        {
            if (plantOrmatsid == unitData.craftformula)
                return true;

            if (StorageManager.storagelist.PlantBySid(unitData.craftformula) != null)
                if (plantOrmatsid == StorageManager.storagelist.PlantBySid(unitData.craftformula).outsid[0])
                {
                    return true;
                }
        }

        return false;
    }

    /// <summary>
    /// Decides whether this field can serve a help request, in this order: Manure needs a growing
    /// crop; an empty field serves any request without parameters and any request whose controller
    /// is neither harvest nor boost; stock add, harvest (only when ready) and boost requests need
    /// helpsid to match the field's seed or output; finally, any helpsid matching the seed or
    /// output is accepted.
    /// </summary>
    public override bool UseForHelp(int helpsid, HelpParam Questshelpparam = null)
    {

        if (helpsid == Sid.Manure)
        {
            return IsFieldGrown();
        }
        
        // если поле ничем не занято, то помогает всему
        if (Questshelpparam == null && unitData.craftformula == 0)
        {
            return true;
        }

        if (Questshelpparam != null&&  Questshelpparam.controller == "stock"
            && Questshelpparam.eventStr == "add" && IsFieldProductPlantOrMaterial(helpsid))
        {
                return true;
        }


        if (Questshelpparam != null && Questshelpparam.eventStr == "0" && Questshelpparam.controller == "harvest"
        && IsFieldProductPlantOrMaterial(helpsid) && GetUnitState() == UnitState.NeedCollect)
        {
            return true;
        }

        if (Questshelpparam != null && Questshelpparam.eventStr == "0" && Questshelpparam.controller == "boost" && IsFieldProductPlantOrMaterial(helpsid))
        {
            return true;
        }

        if (Questshelpparam != null && Questshelpparam.controller != "harvest" && Questshelpparam.controller != "boost" && unitData.craftformula == 0)
        {
            return true;
        }

        if (IsFieldProductPlantOrMaterial(helpsid))
        {
            return true;
        }

        return false;
    }
}
