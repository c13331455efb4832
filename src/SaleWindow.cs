/*
 * Shows one sale offer and starts its in-app purchase. OpenWindow reads the sale id from the
 * params, and Initialization looks the sale up, prepares the purchase helper with its price, and
 * fills the title, name, price and image. When the first item is a treasure, it also lists the
 * treasure's contents in the grid with a duration text. CloseWindow unloads the image, resets the
 * scale and clears the created icons.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaleWindow : Window
{
    [SerializeField] private GameObject SalesItemPrefab;
    [SerializeField] GameObject Window;

    [SerializeField] TextMeshProUGUI Title;
    [SerializeField] TextMeshProUGUI SidName;
    [SerializeField] TextMeshProUGUI description;
    [SerializeField] TextMeshProUGUI PriceLabel;
    [SerializeField] Image MainImage;

    private PromoWindowIAP _iap;
    private Sprite fishSprite;

    public override void OpenWindow(int id, System.Collections.Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        // contentParams must hold "saleId" as a string of digits and "actionType" as an
        // ActionType.
        Initialization(int.Parse(contentParams["saleId"] as string), (ActionType)contentParams["actionType"]);
        iTween.ScaleFrom(Window, iTween.Hash("scale", Vector3.zero, "time", 0.7f));
    }

    private void Initialization(int saleId, ActionType actionType)
    {
        _iap = new PromoWindowIAP();
        // An unknown id is logged, and the window keeps its previous texts and image.
        SalesData.saledata _sale = DataUtility.saledata.GetActions(saleId);
        if (_sale == null)
        {
            Debug.LogError(saleId + " sale = null");
            return;
        }
        // Only the first social price and the first item of the sale are used.
        _iap.UpdateData(_sale.socialprice[0].ToString(), saleId.ToString());

        Title.text =			Lang.localeDictionary["flash:1382952379793"];
        if(IfTreasure(_sale.items[0]))
        {
            description.gameObject.SetActive(true);
            StorageList.GoldenData goldenData = StorageManager.storagelist.GetGolden(_sale.items[0]);
            var formattedTime = string.Empty;
            // Duration in days from the golden data; when none exists, the text gets an empty
            // value.
            if(goldenData != null) formattedTime = TimeConverter.timeToDays(goldenData.time);
            description.text = Locale.__e("flash:1506956196129", formattedTime);
        }
        else
        {
            description.gameObject.SetActive(false);
        }
        SidName.text = StorageManager.GetSidTitle(_sale.items[0]);
        // A fixed Resources image is tried first; if it does not load, the first item's own sprite
        // is used.
        fishSprite = Resources.Load<Sprite>("BigSprites/Actions/Action_1070");
        MainImage.sprite = fishSprite;
        PriceLabel.text = _iap.GetPriceText();
        if(MainImage.sprite == null)
        {
            MainImage.sprite = SpriteManager.instance.GetSprite(_sale.items[0]);
        }
        MainImage.preserveAspect = true;
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        // Unloads the fixed image loaded in Initialization; the item sprite from SpriteManager is
        // left alone.
        if(fishSprite != null){
            Resources.UnloadAsset(fishSprite);
        }
        // Restores full scale so the next ScaleFrom animates towards it.
        Window.transform.localScale = Vector3.one;
        ClearObjects();
    }

    public void BuyAction()
    {
        // Closed before buying; the helper stays referenced in _iap for the purchase call.
        CloseWindow();
        _iap.BuyIapWithReward();
    }

    private bool IfTreasure(int sid)
    {
        // Only the "golden" and "walkgolden" types count. Besides answering, the method fills the
        // grid and adds each icon to objectsToClear.
        if (StorageManager.GetSidType(sid) == "golden" || StorageManager.GetSidType(sid) == "walkgolden")
        {
            TreasureData.treasure_data _treasure = ScriptableObjectManager.Instance.GetData<TreasureData>().GetTresure(StorageManager.GetSid(sid).treasure);
            if (_treasure != null)
            {
                foreach (var item in _treasure.sid)
                {
                    GameObject go = Instantiate(SalesItemPrefab, grid.transform);
                    go.transform.localScale = Vector3.one;
                    go.GetComponent<Image>().sprite = SpriteManager.instance.GetSprite(item);
                    go.GetComponent<Image>().preserveAspect = true;
                    // Each icon's tip shows that stored item's localized description.
                    go.GetComponent<TipCollider>().message = Locale.__e("storage:" + item + ":description");

                    objectsToClear.Add(go);
                }
                // True only when treasure data was found; a missing treasure is logged and the
                // method returns false.
                return true;
            }
            else
            {
                Debug.LogError(StorageManager.GetSid(sid).treasure + "treasure = null");
            }
        }
        return false;
    }

    /// <summary>
    /// Editor context-menu check that builds the treasure icons for a fixed sid.
    /// </summary>
    [ContextMenu("Test Sale")]
    public void TestSale()
    {
        IfTreasure(1097);
    }
}
