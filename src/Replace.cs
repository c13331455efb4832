using UnityEngine;

/// <summary>
/// A unit's place on its island's grid, and moving it: a long press picks the unit up, RaycastThrow
/// drags it under the pointer, and the release puts it down where its footprint is free. A short
/// press is a click on the unit. Units bought from the shop start picked up (isStart) until placed.
/// </summary>
public class Replace : MonoBehaviour
{
	/// <summary>Seconds a press must be held before the unit is picked up to be moved.</summary>
	public const float HOLD_TO_PICK = 0.8f;

	public int id;
	public Island unitIsland;
	public Vector2 positionInGrid;
	public bool fromShop;
	/// <summary>In a zone that is not open yet: no clicks, no moves.</summary>
	public bool isBlocked;
	/// <summary>Can't be picked up (a friend's world, a worker at work).</summary>
	public bool isStatic;
	/// <summary>Created picked up, waiting for its first place.</summary>
	public bool isStart;
	public bool duplicatedDecor;
	/// <summary>Walks over the cells: it marks them without making walls.</summary>
	public bool isWalker;
	/// <summary>What a unit from the shop costs: priceCount of the material priceSid, taken when it is put down.</summary>
	public int priceSid;
	public int priceCount;
	public string oldSortingLayerName;

	private Unit unit;
	private bool isUp;
	private bool pressed;
	private float pressTime;
	private Vector2 positionBeforePick;

	void Awake()
	{
		unit = GetComponent<Unit>();
	}

	void Start()
	{
		if (isStart)
		{
			isStart = false;
			PickUnit();
		}
	}

	void Update()
	{
		// A press held long enough picks the unit up; RaycastThrow then drags it.
		if (pressed && !isUp && Time.time - pressTime >= HOLD_TO_PICK && CanMove())
		{
			pressed = false;
			PickUnit();
		}
	}

	private Unit Unit
	{
		get
		{
			if (unit == null)
				unit = GetComponent<Unit>();
			return unit;
		}
	}

	/// <summary>The object placed under the island: the unit's holder when it has one.</summary>
	private Transform Holder
	{
		get
		{
			Transform t = transform;
			while (t.parent != null && (unitIsland == null || t.parent != unitIsland.transform))
				t = t.parent;
			return unitIsland != null && t.parent == unitIsland.transform ? t : transform;
		}
	}

	private bool CanMove()
	{
		return enabled && !isStatic && !isBlocked && WorldManager.instance.worldState != WorldState.FRIEND_WORLD;
	}

	public bool GetIsUp()
	{
		return isUp;
	}

	#region Input
	public void MouseDown()
	{
		pressed = true;
		pressTime = Time.time;
	}

	public void MouseUp()
	{
		bool wasPressed = pressed;
		pressed = false;
		if (isUp)
		{
			PlacetoIsland();
			return;
		}
		if (!wasPressed || isBlocked || Unit == null)
			return;
		RaycastThrow.Instance.pickedUnit = Unit.gameObject;
		Punch();
		Unit.Clicked();
	}

	public void Punch()
	{
		iTween.PunchScale(gameObject, iTween.Hash("y", -0.15f, "time", 0.8f, "easetype", iTween.EaseType.easeOutElastic));
	}
	#endregion

	#region Moving
	/// <summary>
	/// Called as the pick state changes: false ends any pick under way so a fresh one can start.
	/// </summary>
	public void OnUnitPickFunction(bool picked)
	{
		pressed = false;
		if (!picked && isUp && RaycastThrow.Instance.activeUnitForReplace == gameObject)
			RaycastThrow.Instance.activeUnitForReplace = null;
		if (!picked)
			isUp = false;
	}

	/// <summary>Lifts the unit off its cells; RaycastThrow moves it until it is placed.</summary>
	public void PickUnit()
	{
		if (isUp)
			return;
		isUp = true;
		positionBeforePick = positionInGrid;
		FreeCells();
		RaycastThrow.Instance.activeUnitForReplace = gameObject;
	}

	/// <summary>Follows the pointer while picked up.</summary>
	public void MoveTo(Vector2 gridPosition)
	{
		if (!isUp || unitIsland == null)
			return;
		positionInGrid = new Vector2(Mathf.Clamp((int)gridPosition.x, 0, unitIsland.cells - 1), Mathf.Clamp((int)gridPosition.y, 0, unitIsland.rows - 1));
		Holder.localPosition = Island.ConvertToUnityDimention(positionInGrid);
	}

