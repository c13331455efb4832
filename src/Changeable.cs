using UnityEngine;

/// <summary>
/// A unit whose look the player picks among the views it opened: stage holds a sprite per level,
/// the views start at the unit's openProductLevel.
/// </summary>
[RequireComponent(typeof(Unit))]
public class Changeable : MonoBehaviour
{
	public Sprite[] stage;

	/// <summary>A tap on the unit shows its views.</summary>
	void Start()
	{
		Unit unit = GetComponent<Unit>();
		unit.ClickEvent += (sender, e) => WindowManager.instance.AddWindowToQueue<ChangeableWindow>(WindowPriority.Normal, new System.Collections.Hashtable { { "unitSid", unit.sid } });
	}

	/// <summary>
	/// Opens view number level once paid (ActionUniversalWindow): its flag in formulaId[0] turns
	/// '1', and the unit shows it.
	/// </summary>
	public void Action(string paramsString)
	{
		Unit unit = GetComponent<Unit>();
		int level = int.Parse(paramsString);
		unit.formulaId[0] = unit.formulaId[0].PadRight(level + 1, '0').Remove(level, 1).Insert(level, "1");
		ChangeView(level);
	}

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
