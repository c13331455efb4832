/// <summary>
/// Curve kinds with explicit values 0 to 2, where Default is zero.
/// </summary>
public enum CurveType
{
    Default = 0,
    FlyAway = 1,
    DropDown = 2
}
