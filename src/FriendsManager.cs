using System.Collections.Generic;
using Newtonsoft.Json;
using SaveManagerNamespace;

/// <summary>
/// The player's record of visits: for each friend (by id) what was done on the friend's island
/// today (FriendGiftData). Kept in the FriendsData pref, which syncs with the server's save.
/// </summary>
public class FriendsManager
{
    private static FriendsManager _instance;

    public Dictionary<string, FriendGiftData> fIdAndGiftData = new Dictionary<string, FriendGiftData>();

    public static FriendsManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new FriendsManager();
            return _instance;
        }
    }

    /// <summary>
    /// Reads the record from prefs; the friend whose island is open gets an entry if missing.
    /// </summary>
    public void ReadFriendData()
    {
        string saved = PrefsManager.GetObj(PrefsTypes.FriendsData).ToString();
        fIdAndGiftData = saved == string.Empty
            ? new Dictionary<string, FriendGiftData>()
            : JsonConvert.DeserializeObject<Dictionary<string, FriendGiftData>>(saved);
        if (FriendData.instance.isFriendIsland())
            GetGiftData(FriendData.instance.friendId);
    }

    public void SaveFriendData()
    {
        PrefsManager.SetObj(PrefsTypes.FriendsData, JsonConvert.SerializeObject(fIdAndGiftData));
    }

    /// <summary>
    /// A floors building of the open island can be kicked with energy once a day.
    /// </summary>
    public bool HasFreeKick(string replaceId)
    {
        int day;
        return !GetGiftData(FriendData.instance.friendId).floorsKickDays.TryGetValue(replaceId, out day) || day != FriendGiftData.Today;
    }

    public void KickToFloors(string replaceId)
    {
        GetGiftData(FriendData.instance.friendId).floorsKickDays[replaceId] = FriendGiftData.Today;
    }

    private FriendGiftData GetGiftData(string friendId)
    {
        FriendGiftData data;
        if (!fIdAndGiftData.TryGetValue(friendId, out data))
        {
            data = new FriendGiftData();
            fIdAndGiftData.Add(friendId, data);
        }
        return data;
    }
}
