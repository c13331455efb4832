using System.Collections.Generic;

/// <summary>
/// One step of the help for finding a material (MaterialProductorsData): where to look (findtype),
/// the sids to look for, and an extra text (a locale key, or a marker such as "quest").
/// The find types are stored by number in the data and in missions' find field.
/// </summary>
[System.Serializable]
public class SearchStage
{
    public enum FindType
    {
        Map,
        AllMaps,
        Shop,
        FreeGift,
        Locales,
        Collection,
        EnergyWindow,
        Stock,
        Friend,
        WishList,
        Territory
    }

    public FindType findtype;
    public List<int> findsid = new List<int>();
    public string additional;
}
