/// <summary>
/// A mine; energy-full push notices are grouped by this type.
/// </summary>
public class Mining : Unit
{
}
