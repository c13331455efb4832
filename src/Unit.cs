using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EventDrivenCore;
using Observable;
using UnityEngine;

/// <summary>
/// Base of every object placed on an island's grid. The island creates it from its saved UnitData
/// (PlaceOnIsland), Start copies the saved level, capacity, timers and formulas into the fields, and
/// the subclasses run their own work on top: construction stages below openProductLevel, production
/// timers (crafted, upgrade are unix finish times), and collecting what is ready.
/// </summary>
public class Unit : MonoBehaviour, IEventDrivenUnit
{
	public enum UnitState
	{
		None,
		Initializing,
		Empty,
		Product,
		NeedCollect,
		WaitToCollect
	}

	public string sid;
	public string type;
	public int unitLevel;
	public int maxLevel;
	public int openProductLevel;
	public int capacity;
	/// <summary>Unix time the current product is ready.</summary>
	public int crafted;
	/// <summary>Unix time the current construction stage is done; 0 when nothing is built.</summary>
	public int upgrade;
	public List<string> formulaId = new List<string>();
	/// <summary>1 or -1: the side the unit faces, which decides where a copy goes next to it.</summary>
	public int rotation = 1;
	public bool needCollect;
	public bool cantClick;
	public UnitState unitState = UnitState.Initializing;

	[HideInInspector]
	public UnitData unitData;
	/// <summary>The unit's place on the grid, on the same object.</summary>
	public Replace replace
	{
		get
		{
			if (ownReplace == null)
				ownReplace = GetComponent<Replace>();
			return ownReplace;
		}
	}

	public event EventHandler ClickEvent;

	private Replace ownReplace;
	private Vector2 size = Vector2.one;
	private GameObject notification;

	public virtual void Start()
	{
		if (unitData == null)
		{
			unitData = new UnitData { sid = sid, level = unitLevel, capacity = capacity, rotation = rotation };
			if (replace != null)
			{
				unitData.id = replace.id;
				unitData.x = (int)replace.positionInGrid.x;
				unitData.z = (int)replace.positionInGrid.y;
			}
		}
		else
		{
			unitLevel = unitData.level;
			capacity = unitData.capacity;
			crafted = unitData.crafted;
			upgrade = unitData.upgrade;
			if (unitData.rotation != 0)
				rotation = unitData.rotation;
			if (unitData.formulaId != null)
				formulaId = new List<string>(unitData.formulaId);
		}
		// Subclasses read formulaId[0] as soon as they start.
		if (formulaId.Count == 0)
			formulaId.Add("0");

		if (string.IsNullOrEmpty(type))
			type = StorageManager.GetSidType(int.Parse(sid));

		// A unit from the shop takes its cells only when it is put down (Replace.PlacetoIsland).
		if (replace != null && replace.unitIsland != null && !replace.fromShop && !replace.GetIsUp())
		{
			replace.unitIsland.UnitPlaceToGrid(this);
			// A unit placed after the island's zones were opened checks its own zone.
			if (replace.isBlocked && replace.unitIsland.IsThisGridIsOpen((int)replace.positionInGrid.x, (int)replace.positionInGrid.y))
				replace.isBlocked = false;
		}

		if (replace != null && replace.fromShop)
			unitState = UnitState.Empty;
		else if (UnitsManager.instance != null)
			UnitsManager.instance.InvokedOnAllUnitsLoad += OnAllUnitsLoad;
	}

	/// <summary>
	/// The saved state is restored by the subclasses' own handlers of the same event; the unit
	/// leaves Initializing one frame later, after all of them ran.
	/// </summary>
	private void OnAllUnitsLoad()
	{
		UnitsManager.instance.InvokedOnAllUnitsLoad -= OnAllUnitsLoad;
		if (this != null && gameObject.activeInHierarchy)
			StartCoroutine(EndInitializing());
	}

	private IEnumerator EndInitializing()
	{
		yield return null;
		if (unitState == UnitState.Initializing)
			unitState = needCollect ? UnitState.NeedCollect : UnitState.Empty;
	}

	protected virtual void OnDestroy()
	{
		if (UnitsManager.instance != null)
			UnitsManager.instance.InvokedOnAllUnitsLoad -= OnAllUnitsLoad;
		if (replace != null && replace.unitIsland != null)
			replace.unitIsland.OnZoneOpen -= Unblock;
		// A unit gone with its scene leaves the pool, so the world loaded next registers its own.
		foreach (int id in UnitPool.Instance.Units.Where(pair => ReferenceEquals(pair.Value, this)).Select(pair => pair.Key).ToList())
			UnitPool.Instance.Remove(id);
	}

