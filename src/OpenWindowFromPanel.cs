/// <summary>
/// Panel actions that open or toggle windows, numbered explicitly from 1, so the default zero value
/// names none of them.
/// </summary>
public enum OpenWindowFromPanel
{
    OpenShopNew = 1,
    OpenShop = 2,
    OpenCloseSettingsWindow = 3,
    OpenStock = 4,
    OpenMap = 5,
    OpenCalendar = 6,
    OpenAchivementWindow = 7,
    OpenCollectionWindow = 8,
    OpenBankCoins = 9,
    OpenBankGems = 10,
    OpenWorkerPurchase = 11,
    OpenCookiesPurchase = 12,
    OpenEnergyPurchase = 13,
    SwitchFriendPanel = 14,
    OpenPanel = 15,
}
