using System.Collections;
using UnityEngine;

/// <summary>
/// NGUI variant of the bank: coin and gem packs (BankItemSpecial) in two grids, one shown at a
/// time. Opened with "currency" 2 (coins) or 3 (gems), as an int or a string.
/// </summary>
public class BankWindowSpecial : Window
{
    public delegate void FocusUpdate(bool rubies);
    /// <summary>
    /// Raised when the shown grid changes; rubies is true for the gems grid.
    /// </summary>
    public static event FocusUpdate OnFocusUpdateSp;

    [SerializeField] private GameObject bankItemPrefab;
    [SerializeField] private UIGrid coinsGrid;
    [SerializeField] private UIGrid gemsGrid;
    [SerializeField] private UIButton coinsTab;
    [SerializeField] private UIButton gemsTab;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        AddItems(coinsGrid, StorageManager.storagelist.coins.Length, false);
        AddItems(gemsGrid, StorageManager.storagelist.reals.Length, true);

        bool gems = contentParams != null && contentParams["currency"] != null && contentParams["currency"].ToString() == "3";
        ShowPage(gems);
    }

    private void AddItems(UIGrid parent, int count, bool isgems)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject item = NGUITools.AddChild(parent.gameObject, bankItemPrefab);
            item.GetComponent<BankItemSpecial>().Initialize(i, isgems);
            objectsToClear.Add(item);
        }
        parent.Reposition();
    }

    public void ShowCoins()
    {
        SoundManager.Instance.PlaySingle("Click");
        ShowPage(false);
    }

    public void ShowGems()
    {
        SoundManager.Instance.PlaySingle("Click");
        ShowPage(true);
    }

    private void ShowPage(bool gems)
    {
        NGUITools.SetActive(coinsGrid.gameObject, !gems);
        NGUITools.SetActive(gemsGrid.gameObject, gems);
        coinsTab.isEnabled = gems;
        gemsTab.isEnabled = !gems;
        if (OnFocusUpdateSp != null)
        {
            OnFocusUpdateSp(gems);
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