	/// <summary>
	/// Island.OnZoneOpen handler: the unit is free once the zone under its cell is opened.
	/// </summary>
	public void Unblock(string mapId)
	{
		if (replace == null || replace.unitIsland == null)
			return;
		if (replace.unitIsland.GetUnitMapId(replace.positionInGrid) == mapId)
			replace.isBlocked = false;
	}

	#region Size
	/// <summary>x is the footprint along the grid's first axis, y along the second.</summary>
	public Vector2 GetSize()
	{
		return size;
	}

	public void SetSize(Vector2 newSize)
	{
		size = newSize;
	}
	#endregion

	#region Clicks
	public virtual void Clicked()
	{
		var handler = ClickEvent;
		if (handler != null)
			handler(this, EventArgs.Empty);
		OpenWindow();
	}

	/// <summary>
	/// A click in a friend's world: the unit only answers with a punch.
	/// </summary>
	public virtual void GuestClicked()
	{
		if (replace != null)
			replace.Punch();
	}

	/// <summary>
	/// While a product or a construction stage is timing, the speed-up window shows its times.
	/// </summary>
	public virtual void OpenWindow()
	{
		Hashtable param = new Hashtable();
		if (unitState == UnitState.Product && unitData.craftformula != 0)
		{
			param.Add("startTime", unitData.crafted - GetTimeToCraft());
			param.Add("finishTime", unitData.crafted);
		}
		else if (cantClick && upgrade > 0)
		{
			param.Add("startTime", UnixTime.instance.GetNowTime());
			param.Add("finishTime", upgrade);
		}
		else
			return;
		WindowManager.instance.AddWindowToQueue<SpeedWindow>(WindowPriority.Low, param);
	}

	/// <summary>
	/// "Gather" collects a ready product; subclasses read their own commands.
	/// </summary>
	public virtual void Action(string paramsString)
	{
		if (paramsString == "Gather" && (needCollect || unitState == UnitState.NeedCollect))
			Collect(false);
	}

	/// <summary>
	/// Moves the camera over the unit; subclasses then click it or mark it.
	/// </summary>
	public void OnHelp()
	{
		OnHelp(null);
	}

	public virtual void OnHelp(object param)
	{
		if (Camera.main == null)
			return;
		Transform anchor = transform.parent != null ? transform.parent : transform;
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", transform.position.x, "y", anchor.position.y - 2f, "time", 1f));
	}

	/// <summary>
	/// Draws the eye to the unit the help found.
	/// </summary>
	public void OnHidhLight()
	{
		iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}

	public virtual bool UseForHelp(int helpsid, HelpParam Questshelpparam = null)
	{
		return unitState != UnitState.Initializing && (replace == null || !replace.isBlocked);
	}

