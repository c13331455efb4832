/*
 * The base class for popups. OpenWindow activates the window, moves it to the front, records its
 * id, shifts every child UIPanel depth by an offset from the depths captured on first open, and
 * raises the static OnOpenWindow. CloseWindow deactivates the window and raises OnCloseWindow with
 * the cascade flag. Subclasses override both, call the base and add their own setup and cleanup;
 * objectsToClear holds objects that ClearObjects destroys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Window : MonoBehaviour
{
    public delegate void openWindowEvent(Window wnd);
    public static event openWindowEvent OnOpenWindow;
    public delegate void closeWindowEvent(Window wnd, bool CascadeClose);
    public static event closeWindowEvent OnCloseWindow;

    [HideInInspector]
    public List<GameObject> objectsToClear;
    public UIWidget Border;
    public GameObject grid;
    private int windowId;
    public InterfaceState interfaceState;
    /// <summary>
    /// Captured once, inactive panels included, so the offset is always applied to the original
    /// depths.
    /// </summary>
    Dictionary<UIPanel, int> defaultDepths;
    /// <summary>
    /// Set by SetDepthModificator and applied on the next OpenWindow.
    /// </summary>
    int depthModificatior;
    bool isDefaultDepthGetted = false;

    [SerializeField]
    protected GameObject Background;

    public static event System.EventHandler<System.EventArgs> windowLoadFully;

    public virtual void OpenWindow(int id, Hashtable contentParams = null)
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySingle("WindowOpen");
        }
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
        PaiLogger.AddLog("Open Window " + gameObject.name + " id = " + id);
        windowId = id;
        if (!isDefaultDepthGetted)
        {
            UIPanel[] allUIPanels = GetComponentsInChildren<UIPanel>(true);
            defaultDepths = new Dictionary<UIPanel, int>();
            for (int i = 0; i < allUIPanels.Length; i++)
            {
                defaultDepths.Add(allUIPanels[i], allUIPanels[i].depth);
            }
            isDefaultDepthGetted = true;
        }
        // Example: a panel with default depth 5 opened with offset 100 gets 105; reopened with
        // offset 200 it gets 205, not 305.
        foreach (var pair in defaultDepths)
        {
            pair.Key.depth = pair.Value + depthModificatior;
        }
        if (OnOpenWindow != null)
        {
            OnOpenWindow(this);
        }
    }

    public virtual void CloseWindow(bool CascadeClose = false)
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySingle("WindowClose");
        }
        NGUITools.SetActive(gameObject, false);
        PaiLogger.AddLog("Close Window " + gameObject.name + " id = " + windowId);
        if (OnCloseWindow != null)
        {
            OnCloseWindow(this, CascadeClose);
        }
    }

    /// <summary>
    /// Does not deactivate the window; the fade is left to the child UIFadeController, and
    /// OnCloseWindow is raised immediately.
    /// </summary>
    protected virtual void CloseWindowWithDelay(bool CascadeClose = false)
    {
        SoundManager.Instance.PlaySingle("WindowClose");
        GetComponentInChildren<UIFadeController>().DisableManualy();
        if (OnCloseWindow != null)
        {
            OnCloseWindow(this, CascadeClose);
        }
    }

    public virtual void ReactOnOtherWindowOpend(Window wnd)
    {

    }

    public virtual void ReactOnOtherWindowClosed()
    {

    }

    protected virtual void Initialization()
    {

    }

    public virtual void RefreshTime()
    {

    }

    public virtual void Click()
    {
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, but the list is emptied at once.
    /// </summary>
    public virtual void ClearObjects()
    {
        foreach (GameObject g in objectsToClear)
        {
            Destroy(g);
        }
        objectsToClear.Clear();
    }

    /// <summary>
    /// Waits half a second, then repositions the UIGrid on grid.
    /// </summary>
    public virtual IEnumerator GridReposition()
    {
        yield return new WaitForSeconds(0.5f);
        Debug.LogError("Reposition");
        grid.GetComponent<UIGrid>().Reposition();
    }

    public int WindowId
    {
        get { return windowId; }
    }

    public InterfaceState InterfaceState
    {
        get { return interfaceState; }
    }

    protected void windowLoadFullyEvent()
    {
        // Copies the handler to a local before the null check, so an unsubscribe between the check
        // and the call cannot cause a null call; handlers get this window as sender and null args.
        System.EventHandler<System.EventArgs> handler = Window.windowLoadFully;
        if (handler != null)
        {
            handler(this, null);
        }
    }

    public void SetDepthModificator(int newDepth)
    {
        depthModificatior = newDepth;
    }

    public void CloseWithSound()
    {
        SoundManager.Instance.PlaySingle("Click");
        CloseWindow();
    }
}
