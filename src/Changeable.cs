using UnityEngine;

/// <summary>
/// A unit whose look the player picks among the views it opened: stage holds a sprite per level,
/// the views start at the unit's openProductLevel.
/// </summary>
[RequireComponent(typeof(Unit))]
public class Changeable : MonoBehaviour
{
	public Sprite[] stage;

	/// <summary>Shows view number level and saves it as the unit's level.</summary>
	public void ChangeView(int level)
	{
		Unit unit = GetComponent<Unit>();
		int newLevel = level + unit.openProductLevel;
		if (newLevel == unit.unitLevel || newLevel < 0 || newLevel >= stage.Length)
			return;
		unit.unitLevel = newLevel;
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr != null)
			sr.sprite = stage[newLevel];
		if (unit.replace != null && unit.replace.unitIsland != null)
			WorldManager.instance.UpdateUnit(unit.replace.unitIsland.name, unit);
	}
}