	/// <summary>
	/// Puts a picked unit down. Where its footprint is taken it goes back where it was picked up
	/// (a unit from the shop stays up until it finds a free place). A bought unit is then paid for
	/// and saved as new; a moved one is saved at its new cell.
	/// </summary>
	public void PlacetoIsland()
	{
		if (!isUp || unitIsland == null)
			return;
		Vector2 size = Unit != null ? Unit.GetSize() : Vector2.one;
		if (!unitIsland.checkPlace(positionInGrid, size))
		{
			if (fromShop)
				return;
			positionInGrid = positionBeforePick;
		}
		// A bought unit is paid for as it is put down; without the price it stays up.
		if (fromShop && priceCount > 0 && !Stock.instance.Take(priceSid, priceCount))
			return;
		isUp = false;
		if (RaycastThrow.Instance.activeUnitForReplace == gameObject)
			RaycastThrow.Instance.activeUnitForReplace = null;
		SetToPosition(positionInGrid, unitIsland);
		if (Unit == null)
			return;
		if (fromShop)
		{
			fromShop = false;
			Unit.AfterPurchase();
			Unit.CheckForDuplicate();
		}
		WorldManager.instance.UpdateUnit(unitIsland.name, Unit);
	}

	/// <summary>
	/// Sets the unit on a cell of an island: its position, its depth and the cells it takes.
	/// </summary>
	public void SetToPosition(Vector2 gridPosition, Island island)
	{
		FreeCells();
		unitIsland = island;
		positionInGrid = gridPosition;
		if (island == null)
			return;
		Transform holder = Holder;
		if (holder.parent != island.transform)
		{
			holder.parent = island.transform;
			holder = Holder;
		}
		holder.localPosition = Island.ConvertToUnityDimention(gridPosition);
		if (Unit != null)
		{
			int depth = CalculateUnitDepth();
			SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
			if (renderers.Length > 0)
			{
				int start = renderers[0].sortingOrder;
				foreach (SpriteRenderer sr in renderers)
					sr.sortingOrder = depth + sr.sortingOrder - start;
			}
			island.UnitPlaceToGrid(Unit);
		}
	}

	/// <summary>
	/// Takes the unit off the grid; with removeFromWorld it also leaves the saved world. The object
	/// is destroyed.
	/// </summary>
	public void DeleteUnit(bool removeFromWorld)
	{
		FreeCells();
		if (removeFromWorld)
			WorldManager.instance.DestroyUnit(this);
		if (RaycastThrow.Instance.activeUnitForReplace == gameObject)
			RaycastThrow.Instance.activeUnitForReplace = null;
		Destroy(Holder.gameObject);
	}

	/// <summary>Clears the cells under the unit's footprint (walls and the cell's unit list).</summary>
	private void FreeCells()
	{
		if (unitIsland == null || unitIsland.grid == null || Unit == null)
			return;
		Vector2 size = Unit.GetSize();
		for (int i = (int)positionInGrid.x; i < positionInGrid.x + size.x; i++)
		{
			for (int k = (int)positionInGrid.y; k < positionInGrid.y + size.y; k++)
			{
				if (i < 0 || k < 0 || i >= unitIsland.grid.GetLength(0) || k >= unitIsland.grid.GetLength(1))
					continue;
				Island.GridNode node = unitIsland.grid[i, k];
				node.obj.Remove(Unit);
				if (!Is<TileDecor>(Unit) && !isWalker)
					node.isWall = node.obj.Exists(u => u != null && !Is<TileDecor>(u) && !(u.replace != null && u.replace.isWalker));
			}
		}
	}
	#endregion

	#region Helpers
	public int CalculateUnitDepth()
	{
		return CalculateUnitDepth(positionInGrid, Unit);
	}

	/// <summary>
	/// Draw order of a unit at a grid position: cells further along both axes draw in front.
	/// </summary>
	public static int CalculateUnitDepth(Vector2 position, Unit unit)
	{
		Vector2 size = unit != null ? unit.GetSize() : Vector2.one;
		Vector2 corner1 = new Vector2(position.x - size.y, position.y + size.y);
		Vector2 corner2 = new Vector2(position.x + size.x, position.y + size.x);
		return System.Convert.ToInt32((corner1.x + corner2.x + (corner1.y + corner2.y)) * 10);
	}

	/// <summary>Whether the unit is a T or carries one.</summary>
	public static bool Is<T>(Unit unit) where T : Component
	{
		return unit != null && (unit is T || unit.GetComponent<T>() != null);
	}

	/// <summary>Faces the art to the right, or mirrored to the left.</summary>
	public static void ScaleX(Transform target, bool mirrored)
	{
		Vector3 scale = target.localScale;
		scale.x = Mathf.Abs(scale.x) * (mirrored ? -1f : 1f);
		target.localScale = scale;
	}
	#endregion
}
