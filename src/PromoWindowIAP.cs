using System;
using IAPSystem;
using IapTypes = IAPSystem.IapTypes;

/// <summary>
/// The purchase behind an action window (promo, sale, big sale, Mira): the action's price picks
/// the store product, and buying hands it to IapManager, which rewards only a paid order.
/// </summary>
public class PromoWindowIAP : IIapItem
{
    private string _price;
    private string _saleId;

    /// <summary>
    /// price is the action's whole-dollar social price ("5"), saleId the action's sid.
    /// </summary>
    public void UpdateData(string price, string saleId)
    {
        _price = price;
        _saleId = saleId;
    }

    /// <summary>
    /// The store's price of the product, or one built from the product's digits ("4.99$").
    /// </summary>
    public string GetPriceText()
    {
        return this.GetSimpleCostPrice();
    }

    public void BuyIapWithReward()
    {
        SoundManager.Instance.PlaySingle("Click");
        IapManager.Instance.BuyIapWithReward(this);
    }

    #region IIapItem

    /// <summary>
    /// Only the listed prices have a product; any other text throws.
    /// </summary>
    public IapTypes.IapType GetIapType()
    {
        switch (_price)
        {
            case "1":
                return IapTypes.IapActionsTypes.Actions1;
            case "2":
                return IapTypes.IapActionsTypes.Actions2;
            case "3":
                return IapTypes.IapActionsTypes.Actions3;
            case "5":
                return IapTypes.IapActionsTypes.Actions5;
            case "10":
                return IapTypes.IapActionsTypes.Actions10;
            case "15":
                return IapTypes.IapActionsTypes.Actions15;
            case "20":
                return IapTypes.IapActionsTypes.Actions20;
            default:
                throw new ArgumentOutOfRangeException("price", _price, "Данная цена отсутствует. Эту ошибку надо исправить.");
        }
    }

    /// <summary>
    /// Example: sale 12 gives "actions/12/items".
    /// </summary>
    public string GetPath()
    {
        return "actions/" + _saleId + "/items";
    }

    public string GetSid()
    {
        return _saleId;
    }

    #endregion
}
