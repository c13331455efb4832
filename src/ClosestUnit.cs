using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks, among units, the one nearest (in grid cells) to the hero of the current island; without
/// a hero, the one nearest to the middle of the screen.
/// </summary>
public static class ClosestUnit
{
	public static Unit GetClosestUnitToHero(List<Unit> units)
	{
		if (units == null || units.Count == 0)
			return null;
		Vector2 from;
		Island island = WorldManager.instance.currentIsland;
		Unit hero = island != null ? island.GetHero() : null;
		if (hero != null && hero.replace != null)
			from = hero.replace.positionInGrid;
		else
		{
			Vector2Int centre = RaycastSingle.GetPositionInGrid();
			from = new Vector2(centre.x, centre.y);
		}
		Unit closest = null;
		float best = float.MaxValue;
		foreach (Unit unit in units)
		{
			if (unit == null || unit.replace == null)
				continue;
			float distance = (unit.replace.positionInGrid - from).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				closest = unit;
			}
		}
		return closest;
	}
}
