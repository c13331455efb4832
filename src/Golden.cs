/*
 * Produces a treasure-based bonus on a repeating timer driven through EventDrivenCore's IProduct
 * callbacks. Purchase, load at max level in the player's own world, and each collection start or
 * resume the UnitTimer. StartProduct marks the unit as producing; FinishProduct generates the
 * bonus and spawns a BonusItem above the unit. Clicking in the NeedCollect state adds the bonus to
 * stock and restarts the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using EventDrivenCore;

public class Golden : Unit, EventDrivenCore.IProduct {

	private int startTime;
	private int finishTime;
	public bool needAdditional;
	private Dictionary<int, int> bonus;
	/// <summary>
	/// Created lazily in Start, AfterPurchase or Collect; FinishWork and OpenWindow use it as is.
	/// </summary>
	public ITimer unittimer = null;
	
	public override void Start ()
	{
		base.Start ();
		unitData.craftformula = -1;
		// Only units at or above maxLevel in the player's own world, not placed from the shop,
		// resume their timer on load.
		if(WorldManager.instance.worldState != WorldState.FRIEND_WORLD && !replace.fromShop  && (unitLevel >= maxLevel)){
			if(unittimer == null)
			{
				unittimer = new UnitTimer(this);
			}
			unittimer.OnLoad();
		}
	}

	public override void StartWork (int upgrade, int crafted, string fId)
	{
		base.StartWork (upgrade, crafted, fId);
		Debug.LogError("ERROR - StartWork");
	}

	protected override void Product() {
		Debug.LogError("ERROR -product");
	}
	
	public override void Clicked ()
	{
		if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD){
			GuestClicked();
			return;
		}
		if (unitState == UnitState.NeedCollect) {
			Collect(false);
		}
		else
			base.Clicked ();
	}

	/// <summary>
	/// Craft time comes from the golden entry for this sid in the storage list.
	/// </summary>
	public override int GetTimeToCraft ()
	{
		return StorageManager.storagelist.GetGolden(int.Parse(sid)).time;
	}

	public override void AfterPurchase ()
	{
		AchivementManager.instance.CheckAction (type, "buy", 0, 1);
		if(unittimer == null)
			unittimer = new UnitTimer(this);
		unittimer.StartTimer(-1);
	}

	public override void OpenWindow ()
	{
		if (unitState == UnitState.Product) {
			Hashtable param = new Hashtable ();
			param.Add("unit", this);
			param.Add("timer", unittimer);
			param.Add("outsid", int.Parse(sid));
			WindowManager.instance.AddWindowToQueue<SpeedWindow> (WindowPriority.Low, param);
		} 
	}

	protected virtual void CollectQuestAction ()
	{
		QuestManager.instance.CheckAction ("golden", "storage", sid, 0.5f, 1);
	}

	public override void Collect (bool isConstruct)
	{
		// The bonus generated in FinishProduct goes both to the BonusItem and to stock, then
		// production restarts.
		GetComponentInChildren<BonusItem> ().MakeBonus (bonus);
		Stock.instance.AddAll (bonus);
		CollectQuestAction ();
		
		needCollect = false;
		if (unittimer == null) {
			unittimer = new UnitTimer (this);
		}
		unittimer.StartTimer(-1);
	}
	
	public override void FinishWork ()
	{
		unittimer.FinishWork ();
	}

	protected override void RefreshTime ()
	{
		if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD) return;
	}
	
	#region IProduct implementation
	
	void IProduct.StartProduct ()
	{
		unitState = UnitState.Product;
		Push(PushTriggers.StartProduct);
	}
	
	void IProduct.FinishProduct (bool wasAccelerated)
	{
		base.Product ();
		unitState = UnitState.NeedCollect;
		
		// If a BonusItem is still attached, the earlier bonus stays and no new one is generated.
		if (GetComponentInChildren<BonusItem> () != null) {
			return;
		}
		formulaId[0] = "1";
		
		string treasure = StorageManager.GetSid (int.Parse (sid)).treasure;
		bonus = new Dictionary<int, int> (Treasures.instance.Generate (treasure, needAdditional, Treasures.TreasureType.SIMPLE));
		
		var tempBonusItem = Instantiate (PrefabsManager.instance.bonusItem, Vector3.zero, Quaternion.identity);
		tempBonusItem.transform.parent = this.transform;
		float yOffsetForCurrent = GetComponent<SpriteRenderer> ().sprite.rect.height * 0.01f;
		if (yOffsetForCurrent < 1f)
			yOffsetForCurrent = yOffsetForCurrent * 2;
		tempBonusItem.transform.localPosition = new Vector3 (0, yOffsetForCurrent, 0);
		tempBonusItem.transform.localEulerAngles = Vector3.zero;
		tempBonusItem.GetComponent<BonusItem> ().SetLayer (GetComponent<SpriteRenderer> ().sortingLayerName, GetComponent<SpriteRenderer> ().sortingOrder);
		
		// Key 2 is shown when present; otherwise the first key, or 0 on an empty bonus.
		int key = 2;
		if (!bonus.Keys.Contains (2))	
			key = bonus.Keys.FirstOrDefault ();
		
		
		int res = StorageManager.storagelist.GetCollectionByMaterial (key);
		// A nonzero collection for the material is shown in its place.
		if (res != 0)
			tempBonusItem.GetComponent<BonusItem> ().SetTreasure (res);
		else
			tempBonusItem.GetComponent<BonusItem> ().SetTreasure (key);
		
		BonusItem UnitSearch = tempBonusItem.GetComponent<BonusItem> ();
		if (UnitSearch != null) {
			UnitSearch.SetPos (gameObject);
		}
		
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		
		Push(PushTriggers.FinishProduct);
	}
	
	public override UnitCratedType GetCraftedType ()
	{
		return UnitCratedType.Single;
	}
	#endregion
	
	public override void OnHelp (object param)
	{
		base.OnHelp (param);
		UnitMarkArrow.MarkWithArrow (gameObject, false);
	}
	
}
