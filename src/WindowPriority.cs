/// <summary>
/// Window priorities ascending from EndOfQueue; Count's value, 5, equals the number of entries
/// before it.
/// </summary>
public enum WindowPriority
{
    EndOfQueue,
    Low,
    Normal,
    High,
    OverOtherWindows,
    Count
}
