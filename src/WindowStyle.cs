/// <summary>
/// Two window styles; NormalStyle is the zero default.
/// </summary>
public enum WindowStyle
{
    NormalStyle,
    PinkStyle
}
