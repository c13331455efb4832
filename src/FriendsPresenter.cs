using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The friends window: one call row per friend of the player (FriendData), or the no-friends
/// state. Opened to ask friends for a material ("helpsid"), its title names the material. A player
/// with no friends who is not signed in to the social network is also offered the sign-in.
/// </summary>
public class FriendsPresenter : Window
{
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private GameObject friendItem;
    [SerializeField] private GameObject noFriendsLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();

        if (contentParams != null && contentParams.ContainsKey("helpsid") && titleLabel != null)
            titleLabel.text = StorageManager.GetSidTitle(int.Parse(contentParams["helpsid"].ToString()));

        Dictionary<string, FacebookFriendData> friends = FriendData.instance.GetPlayerFriends();
        NGUITools.SetActive(noFriendsLabel, friends.Count == 0);
        foreach (KeyValuePair<string, FacebookFriendData> friend in friends)
        {
            GameObject row = NGUITools.AddChild(grid, friendItem);
            objectsToClear.Add(row);
            row.GetComponent<CallFriendItem>().Initialization(friend.Key, friend.Value, Lang.localeDictionary["flash:1462889362615"], Lang.localeDictionary["flash:1463400018504"]);
        }
        if (grid != null && grid.GetComponent<UIGrid>() != null)
            grid.GetComponent<UIGrid>().Reposition();

        if (friends.Count == 0 && !SocialNetworking.instance.IsLoggedToFB())
        {
            Hashtable content = new Hashtable();
            content.Add("needCheckBox", false);
            WindowManager.instance.AddWindowToQueue<LoginNoticeWindow>(WindowPriority.OverOtherWindows, content);
        }
    }
}
