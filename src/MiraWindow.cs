/*
 * Shows a promotional sale window. Its price, title and description come from the sale's entry
 * under actions in the game's JSON data, and a portrait sprite is loaded from Resources and
 * decorated with particles. BuyAction buys through the PromoWindowIAP set up on open, and
 * CloseWindow releases the sprite and effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiraWindow : Window
{
    [SerializeField] private GameObject buyedItem;
    [SerializeField] private UILabel ribbonDescription;
    [SerializeField] private UILabel priceLabel;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private List<UILabel> descriptions;
    [SerializeField] private UI2DSprite miraSprite;
    private Sprite _loadedSpirte;

    private PromoWindowIAP _iap;

    private void Initialization(string saleId)
    {
        var currentActionData = GameData.instance.jsonData["actions"][saleId];
        // The price is always read from the Android entry of the price object.
        var price = currentActionData["price"]["Android"].ToString();

        _iap = new PromoWindowIAP();
        _iap.UpdateData(price, saleId);
        priceLabel.text = _iap.GetPriceText();

        ribbonDescription.text = Lang.localeDictionary["flash:1445527934162"];

        if (currentActionData["text1"] != null && currentActionData["text1"].ToString() != string.Empty)
        {
            titleLabel.text = currentActionData["text1"].ToString();
        }
        else
        {
            titleLabel.text = Lang.localeDictionary["flash:1382952379793"];
        }

        // text2 is split after each exclamation mark into successive labels. For example, Wow! Buy
        // now! more fills two labels with Wow! and Buy now! (the second keeps its leading space).
        // The tail without a mark is dropped, and labels beyond the last mark keep their previous
        // text.
        var text = currentActionData["text2"].ToString();
        foreach (var description in descriptions)
        {           
            if (text.Contains("!"))
            {
                int index = text.IndexOf("!");
                    description.text = text.Substring(0, index+1);
               text = text.Remove(0, index+1);
            }
            else
                break;

        }
        _loadedSpirte = Resources.Load<Sprite>("BigSprites/Sales/Mira");
        miraSprite.sprite2D =_loadedSpirte;
        miraSprite.MakePixelPerfect();
        ParticleManager.instance.GenerateParticleForSprite(ParticleType.YellowLights, miraSprite, new Vector2(0, -100), "OverUnits");
    }

    public void BuyAction()
    {
        
        _iap.BuyIapWithReward();
    }

    /// <summary>
    /// sid is written onto buyedItem itself before it is cloned, so the clone carries that sid and
    /// buyedItem keeps it too.
    /// </summary>
    private void MakeFlyElement (int sidFly) {
        var flyObject = buyedItem;
        flyObject.GetComponent<CollectedItem>().sid = sidFly;
        flyObject = NGUITools.AddChild(GameObject.Find("MainPanel"), flyObject);
        flyObject.transform.localPosition = Vector3.zero;
        flyObject.transform.localScale = new Vector3(2, 2, 1);
        iTween.ScaleTo(flyObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 1.0f));
        flyObject.GetComponent<CollectedItem>().Fly();
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        Initialization(contentParams["saleId"] as string);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // The sprite reference is cleared before UnloadAsset releases the loaded sprite.
        miraSprite.sprite2D = null;
        Resources.UnloadAsset(_loadedSpirte);

        ParticleManager.instance.StopVisualEffects();
        
        base.CloseWindow(CascadeClose);
        // The scale is reset because OpenWindow's ScaleFrom tween starts from zero.
        transform.localScale = Vector3.one;
    }
}
