using UnityEngine;

/// <summary>
/// One row slot of the stock window's scroll view: the scroll hands it a group number (1-based,
/// as ScrollView.Inits numbers them) and it fills its StockItems from that group of
/// StockWindow.ItemGroups. Slots past the group's items show as empty (sid -1).
/// </summary>
public class StockGroupItem : MonoBehaviour, IScrollItem
{
    [SerializeField] private StockItem[] _items;

    public void Init(int sid)
    {
        StockGroupData group = WindowManager.instance.GetWindow<StockWindow>().ItemGroups[sid - 1];
        for (int i = 0; i < _items.Length; i++)
        {
            if (i < group._itemSids.Count)
                _items[i].UpdateStockItem(group._itemSids[i], group._itemCounts[i], group._itemNames[i], group._itemSprites[i]);
            else
                _items[i].UpdateStockItem(-1, 0, string.Empty, null);
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
