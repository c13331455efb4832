using System.Collections;
using UnityEngine;

/// <summary>
/// Asks friends for help: "text" says what for, and each of the player's friends gets a
/// CallFriendItem that sends them the request ("title", "message"). Rows are filled up to
/// MIN_SLOTS with empty slots.
/// </summary>
public class CallFriendsWindow : Window
{
    const int MIN_SLOTS = 5;

    [SerializeField] private GameObject callFriendItem;
    [SerializeField] private UILabel textLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        textLabel.text = contentParams["text"].ToString();
        string title = contentParams["title"].ToString();
        string message = contentParams["message"].ToString();

        int slots = 0;
        foreach (var pair in FriendData.instance.GetPlayerFriends())
        {
            if (pair.Value.uid == string.Empty)
            {
                continue;
            }
            GameObject item = NGUITools.AddChild(grid, callFriendItem);
            item.GetComponent<CallFriendItem>().Initialization(pair.Key, pair.Value, title, message);
            objectsToClear.Add(item);
            slots++;
        }
        for (; slots < MIN_SLOTS; slots++)
        {
            objectsToClear.Add(NGUITools.AddChild(grid, callFriendItem));
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
