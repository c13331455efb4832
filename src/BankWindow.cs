using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bank: coin packs and gem packs (BankItem) in two pages, one shown at a time. Opened with
/// "currency" 2 (coins) or 3 (gems), as an int or a string. Each item buys its pack through
/// IapManager.
/// </summary>
public class BankWindow : Window
{
    public delegate void FocusUpdate(bool rubies);
    /// <summary>
    /// Raised when the shown page changes; rubies is true for the gems page.
    /// </summary>
    public static event FocusUpdate OnFocusUpdate;

    [SerializeField] private GameObject bankItemPrefab;
    [SerializeField] private GameObject coinsGrid;
    [SerializeField] private GameObject gemsGrid;
    [SerializeField] private Button coinsTab;
    [SerializeField] private Button gemsTab;

    /// <summary>
    /// True while the money bonus is on: the items then show their extra amount.
    /// </summary>
    public bool showBonus;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        showBonus = SalesManager.Instance.IsMoneyEnabled();
        ClearObjects();
        AddItems(coinsGrid, StorageManager.storagelist.coins.Length, false);
        AddItems(gemsGrid, StorageManager.storagelist.reals.Length, true);

        bool gems = contentParams != null && contentParams["currency"] != null && contentParams["currency"].ToString() == "3";
        ShowPage(gems);
    }

    private void AddItems(GameObject parent, int count, bool isgems)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject item = Instantiate(bankItemPrefab, parent.transform);
            item.transform.localScale = Vector3.one;
            item.GetComponent<BankItem>().Initialize(i, isgems);
            objectsToClear.Add(item);
        }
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
        coinsGrid.SetActive(!gems);
        gemsGrid.SetActive(gems);
        coinsTab.interactable = gems;
        gemsTab.interactable = !gems;
        if (OnFocusUpdate != null)
        {
            OnFocusUpdate(gems);
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
