/*
 * Renders one recipe tile inside FeederWindow's scroll list and reacts to presses and drags.
 * Initialization must run first, since it stores the sid that presses and GetSid parse. A press
 * centres the window's grid on the tile, raises OnPressEvent and asks the window to build that
 * recipe. Starting a drag sets blockedPress, and releasing a drop clears it on every tile in the
 * window.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class FeederItem : UIDragDropItem, IPressableItem
{

    private ProductItemUI objectCopy;

    [SerializeField]
    TipCollider tipCollider;

    [SerializeField]
    Image itemSprite;

    [SerializeField]
    Image eatSprite;

    public event EventHandler OnPressEvent;

    public Int32 GetSid
    {
        // Throws until Initialization has stored Itemsid.
        get { return Int32.Parse(Itemsid); }
    }

    public void OnItemPress(bool isPressed)
    {
        // CenteredScrollView caches parentScroll and parentWindow, which CenterToItem and
        // Highlight both read, so it must run before either.
        CenteredScrollView();
        OnPress(isPressed);
    }

    public bool blockedPress;

    [SerializeField]
    private bool isPressed;

    [SerializeField]
    private bool is_active = true;

    private float offsetX;
    private bool needOffset;
    [SerializeField]
    private bool isLock;
    private float pressTime;
    private bool tipShow = false;
    private bool haveClone;

    private ScrollRect parentScroll;
    private RectTransform parentScrollTransform;
    private FeederWindow parentWindow;

    public void CenteredScrollView()
    {
        parentScroll = GetComponentInParent<ScrollRect>();
        parentScrollTransform = parentScroll.GetComponent<RectTransform>();
        parentWindow = GetComponentInParent<FeederWindow>();

        CenterToItem(GetComponent<RectTransform>());


    }


    public void CenterToItem(RectTransform obj)
    {
        // Tiles away from both ends are centred directly; with 10 children, indices 3 to 7
        // qualify, 0 to 2 scroll left and 8 to 9 scroll right.
        if(obj.transform.GetSiblingIndex() > 2 && obj.transform.GetSiblingIndex() < parentScroll.content.transform.childCount-2 )
        {

                // Each step is 120 units; e.g. sibling index 5 gives x = -40 - 120 * 3 = -400.
                parentWindow.grid.GetComponent<RectTransform>().anchoredPosition = new Vector2(-40f + (-120f* (obj.transform.GetSiblingIndex() - 2) ), 0f);
            
           


        }
        else if(obj.transform.GetSiblingIndex() <= 2)
        {

            parentWindow.OnClickLeftArrow();


         
        }else
        {
            parentWindow.OnClickRightArrow();

        }


    }


    protected override void OnPress(bool isPressed)
    {

        InvokeOnPressEvent();
        interactable = true;
        // The window is fetched from WindowManager here rather than from the cached parentWindow.
        FeederWindow _w = WindowManager.instance.GetWindow<FeederWindow>();
         _w.CreateReceipte(int.Parse(Itemsid),this.gameObject);
        this.isPressed = isPressed;

      
    }

    public void InvokeOnPressEvent()
    {
        var handler = OnPressEvent;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    public override void OnDragStart()
    {
       
        
            FeederWindow _w = WindowManager.instance.GetWindow<FeederWindow>();
           

            blockedPress = true;
            // offsetX records the scroll view's x position at drag start.
            offsetX = mDragScrollView.scrollView.transform.localPosition.x;
            tipShow = false;
        
        base.OnDragStart();
    }

    public void Highlight()
    {
        RectTransform _arrow = parentWindow.Arrow;
        // The window's single shared arrow is moved onto this tile; ArrowDestroy returns it
        // afterwards.
        _arrow.transform.parent = this.gameObject.transform;
        _arrow.anchoredPosition = Vector2.zero;
        _arrow.localScale = Vector2.one;
        _arrow.gameObject.SetActive(true);
        StartCoroutine(ArrowDestroy(_arrow));
       
    }

    IEnumerator ArrowDestroy(RectTransform _arrow)
    {
        // The arrow stays for up to 20 seconds; any left mouse press ends the countdown on that
        // frame.
        float time = 20f;
        while (time > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                time = 0f;
            }
            time -= Time.deltaTime;
            yield return null;
        }
        // Reparenting back to the window and hiding the arrow lets the next Highlight reuse it.
        _arrow.transform.parent = parentWindow.gameObject.transform;
        _arrow.gameObject.SetActive(false);
    }

    public bool IsActive
    {
        get { return is_active; }

        set
        {
            is_active = value;
            // Only deactivation changes visuals (0.75 alpha, collider off); setting true again
            // does not restore them.
            if (!is_active)
            {
                UIWidget _widget = GetComponent<UIWidget>();
                _widget.alpha = 0.75f;
                Collider _collider = GetComponent<Collider>();
                _collider.enabled = value;
            }
        }
    }

    string Itemsid;

    public void Initialization(string sid, int level)
    {
        blockedPress = false;
        itemSprite.sprite = SpriteManager.instance.GetSprite(sid);
        itemSprite.preserveAspect = true;

        // The second sprite comes from the recipe's eatsid, looked up by this item's sid.
        eatSprite.sprite = SpriteManager.instance.GetSprite(DataUtility.tableData.GetRecepteByCraft(int.Parse(sid)).eatsid.ToString());
        eatSprite.preserveAspect = true;

        Itemsid =  sid;

        // The tooltip key is built as "storage:<sid>:description".
        tipCollider.message = Locale.__e("storage:" + sid + ":description");
        NGUITools.CalculateNextDepth(gameObject);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        FeederWindow _w = WindowManager.instance.GetWindow<FeederWindow>();

        // Clears blockedPress on every tile under the window; the drop surface is not used.
        FeederItem[] _items = _w.GetComponentsInChildren<FeederItem>();

        foreach(FeederItem item in _items)
        {
            item.blockedPress = false;
        }

      

    }
 
}
