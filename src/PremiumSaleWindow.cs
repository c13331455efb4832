using UnityEngine;

/// <summary>
/// Offer window of a premium action: its first item is shown large with its name and count, the
/// rest as in the promo window.
/// </summary>
public class PremiumSaleWindow : PromoWindow
{
    [SerializeField] private UI2DSprite mainSprite;
    [SerializeField] private UILabel mainTitle;
    [SerializeField] private UILabel mainCount;

    public override void UpdateWindow(string sid, ActionType type)
    {
        base.UpdateWindow(sid, type);
        SalesData.saledata sale = DataUtility.saledata.GetActions(int.Parse(sid));
        mainSprite.sprite2D = SpriteManager.instance.GetSprite(sale.items[0]);
        mainTitle.text = StorageManager.GetSidTitle(sale.items[0]);
        mainCount.text = "x" + sale.itemsCount[0];
    }
}
