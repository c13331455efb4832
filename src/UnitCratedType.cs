/// <summary>
/// How a unit crafts: one product at a time, or a queue of recipes.
/// </summary>
public enum UnitCratedType
{
	Single,
	Queue
}
