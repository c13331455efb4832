/// <summary>
/// Travel destinations: own island as the zero default, or a friend's island.
/// </summary>
public enum TravelType
{
    ToOwnIsland,
    ToFriendIsland
}
