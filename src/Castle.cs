/*
 * A castle unit that goes through construction stages and then, once its level reaches the number
 * of development entries, produces treasure on a timer. Start caches the unit's storage config. In
 * the player's own world it defers StartWork until all units are loaded; in a friend's world it
 * rebuilds level, capacity and last visit from the friend's saved JSON. StartWork chooses a
 * construction or a production countdown from the last character of formulaId[0], and the Check
 * coroutine ticks it each second before calling Upgrade or Product. Clicks then lead to Collect, a
 * status window or guest handling, and Collect either restarts production through ChangeView or
 * resets the state digit to "0".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Castle : Unit
{
	/// <summary>
	/// Seconds left on the current construction, counted down by Check; FinishWork treats a
	/// positive value as construction in progress.
	/// </summary>
	private float constructTime;
	
	/// <summary>
	/// Seconds left on the production countdown, set by StartWork for any state digit other than
	/// "0" and decremented once per second by Check.
	/// </summary>
	public float productTime;
	
	private string productSid;
	
	/// <summary>
	/// Unix seconds; finishTime minus the configured duration. Example: crafted 1000 with form "t"
	/// 300 gives startTime 700.
	/// </summary>
	private int startTime;
	
	private int finishTime;
	
	private LitJson.JsonData data;
	
	/// <summary>
	/// Treasure id read by Product from the current form entry's "tr"; Collect generates the payout
	/// from it, so Collect depends on Product having set it.
	/// </summary>
	private string treasure;
	
	/// <summary>
	/// Indexed by unitLevel, so it needs a sprite for every level the castle can reach.
	/// </summary>
	public Sprite[] stage; 
	
	public bool productBonus;
	
	public string materialProduct;
	
	private SpriteRenderer spriteRenderer;
	
	/// <summary>
	/// In a friend world this comes from the friend's "friends" entry for the current user;
	/// FillByFriend sets it to tomorrow's time.
	/// </summary>
	private int lastVisit;
	
	public static string TYPE = "Castle";
	
	public override void Start()
	{	
		base.Start();
		spriteRenderer = GetComponent<SpriteRenderer>();
		data = GameData.instance.jsonData["storage"];
		// Levels below openProductLevel are construction stages; levels at or above it index form
		// req from 0. Example: 3 devel entries make levels 0 to 2 build stages and level 3 the
		// first form entry.
		openProductLevel = data[sid]["devel"]["obj"].Count;
        
		// Units placed from the shop skip state restore and only get a reset formula string.
		if (!GetComponent<Replace>().fromShop)
		{	
			// formulaId[0] is edited character by character later (StartWork, Collect, OpenView),
			// so it is normalized to six characters here.
			if (formulaId[0] == "0" || formulaId[0] == string.Empty)
				formulaId[0] = "000000"; 
			
			if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
			{	
				LitJson.JsonData unit = UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][GetComponent<Replace>().id.ToString()];
				// A saved level below openProductLevel means the friend's castle is still being
				// built, so that level is used as is.
				if (unit.Keys.Contains("level") && (int.Parse(unit["level"].ToString()) < openProductLevel))
				{
					unitLevel = int.Parse(unit["level"].ToString());
				}
				else
				{
					if (unit.Keys.Contains("view"))
					{
						// "view" is a 1-based production view, with 0 treated as 1. Example: view
						// 2 with openProductLevel 3 gives unitLevel 4.
						int levelView = int.Parse(unit["view"].ToString());
						if (levelView == 0)
							levelView = 1;
						
						unitLevel = levelView + openProductLevel - 1;
                        string jsonOpenCastleLevel = 2.ToString(); 
		                // Capacity comes from the tribute entry under key "2"; a missing or empty
		                // tribute gives 0.
		                if (unit.Keys.Contains("tribute") && unit["tribute"].Count > 0)
		                {
		                     capacity = int.Parse(unit["tribute"][jsonOpenCastleLevel].ToString());
                        }
		                else
		                {
                            capacity = 0;
		                }
                        lastVisit = 0;
                        // lastVisit stays 0 unless the friend's castle lists the current user.
                        if (unit.Keys.Contains("friends") && unit["friends"].Keys.Contains(User.instance.userID))
                                lastVisit = int.Parse(unit["friends"][User.instance.userID].ToString());
		                
					}
					
					if (unitLevel >= openProductLevel)
					{
						// A saved "kicks" value, when present, replaces the capacity read from
						// tribute.
						if (UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][GetComponent<Replace>().id.ToString()].Keys.Contains("kicks")) 
                        {
						    capacity = int.Parse(UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][GetComponent<Replace>().id.ToString()]["kicks"].ToString());
						}
						LitJson.JsonData json = data[sid];
						int currentLevelID = unitLevel - openProductLevel;
						int itemLevelReq = int.Parse(json["form"]["req"][currentLevelID]["l"].ToString());
						// When the requirement is not met and the gift data still allows the
						// castle action for this friend, a "castle" notification is shown.
						if (capacity < itemLevelReq)
						{
							string fId = UserController.instance.friendID;
							if (FriendsManager.instance.fIdAndGiftData.ContainsKey(fId) && FriendsManager.instance.fIdAndGiftData[fId].CheckAction(FriendGiftData.friendActions.CASTLE))
							{
								
								CreateNotification("castle", string.Empty, false);
							}
						}
						
						// Opens the island zone holding this castle after a one-second delay.
						StartCoroutine(CheckOpenCastleZone());
					}
				}
			}
			else
			{
				// In the player's own world work starts only after every unit is loaded; the
				// handler unsubscribes itself.
				UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
			}
		}
		else
		{
			formulaId[0] = "000000";
		}
		
		if (unitLevel > 0)
		{
			Collider[] cols = GetComponents<Collider>();
			foreach (Collider col in cols)
				col.enabled = true;
		}

		
		spriteRenderer.sprite = stage[unitLevel];
        LitJson.JsonData develLevels = data[sid]["devel"]["obj"];
		// maxLevel ends up as the last key enumerated, so it depends on the key order in devel
		// obj.
		foreach(object key in develLevels.Keys)
		{
			maxLevel = int.Parse(key.ToString());
		}
		type = data[sid]["type"].ToString().ToLower();
		
		return;
	}
	
	private void StartWorkOnAllUnitsLoad()
	{
		// The last character of formulaId[0] is the state digit: "0" means construction, anything
		// else means production.
		StartWork(upgrade, crafted, formulaId[0][formulaId[0].Length - 1].ToString());
		UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
	}
	
	public override void OnHelp(object param)
	{	
		// A pending collect is first handed to the child Cloud, then the base help runs and the
		// normal click follows.
		if (needCollect)
			GetComponentInChildren<Cloud>().MouseUp();
		base.OnHelp(param);
		Clicked();
	}
	
	public override void Clicked()
	{
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
		{	
			GuestClicked();
			return;
		}
		
		// Collect(false) skips the construction effects, notification and sync that Collect(true)
		// adds.
		if (needCollect)
		{
			Collect(false);
			return;
		}
		base.Clicked();
	}
	
	public override void OpenWindow()
	{
		// Nothing opens while any window is waiting in the queue.
		if (WindowManager.instance.WindowsQueue.Count > 0)
			return;
		// Construction levels show the not-ready window, a requirement already met shows the
		// filled window, and otherwise the CastleWindow opens for this sid.
		if (unitLevel < openProductLevel)
			createNotReadyWindow();
		else if (capacity >= int.Parse(data[sid]["form"]["req"][unitLevel - openProductLevel]["l"].ToString()))
			createFilledWindow();
		else
			WindowManager.instance.AddWindowToQueue<CastleWindow>(WindowPriority.Normal, new Hashtable { { "unitSid", sid } });
	}
	
	public override void AfterPurchase()
	{
		base.AfterPurchase();
		SocialNetworking.instance.SyncUnit(GetComponent<Replace>().id.ToString());
	}
	
	public override void GuestClicked()
	{
		if (unitLevel >= openProductLevel)
		{   
		    int jsonGuestCastleCapacity = 0; 
		    if (UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][GetComponent<Replace>().id.ToString()].Keys.Contains("kicks"))
		    {
		         jsonGuestCastleCapacity = int.Parse(UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][GetComponent<Replace>().id.ToString()]["kicks"].ToString());
            }
		
		    // The guest view uses the larger of the local capacity and the friend's saved "kicks".
		    capacity = capacity > jsonGuestCastleCapacity ? capacity : jsonGuestCastleCapacity;
		    
			LitJson.JsonData json = data[sid];
			int currentLevelID = unitLevel - openProductLevel;
			int itemLevelReq = int.Parse(json["form"]["req"][currentLevelID]["l"].ToString());
			if (capacity >= itemLevelReq)
			{
				createFilledWindow();
				return;
			}
			else
			{
				string fId = UserController.instance.friendID;
				if (FriendsManager.instance.fIdAndGiftData.ContainsKey(fId))
				{
					if (FriendsManager.instance.fIdAndGiftData[fId].CheckAction(FriendGiftData.friendActions.CASTLE))
					{
						CheckView();
						
					}
					else
					{
						CreateAlreadyDone();
					}
				}
				else
				{
					// A friend missing from the gift data is logged but still gets the view check.
					Debug.LogError("NOT_CONTAINS_THIS_FRIEND:" + fId);
					CheckView();
				}
				
			}
		}
		else
		{
			createNotReadyWindow();
			return;
		}
	}
	
	void createFilledWindow()
	{
		string title = Lang.localeDictionary["flash:1382952379744"];
		string text = Lang.localeDictionary["flash:1449507681754"];//Castle filled
		WindowManager.instance.helper.CreateHoldWindow(title, text, HoldWindow_CloseSimpleEvent, sid);
	}
	void createNotReadyWindow()
	{
		string title = Lang.localeDictionary["flash:1382952380330"];
		string text = Lang.localeDictionary["flash:1409298573436"];
		WindowManager.instance.helper.CreateHoldWindow(title, text, HoldWindow_CloseSimpleEvent, sid);
	}
	void CreateAlreadyDone()
	{
		string title = Lang.localeDictionary["flash:1382952379744"];
		string text = Lang.localeDictionary["flash:1416840433180"];
		WindowManager.instance.helper.CreateHoldWindow(title, text, HoldWindow_CloseSimpleEvent, sid);
	}
	
	private void HoldWindow_CloseSimpleEvent(object sender, SimpleArgs e)
	{
		// Removes this handler from the open HoldWindow's close event.
		WindowManager.instance.GetWindow<HoldWindow>().CloseSimpleEvent -= HoldWindow_CloseSimpleEvent;
		
	}
	
	void CheckView()
	{
		LitJson.JsonData unit = UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][GetComponent<Replace>().id.ToString()];
		// The camera is enabled only when the friend's saved unit has a "view" key.
		if (unit.Keys.Contains("view"))
		{
			App.instance.EnableDisableCamera(true);
		}
	}
	
	public override void Action(string paramsString)
	{	
		// int.Parse throws on a non-numeric parameter string.
		int viewLevel = int.Parse(paramsString);
		OpenView(viewLevel);
	}
	
	public override void StartWork(int upgrade, int crafted, string fId)
	{
		this.upgrade = upgrade;
		this.crafted = crafted;
		// Replaces the last state digit. Example: "000000" with fId "1" becomes "000001".
		formulaId[0] = formulaId[0].Remove(formulaId[0].Length-1, 1).Insert(formulaId[0].Length-1, fId);
		
		// Units still initializing are not pushed to WorldManager.
		if (unitState != UnitState.Initializing)
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		
		int nowTime = UnixTime.instance.GetNowTime();
		float workingTime = 0;
		
		if (fId == "0")
		{
			MaterialSample sample = GetComponentInChildren<MaterialSample>();
			if (sample != null)
				Destroy(sample.gameObject);
			productTime = 0;
			// In construction, upgrade is the Unix finish time and workingTime is the time left; a
			// time already passed becomes 0.
			finishTime = upgrade;
			workingTime = upgrade - nowTime;
			if (workingTime <= 0)
			{
				workingTime = 0;
				upgrade = 0;
			}
			else
			{
				cantClick = true;
				TopPanelUI.instance.Refresh();
			}
			try
			{
				// Any failure reading the devel duration for this level leaves startTime at 0.
				startTime = (finishTime - int.Parse(GameData.instance.jsonData["storage"][sid]["devel"]["req"][unitLevel]["t"].ToString()));
			}
			catch
			{
				startTime = 0;
			}
			
			constructTime = workingTime;
			
			// The construct confirm marker is attached whenever a nonzero upgrade timestamp was
			// given.
			if (this.upgrade != 0)
			{
				GameObject confirm = Instantiate(PrefabsManager.instance.constructConfirm, Vector3.zero, Quaternion.identity);
				confirm.transform.parent = transform;
				// Places the marker at 0.9 of the sprite's pixel height times 0.01. Example:
				// height 200 gives 1.8.
				float offset = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.9f;
				confirm.transform.localPosition = new Vector3(0, offset, 0);
				confirm.transform.localEulerAngles = Vector3.zero;
				
				SpriteRenderer[] renderers = confirm.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer renderer in renderers)
				{
					if (!Cloud.CheckCloud(renderer))
					{
						renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
						// Non-cloud children go onto the castle's sorting layer and draw above it.
						// Example: castle order 10 and child order 1 give 13.
						renderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + renderer.sortingOrder + 2;
					}
				}
			}
		}
		else
		{
			finishTime = crafted;
			workingTime = crafted - nowTime;
			if (workingTime <= 0)
			{
				workingTime = 0;
			}
			
			// In production, crafted is the finish time and the form entry's "t" gives the start.
			int constructTimeG = int.Parse(GameData.instance.jsonData["storage"][sid]["form"]["req"][(unitLevel - openProductLevel)]["t"].ToString());
			startTime = finishTime - constructTimeG;
			
			productTime = workingTime;
		}
		
		// Started by name so FinishWork can stop it with StopCoroutine("Check").
		StartCoroutine("Check");
		return;
	}
	
	private IEnumerator Check () 
	{		
		if (constructTime <= 0 && upgrade == 0)
		{	
			// A castle still in construction stages with no build running only gets a notification
			// and does not produce.
			if (openProductLevel > unitLevel)
			{
				if (unitLevel < openProductLevel)
				{
					CreateNotification(string.Empty, string.Empty, false);
				}
				
				yield break;
			}
			
			while (productTime > 0)
			{
				yield return new WaitForSeconds(1);
			    productTime--;
			}
			
			Product();
			
		}
		else
		{
			if (upgrade == 0)
			{
				// With no upgrade timestamp there is nothing to build, so the leftover construct
				// time is cleared.
				constructTime = 0;
				yield break;
			}
			
			HideNotification();
			
			while (constructTime > 0)
			{
				yield return new WaitForSeconds(1);
			    constructTime--;
			}
			Upgrade();
		}
	}
	
	protected override void Upgrade()
	{	
		TopPanelUI.instance.Refresh();
		// Marks the finished construction as ready to collect and allows clicks again.
		needCollect = true;
		cantClick = false;
	}
	
	protected override void Product()
	{	
		needCollect = true;
		cantClick = false;
		// When a BonusItem child exists the castle is marked collectable but no sample is spawned.
		if (GetComponentInChildren<BonusItem>() != null)
			return;
		
			treasure = GameData.instance.jsonData["storage"][sid]["form"]["req"][(unitLevel - openProductLevel)]["tr"].ToString();
			
			// These items only pick the sample sprite; Collect generates the items again for the
			// payout.
			Dictionary <int, int> _items = new Dictionary <int, int> (Treasures.instance.Generate(treasure, false, Treasures.TreasureType.SIMPLE));
			
			GameObject sample = Instantiate(PrefabsManager.instance.materialSample, Vector3.zero, Quaternion.identity);
			sample.transform.parent = transform;
			float offset = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.9f;
			sample.transform.localPosition = new Vector3(0, offset, 0);
			sample.transform.localEulerAngles = Vector3.zero;
			
			SpriteRenderer[] renderers = sample.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer renderer in renderers)
			{
				if (!Cloud.CheckCloud(renderer))
				{
					renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
					renderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + renderer.sortingOrder + 2;
				}
			}
			
			foreach (KeyValuePair<int, int> item in _items)
			{
				// Each item overwrites the sprite, so the item enumerated last is the one shown.
				sample.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(item.Key.ToString());
				
			}
	}
	
	public override void Collect(bool isConstruct)
	{	
		needCollect = false;
		int nowTime = UnixTime.instance.GetNowTime();
		
		if (unitLevel >= openProductLevel)
		{
			// Sets the first state digit. Example: "000001" becomes "100001".
			formulaId[0] = formulaId[0].Remove(0, 1).Insert(0, "1");
			Dictionary<int, int> items = new Dictionary<int, int>(Treasures.instance.Generate(treasure, false, Treasures.TreasureType.SIMPLE));
			Stock.instance.AddAll(items);
			// Requires the MaterialSample child spawned by Product.
			GetComponentInChildren<MaterialSample>().Take(items);
			
			// With productBonus, ChangeView starts the next production at once; otherwise the
			// castle goes idle with digit "0".
			if (productBonus)
			{	
				ChangeView();
		    }
			else
			{
				formulaId[0] = formulaId[0].Remove(formulaId[0].Length-1, 1).Insert(formulaId[0].Length-1, "0");
			    upgrade = 0;
			    crafted = 0;
			    spriteRenderer.sprite = stage[unitLevel];
			}
		
		}
		else
		{	
			// Colliders are switched on when the first built stage is collected.
			if (unitLevel == 1)
			{
				Collider[] cols = GetComponents<Collider>();
				foreach (Collider col in cols)
					col.enabled = true;
			}
			
			formulaId[0] = formulaId[0].Remove(formulaId[0].Length-1, 1).Insert(formulaId[0].Length-1, "0");
			upgrade = 0;
			crafted = 0;
			spriteRenderer.sprite = stage[unitLevel];
		}
		
		if (isConstruct)
		{	
			if (unitLevel < openProductLevel)
			{
				CreateNotification(string.Empty, string.Empty, false);
			}
			
			ParticleManager.instance.GenerateConstructParticle(transform.parent);
			
			SocialNetworking.instance.SyncUnit(GetComponent<Replace>().id.ToString());
		}
		
		// Every collect ends by pushing the unit's new state to WorldManager.
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		
	}
	public void ChangeView()
	{
		spriteRenderer.sprite = stage[unitLevel];
		LitJson.JsonData json = GameData.instance.jsonData["storage"][sid]["form"]["req"];
		int nowTime = UnixTime.instance.GetNowTime();
		
		formulaId[0] = formulaId[0].Remove(formulaId[0].Length-1, 1).Insert(formulaId[0].Length-1, "1");
		upgrade = 0;
		// Example: now 1000 with form "t" 600 gives crafted 1600, so StartWork sets productTime
		// 600.
		crafted = nowTime + int.Parse(json[unitLevel - openProductLevel]["t"].ToString());
		StartWork(0, crafted, "1");
	}
	public void ChangeView(int level)
	{
		// level is a production index counted from openProductLevel; choosing the current view
		// does nothing.
		if (openProductLevel + level == unitLevel)
			return;
		
		PickView(level);
		// Example: openProductLevel 3 and level 1 give unitLevel 4 and sprite stage[4].
		unitLevel = level + openProductLevel;
		spriteRenderer.sprite = stage[unitLevel];
		if (!productBonus)
			return;
		
		LitJson.JsonData json = GameData.instance.jsonData["storage"][sid]["form"]["req"];
		int nowTime = UnixTime.instance.GetNowTime();
		
		formulaId[0] = formulaId[0].Remove(formulaId[0].Length-1, 1).Insert(formulaId[0].Length-1, "1");
		upgrade = 0;
		crafted = nowTime + int.Parse(json[unitLevel - openProductLevel]["t"].ToString());
		StartWork(0, crafted, "1");
		
	}
	
	public void PickView(int level)
	{
	}
	
	public void FillByFriend()
	{
		lastVisit = UnixTime.instance.GetTommorowTime();
	}
	
	public void OpenCastleView(int level)
	{	
	}
	
	public void OpenView(int level)
	{	
		// Sets the digit at position level. Example: level 2 on "000000" gives "001000".
		formulaId[0] = formulaId[0].Remove(level, 1).Insert(level, "1");
		OpenCastleView(level);
	}
	
	public override void FinishWork()
	{
		int nowTime = UnixTime.instance.GetNowTime();
		// A running construction ends at once and the child ConstructConfirm completes; otherwise
		// production is finished immediately.
		if (constructTime > 0)
		{
			StopCoroutine("Check");
			Upgrade();
			constructTime = 0;
			upgrade = nowTime;
			GetComponentInChildren<ConstructConfirm>().CompleteProduct();
		}
		else
		{
			StopCoroutine("Check");
			Product();
			productTime = 0;
			crafted = nowTime;	
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
    {
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
		{
			return;
		}

        // Time is refreshed only on resume, and never in a friend world.
        if (pauseStatus == false)
        	RefreshTime();
    }
    
    IEnumerator CheckOpenCastleZone()
	{
		yield return new WaitForSeconds(1);
		
		Island island = gameObject.GetComponent<Replace>().unitIsland;
		// Opens the island zone that contains the castle's grid position.
		int zoneid = island.GetUnitZoneId(gameObject.GetComponent<Replace>().positionInGrid);
		island.OpenIslandZone(zoneid.ToString(), true);
	}
}
