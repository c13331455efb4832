/*
 * A popup for collecting received gifts. OpenWindow reads the gift dictionary that
 * ViralFriendsGift queued, converts the count to energy at 30 per gift, and shows the amount with
 * an icon chosen by size. Its button handler GrabGifts returns control to the controller and
 * closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ViralFriendsGiftGrabWindow : Window
{
    [SerializeField] UILabel titleLabel;
    [SerializeField] UILabel descriptionLabel;
    [SerializeField] UILabel friendsTitleLabel;
    [SerializeField] UILabel buttonLabel;
    [SerializeField] UILabel giftCountLabel;
    [SerializeField] UI2DSprite giftSprite;

    /// <summary>
    /// If not assigned in the inspector, Initialization looks it up among the parents.
    /// </summary>
    [SerializeField] ViralFriendsGift viralController;
    int giftCount;
    int energyCount;
    public UIScrollView scroll;

    void Start()
    {
        titleLabel.text = Lang.localeDictionary["flash:1382952379698"];
        descriptionLabel.text = Lang.localeDictionary["flash:1462889362615"];
        friendsTitleLabel.text = Lang.localeDictionary["flash:1462889391021"];
        buttonLabel.text = Lang.localeDictionary["flash:1382952379737"];
    }

    public void Initialization(Dictionary<string, int> gifts)
    {
        giftCount = gifts.Count;
        energyCount = giftCount * 30;
        if (viralController == null)
        {
            viralController = GetComponentInParent<ViralFriendsGift>();
        }
        ShowGift();
    }

    public void GrabGifts()
    {
        SoundManager.Instance.PlaySingle("Click");
        viralController.Grab();
        CloseWindow(false);
    }

    /// <summary>
    /// Icon by amount: 3 gifts = 90 uses energy1, 5 gifts = 150 uses energy2, 8 gifts = 240 uses
    /// energy3; the sprite is then fitted to 180x180.
    /// </summary>
    void ShowGift()
    {
        giftCountLabel.text = energyCount.ToString();
        if (energyCount <= 90)
        {
            giftSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName("energy1");
        }
        else if (energyCount > 90 && energyCount <= 210)
        {
            giftSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName("energy2");
        }
        else
        {
            giftSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName("energy3");
        }
        SpriteManager.MakeSpritePerfect(giftSprite, 180, 180);
    }

    /// <summary>
    /// A missing "gifts" key leaves an empty dictionary, which shows 0 energy with the smallest
    /// icon.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        Dictionary<string, int> _gifts = new Dictionary<string, int>();
        if (contentParams.ContainsKey("gifts"))
        {
            _gifts = (Dictionary<string, int>)contentParams["gifts"];
        }
        Initialization(_gifts);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    /// <summary>
    /// Spawned objects are cleared first; if the window closes while the opening scale tween is
    /// still running, its scale is restored to 1 for the next opening.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        ClearObjects();
        base.CloseWindow(CascadeClose);
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
    }
}
