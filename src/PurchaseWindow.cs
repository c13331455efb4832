/*
 * Fills a purchase window with one item per energy pack found for a source sid, and can put a help
 * item before them, then sizes the window by item count. OpenWindow turns the layout group off and
 * calls Initialization with the hashtable's view, title and optional sourceSid, then plays a
 * scale-in tween. Initialization instantiates the items under the grid, records them in
 * objectsToClear, and turns the layout group back on at its end. CloseWindow restores full scale
 * and destroys the tracked items through ClearObjects.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseWindow:Window
{
    public GameObject purchaseItem;
    public GameObject purchaseWindow;

    public TextMeshProUGUI titleWindowLabel;
    public Image background;

    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private HorizontalLayoutGroup _grid;
    private float _currentHeight;

    private const float HEIGHTNORMAL = 400f;
    private const float HEIGHTFRIEND = 300f;

    public void Initialization(string view, string windowTitle, string sourceSid = "")
    {
        // The window height depends on the world: 300 in a friend's world, 400 otherwise. The
        // width is chosen later from the item count.
        if (WorldManager.instance.IsFriendWorld)
        {
            _currentHeight = HEIGHTFRIEND;
        }
        else
        {
            _currentHeight = HEIGHTNORMAL;
        }
        titleWindowLabel.text = windowTitle;

        ClearObjects();
        bool visible = true;
        string error = string.Empty;

        int sid = int.Parse(sourceSid);
        List<int> ps = DataUtility.energy.GetPacksWithThisSid(sid);

        ClearObjects();

        GameObject itm;
        // The first pack's _out sid names a material. If that material lists more productors than
        // there are packs, a help item built from the first pack with order 0 is placed ahead of
        // the pack items.
        int _mid = DataUtility.energy.GetSid(ps[0])._out;
        int i = 0;
        if (DataUtility.materials.FindBySid(_mid).productors.Count > ps.Count)
        {
            itm = Instantiate(purchaseItem, grid.transform);
            itm.GetComponent<RectTransform>().localScale = Vector2.one;
            itm.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            itm.GetComponent<PurchaseItem>()._isHelp = true;
            itm.GetComponent<PurchaseItem>().Initialization(DataUtility.energy.GetSid(ps[0]), 0);

            objectsToClear.Add(itm);
            // i starts at 1 so the help item counts toward the width chosen below.
            i = 1;
        }

        foreach (int p in ps)
        {

            itm = Instantiate(purchaseItem, grid.transform);
            itm.GetComponent<RectTransform>().localScale = Vector2.one;
            itm.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            objectsToClear.Add(itm);

            // Each pack item's order comes from the StorageManager entry for the pack sid, not
            // from the energy data.
            int order = StorageManager.GetSid(p).order;

            itm.GetComponent<PurchaseItem>().Initialization(DataUtility.energy.GetSid(p), order);

        }
        i = i + ps.Count;

        // Only the packs count here, so scrolling turns on with five or more packs, whether or not
        // a help item was added.
        if (ps.Count <= 4)
        {
            scroll.enabled = false;
        }
        else
        {
            scroll.enabled = true;
        }
        // Width from the total item count: 1 or 2 gives 450, 3 gives 650, 4 or more gives 850. For
        // example, a help item plus three packs gives i = 4 and a width of 850.
        switch (i)
        {
            case 0:
                if (!visible)
                {
                    CustomLogger.DebugLogger.Error(this, "Объекты найдены, но отключены (visible == \"0\")");
                }

                break;
            case 1:
            case 2:
                purchaseWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(450, _currentHeight);
                break;
            case 3:
                purchaseWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(650, _currentHeight);
                break;
            default:
                purchaseWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(850, _currentHeight);
                break;

        }

        // The layout group, turned off in OpenWindow, is turned back on only after every item
        // exists, so it arranges them all together.
        _grid.enabled = true;

    }

    public override void OpenWindow(int id, System.Collections.Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        _grid.enabled = false;
        // sourceSid is optional in the hashtable. Without it, Initialization gets its default
        // argument.
        if (contentParams.ContainsKey("sourceSid"))
        {
            Initialization(contentParams["view"] as string, contentParams["title"] as string, contentParams["sourceSid"] as string);
        }
        else
        {
            Initialization(contentParams["view"] as string, contentParams["title"] as string);
        }

        // iTween ScaleFrom animates from zero up to the current scale over half a second.
        iTween.ScaleFrom(this.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // A close during the opening tween leaves the scale below 1. Resetting it means the next
        // ScaleFrom grows to full size.
        if (this.transform.localScale.x < 1)
        {
            this.transform.localScale = Vector3.one;
        }
        ClearObjects();
        base.CloseWindow(CascadeClose);
    }
}