	public virtual SearchUnit.SearchUnitModule.UnitSearchResult NewFindUnit(List<int> sids, bool needCollect, string targetSid = "", OnHelpParameterNew helpParam = null)
	{
		SearchUnit.SearchUnitModule.findUnitEnum[] order = needCollect
			? new[] { SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, SearchUnit.SearchUnitModule.findUnitEnum.BUSY, SearchUnit.SearchUnitModule.findUnitEnum.FREE, SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED }
			: new[] { SearchUnit.SearchUnitModule.findUnitEnum.FREE, SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, SearchUnit.SearchUnitModule.findUnitEnum.BUSY, SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED };
		var args = new SearchUnit.SearchUnitModule.findUnitArg[order.Length];
		for (int i = 0; i < order.Length; i++)
			args[i] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = order[i], addArg = null, del = null };
		return SearchUnit.SearchUnitModule.Instance.ChooseUnitBySids(sids, args);
	}
	#endregion

	#region Work
	/// <summary>
	/// Stores the finish times and the formula; the subclasses start their timers from them.
	/// </summary>
	public virtual void StartWork(int upgrade, int crafted, string fId)
	{
		this.upgrade = upgrade;
		this.crafted = crafted;
		if (formulaId.Count == 0)
			formulaId.Add(fId);
		else
			formulaId[0] = fId;
		if (unitData != null)
		{
			unitData.upgrade = upgrade;
			unitData.crafted = crafted;
		}
	}

	/// <summary>A construction stage finished: it waits to be collected.</summary>
	protected virtual void Upgrade()
	{
		needCollect = true;
		cantClick = false;
	}

	/// <summary>A product finished: it waits to be collected.</summary>
	protected virtual void Product()
	{
		needCollect = true;
		cantClick = false;
		unitState = UnitState.NeedCollect;
	}

	public virtual void Collect(bool isConstruct)
	{
		needCollect = false;
		cantClick = false;
		unitState = UnitState.Empty;
		if (replace != null && replace.unitIsland != null)
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}

	/// <summary>Finishes the running work at once (a paid speed-up).</summary>
	public virtual void FinishWork()
	{
		int nowTime = UnixTime.instance.GetNowTime();
		if (cantClick && upgrade > 0)
		{
			upgrade = nowTime;
			Upgrade();
		}
		else
		{
			crafted = nowTime;
			Product();
		}
	}

	/// <summary>Re-reads the remaining time from the clock, e.g. after a pause.</summary>
	protected virtual void RefreshTime()
	{
		if (cantClick && upgrade > 0 && upgrade <= UnixTime.instance.GetNowTime())
			Upgrade();
	}

	public virtual int GetTimeToCraft()
	{
		return Math.Max(0, unitData.crafted - UnixTime.instance.GetNowTime());
	}

	/// <summary>Seconds left on the recipe in work; 0 when nothing is crafted (crafted 0; a recipe's
	/// id may be 0).</summary>
	public int GetLeftTimeForCurrentRecipe()
	{
		if (unitData == null || unitData.crafted == 0)
			return 0;
		return Math.Max(0, unitData.crafted - UnixTime.instance.GetNowTime());
	}

	public virtual UnitCratedType GetCraftedType()
	{
		return UnitCratedType.Queue;
	}

	/// <summary>Placed from the shop and paid (Replace then saves it as a new unit).</summary>
	public virtual void AfterPurchase()
	{
		unitState = UnitState.Empty;
	}

	/// <summary>Units that are bought in rows (fields) place a copy next to themselves.</summary>
	public virtual void CheckForDuplicate()
	{
		if (replace != null)
			replace.duplicatedDecor = true;
	}

	/// <summary>Takes the unit out of the managers' lists; Replace.DeleteUnit frees its cells.</summary>
	public virtual void DeleteUnit()
	{
		if (UnitsManager.instance != null)
			UnitsManager.instance.RemoveUnit(this);
		if (replace != null)
			UnitPool.Instance.Remove(replace.id);
	}

	public void Push(PushTriggers pushType)
	{
		if (pushType == PushTriggers.StartProduct)
			GlobalObservable.Instance.Notify(this, UnitEventType.StartProduct);
		else if (pushType == PushTriggers.FinishProduct)
			GlobalObservable.Instance.Notify(this, UnitEventType.FinishProduct);
	}
	#endregion

	#region View
	/// <summary>Half transparent while something walks behind the unit.</summary>
	public void SetAlphaColor(bool transparent)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			Color c = sr.color;
			c.a = transparent ? 0.5f : 1f;
			sr.color = c;
		}
	}

	public UnitRender GetUnitRenderer()
	{
		return GetComponent<UnitRender>();
	}

	/// <summary>
	/// Shows the notice sample over the unit with the sprite named by icon (none when empty).
	/// </summary>
	public void CreateNotification(string icon, string text, bool punch)
	{
		HideNotification();
		if (PrefabsManager.instance == null || PrefabsManager.instance.notificationSample == null)
			return;
		notification = Instantiate(PrefabsManager.instance.notificationSample, Vector3.zero, Quaternion.identity);
		notification.name = "Notification";
		notification.transform.parent = transform;
		SpriteRenderer own = GetComponent<SpriteRenderer>();
		float offset = own != null && own.sprite != null ? own.sprite.rect.height * 0.01f : 1f;
		notification.transform.localPosition = new Vector3(0, offset, 0);
		SpriteRenderer sr = notification.GetComponent<SpriteRenderer>();
		if (sr != null && !string.IsNullOrEmpty(icon))
			sr.sprite = SpriteManager.instance.GetMaterialSpriteByName(icon);
		if (sr != null && own != null)
		{
			sr.sortingLayerName = own.sortingLayerName;
			sr.sortingOrder = own.sortingOrder + 2;
		}
		TMPro.TextMeshPro label = notification.GetComponentInChildren<TMPro.TextMeshPro>();
		if (label != null)
			label.text = text;
		if (punch)
			iTween.PunchScale(notification, iTween.Hash("y", 0.2f, "time", 1f));
	}

	/// <summary>
	/// On a friend's island a working producer offers the guest its bonus: the notice of its type
	/// pops over it.
	/// </summary>
	protected void CreateFriendBonus()
	{
		CreateNotification(type, string.Empty, true);
	}

	public void HideNotification()
	{
		if (notification != null)
			Destroy(notification);
		notification = null;
	}
	#endregion
}
