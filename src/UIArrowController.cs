/*
 * Places an arrow tip on a chosen window's tip button whenever that window opens and removes it
 * when the window closes. Handle subscribes to the static window events, using either the open
 * event or the fully loaded event depending on needFullInit. UnHandle removes the same
 * subscriptions, the arrow and the component itself. The target window must implement IButtonTip,
 * which supplies the button. An optional level cap makes the controller remove itself once the
 * user's level exceeds it.
 */
using System;
using UnityEngine;

public class UIArrowController : TipController
{
    private Type windowName;
    private GameObject arrowPrefab;
    private ArrowUITip.Direction direction;
    private Tip arrow;
    private int maxLvl;
    bool needFullInit;

    /// <summary>
    /// A maxLvl of -1 turns the level cap off; needFullInit must not change between Handle and
    /// UnHandle, since both branch on it to pick the event.
    /// </summary>
    public void Initialize(Type windowType, GameObject arrowPrefab, ArrowUITip.Direction direction, bool needFullInit = false, int maxLvl = -1)
    {
        this.windowName = windowType;
        this.arrowPrefab = arrowPrefab;
        this.direction = direction;
        this.maxLvl = maxLvl;
        this.needFullInit = needFullInit;
    }

    public override void Handle(object param = null, string sid = "")
    {
        if (needFullInit)
        {
            Window.windowLoadFully += handleLoadFully;
        }
        else
        {
            Window.OnOpenWindow += handleOpen;
        }

        Window.OnCloseWindow += handleClose;
    }

    public override void UnHandle()
    {
        if (needFullInit)
        {
            Window.windowLoadFully -= handleLoadFully;
        }
        else
        {
            Window.OnOpenWindow -= handleOpen;
        }
        
        Window.OnCloseWindow -= handleClose;
        
        if (arrow != null) Destroy(arrow.gameObject);
        Destroy(this);
    }

    void handleLoadFully(object sender, EventArgs e)
    {
        Window wnd = sender as Window;
        handleOpen(wnd);
    }

    void handleOpen(Window wnd = null)
    {
        // The cap is checked for any window event, not only the target's, so with maxLvl 7 and
        // level 8 the first window event tears everything down.
        if (maxLvl != -1)
        {
            if (User.instance.userLevel > maxLvl)
            {
                UnHandle();
                return;
            }
        }

        if (wnd.GetType() == windowName)
        {
            // A type match requires the window to implement IButtonTip; the arrow attaches to the
            // button's own UISprite or, if it has none, the first one in its children, and is
            // sized to that sprite.
            IButtonTip needWindow = wnd as IButtonTip;
            GameObject targetButton = needWindow.GetButtonForTip;

            UISprite buttonSprite;
            if (targetButton.GetComponent<UISprite>() == null)
            {
                buttonSprite = targetButton.GetComponentInChildren<UISprite>();
            }
            else
            {
                buttonSprite = targetButton.GetComponent<UISprite>();
            }
            arrow = Tip.PutTipUI(buttonSprite.gameObject, arrowPrefab,
                                 "parSize", new Vector2(buttonSprite.width, buttonSprite.height),
                                 "dir", direction);
        }
    }

    /// <summary>
    /// Closing destroys only the arrow; the subscriptions stay, so the arrow comes back the next
    /// time the window opens.
    /// </summary>
    void handleClose(Window wnd, bool CascadeClose)
    {
        if (wnd.GetType() == windowName)
        {
            if (arrow != null) Destroy(arrow.gameObject);
        }
    }
}
