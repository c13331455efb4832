/// <summary>
/// A production building; push notices about finished crafts are grouped by this type.
/// </summary>
public class Building : Unit
{
}
