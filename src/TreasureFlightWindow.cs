/*
 * Island-unlock window. It reads the island's storage entry, shows its title and description,
 * lists each required material as a ConstructionItem and sizes the backdrop to the item count. The
 * required amounts live in _need, and the fly button checks them against Stock on every stock
 * update while the window is open. Clicking spends them and starts travel. CloseWindow
 * unsubscribes, clears _need and destroys the items.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TreasureFlightWindow : Window
{
    [SerializeField] private UIScrollView scroll;
    [SerializeField] private GameObject constructionItem;
    [SerializeField] private UIButton flyButton;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private UILabel flyButtonLabel;
    [SerializeField] private UISprite backSprite;

    private int _itemsCount;
    private int _islandSid;
    private readonly Dictionary<int, int> _need = new Dictionary<int, int>();

    public void Initialization(int islandSid)
    {
        _islandSid = islandSid;
        var storageData = GameData.instance.jsonData["storage"][_islandSid.ToString()];
        SetLocales(storageData);
        // Materials come from require when the entry has one, otherwise from charge; each key is a
        // sid and its value is the count.
        JsonData data = storageData.Keys.Contains("require") ? storageData["require"] : storageData["charge"];
        
        _itemsCount = 0;
        foreach (string sid in data.Keys)
        {
            var sidInt = int.Parse(sid);
            var countInt = int.Parse(data[sid].ToString());
            // Relies on CloseWindow having cleared _need, since Dictionary.Add throws on a key
            // already present.
            _need.Add(sidInt, countInt);

            GameObject go = NGUITools.AddChild(grid, constructionItem);
            go.GetComponent<ConstructionItem>().Initialization(sidInt, countInt, 0);
            objectsToClear.Add(go);
            _itemsCount++;
        }
        
        // One or two items use width 534, three use 700, and four or more, or none, use 875.
        switch (_itemsCount)
        {
            case 1:
            case 2:
                backSprite.SetDimensions(534, 366);
                break;
            case 3:
                backSprite.SetDimensions(700, 366);
                break;
            default:
                backSprite.SetDimensions(875, 366);
                break;
        }
        StartCoroutine(GridRepos());

        UpdateButtonState();
        // The subscription is removed in CloseWindow, so the button follows stock changes only
        // while the window is open.
        global::Stock.OnStockUpdate += UpdateButtonState;
    }

    private void SetLocales(JsonData islandData)
    {
        flyButtonLabel.text = Lang.localeDictionary["flash:1382952380219"];
        titleLabel.text = islandData["title"].ToString();
        descriptionLabel.text = islandData["description"].ToString();
    }


    public void UpdateButtonState()
    {
        flyButton.isEnabled = Stock.instance.CheckMaterial(_need, false);
    }

    public override void Click()
    {
        // If Stock cannot take every amount in _need, the gem purchase window opens over other
        // windows and this one closes.
        SoundManager.Instance.PlaySingle("Click");
        // сдаём материал
        if (Stock.instance.TakeAll(_need, null, false))
        {
            // открытие окна и строительство острова
            var hash = new Hashtable {{"islandId", _islandSid.ToString()}};
            CloseWindow();
            WindowManager.instance.GetWindow<TravelWindow>().CloseWindow(); // закрытие окна выбора острова
            WindowManager.instance.AddWindowToQueue<TravelLoadWindow>(WindowPriority.Normal, hash);
            TravelManager.instance.LoadTerritory(_islandSid.ToString(), TravelType.ToOwnIsland);
        }
        else
        {
            WindowManager.instance.helper.OpenPurchaseWindow(Sid.Gem, WindowPriority.OverOtherWindows);
            CloseWindow();
        }
    }

    private IEnumerator GridRepos()
    {
        // Each step waits for the end of the frame, so the grid and panel have updated before the
        // next step reads them. The order is: reset the scroll, reposition the grid, then zero the
        // panel's x and clip offset.
        yield return new WaitForEndOfFrame();
        scroll.ResetPosition();
        grid.GetComponent<UIGrid>().Reposition();
        grid.GetComponent<UIGrid>().repositionNow = true;
        
        yield return new WaitForEndOfFrame();
        UIPanel scrollViewPanel = grid.GetComponentInParent<UIPanel>();
        Vector3 temp = scrollViewPanel.transform.localPosition;
        temp.x = 0;
        scrollViewPanel.transform.localPosition = temp;
        Vector2 tempOffset = scrollViewPanel.clipOffset;
        tempOffset.x = 0;
        scrollViewPanel.clipOffset = tempOffset;
        

        yield return new WaitForEndOfFrame();
        // Scrolling stays on only for more than three items, the counts that get the widest
        // backdrop.
        scroll.enabled = _itemsCount > 3;
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        // The sid must be stored as a boxed int, because the cast fails on any other type.
        int islandSid = (int) contentParams["sid"];
        Initialization(islandSid);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        global::Stock.OnStockUpdate -= UpdateButtonState;
        // Restores full scale in case the opening ScaleFrom was cut short.
        if (transform.localScale.x < 1) transform.localScale = Vector3.one;
        _need.Clear();
        ClearObjects();
        base.CloseWindow(CascadeClose);
    }
}
