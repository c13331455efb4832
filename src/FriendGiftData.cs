using System.Collections.Generic;

/// <summary>
/// What the player has done on one friend's island, by day: an action (or a kick of one floors
/// building) can be done once a day. Days are unix days of the server's clock.
/// </summary>
[System.Serializable]
public class FriendGiftData
{
    public enum friendActions
    {
        CASTLE
    }

    // action -> the day it was last done
    public Dictionary<friendActions, int> actionDays = new Dictionary<friendActions, int>();
    // floors building (replace id) -> the day it was last kicked
    public Dictionary<string, int> floorsKickDays = new Dictionary<string, int>();

    public static int Today
    {
        get { return UnixTime.instance.GetNowTime() / 86400; }
    }

    /// <summary>
    /// True when the action is still free today.
    /// </summary>
    public bool CheckAction(friendActions action)
    {
        int day;
        return !actionDays.TryGetValue(action, out day) || day != Today;
    }
}
