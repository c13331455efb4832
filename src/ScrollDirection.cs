/// <summary>
/// Scroll axis choice; Vertical is the zero default.
/// </summary>
public enum ScrollDirection
{
    Vertical,
    Horisontal
}
