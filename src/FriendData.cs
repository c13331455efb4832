using System.Collections.Generic;
using Newtonsoft.Json;
using SaveManagerNamespace;

/// <summary>
/// The player's friends and the friend being visited. The friends list (user id -> the friend's
/// social data) is kept in the Friends pref, filled by the social sign-in; a player who is not
/// signed in has none. The visited friend is the one UserController holds the data of.
/// </summary>
public class FriendData
{
    private static FriendData _instance;

    public static FriendData instance
    {
        get
        {
            if (_instance == null)
                _instance = new FriendData();
            return _instance;
        }
    }

    public string friendId
    {
        get { return UserController.instance != null ? UserController.instance.friendID : string.Empty; }
    }

    public bool isFriendIsland()
    {
        return !string.IsNullOrEmpty(friendId);
    }

    /// <summary>
    /// Forgets the visited friend, on leaving the friend's island.
    /// </summary>
    public void ClearFriendData()
    {
        if (UserController.instance == null)
            return;
        UserController.instance.friendID = string.Empty;
        UserController.instance.friendJsonFile = null;
    }

    public Dictionary<string, FacebookFriendData> GetPlayerFriends()
    {
        string saved = PrefsManager.GetObj(PrefsTypes.Friends).ToString();
        if (saved == string.Empty)
            return new Dictionary<string, FacebookFriendData>();
        return JsonConvert.DeserializeObject<Dictionary<string, FacebookFriendData>>(saved);
    }
}
