/// <summary>
/// Seven interface states numbered 0 to 6; Full is the zero default.
/// </summary>
public enum InterfaceState
{
    Full,
    AllTop,
    TopLeftOnly,
    TopLeftAndRight,
    None,
    FriendsOn,
    FullWithBottom
}
