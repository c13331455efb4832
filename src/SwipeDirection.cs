/// <summary>
/// Swipe directions; Default is last at 2, while zero is Next.
/// </summary>
public enum SwipeDirection
{
    Next,
    Previous,
    Default
}
