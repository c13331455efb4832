using System.Collections.Generic;
using LitJson;

/// <summary>
/// The friends the player has hired as workers: friend id -> unix time the hire ends, kept in the
/// user's save under "FriendsWorkersHire" and read from it on first use.
/// </summary>
public class FriendsWorkersHire
{
    private static FriendsWorkersHire _instance;

    public Dictionary<string, int> FriendsData = new Dictionary<string, int>();

    public static FriendsWorkersHire Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FriendsWorkersHire();
                _instance.LoadFromSave();
            }
            return _instance;
        }
    }

    private void LoadFromSave()
    {
        JsonData save = SceneGameData.instance != null ? SceneGameData.instance.userJsonFile : null;
        if (save == null || !save.IsObject || !save.Keys.Contains("FriendsWorkersHire"))
            return;
        JsonData hired = save["FriendsWorkersHire"];
        if (!hired.IsObject)
            return;
        foreach (string friendId in hired.Keys)
            FriendsData[friendId] = int.Parse(hired[friendId].ToString());
    }
}
