/*
 * Points the player toward a source of a material. ItemDoubleHelp tries, in turn, a producing unit
 * near the hero, a shop, a collection window and, in the treasure world, a travel window to
 * another territory. HelpManager and HelpBuffer carry that travel case across a territory load:
 * TravelHelp waits for either a load or a window close, and a matching load leaves the material
 * sid in the shared HelpBuffer singleton. Helper also converts between world, screen and isometric
 * grid coordinates, and supplies UI sort comparers, a key/value Hashtable builder and iTween punch
 * shortcuts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-cell component holding a wall flag and the GameObject in the cell, both exposed as plain
/// read/write properties with no checks.
/// </summary>
public class Grid : MonoBehaviour {
	bool		isWall;
	GameObject	obj;
	
	public bool IsWall {
		get {return isWall;}
		set {isWall = value;}
	}
	
	public GameObject Obj {
		get {return obj;}
		set {obj = value;}
	}
}

public class HelpBuffer
{
    HelpBuffer()
    {
    }

    private static HelpBuffer _instance;
    /// <summary>
    /// Created lazily on first access with no locking; the private constructor leaves this getter
    /// as the only way to obtain an instance.
    /// </summary>
    public static HelpBuffer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HelpBuffer();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null until first set; after Clear it holds the empty string rather than null.
    /// </summary>
    public string Sid { get; set; }

    public void Clear()
    {
        Sid = string.Empty;
    }
}

public class HelpManager
{
    HelpManager()
    {}

    private static HelpManager _instance;
    private IEnumerator shineCor;
    public static HelpManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HelpManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Territory and material sids remembered by TravelHelp until one of its two handlers fires.
    /// </summary>
    private string tempTerrSid;
    private string tempMatSid;

    /// <summary>
    /// Subscribes both handlers to static events; whichever event arrives first unsubscribes both,
    /// so only one of territoryLoad or handleCloseTravel acts per wait.
    /// </summary>
    public void TravelHelp(string terr_sid, string item_sid)
    {
        Window.OnCloseWindow += handleCloseTravel;
        TravelManager.OnTerritoryLoad += territoryLoad;

        tempTerrSid = terr_sid;
        tempMatSid = item_sid;
    }

    private void territoryLoad(string terr_sid)
    {
        Window.OnCloseWindow -= handleCloseTravel;
        TravelManager.OnTerritoryLoad -= territoryLoad;
        // Any territory load ends the wait, but only a load of the remembered territory hands the
        // material sid to HelpBuffer; loading another territory just drops it.
        if (terr_sid == tempTerrSid)
        {
            HelpBuffer.Instance.Sid = tempMatSid;
        }
    }

    /// <summary>
    /// Closing any window, cascading or not, cancels the pending travel help and empties the
    /// buffer.
    /// </summary>
    private void handleCloseTravel(Window wnd, bool CascadeClose)
    {
        Window.OnCloseWindow -= handleCloseTravel;
        TravelManager.OnTerritoryLoad -= territoryLoad;
        HelpBuffer.Instance.Clear();

    }

    /// <summary>
    /// Lights the home button for four seconds, then turns it off and clears the buffer; as an
    /// iterator it does nothing until a MonoBehaviour starts it as a coroutine.
    /// </summary>
    private IEnumerator ShineControl()
    {
        
        TopPanelUI.instance.HomeButtonLightning(true);

        yield return new WaitForSeconds(4);

        TopPanelUI.instance.HomeButtonLightning(false);

        HelpBuffer.Instance.Clear();
    }

	public FingerSlideTipController fingerSlideTip;
}

public static class Helper
{

	/// <summary>
	/// Bit flags, so IsRectangleOut can report several sides in one value; 0 means no side.
	/// </summary>
	public enum Corners
	{
		Top 	= 1,
		Left 	= 2,
		Bottom 	= 4,
		Right 	= 8
	}
	
	/// <summary>
	/// Raised near the end of ItemDoubleHelp with the material sid as text and a flag for whether
	/// help was given.
	/// </summary>
	public static System.Action<string, bool> DoubleHelpEvent;

	/// <summary>
	/// Inverse of Grid2World. Example: point (0.44175, 0.24225) gives y = 1 + 1 = 2 and x = 1 - 1 =
	/// 0, that is grid (0, 2).
	/// </summary>
	public static Vector2 World2Grid(Vector3 point)
	{
		Vector2 gridPos;
		
		gridPos.y = (point.y / 0.24225f) + (point.x / 0.44175f);
		gridPos.x = (point.y / 0.24225f) - (point.x / 0.44175f);
		
		return gridPos;
	}
	
	public static Vector3 Grid2World(float grid_x, float grid_y)
	{
		float x, y;

		// Absolute values are cast to int first, so fractions are dropped and negative coordinates
		// mirror positive ones: grid (0, 2) gives x = 2 * 0.44175 / 2 = 0.44175 and y = 0.24225,
		// and (-1.7, 2.3) is treated as (1, 2).
		x = ((int)Mathf.Abs(grid_y) - (int)Mathf.Abs(grid_x)) * 0.44175f / 2f;
		y = ((int)Mathf.Abs(grid_y) + (int)Mathf.Abs(grid_x)) * 0.24225f / 2f;
	
		return new Vector3(x,y,0);
	}
	
	public static Vector3 ScreetToGrid(Vector3 screenposition)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenposition);
		RaycastHit hit;

		// Only the World layer is hit; the hit is measured from the current island's position and
		// negated before conversion.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
		{
			if (WorldManager.instance != null && WorldManager.instance.currentIsland != null)
			{
				Vector3 isPos = WorldManager.instance.currentIsland.transform.position;
				return World2Grid(-(hit.point - isPos));
			}
		}
		// A missed ray, a missing world manager or a missing island all yield zero, which callers
		// cannot tell apart from cell (0, 0).
		return Vector3.zero;
	}
	
	/// <summary>
	/// Comparison for sorting UI children by ISortable.SortOrder, ascending; if either transform
	/// lacks ISortable the two compare equal.
	/// </summary>
	public static int SortUIGrid(Transform item1, Transform item2)
	{
		ISortable sort1 = item1.GetComponent<ISortable>();
		ISortable sort2 = item2.GetComponent<ISortable>();
		
		int result = 0;
		
		if (sort1 != null && sort2 != null)
		{
			if (sort1.SortOrder > sort2.SortOrder)
			{
				result = 1;
			}
			else if (sort1.SortOrder < sort2.SortOrder)
			{
				result = -1;
			}
		}
		return result;
	}

	/// <summary>
	/// Same as SortUIGrid with the order reversed, so a higher SortOrder comes first.
	/// </summary>
	public static int SortUIGridReverse(Transform item1, Transform item2)
	{
		ISortable sort1 = item1.GetComponent<ISortable>();
		ISortable sort2 = item2.GetComponent<ISortable>();
		
		int result = 0;
		
		if (sort1 != null && sort2 != null)
		{
			if (sort1.SortOrder < sort2.SortOrder)
			{
				result = 1;
			}
			else if (sort1.SortOrder > sort2.SortOrder)
			{
				result = -1;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a Hashtable from alternating keys and values, for example Hash("time", 1f, "x", 2)
	/// gives {time: 1, x: 2}. An odd count logs an error and returns null, and a repeated key makes
	/// Hashtable.Add throw.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashtable = new Hashtable(args.Length/2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Helper.Hash: Hash requires an even number of arguments!");
			return null;
		}
		else
		{
			for(int i = 0; i < args.Length-1; i+=2) {
				hashtable.Add(args[i], args[i+1]);
			}
			return hashtable;
		}
	}

	/// <summary>
	/// Each object gets its own punch along x lasting 0.8 seconds, the duration every tween helper
	/// here uses.
	/// </summary>
	public static void TweenPunchScale(List<GameObject> objs, float dx = 0.08f)
	{
		foreach(GameObject obj in objs)
		{
			iTween.PunchScale(obj, iTween.Hash("x", dx, "time", 0.8f));
		}
	}
	
	public static void TweenPunchScale(GameObject obj, Vector2 scaleVector)
	{
		iTween.PunchScale(obj, iTween.Hash("x", scaleVector.x, "y", scaleVector.y, "time", 0.8f));
	}

	public static void TweenPunchPosition(GameObject obj, Vector2 offset)
	{
		// Unlike the list overload below, this punch runs in the object's local space.
		iTween.PunchPosition(obj, iTween.Hash("x", offset.x, "y", offset.y, "time", 0.8f, "space", Space.Self));
	}
	
	public static void TweenPunchPosition(List<GameObject> objs, float dx)
	{
		foreach(GameObject obj in objs)
		{
			iTween.PunchPosition(obj, iTween.Hash("x", dx, "time", 0.8f));
		}
	}
	
	/// <summary>
	/// Tries sources in a fixed order and stops at the first that applies: a farm search, then
	/// producers found with the true flag, then shops selling a producer, then producers found with
	/// the false flag, then a collection containing a producer, and in the treasure world a travel
	/// window. Returns the unit it pointed at, or null.
	/// </summary>
	public static Unit ItemDoubleHelp(int matSid)
	{
		// A zero sid returns before DoubleHelpEvent is raised.
		if (matSid == 0)
		{
			Debug.LogError("ItemDoubleHelp = zero sid");
			return null;
		}
		bool helpCalled = false;
		WindowManager.instance.ClearQueue();
		// A successful farm search also returns at once without raising the event.
		if (SearchUnitFarm.SearchBySid(matSid))
		{
			return null;
		}
		else
		{
			if(DataUtility.materials.Contain(matSid))
			{
				WindowManager.instance.ClearQueue();
				bool helped = false;
				List<int> prods = DataUtility.materials.FindBySid(matSid).productors;
				Unit resultUnit = null;
				List<Unit> helpingUnits = UnitsManager.instance.FindAllBySid(prods, true);
				List<Unit> helpinglist = new List<Unit>();
				
				for(int i = 0; i < helpingUnits.Count; i++)
				{
					if(helpingUnits[i].UseForHelp(matSid))
					{
						helpinglist.Add(helpingUnits[i]);
					}
				}
				resultUnit = ClosestUnit.GetClosestUnitToHero(helpinglist);
				// Resource producers are additionally highlighted; a unit of any type still gets
				// OnHelp below.
				if(resultUnit != null && StorageManager.GetSidType(int.Parse(resultUnit.sid)).Equals("resource"))
				{
					PaiLogger.AddLog("ItemDoubleHelp unit " + resultUnit.sid);
					resultUnit.OnHidhLight();
					Resource resource = resultUnit.GetComponent<Resource>();
					if (resource != null)
						resource.UnderAll();
				}
				
				if (resultUnit != null)
				{
					CustomLogger.DebugLogger.Log(null, "unit help " + resultUnit.sid, CustomLogger.LogColor.Purple);
					helped = true;
					// Marks the unit as picked before OnHelp, as TerritoryHelp does for its
					// target.
					RaycastThrow.Instance.pickedUnit = resultUnit.gameObject;
					string Matsid = matSid.ToString();
					resultUnit.OnHelp(Matsid);
					helpCalled = true;
					return resultUnit;
				}
				else if (!helped && prods.Count > 0 && DataUtility.shopListData.IsSelled(prods).Count > 0)
				{
					SearchUnitFarm.GoToShop(prods);
	
	
					helpCalled = true;
					return null;
				}
				else
				{
					// Second search with the flag false; here only a resource unit is accepted and
					// returned, without OnHelp.
					helpingUnits = UnitsManager.instance.FindAllBySid(prods, false);
					helpinglist = new List<Unit>();
					
					for(int i = 0; i < helpingUnits.Count; i++)
					{
						if(helpingUnits[i].UseForHelp(matSid))
						{
							helpinglist.Add(helpingUnits[i]);
						}
					}
					resultUnit = ClosestUnit.GetClosestUnitToHero(helpinglist);
					if(resultUnit != null && StorageManager.GetSidType(int.Parse(resultUnit.sid)).Equals("resource"))
					{
						PaiLogger.AddLog("ItemDoubleHelp unit " + resultUnit.sid);
						resultUnit.OnHidhLight();
						Resource resource = resultUnit.GetComponent<Resource>();
						if (resource != null)
							resource.UnderAll();
						return resultUnit;
					}
					// The first producer whose type is collection opens the collection window with
					// that producer highlighted.
					for(int i = 0; i < prods.Count; i++)
					{
						if(StorageManager.GetSidType(prods[i]) != null && StorageManager.GetSidType(prods[i]).Equals("collection"))
						{
							Hashtable hash = new Hashtable();
							hash.Add("highlight", prods[i].ToString());
							WindowManager.instance.AddWindowToQueue<CollectionWindow>(WindowPriority.Normal, hash);
							helpCalled = true;
							return null;
						}
					}
					
					if (WorldManager.instance.worldState == WorldState.TREASURE_WORLD && !helped)
					{
						// Falls back to the material sid itself when there are no producers;
						// otherwise the first producer's territory is looked up.
						int  producerSid = matSid;
						if(DataUtility.materials.Contain(matSid) && prods.Count > 0)
						{
							producerSid = DataUtility.materials.FindBySid(matSid).productors[0];
						}
						
						string terr_sid = TerritoryManager.Instance.TerritoryOfMat(producerSid.ToString());
						
						// Called before the null check, so the handlers wait for the next load or
						// window close even when no territory was found.
						HelpManager.Instance.TravelHelp(terr_sid, matSid.ToString());
						
						if(terr_sid != null)
						{
							Hashtable hash = new Hashtable();
							hash.Add("highlight", terr_sid);
							hash.Add("title", terr_sid);
							WindowManager.instance.AddWindowToQueue<TravelWindow>(WindowPriority.Normal, hash);
						}
					}
					
				}
				
			}
			else
			{
				CustomLogger.DebugLogger.Log(null, "No Productors " + matSid.ToString(), CustomLogger.LogColor.Purple);
			}
		}
		
		// Reached only for unknown materials and through the final fallback; no path sets
		// helpCalled before getting here, so false is passed.
		if(DoubleHelpEvent!=null)
			DoubleHelpEvent(matSid.ToString(), helpCalled);

		return null;
	}
	
	
	public static void ZoneHelp(string zone_id)
	{
		// zone_id must be a decimal integer or int.Parse throws; every island then receives the
		// zone together with that zone's island index.
		int zoneIndex = StorageManager.storagelist.GetZone(int.Parse(zone_id)).island;
		
		foreach(Island isl in UserController.instance.Islands)
		{
			isl.OnHelp(zone_id, zoneIndex);
		}
	}
	
	public static void TerritoryHelp()
	{
		Debug.LogError("TerritoryHelp ERRORRR!! ");
		//Get cromlech
		GameObject cromlech = GameObject.Find("Cromlech");
		if(cromlech == null)
		{
			return;
		}
		
		// Sets the picked unit before Clicked, as a tap on the object named Cromlech would;
		// without such an object the method returns quietly.
		RaycastThrow.Instance.pickedUnit = cromlech;
		cromlech.GetComponent<Unit>().Clicked();
	}

	/// <summary>
	/// Compares the target rectangle against the base edge by edge: corner 1 supplies left and top,
	/// corner 3 right and bottom. A target sticking out past the left and top edges gives Left |
	/// Top = 3, and one fully inside gives 0.
	/// </summary>
	public static Corners IsRectangleOut(UIRect base_rect, UIRect target_rect)
	{
		Corners result = 0;

		if (target_rect.worldCorners[1].x < base_rect.worldCorners[1].x)
		{
            result |= Corners.Left;
        }
		if (target_rect.worldCorners[1].y > base_rect.worldCorners[1].y)
		{
			result |= Corners.Top;
		}
		if (target_rect.worldCorners[3].x > base_rect.worldCorners[3].x)
		{
			result |= Corners.Right;
		}
		if (target_rect.worldCorners[3].y < base_rect.worldCorners[3].y)
		{
			result |= Corners.Bottom;
		}

		return result;
	}

	/// <summary>
	/// Each pair becomes " key:value, " in the dictionary's enumeration order, so {1:2, 3:4} gives
	/// " 1:2,  3:4, "; an empty dictionary gives an empty string.
	/// </summary>
	public static string DictionaryToString <T1, T2>(this Dictionary<T1, T2> dictionary)
	{
		string result = string.Empty;
		foreach (var pair in dictionary)
		{
			result += " " + pair.Key + ":" + pair.Value + ", ";
		}
		return result;
	}
}
