/*
 * Runs a tower-like unit in three level bands taken from its storage entry: construction stages
 * (levels below the count of "devel"/"obj"), then one floor per "tower" entry, then a final
 * "treasure" reward. StartWork starts a timed construction stage, Tick counts it down, Upgrade
 * flags it for collection and Collect clears the state. On floors, the kicks stored for the unit
 * are compared with the floor's "c" value. FloorsNetworkHelper posts "boost" or "grow" requests
 * and, on success, calls back into BuyKicksSuccessful or BuildSuccessful, which advances unitLevel
 * through GetReward. In a friend's world, clicks go to GuestClicked and the local timer is not
 * resynced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Floors : Unit
{
	public bool productBonus;
	public Sprite[] stage;
	private int constructTime;
	private string productSid;
	private int startTime;
	private int finishTime;
	private Animator animator;
	/// <summary>
	/// Storage entry table for all units; each lookup below indexes it by this unit's sid.
	/// </summary>
	private JsonData data;

	private string treasure;
	private SpriteRenderer spriteRenderer;
	public FloorsNetworkHelper helper;
	
	/// <summary>
	/// Kicks the current floor requires, read from the floor's "c" value; kicksLeft is needKicks
	/// minus capacity, set by RefreshKicks.
	/// </summary>
	public int needKicks = 0;
	public int kicksLeft = 0;

	public override void Start ()
	{
		base.Start ();
		helper = new FloorsNetworkHelper(this);
		
		spriteRenderer = GetComponent<SpriteRenderer> ();
		data = GameData.instance.jsonData["storage"];
		// Number of construction stages; for example 3 "devel"/"obj" entries means levels 0 to 2
		// are construction and level 3 is the first floor.
		openProductLevel = data[sid]["devel"]["obj"].Count;
		
		animator = GetComponent<Animator> ();
		if(!GetComponent<Replace>().fromShop){
			if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD){
				// Only levels inside the floor band get a kicks check; with 3 stages and 4 floors,
				// levels 3 to 6 qualify.
				if(unitLevel < (openProductLevel + data[sid]["tower"].Count) && (unitLevel >= openProductLevel)){
					var storageEntry = data[sid];
					int floorIndex = unitLevel - storageEntry["devel"]["obj"].Count;
					needKicks = int.Parse (storageEntry["tower"][floorIndex]["c"].ToString ());
					if(UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][this.GetComponent<Replace>().id.ToString()].Keys.Contains("kicks")){
						// Capacity becomes the friend's stored kicks for this unit when that key
						// is present.
						capacity = int.Parse (UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][this.GetComponent<Replace>().id.ToString()]["kicks"].ToString());
					}
					if(capacity < needKicks){
						CreateNotification("floors", string.Empty, false);
					}

				}
			}
			else {
				// In the player's own world, StartWork is deferred until every unit has loaded.
				UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
			}
		}
		animator.SetInteger ("Level", unitLevel);
		
		// Leaves maxLevel at the last key parsed, in the table's enumeration order.
		foreach (var sample in data[sid]["devel"]["obj"].Keys) {
			maxLevel = int.Parse (sample);
		}

		type = data [sid]["type"].ToString ().ToLower();
	}
	
	/// <summary>
	/// Takes the larger of the current capacity and the stored kicks of the unit picked by
	/// RaycastThrow, so capacity never drops here. BuyKicksCoro and BuyKicksSuccessful use the
	/// kicksLeft it sets, so it must run before them.
	/// </summary>
	public void RefreshKicks(){
		int capacity2 = 0;
		if(UserController.instance.serverUserJsonFile["worlds"][Application.loadedLevelName]["units"].Keys.Contains(RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().id.ToString())){
			JsonData unitJson = UserController.instance.serverUserJsonFile["worlds"][Application.loadedLevelName]["units"][RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().id.ToString()];
			if(unitJson.Keys.Contains("kicks")){
				capacity2 = int.Parse(unitJson["kicks"].ToString ());
			}
		}
		capacity = (capacity > capacity2) ? capacity : capacity2;
		kicksLeft = needKicks - capacity;
	}

	private void StartWorkOnAllUnitsLoad ()
	{
		// Replays the saved upgrade finish time and crafted value once units exist; the handler
		// then unsubscribes so it fires once.
		StartWork(upgrade, crafted, "0");
		
		UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
	}

	public override void AfterPurchase ()
	{
		base.AfterPurchase ();
		SocialNetworking.instance.SyncUnit (replace.id.ToString ());
	}

	public override void Clicked ()
	{
		if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD){
			GuestClicked();
			return;
		}
		var storageEntry = data[sid];
		if(needCollect){
			GetComponentInChildren<Cloud>().MouseUp();
		}
		else if(unitLevel < openProductLevel + storageEntry["tower"].Count + 1) {
			base.Clicked ();
		}
	}

	public override void OpenWindow ()
	{
		// A stage still under construction opens the speed-up window with its time span; floor
		// levels go through the internet check; otherwise the construct window gets the "devel"
		// data.
		if (cantClick && unitLevel < openProductLevel) {
			Hashtable param = new Hashtable ();
			param.Add ("startTime", startTime);
			param.Add ("finishTime", finishTime);
			WindowManager.instance.AddWindowToQueue<SpeedWindow> (WindowPriority.Low, param);
		} 
		else if (unitLevel >= openProductLevel){
			StartCoroutine(helper.OpenChecked());
		}
		else {
			Hashtable param = new Hashtable ();
			param.Add("data", data[sid]["devel"]);
			WindowManager.instance.AddWindowToQueue<ConstructWindow>(WindowPriority.Low, param);
		}
	}
	
	public override void GuestClicked ()
	{
		if(unitLevel >= openProductLevel){
			int newcapacity = 0;
			var friendUnit = UserController.instance.friendJsonFile["data"]["json"]["worlds"][Application.loadedLevelName]["units"][this.GetComponent<Replace>().id.ToString()];
			if(friendUnit.Keys.Contains("kicks")){
				newcapacity = int.Parse (friendUnit["kicks"].ToString ());
			}
			// Capacity is the max of the local value and the friend's stored kicks.
			capacity = (capacity > newcapacity) ? capacity : newcapacity;
			
			int floorIndex = unitLevel - data[sid]["devel"]["obj"].Count;
			// Past the last floor the requirement is 0, so the filled window is shown.
			int required = (floorIndex < data[sid]["tower"].Count) ? int.Parse (data[sid]["tower"][floorIndex]["c"].ToString ()) : 0;
			
			if(capacity >= required){
				createFilledWindow();
			}
			else{
				Hashtable param = new Hashtable();
				param.Add("sid", sid);
				param.Add("level", 0);
				
				WindowManager.instance.AddWindowToQueue<KnockWindow>(WindowPriority.Normal, param);
			}
		}
		else{
			createNotReadyWindow();
			return;
		}
	}

	private void createFilledWindow(){
		string header = Lang.localeDictionary["flash:1382952379744"];
		string text = Lang.localeDictionary["flash:1449507491437"];
		WindowManager.instance.helper.CreateHoldWindow(header, text, HoldWindow_CloseSimpleEvent, sid);
	}
	private void createNotReadyWindow(){
		string header = Lang.localeDictionary["flash:1382952380330"];
		string text = Lang.localeDictionary["flash:1409298573436"];
		WindowManager.instance.helper.CreateHoldWindow(header, text, HoldWindow_CloseSimpleEvent, sid);
	}
	/// <summary>
	/// Unsubscribes itself from the hold window once its close event fires.
	/// </summary>
	private void HoldWindow_CloseSimpleEvent (object sender, SimpleArgs e)
	{
		HoldWindow window = WindowManager.instance.GetWindow<HoldWindow> ();
		window.CloseSimpleEvent -= HoldWindow_CloseSimpleEvent;
	}

	public override void Action (string paramsString)
	{
	}

	public override void StartWork (int upgrade, int crafted, string fId)
	{
		base.StartWork (upgrade, crafted, fId);
		int nowTime = UnixTime.instance.GetNowTime ();
		int time = 0;
		// The upgrade argument is the finish time; for example finish 1000 at now 940 gives time
		// 60 and blocks clicks until it runs out.
		finishTime = upgrade;
		time = upgrade - nowTime;
		
		if (time <= 0) {
			time = 0;
			upgrade = 0;
		} else {
			cantClick = true;
			// The top panel is refreshed here and again in Upgrade when the stage ends.
			TopPanelUI.instance.Refresh();
		}
		
		try
		{
			// Start time is the finish time minus the "t" value of this level's "devel"/"req"
			// entry; SpeedWindow receives both values.
			startTime = finishTime - int.Parse (GameData.instance.jsonData["storage"][sid]["devel"]["req"][unitLevel]["t"].ToString ());
		}
		catch
		{
		}
		
		constructTime = time;
			
		if (this.upgrade != 0) {
			// The construction marker is only attached while the unit's upgrade field is nonzero.
			var tempConstruct = Instantiate (PrefabsManager.instance.constructConfirm, Vector3.zero, Quaternion.identity);
			tempConstruct.transform.parent = this.transform;
			// Places the marker near the top of the sprite: a 200 px tall sprite gives 200 * 0.01
			// * 0.9 = 1.8 units up.
			float yOffsetForCurrent = GetComponent<SpriteRenderer> ().sprite.rect.height * 0.01f * (1- 0.1f);
			tempConstruct.transform.localPosition = new Vector3 (0, yOffsetForCurrent, 0);
			tempConstruct.transform.localEulerAngles = Vector3.zero;
			
			SpriteRenderer[] sprites =  tempConstruct.GetComponentsInChildren<SpriteRenderer> (); 
			foreach (SpriteRenderer sprite in sprites) {
				if(!Cloud.CheckCloud(sprite)){
					sprite.sortingLayerName = GetComponent<SpriteRenderer> ().sortingLayerName;
					// Non-cloud sprites of the marker draw two orders above the unit on its layer,
					// keeping their own relative order.
					sprite.sortingOrder = GetComponent<SpriteRenderer> ().sortingOrder + sprite.sortingOrder + 2;
				}	
			}
		// Both handlers are removed in Upgrade. Each StartWork call with a stage in work adds them again.
		UnixTime.OnServerTimeSync += RefreshTime;
		Timer.OnTick += Tick;
		}
	}

	/// <summary>
	/// Called on every timer tick; counts constructTime down and calls Upgrade once it reaches 0.
	/// </summary>
	private void Tick ()
	{
		
		if (constructTime > 0) {
			constructTime--;
		} else {
			
			Upgrade ();
		}
	}

	/// <summary>
	/// Ends a construction stage: stops the countdown and resync hooks, then waits for the player
	/// to collect.
	/// </summary>
	protected override void Upgrade ()
	{
		Timer.OnTick -= Tick;
		UnixTime.OnServerTimeSync -= RefreshTime;
		TopPanelUI.instance.Refresh();
		needCollect = true;
		cantClick = false;
	}

	public override void Collect (bool isConstruct)
	{
		animator.SetInteger("Level",unitLevel);
		needCollect = false;
		// Resets the work state so the next StartWork begins from zero.
		formulaId[0] = "0";
		upgrade = 0;
		crafted = 0;
		if (isConstruct) {
			SocialNetworking.instance.SyncUnit(replace.id.ToString ());
			ParticleManager.instance.GenerateConstructParticle (transform.parent);
		} 
	}

	/// <summary>
	/// Picks the floor's "t" treasure while inside the floor band and the top-level "treasure" once
	/// past it, then raises unitLevel before generating the reward; level 4 with 3 stages reads
	/// tower[1].
	/// </summary>
	public void GetReward() {
		if (unitLevel >= openProductLevel + data [sid]["tower"].Count) {
			treasure = data [sid]["treasure"].ToString ();
		} else {
			treasure = data [sid]["tower"][unitLevel - openProductLevel]["t"].ToString ();
		}
		unitLevel++;
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		Dictionary<int, int> bonus = new Dictionary<int, int> (Treasures.instance.Generate (treasure, false, Treasures.TreasureType.SIMPLE));
					
		var tempMaterialSample = Instantiate (PrefabsManager.instance.materialSample, Vector3.zero, Quaternion.identity);
		tempMaterialSample.transform.parent = this.transform;
		float yOffsetForCurrent = GetComponent<SpriteRenderer> ().sprite.rect.height * 0.01f;
		// Short sprites get their offset doubled: 80 px gives 0.8, raised to 1.6.
		if (yOffsetForCurrent < 1f)
			yOffsetForCurrent = yOffsetForCurrent * 2;
		tempMaterialSample.transform.localPosition = new Vector3 (0, yOffsetForCurrent, 0);
		tempMaterialSample.transform.localEulerAngles = Vector3.zero;
		
		SpriteRenderer[] sprites =  tempMaterialSample.GetComponentsInChildren<SpriteRenderer> (); 
		foreach (SpriteRenderer sprite in sprites) {
			if(!Cloud.CheckCloud(sprite)){
				sprite.sortingLayerName = GetComponent<SpriteRenderer> ().sortingLayerName;
				sprite.sortingOrder = GetComponent<SpriteRenderer> ().sortingOrder + sprite.sortingOrder + 3;
			}	
		}
		
		int id =0;
		// Keeps the last key of the generated bonus as the item shown.
		foreach (var sample in bonus) {
			id = sample.Key;
		}	
		
		
		if(UserController.instance.serverUserJsonFile["worlds"][Application.loadedLevelName]["units"][RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().id.ToString()].Keys.Contains("guests")){
			// Clears the "guests" list of the picked unit's stored data, when present, after a
			// floor is claimed.
			UserController.instance.serverUserJsonFile["worlds"][Application.loadedLevelName]["units"][RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().id.ToString()]["guests"].Clear();
		}
		
	
		string collectionId = GameData.instance.jsonData ["storage"] [id.ToString ()] ["collection"].ToString ();
		// A nonempty "collection" value for the bonus item selects its sprite; otherwise the
		// item's own id is used.
		if (collectionId != string.Empty) {
			tempMaterialSample.GetComponent<SpriteRenderer> ().sprite = SpriteManager.instance.GetSprite (GameData.instance.jsonData ["storage"] [id.ToString ()] ["collection"].ToString ());
		} else {
			tempMaterialSample.GetComponent<SpriteRenderer> ().sprite = SpriteManager.instance.GetSprite (id.ToString ());
		}
		tempMaterialSample.GetComponent<BonusItem> ().Create (this, id);
		// The bonus item is created and immediately triggered as if clicked.
		tempMaterialSample.GetComponent<BonusItem> ().MouseUp ();
	}
	
	/// <summary>
	/// Completes the stage at once: Upgrade unhooks the timer, upgrade is set to now and the child
	/// marker is told to complete.
	/// </summary>
	public override void FinishWork ()
	{
		Upgrade ();
		int nowtTime = UnixTime.instance.GetNowTime ();
		constructTime = 0;
		upgrade = nowtTime;
		GetComponentInChildren<ConstructConfirm> ().CompleteProduct ();
	}

	/// <summary>
	/// Recomputes remaining seconds from the stored finish time after a server time sync.
	/// </summary>
	protected override void RefreshTime ()
	{
		if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD) return;
		int nowTime = UnixTime.instance.GetNowTime ();
		constructTime = upgrade - nowTime;
	}
	
	/// <summary>
	/// Fills capacity up to the requirement and takes kicksLeft of material 3 from stock, recorded
	/// as a "kick" statistic.
	/// </summary>
	public void BuyKicksSuccessful(){
		capacity = needKicks;
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		StatData stat = new StatData{ StatType = StatisticType.Object, Controller = type, Action = "kick", Sid = sid };
		Stock.instance.Take (3, kicksLeft, stat);
	}
	
	public void BuildSuccessful(){
		SocialNetworking.instance.SyncUnit (replace.id.ToString ());
		GetReward();
	}
}


/// <summary>
/// Runs the network steps for a Floors unit as coroutines, each behind the wait window.
/// </summary>
public class FloorsNetworkHelper{
	
	private Floors unit;
	public FloorsNetworkHelper(Unit unit){
		this.unit = unit as Floors;
	}
	public IEnumerator OpenChecked(){
		WaitToLoadWindow.instance.OpenWindow ();
		
		yield return NetworkManager.instance.StartCoroutine (NetworkManager.instance.CheckInternet ());
		if(!NetworkManager.instance.IsInternetConnected()){
			WaitToLoadWindow.instance.CloseWindow (false);
			WindowManager.instance.helper.OpenSimpleWindow (0,WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
			yield return null;
		}
		else {
			// FloorsWindow opens only if the wait window is still showing after the connection
			// check.
			if((WaitToLoadWindow.instance.window.activeSelf)){
				WaitToLoadWindow.instance.CloseWindow (false);
				WindowManager.instance.AddWindowToQueue<FloorsWindow> (WindowPriority.Normal, null);
				
			}
			else {
				yield return null;
			}
		}
	}
	
	public IEnumerator BuyKicksCoro(){
		// The request is sent only when stock holds kicksLeft of material 3; otherwise the gem
		// purchase windows open.
		if(Stock.instance.CheckMaterial (3, unit.kicksLeft)){
			WaitToLoadWindow.instance.OpenWindow();
			
			Dictionary<string, string> request = new Dictionary<string, string> ();
			request.Add ("ctr", unit.type);
			request.Add ("act", "boost");
			request.Add ("uID", User.instance.userID);
			request.Add ("id", unit.GetComponent<Replace>().id.ToString());
			request.Add ("wID", Application.loadedLevelName);
			request.Add ("sID", unit.sid);
			
			WWW www = NetworkManager.instance.POST (request);
			yield return www;
			// On a request error, the wait window closes, a no-internet window opens and the
			// success callback is skipped.
			if (string.IsNullOrEmpty (www.error)) {
			} else {
				Debug.LogError (www.error);
				Debug.LogError ("No internet connection");
				WaitToLoadWindow.instance.CloseWindow (false);
				WindowManager.instance.helper.OpenSimpleWindow (0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
				yield break;
			}
			
			unit.BuyKicksSuccessful();
			WaitToLoadWindow.instance.CloseWindow(false);
		} else {
			WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
		}
	}
	
	/// <summary>
	/// Posts the "grow" request; on success the unit syncs and claims its next reward.
	/// </summary>
	public IEnumerator BuildCoro(){
		WaitToLoadWindow.instance.OpenWindow();
		
		Dictionary<string, string> request = new Dictionary<string, string>();
		request.Add ("ctr", unit.type);
		request.Add ("act", "grow");
		request.Add ("uID", User.instance.userID);
		request.Add ("id", unit.GetComponent<Replace>().id.ToString());
		request.Add ("wID", Application.loadedLevelName);
		request.Add ("sID", unit.sid);
		
		WWW www = NetworkManager.instance.POST (request);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
		} else {
			Debug.LogError (www.error);
			Debug.LogError ("No internet connection");
			WaitToLoadWindow.instance.CloseWindow (false);
			WindowManager.instance.helper.OpenSimpleWindow (0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
			yield break;
		}
		
		
		unit.BuildSuccessful();
		WaitToLoadWindow.instance.CloseWindow(false);
	}
}
