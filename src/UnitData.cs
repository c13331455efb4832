using System.Collections.Generic;

/// <summary>
/// One placed unit as the world save keeps it (per island, keyed by its id): where it stands, its
/// level, and the state of its work. crafted and upgrade are unix finish times; craftformula is the
/// recipe in work (0 when none).
/// </summary>
public class UnitData
{
	public int id;
	public string sid;
	public int x;
	public int z;
	public int level;
	public int rotation;
	public int capacity;
	public int crafted;
	public int upgrade;
	public int craftformula;
	public List<string> formulaId = new List<string>();
}
