/*
 * Filters the open stock window by the text in a TextMeshPro input field. While enabled it holds a
 * snapshot of the filtered stock, refreshed on each Stock.OnStockUpdate. Search matches a single
 * character against first letters and longer text against substrings of item titles, then pushes
 * the matches into the window. Empty text or no match restores the full view through
 * UpdateStock(-1). Nothing happens unless WindowManager returns a StockWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;

public class SearchInStockModule : MonoBehaviour
{
    # region vars
    [SerializeField] TMP_InputField inputField = null;

    Dictionary<int, int> itemsInStock;

    # endregion

    # region  Unity callbacks

    void OnEnable()
    {
        GetStock();

        // Each subscription here is paired with one removal in OnDisable, so repeated enable
        // cycles do not stack handlers.
        Stock.OnStockUpdate += GetStock;
    }

    void OnDisable()
    {
        // Clearing the field on disable means the next open starts unfiltered.
        ClearField();

        Stock.OnStockUpdate -= GetStock;
    }

    #endregion

    public void GetStock()
    {
        itemsInStock = Stock.instance.helper.FilterStock();
    }

    public void Search()
    {
        StockWindow w = GetWindowOpen<StockWindow>();
        if (!w) return;

        string searchText = inputField.text.ToLower();

        if (searchText.Length == 0 || searchText == string.Empty)
        {
            ShowWindow();
            return;
        }

        if (searchText.Length == 1)
        {
            // The filter runs twice, once to test for matches and once to pass them on.
            if (GetSidsWithFirstChar(searchText).Count > 0) SearchAndUpdate(w, GetSidsWithFirstChar(searchText));
            else ShowWindow();
        }
        else
        {
            if (GetSidsWithMatch(searchText).Count > 0) SearchAndUpdate(w, GetSidsWithMatch(searchText));
            else ShowWindow();
        }
    }

    void SearchAndUpdate(StockWindow window, List<int> searchList)
    {
        // Item groups are rebuilt from the matching ids before the scroll is updated.
        window.UpdateItemGroups(searchList);
        window.UpdateScroll();
    }

    T GetWindowOpen<T>() where T : Window
    {
        T result = WindowManager.instance.GetWindow<T>();

        return result;
    }

    # region search engine

    List<int> GetSidsWithFirstChar(string searchLetters)
    {
        return itemsInStock.Keys.Where(item => StorageManager.GetSidTitle(item).ToLower()[0] == searchLetters[0]).ToList();
    }

    List<int> GetSidsWithMatch(string searchLetters)
    {
        return itemsInStock.Keys.Where(item => StorageManager.GetSidTitle(item).ToLower().Contains(searchLetters)).ToList();
    }

    #endregion

    static void ShowWindow()
    {
        StockWindow w = WindowManager.instance.GetWindow<StockWindow>();
        if (!w) return;

        // -1 is the argument used to show the unfiltered stock.
        w.UpdateStock(-1);
    }

    public void ClearField()
    {
        inputField.text = string.Empty;

        UpPanel();
    }

    /// <summary>
    /// Calls Search and does nothing else.
    /// </summary>
    public void Sub()
    {
        this.Search();
    }

    public void UpPanel()
    {  
    }
}
