/*
 * Keeps a priority-ordered queue of UI windows and shows the window at the head of that queue.
 * Start maps each prefab's concrete Window type to its prefab, and GetWindow creates one cached
 * instance per type under the UI root. AddWindowToQueue places a window by priority, lets the
 * other queued windows react, and opens the head when needed. Closing comes back through Window's
 * static close event into OnWindowClose and RemoveWindowFromQueue, which open the next head or,
 * once the queue is empty, raise OnCloseLastWindow so the full interface returns. Start must run
 * before any queue or lookup call, because it creates the collections those calls use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Menager for Windows.
/// </summary>
public class WindowManager : MonoBehaviour
{
    
    private static WindowManager _instance;

    public WindowManagerHelper helper;
    /// <summary>
    /// This is the Instance of WindowManager property.
    /// </summary>
    /// <value> Instance.</value>
    public static WindowManager instance
    {
        get
        {
            // The instance is looked up lazily and then cached. If no WindowManager exists in the
            // scene, this stays null and the lookup is repeated on each access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<WindowManager>();
            }

            return _instance;
        }
    }

    [SerializeField] private List<GameObject> windowsPrefabs;
    /// <summary>
    /// Holds one live instance per window type, filled by GetWindow. Repeated requests for a type
    /// reuse the same object.
    /// </summary>
    Dictionary<Type, Window> windowsInstances;
    Dictionary<Type, GameObject> windows;
    /// <summary>
    /// Gives each queued entry a distinct id within this manager's lifetime. Removal and close
    /// handling match entries by this id, not by type, so two entries of one type can still be told
    /// apart.
    /// </summary>
    int lastWindowId;
    /// <summary>
    /// Queue of windows to be opened.
    /// </summary>
    /// <value>The queue.</value>
    public List<WindowQueueObject> WindowsQueue { get; private set; }
    [SerializeField]
    GameObject UIroot;

    void Start()
    {
        WindowsQueue = new List<WindowQueueObject>();
        windowsInstances = new Dictionary<Type, Window>();
        windows = new Dictionary<Type, GameObject>();
        foreach(GameObject windowPrefab in windowsPrefabs)
        {
            if (windowPrefab == null)
            {
                continue;
            }
            Window script = windowPrefab.GetComponent<Window>();
            if (script == null)
            {
                continue;
            }
            // The key is the component's concrete runtime type, not Window. This is why
            // GetWindow<T> can look a prefab up by typeof(T).
            Type type = script.GetType();
            // With two prefabs of the same type, the first in the list wins and the rest are only
            // logged.
            if (windows.ContainsKey(type))
            {
                Debug.Log("Key already exist " + type + " on " + windowPrefab.name);
            }
            else
            {
                windows.Add(type, windowPrefab);
            }
        }
        lastWindowId = 0;
        Window.OnCloseWindow += OnWindowClose;
        OnCloseLastWindow += SetInterfaceFull;
        helper = new WindowManagerHelper();
    }

    // The events are static: a manager whose scene has ended stops handling the next scene's windows.
    void OnDestroy()
    {
        Window.OnCloseWindow -= OnWindowClose;
        OnCloseLastWindow -= SetInterfaceFull;
    }

    #region Events
    /// <summary>
    /// The empty delegate means this event can be invoked without a null check, as
    /// RemoveWindowFromQueue does. The other two events are checked for null before they are
    /// raised.
    /// </summary>
    public static event closeWindow OnCloseWindow = delegate { };
    public delegate void closeWindow();

    public static event openFirstWindow OnOpenFirstWindow;
    public delegate void openFirstWindow(Window wnd);

    public static event closeLastWindow OnCloseLastWindow;
    public delegate void closeLastWindow();
    #endregion

    /// <summary>
    /// Is there event for opening the window?
    /// </summary>
    /// <returns><c>true</c> if is event handler registered the specified searchDel; otherwise, <c>false</c>.</returns>
    /// <param name="searchDel">Search for the event</param>
    public static bool IsEventHandlerRegistered(openFirstWindow searchDel)
    {
        // Returns false when nothing is subscribed or searchDel is null. Otherwise it compares
        // each subscriber in the invocation list by delegate equality, so the same method on the
        // same target counts as a match.
        if (OnOpenFirstWindow != null &&
            searchDel != null)
        {
            return OnOpenFirstWindow.GetInvocationList()
                .OfType<openFirstWindow>()
                .Any(curDelegate => curDelegate == searchDel);
        }
        return false;
    }

    /// <summary>
    /// Adds the window to the queue.
    /// </summary>
    /// <param name="priority">Window priority.</param>
    /// <param name="contentParams"> параметры для Content (Временные)</param>
    /// <typeparam name="WindowType">Type of Window</typeparam>
    public void AddWindowToQueue<WindowType>(WindowPriority priority,
        Hashtable contentParams = null)
        where WindowType : Window
    {
        bool isFirstWindow = false;

        WindowType wndType = GetWindow<WindowType>();

        // Returns before anything is queued or the id is advanced, so a rejected window uses up no
        // id.
        if (!WindowErrorsController.IsWindowCorrect(wndType))
        {
            return;
        }

        // The count is taken after the check has removed destroyed windows from the queue.
        WindowsQueue = WindowErrorsController.CheckWindowsQueue(WindowsQueue);
        int butfirstElement = WindowsQueue.Count;

        WindowQueueObject wnd = new WindowQueueObject(lastWindowId, typeof(WindowType), priority, wndType, contentParams);
        lastWindowId++;

        // An empty queue takes the window at index 0 whatever its priority, and it counts as
        // first, so it can open at once.
        if (butfirstElement == 0)
        {
            WindowsQueue.Add(wnd);
            isFirstWindow = true;

            if (OnOpenFirstWindow != null)
            {
                OnOpenFirstWindow(wndType);
            }
        }
        else
        {
            switch (priority)
            {
                case WindowPriority.EndOfQueue:
                    WindowsQueue.Add(wnd);
                    break;
                // The scan begins at index 1, so a Low window never displaces the window that is
                // already showing. With a single entry in the queue, it simply goes second.
                case WindowPriority.Low:
                    if (butfirstElement > 1)
                    {
                        for (int i = 1; i < butfirstElement; i++) //except first window
                        {
                            if (priority > WindowsQueue[i].Priority)
                            {
                                WindowsQueue.Insert(i, wnd);
                                break;
                            }

                            if ((i + 1) == butfirstElement)
                            {
                                WindowsQueue.Add(wnd);
                            }
                        }
                    }
                    else
                    {
                        WindowsQueue.Add(wnd);
                    }
                    break;
                // The scan begins at index 0. The window goes before the first entry of lower
                // priority, and if none is lower it is appended at the last index. For example,
                // with three entries where only the third has lower priority, the new window is
                // inserted at index 2.
                case WindowPriority.Normal:
                case WindowPriority.High:
                    for (int i = 0; i < butfirstElement; i++)
                    {
                        if (priority > WindowsQueue[i].Priority)
                        {
                            WindowsQueue.Insert(i, wnd);
                            break;
                        }

                        if ((i + 1) == butfirstElement)
                        {
                            WindowsQueue.Add(wnd);
                        }
                    }
                    break;
                // This window takes the head and is marked first, so it can open over whatever was
                // showing.
                case WindowPriority.OverOtherWindows:
                    WindowsQueue.Insert(0, wnd);
                    isFirstWindow = true;
                    break;
            }
        }

        if (butfirstElement > 0)
        {
            // The queue is copied before iterating, because a reacting window may change it during
            // the loop.
            foreach (WindowQueueObject window in WindowsQueue.ToList().Where(WindowErrorsController.CanReact))
            {
                window.Window.ReactOnOtherWindowOpend(wndType);
            }
        }

        // isFirstWindow tells the controller that the head just changed, either into an empty
        // queue or by the OverOtherWindows case.
        if (WindowErrorsController.NeedOpenWindow(WindowsQueue, isFirstWindow))
        {
            OpenWindowFromQueue();
        }
    }

    private void OpenWindowFromQueue()
    {
        WindowQueueObject wnd = WindowsQueue.First();
        if (WindowErrorsController.CanOpenWindow(wnd))
        {
            // The friend world keeps its own interface, so only other worlds switch to the
            // window's interface state.
            if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
            {
                InterfaceManager.instance.SwitchInterface(wnd.Window.InterfaceState);
            }

            // The depth grows with queue length. With three queued windows the head gets 30, and
            // ten steps per entry leave room between layers.
            wnd.Window.SetDepthModificator((WindowsQueue.Count * 10));

            WindowErrorsController.SafeOpenWindow(wnd);
        }
        else
        {
            // A head that cannot open is removed. That removal may open the next head in turn.
            RemoveWindowFromQueue(wnd.Id);
        }
    }

    public void RemoveWindowFromQueue(int id)
    {
        for (int i = 0; i < WindowsQueue.Count; i++)
        {
            if (WindowsQueue[i].Id != id)
            {
                continue;
            }

            WindowsQueue.RemoveAt(i);

            // This is raised for every removal, whether or not the queue becomes empty.
            OnCloseWindow();

            if (WindowsQueue.Count > 0)
            {
                foreach (WindowQueueObject window in WindowsQueue.ToList().Where(WindowErrorsController.CanReact))
                {
                    window.Window.ReactOnOtherWindowClosed();
                }
            }

            // After the removal there are three outcomes: an empty queue raises the last-window
            // event, a head that needs opening is opened, and otherwise only the interface is
            // switched to the head's state.
            if (WindowsQueue.Count <= 0)
            {
                if (OnCloseLastWindow != null)
                {
                    OnCloseLastWindow();
                }
            }
            else if (WindowErrorsController.NeedOpenWindow(WindowsQueue))
            {
                OpenWindowFromQueue();
            }
            else if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
            {
                InterfaceManager.instance.SwitchInterface(WindowsQueue.First().Window.interfaceState);
            }

            // Only the first entry with the matching id is removed.
            break;
        }
    }

    public void RemoveWindowFromQueue<WindowType>(bool allFoundWindows = false)
        where WindowType : Window
    {
        // The matches are copied first, because each removal changes WindowsQueue. Without
        // allFoundWindows, only the earliest match in queue order is removed.
        var windowsForRemove = WindowsQueue.Where(window => window.Type == typeof(WindowType)).ToList();

        foreach (WindowQueueObject window in windowsForRemove)
        {
            RemoveWindowFromQueue(window.Id);
            if (!allFoundWindows)
            {
                break;
            }
        }
    }

    public void ClearQueue()
    {
        int curCount = WindowsQueue.Count;
        // Walks from the tail down, and skips any index that closing has already pushed past the
        // end of the shrinking queue.
        for (int i = (curCount - 1); i >= 0; i--)
        {
            if (WindowsQueue.Count > i)
            {
                WindowsQueue[i].Window.CloseWindow();
            }
        }
        // This raises the last-window event here as well, once the queue has emptied after the
        // closes.
        if (WindowsQueue.Count <= 0)
        {
            if (OnCloseLastWindow != null)
            {
                OnCloseLastWindow();
            }
        }
    }
    public void CloseActionWindows()
    {
        Debug.Log("CloseActionWindows");
        // Walks backwards so closes that shrink the queue don't shift entries still to be visited.
        // Only windows whose type carries IAPAttribute with IsActionWindow set are closed.
        for (int i = (WindowsQueue.Count - 1); i >= 0; i--)
        {
            Debug.Log("objectNum "+i);
            Type checkedType = WindowsQueue[i].Window.GetType();
            Debug.Log("objectNum " + Attribute.IsDefined(checkedType, typeof(IAPAttribute)));
            if (Attribute.IsDefined(checkedType, typeof(IAPAttribute)))
            {
                IAPAttribute attributeValue =
                    Attribute.GetCustomAttribute(checkedType, typeof(IAPAttribute)) as IAPAttribute;
                Debug.Log("attributeValue " + attributeValue.IsActionWindow);
                if (attributeValue != null && attributeValue.IsActionWindow)
                {
                    WindowsQueue[i].Window.CloseWindow();
                }
            }
        }
    }

    public void OnWindowClose(Window wnd, bool CascadeClose = false)
    {
        if (!CascadeClose)
        {
            RemoveWindowFromQueue(wnd.WindowId);
        }
        else
        {
            // WindowPriority.Count serves as a marker for "closed window not yet found", since
            // every real priority compares below it.
            WindowPriority wndPriority = WindowPriority.Count;
            List<WindowQueueObject> copyQueue = WindowsQueue.ToList();
            foreach (WindowQueueObject window in copyQueue)
            {
                // Once the closed window is found, each later entry of the same priority is closed
                // too. The first entry with a different priority ends the cascade.
                if (wndPriority < WindowPriority.Count)
                {
                    if (window.Priority == wndPriority)
                    {
                        window.Window.CloseWindow();
                    }
                    else
                    {
                        break;
                    }
                }

                // This check comes after the cascade check, so the closed window itself is removed
                // by id rather than being closed a second time.
                if (window.Id == wnd.WindowId)
                {
                    wndPriority = window.Priority;
                    RemoveWindowFromQueue(wnd.WindowId);
                }
            }
        }
    }

    public WindowType GetWindow<WindowType>() where WindowType : Window
    {
        Window wnd;
        if (windowsInstances.TryGetValue(typeof(WindowType), out wnd))
        {
            return wnd as WindowType;
        }

        GameObject wndPrefab;
        // A failed lookup leaves wndPrefab null, and the controller check below turns that into a
        // null result.
        windows.TryGetValue(typeof(WindowType), out wndPrefab);
        if (!WindowErrorsController.IsPrefabNotNull(wndPrefab))
        {
            return null;
        }

        GameObject instantiatedWindow = Instantiate(wndPrefab);
        if (UIroot == null)
        {
            // When no root was assigned in the inspector, the object named "canvas" is used and
            // then kept for later instantiations.
            UIroot = GameObject.Find("canvas");
        }
        instantiatedWindow.transform.SetParent(UIroot.transform);
        // Zero offsets make the window's rect fill its parent's anchor area.
        instantiatedWindow.GetComponent<RectTransform>().offsetMin = new Vector2();
        instantiatedWindow.GetComponent<RectTransform>().offsetMax = new Vector2();
        // SetParent keeps world position by default, so the scale is reset to one to undo any
        // change in inherited scale.
        instantiatedWindow.transform.localScale = Vector3.one;

        wnd = WindowErrorsController.GetScript(instantiatedWindow);
        windowsInstances.Add(typeof(WindowType), wnd);
        return wnd as WindowType;
    }

    public bool IsWindowOpen<WindowType>() where WindowType : Window
    {
        Window wnd;
        // A type that GetWindow has never created counts as not open, even if one of its instances
        // exists elsewhere.
        bool isOpen = windowsInstances.TryGetValue(typeof (WindowType), out wnd) && wnd.gameObject.activeInHierarchy;
        return isOpen;
    }

    public bool IsWindowInQueue<WindowType>() where WindowType : Window
    {
        return WindowsQueue.Any(window => window.Type == typeof(WindowType));
    }

    public bool IsQueueEmpty()
    {
        return WindowsQueue.Count <= 0;
    }

    private void SetInterfaceFull()
    {
		// The full interface is restored only in the main world and only when replace mode is off.
		if (!App.instance.replaceMode && WorldManager.instance.worldState == WorldState.MAIN_WORLD)
        {
            InterfaceManager.instance.SwitchInterface(InterfaceState.Full);
        }
    }

    #region EDITOR METHODS 
    
    [ContextMenu("Update Windows List")]
    public void GetAllWindowsPrefabs()
    {
    }
    #endregion

}
