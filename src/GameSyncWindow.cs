using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Chooses which save to play: the save on this device or one of the saves the server holds for
/// the player's other devices ("data": the server's list of users, each with uID, name, level,
/// exp, coins, reals, time and version). Confirming keeps this device's save or loads the chosen
/// one.
/// </summary>
public class GameSyncWindow : Window
{
    [SerializeField] private GameObject syncItemPrefab;

    /// <summary>
    /// The device id of the chosen row (SyncItem.Choose); empty keeps this device's save.
    /// </summary>
    public string choosedItemId = string.Empty;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        choosedItemId = string.Empty;
        ClearObjects();

        // This device's save: time 0 shows as "Current".
        AddItem(User.instance.userLevel, User.instance.currentExp, Stock.instance.GetMaterialCount(Sid.Gem), Stock.instance.GetMaterialCount(Sid.Coin),
            User.instance.aka, 0, User.StaticUserID, true);

        JsonData users = (JsonData)contentParams["data"];
        for (int i = 0; i < users.Count; i++)
        {
            JsonData user = users[i];
            string deviceId = user["uID"].ToString();
            if (deviceId == User.StaticUserID)
            {
                continue;
            }
            AddItem(int.Parse(user["level"].ToString()), int.Parse(user["exp"].ToString()), int.Parse(user["reals"].ToString()),
                int.Parse(user["coins"].ToString()), user["name"].ToString(), int.Parse(user["time"].ToString()), deviceId,
                IsValidVersion(user["version"].ToString()));
        }
    }

    /// <summary>
    /// A save made by a later version of the game than this one cannot be loaded here.
    /// </summary>
    private static bool IsValidVersion(string version)
    {
        System.Version saveVersion, appVersion;
        if (!System.Version.TryParse(version, out saveVersion) || !System.Version.TryParse(Application.version, out appVersion))
        {
            return false;
        }
        return saveVersion <= appVersion;
    }

    private void AddItem(int level, int exp, int gems, int coins, string name, int time, string deviceId, bool validVersion)
    {
        GameObject item = Instantiate(syncItemPrefab, grid.transform);
        item.transform.localScale = Vector3.one;
        item.GetComponent<SyncItem>().Initialization(level, exp, gems, coins, name, time, deviceId, validVersion);
        objectsToClear.Add(item);
    }

    public void Confirm()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (choosedItemId == string.Empty || choosedItemId == User.StaticUserID)
        {
            SyncManager.instance.ChooseCurrentVersion();
        }
        else
        {
            SyncManager.instance.LoadAnotherSave(choosedItemId);
        }
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
