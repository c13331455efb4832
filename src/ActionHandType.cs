/// <summary>What a hand carries for an action rather than a material: the sid the units take.</summary>
public static class ActionHandType
{
	/// <summary>The fertilizer: a growing field takes it to speed up.</summary>
	public const int FertilizeClick = 384;
}
