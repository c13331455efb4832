/// <summary>
/// Friend group kinds with explicit values 0 to 2, Friend being zero.
/// </summary>
public enum FriendGroupType
{
    Friend = 0,
    Community = 1,
    Gift = 2
}
