using System.Collections;
using UnityEngine;

/// <summary>
/// Blocking "please wait" window shown while a server request runs. It is either queued like any
/// window or shown at once with OpenWindow(), and closed when the answer comes.
/// </summary>
public class WaitToLoadWindow : Window
{
    private static WaitToLoadWindow _instance;

    /// <summary>
    /// The window's instance, made by WindowManager from its prefab on first use.
    /// </summary>
    public static WaitToLoadWindow instance
    {
        get
        {
            if (_instance == null && WindowManager.instance != null)
            {
                _instance = WindowManager.instance.GetWindow<WaitToLoadWindow>();
                if (_instance != null && _instance.window == null)
                {
                    _instance.window = _instance.gameObject;
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// What is shown while waiting; it is active exactly while the window is open.
    /// </summary>
    public GameObject window;

    // Opened through the queue: closing then removes it from the queue.
    private bool queued;

    /// <summary>
    /// Shows the window at once, above the others, without queuing it.
    /// </summary>
    public void OpenWindow()
    {
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
        ShowWait(true);
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        queued = true;
        ShowWait(true);
    }

    /// <summary>
    /// Closes the window however it was opened; a window that is not open stays closed.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        ShowWait(false);
        if (queued)
        {
            queued = false;
            base.CloseWindow(CascadeClose);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void ShowWait(bool show)
    {
        if (window == null)
        {
            window = gameObject;
        }
        window.SetActive(show);
    }
}
