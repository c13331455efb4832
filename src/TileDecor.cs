/// <summary>
/// A decor tile laid on the ground: it shares its cells with walkers, takes no wall and keeps its prefab drawing order.
/// </summary>
public class TileDecor : Unit
{
}
