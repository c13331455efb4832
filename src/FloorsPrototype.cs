using System.Collections.Generic;

/// <summary>
/// A building raised stage by stage with kicks: capacity counts the kicks of the current stage,
/// unitLevel is the stage. FloorsManager checks the thresholds and asks for each step.
/// </summary>
public abstract class FloorsPrototype : Unit
{
	public int GetStage()
	{
		return unitLevel;
	}

	public void AddProgress(int count)
	{
		capacity += count;
		Save();
	}

	/// <summary>Pays the stage's treasure and starts the next stage with no kicks.</summary>
	public void UpgradeStage(string treasures)
	{
		Dictionary<int, int> reward = new Dictionary<int, int>(Treasures.instance.Generate(treasures, false, Treasures.TreasureType.SIMPLE));
		Stock.instance.AddAll(reward);
		Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(reward, transform.position, true, 1f));
		unitLevel++;
		capacity = 0;
		Save();
	}

	private void Save()
	{
		if (replace != null && replace.unitIsland != null)
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}
}
