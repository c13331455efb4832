/*
 * Broadcasts two static events, one for block and one for unblock: hovering or pressing the object
 * raises the first, leaving or releasing raises the second, and Blocked lets any code raise either
 * directly.
 */
using UnityEngine;

public class ClickBlock : MonoBehaviour
{
    public delegate void clickBlockDelegate();
    
    /// <summary>
    /// Being static, the events are shared by every ClickBlock, so subscribers hear all of them.
    /// </summary>
    public static event clickBlockDelegate OnPressDelegate;
    public static event clickBlockDelegate OnUnpressDelegate;
    
    void OnHover(bool isOver)
    {
        if (isOver) {
            if (OnPressDelegate != null)
                OnPressDelegate();
        }
        else {
          
            if (OnUnpressDelegate != null)
                OnUnpressDelegate();
        }
    }

    public static void Blocked(bool isblocked) {
        if (isblocked)
        {
            if (OnPressDelegate != null)
                OnPressDelegate();
        }
        else
        {

            if (OnUnpressDelegate != null)
                OnUnpressDelegate();
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown) {
            if (OnPressDelegate != null)
                OnPressDelegate();
        }
        else {
            if (OnUnpressDelegate != null)
                OnUnpressDelegate();
        }
    }

    public void OnDisable()
    {
        // Raising unblock on disable means listeners get a release even when the object is
        // disabled while pressed or hovered.
        if (OnUnpressDelegate != null)
            OnUnpressDelegate();
    }
}
