/*
 * Window identifiers numbered from one; blank lines do not change values, so Map is 9 and Null 10.
 */
namespace SearchUnit
{
    public enum WindowsHelperEnum : int
    {
            Toucans = 1,
            ShopWindow,
            LumiosHelp,
            GuestKickHelp,
            BackPack,

            Stock,

            Collection,

            Tradeshop,
            Map,

            Null
    }
}
