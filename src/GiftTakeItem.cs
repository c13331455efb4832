using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the gifts window: the gift's picture and title, and the friend who sent it (by name
/// when the friend is in the player's friends list, else by id).
/// </summary>
public class GiftTakeItem : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI titleLabel;
    [SerializeField] private TextMeshProUGUI fromLabel;

    public void Initialize(int sid, string fromFriendID)
    {
        if (icon != null)
            icon.sprite = SpriteManager.instance.GetSprite(sid.ToString());
        if (titleLabel != null)
            titleLabel.text = StorageManager.GetSidTitle(sid);
        if (fromLabel != null)
        {
            FacebookFriendData friend;
            fromLabel.text = FriendData.instance.GetPlayerFriends().TryGetValue(fromFriendID, out friend) ? friend.aka : fromFriendID;
        }
    }
}
