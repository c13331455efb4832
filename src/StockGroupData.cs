using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the stock window: its items' sids, titles, counts and sprites, paired by index.
/// </summary>
public class StockGroupData
{
    public List<int> _itemSids = new List<int>();
    public List<string> _itemNames = new List<string>();
    public List<int> _itemCounts = new List<int>();
    public List<Sprite> _itemSprites = new List<Sprite>();
}
