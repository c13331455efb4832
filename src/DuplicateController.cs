using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Makes new units on the island: from a loaded prefab by sid (InstantiateGO, or
/// InstantiateGOCorutine that loads it first), or a copy put at a cell to be placed and bought
/// (DuplicateUnit: fields in rows, units from the stock or the ship). Each new unit gets the next
/// unit id.
/// </summary>
public class DuplicateController : MonoBehaviour
{
	private static DuplicateController _instance;

	public static DuplicateController instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<DuplicateController>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>A unit of a prefab already loaded; null (logged) when there is none.</summary>
	public GameObject InstantiateGO(string sid)
	{
		GameObject prefab = PrefabsManager.instance.GetUnit(sid);
		if (prefab == null)
		{
			Debug.LogError("No prefab for unit " + sid);
			return null;
		}
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		Unit unit = go.GetComponentInChildren<Unit>();
		if (unit != null)
		{
			StorageList.SidOnMapObject data = StorageManager.GetSid(int.Parse(sid));
			if (data != null)
				unit.SetSize(new Vector2(data.height, data.width));
		}
		Replace replace = go.GetComponentInChildren<Replace>();
		if (replace != null)
		{
			UserController.instance.id++;
			replace.id = (int)UserController.instance.id;
		}
		return go;
	}

	/// <summary>Loads the unit's prefab when needed, then hands the new unit to onCreate.</summary>
	public IEnumerator InstantiateGOCorutine(string sid, Action<GameObject> onCreate)
	{
		if (!PrefabsManager.instance.ContainsUnit(sid))
			yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(sid));
		GameObject go = InstantiateGO(sid);
		if (go != null && onCreate != null)
			onCreate(go);
	}

	/// <summary>
	/// A new unit of sid at the cell of the current island, facing rotation. One fromShop waits
	/// up to be put down and bought; priceSid and priceCount are what it costs.
	/// </summary>
	public GameObject DuplicateUnit(Vector2Int position, bool fromShop, string sid, int priceSid, int priceCount, int rotation = 1)
	{
		Island island = WorldManager.instance.currentIsland;
		GameObject go = InstantiateGO(sid);
		if (go == null)
			return null;
		Unit unit = go.GetComponentInChildren<Unit>();
		Replace replace = go.GetComponentInChildren<Replace>();
		if (unit != null)
		{
			unit.rotation = rotation;
			Replace.ScaleX(unit.transform, rotation == -1);
		}
		go.transform.parent = island.transform;
		replace.unitIsland = island;
		replace.positionInGrid = new Vector2(position.x, position.y);
		go.transform.localPosition = Island.ConvertToUnityDimention(replace.positionInGrid);
		replace.fromShop = fromShop;
		replace.isStart = fromShop;
		replace.priceSid = priceSid;
		replace.priceCount = priceCount;
		return go;
	}
}
