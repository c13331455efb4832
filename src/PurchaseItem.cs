/*
 * One purchase row in the energy shop. Initialization fills it from an EnergySidData entry: the
 * item, the amount, and a price in material sid 3. In help mode the buy button is swapped for a
 * search button that opens the item help. Buying checks the player's stock of sid 3, asks for
 * confirmation, and then ConfirmedBuy takes the price, adds the item, plays a collect effect, and
 * refreshes the top panel.
 */
using UnityEngine;

public class PurchaseItem : MonoBehaviour, ISortable
{
    public TMPro.TextMeshProUGUI titleLabel;
    public TMPro.TextMeshProUGUI priceLabel ;
    public TMPro.TextMeshProUGUI countLabel;
    public TMPro.TextMeshProUGUI buyButtonLabel;
    public TMPro.TextMeshProUGUI searchButtonLabel;

    public GameObject messageLabelTop;
    public GameObject messageLabelBottom;
    public UnityEngine.UI.Image sprite;
    public GameObject buyButton;
    public GameObject searchButton;
    public GameObject buyedItem;
    public GameObject glowSprite;

    public bool _isHelp;

    public int priceWhat;
    public int priceCount;
    public int outSid;
    public int outCount;

    private const float HEIGHTNORMAL = 290;
    private const float HEIGHTFRIEND = 220;

    /// <summary>
    /// Sort key required by ISortable, set from the sort argument of Initialization.
    /// </summary>
    public int SortOrder
    {
        get;
        set;
    }

    void Start()
    {
        buyButtonLabel.text = Lang.localeDictionary["flash:1382952379751"];
    }

    public void Initialization(EnergyData.EnergySidData itemData, int sort = 0, bool glow = false)
    {
        outSid = itemData._out;
        sprite.sprite = SpriteManager.instance.GetSprite(outSid.ToString());
        sprite.type = UnityEngine.UI.Image.Type.Simple;
        sprite.preserveAspect = true;
        GetComponent<TipCollider>().message = Locale.__e("storage:" + outSid + ":description");

        // Help mode hides the price, count and buy button and shows the search button. The price
        // fields below are still filled in.
        if (_isHelp)
        {
            priceLabel.gameObject.SetActive(false);
            countLabel.gameObject.SetActive(false);
            buyButton.SetActive(false);
            searchButton.SetActive(true);
            searchButtonLabel.text = Locale.__e("flash:1407231372860");
            SetTitleLabel();
        }

        SortOrder = sort;
        SetTitleLabel();
        // The price is always charged in material sid 3, the same sid BuyItem checks before
        // opening the confirmation.
        priceWhat = 3;
        priceCount = itemData.price;

        outCount = itemData.count;
        countLabel.text = "+" + outCount;
        priceLabel.text = priceCount.ToString();
    }

    private void SetTitleLabel()
    {
        RectTransform rect = GetComponent<RectTransform>();
        // In a friend's world the title is cleared and the row shrinks from 290 to 220 in height.
        if (!WorldManager.instance.IsFriendWorld)
        {
            titleLabel.text = StorageManager.GetSidTitle(outSid);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, HEIGHTNORMAL);
        }
        else
        {
            titleLabel.text = string.Empty;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, HEIGHTFRIEND);
        }

        
    }

    

    public void BuyItem()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (_isHelp){
            Search();
            return;
        }

        // If the stock of sid 3 is below the price, the purchase windows open instead. Otherwise
        // the confirmation window calls ConfirmedBuy on accept.
        if (Stock.instance.GetMaterialCount(3) < priceCount)
        {
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(3, WindowPriority.Count);
            return;
        }
        else
        {
            WindowManager.instance.helper.OpenConfirmWindow(3, priceCount, ConfirmedBuy);
        }
    }

    public void ConfirmedBuy()
    {
        StatData statData = new StatData()
        {
            StatType = StatisticType.Object,
            Controller = "stock",
            Action = "buy",
            Sid = outSid.ToString()
        };

        // The price is taken with statistics tagged stock/buy and the bought sid, and then
        // outCount of the item is added to the stock.
        Stock.instance.Take(priceWhat, priceCount, statData);
        Stock.instance.Add(outSid, outCount);
        BuyMaterial();

        UITreasure item = UITreasure.CreateSpawner(transform.position);
        item.GenerateTreasure<UIDropItem>(outSid, outCount);

        // In a friend's world the free guest action counter is updated too. The top panel is
        // refreshed in every case.
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
            TopPanelUI.instance.UpdateFreeGuestActions();
        TopPanelUI.instance.Refresh();

    }

    void BuyMaterial()
    {
        // The sid is written on the buyedItem object itself before it is copied under MainPanel,
        // so the copy carries this purchase's sid.
        GameObject go = buyedItem;
        go.GetComponent<CollectedItem>().sid = outSid;
        go = NGUITools.AddChild(GameObject.Find("MainPanel"), go);
        go.transform.localPosition = Vector3.zero;

        CollectedItem item = go.GetComponent<CollectedItem>();
        item.StartCoroutine(item.boom(true, Vector3.zero, 1.5f, 0));

        // After the effect starts, every object with a UIDragScrollView inside PurchaseWindow is
        // destroyed.
        UIDragScrollView[] objs = WindowManager.instance.GetWindow<PurchaseWindow>().gameObject.GetComponentsInChildren<UIDragScrollView>();
        foreach (UIDragScrollView sc in objs)
        {
            Destroy(sc.gameObject);
        }
    }

    public void Search()
    {
        SoundManager.Instance.PlaySingle("Click");
        Helper.ItemDoubleHelp(outSid);
    }
}
