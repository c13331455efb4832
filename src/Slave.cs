/// <summary>
/// A slave walking on the island: it stands on cells without making them walls.
/// </summary>
public class Slave : Unit
{
}
