/*
 * One selectable friend cell in the send window. Initialization stores the IDs and name and marks
 * the cell as filled; Start then downloads the photo, or, for a cell never initialized, shows a
 * placeholder with input disabled. Clicking flips the checkmark and reports the change to OnClick
 * listeners, which ViralFriendsGift handles in SelectFriend.
 */
using System.Collections;
using UnityEngine;

public class ViralFriendsGiftItem : MonoBehaviour
{
    [SerializeField] GameObject mark = null;
    [SerializeField] GameObject button = null;
    [SerializeField] UITexture photo = null;
    [SerializeField] UILabel nameLabel = null;

    FacebookFriendData friendData;
    string userId;
    /// <summary>
    /// Stays true until Initialization runs; Start reads it to choose between the photo download
    /// and the empty placeholder.
    /// </summary>
    bool isFree = true;

    public delegate void viralFGItem(string friendUserID, string friendSocialID, bool needAdd);
    /// <summary>
    /// Static event shared by all items, so each subscriber receives clicks from every item.
    /// </summary>
    public static event viralFGItem OnClick;

    public void Initialization(string userId, FacebookFriendData inData)
    {
        this.userId = userId;
        friendData = inData;
        nameLabel.text = friendData.aka;
        isFree = false;
    }

    public void Click()
    {
        // The new state is taken from the mark before it is switched, so listeners receive the
        // state the click produces.
        var needAdd = !mark.activeInHierarchy;
        if (OnClick != null)
        {
            OnClick(userId, friendData.uid, needAdd);
        }
        SwitchMark(needAdd);
    }

    public void SwitchMark(bool enable)
    {
        NGUITools.SetActive(mark, enable);
    }

    void Start()
    {
        GetComponent<Collider>().enabled = true;
        NGUITools.SetActive(nameLabel.gameObject, true);
        NGUITools.SetActive(button, true);
        if (!isFree)
        {
            StartCoroutine(WaitLoad());
        }
        else
        {
            InitializationForEmpty();
        }
    }

    void InitializationForEmpty()
    {
        GetComponent<Collider>().enabled = false;
        NGUITools.SetActive(nameLabel.gameObject, false);
        NGUITools.SetActive(button, false);
        UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULT, UniversalFriendManager.additionalState.NONE);
    }

    /// <summary>
    /// Shows a downloading icon, fetches photoLink with WWW, and falls back to the default Facebook
    /// icon on error.
    /// </summary>
    IEnumerator WaitLoad()
    {
        UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING, UniversalFriendManager.additionalState.NONE);
        var www = new WWW(friendData.photoLink);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            photo.mainTexture = www.texture;
        }
        else
        {
            UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
        }
    }
}
