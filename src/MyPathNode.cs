using SettlersEngine;

/// <summary>
/// A cell of an island's path grid; walls block the path finder.
/// </summary>
public class MyPathNode : IPathNode<object>
{
	public int X { get; set; }
	public int Y { get; set; }
	public bool IsWall { get; set; }

	public bool IsWalkable(object inContext)
	{
		return !IsWall;
	}
}
