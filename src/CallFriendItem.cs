/*
 * Shows one friend slot that can call a friend, or an empty slot. Initialization fills the slot
 * and marks it as used. Start then either loads the friend's photo or sets the slot to empty with
 * the default photo. Start runs once, before the first frame update, so Initialization must be
 * called before that for the photo to load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CallFriendItem : MonoBehaviour {
    public GameObject button;
    public UITexture photo;
    public UILabel nameLabel;
    public UILabel buttonLabel;

    private string userId;
    private string socialId;
    private string name;
    private string photoLink;

    private string fbRequestTitle;
    private string fbRequestMessage;

    /// <summary>
    /// Stays true unless Initialization runs, which makes Start treat the slot as empty.
    /// </summary>
    private bool isFree = true;

    void Start(){
        buttonLabel.text = Lang.localeDictionary["flash:1407159700409"];
        if(!isFree){
            StartCoroutine(WaitLoad());
        }else{
            InitializationForEmpty();
        }
    }

    /// <summary>
    /// Turns on the collider, name label and button, and stores the ids, photo link and request
    /// text from the friend data and arguments.
    /// </summary>
    public void Initialization(string userId, FacebookFriendData inData, string title, string message){
        isFree = false;
        GetComponent<Collider>().enabled = true;
        NGUITools.SetActive(nameLabel.gameObject, true);
        NGUITools.SetActive(button, true);
        this.userId = userId;
        this.name = inData.aka;
        nameLabel.text = name;
        this.socialId = inData.uid;
        this.photoLink = inData.photoLink;
        this.fbRequestTitle = title;
        this.fbRequestMessage = message;
    }

    /// <summary>
    /// Turns off the collider, name label and button so the empty slot cannot be clicked, and shows
    /// the default photo icon.
    /// </summary>
    private void InitializationForEmpty(){
        GetComponent<Collider>().enabled = false;
        NGUITools.SetActive(nameLabel.gameObject, false);
        NGUITools.SetActive(button, false);
        UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULT, UniversalFriendManager.additionalState.NONE);
    }

    IEnumerator WaitLoad(){
        UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING, UniversalFriendManager.additionalState.NONE);
        WWW www = new WWW(photoLink);
        yield return www;
        if(string.IsNullOrEmpty(www.error)){
            photo.mainTexture = www.texture;
        }else{
            UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
        }
    }

    /// <summary>
    /// Plays the click sound and starts the coroutine named CallFriendCorroutine by its string
    /// name.
    /// </summary>
    public void CallFriend(){
        SoundManager.Instance.PlaySingle("Click");
        StartCoroutine("CallFriendCorroutine");
    }
}
