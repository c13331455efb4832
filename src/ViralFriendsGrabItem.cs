/*
 * Shows one friend's name and photo. Initialization must run before Start, because Start
 * immediately downloads friendData.photoLink, showing a downloading icon meanwhile and a default
 * icon if the download fails.
 */
using System.Collections;
using UnityEngine;

public class ViralFriendsGrabItem : MonoBehaviour
{
    [SerializeField] UITexture photo = null;
    [SerializeField] UILabel nameLabel = null;

    FacebookFriendData friendData;
    string userId;


    public void Initialization(string userId, FacebookFriendData inData)
    {
        this.userId = userId;
        friendData = inData;
        nameLabel.text = friendData.aka;
    }

    void Start()
    {
        StartCoroutine(WaitLoad());
    }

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
