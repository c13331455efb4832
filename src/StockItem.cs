/*
 * Fills one cell of the stock window. UpdateStockItem sets up the cell and decides whether a click
 * opens the build window or the sell window. Click then closes the stock window and queues the
 * chosen window with the item's sid and count. A sid of -1 marks an empty cell with no sprite,
 * background or icons. A cell whose sid matches StockWindow.ItemHelp plays a help tween until it
 * is clicked.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StockItem : MonoBehaviour
{
    [SerializeField]
    private int _itemSid;
    [SerializeField]
    private int _itemCount;
    public Image _itemSprite;
    public TextMeshProUGUI nameLabel;
    public TextMeshProUGUI countLabel;

    private bool IsSellItem;
    private bool IsBuildItem;

    [SerializeField]
    private GameObject sellIcon;
    [SerializeField]
    private GameObject BuildIcon;
    [SerializeField]
    private TweenScale _helpTween;

    private bool isHiglight;

    public void UpdateStockItem(int sid, int count, string label, Sprite img)
    {
        IsSellItem = false;
        IsBuildItem = false;
        isHiglight = false;

        _itemSid = sid;
        _itemCount = count;

        // A count of 5 shows x5; zero or a negative count shows nothing.
        countLabel.text = (_itemCount > 0) ? "x" + _itemCount.ToString() : string.Empty;
        nameLabel.text = label;
        _itemSprite.sprite = img;
        _itemSprite.enabled = (_itemSid == -1) ? false : true;

        if (_itemSid != -1)
        {
            // Any type other than energy or material counts as buildable.
            IsBuildItem = !StorageManager.GetSidType(_itemSid).Equals("energy") &&
            !StorageManager.GetSidType(_itemSid).Equals("material");
            // To be sellable, an item needs a positive cost, must not be buildable and must not be
            // a mandatory decor material, so it is never both sellable and buildable.
            IsSellItem = StorageManager.GetSid(_itemSid).cost > 0 && !IsBuildItem && DataUtility.materials.FindBySid(sid).materialtype != (int)BuildingMaterialType.MANDATORY_DECOR;
            isHiglight = WindowManager.instance.GetWindow<StockWindow>().ItemHelp == _itemSid;
            if (isHiglight)
            {
                // ItemHelp is reset to -1 so this cell takes the help highlight once, and a later
                // refresh does not show it again.
                WindowManager.instance.GetWindow<StockWindow>().ItemHelp = -1;
            }
            gameObject.GetComponent<Image>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Image>().enabled = false;
        }

        sellIcon.SetActive(IsSellItem);
        BuildIcon.SetActive(IsBuildItem);

        if (isHiglight)
        {
            _helpTween.PlayForward();
        }
    }

    public void Click()
    {
        if (WorldManager.instance.IsTutorial)
        { return; }
        SoundManager.Instance.PlaySingle(SoundVocabulary.Click);
        if (isHiglight)
        {
            _helpTween.ResetToBeginning();
            _helpTween.enabled = false;
        }
        if (IsBuildItem)
        {
            OpenStockBuildWindow();
        }
        else if (IsSellItem)
        {
            OpenStockSellWindow();
        }
    }
    public void OpenStockBuildWindow()
    {
        // Returns early if the build window is already queued or open, so repeated clicks queue it
        // only once.
        if (WindowManager.instance.IsWindowInQueue<StockBuildWindow>() || WindowManager.instance.IsWindowOpen<StockBuildWindow>())
        {
            return;
        }
        SoundManager.Instance.PlaySingle(SoundVocabulary.Click);
        WindowManager.instance.GetWindow<StockWindow>().CloseWindow(false);

        Hashtable data = new Hashtable();
        data.Add("sid", _itemSid);
        data.Add("count", _itemCount);
        WindowManager.instance.AddWindowToQueue<StockBuildWindow>(WindowPriority.Normal, data);
    }

    public void OpenStockSellWindow()
    {
        if (WindowManager.instance.IsWindowInQueue<StockSellWindow>() || WindowManager.instance.IsWindowOpen<StockSellWindow>())
        {
            return;
        }
        SoundManager.Instance.PlaySingle(SoundVocabulary.Click);
        WindowManager.instance.GetWindow<StockWindow>().CloseWindow(false);

        Hashtable data = new Hashtable();
        data.Add("sid", _itemSid);
        data.Add("count", _itemCount);
        data.Add("stockItem", this);
        WindowManager.instance.AddWindowToQueue<StockSellWindow>(WindowPriority.Normal, data);
        // The stock window, closed above, is queued again behind the sell window.
        WindowManager.instance.AddWindowToQueue<StockWindow>(WindowPriority.Normal, null);
    }
}
