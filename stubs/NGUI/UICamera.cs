// Stand-in for NGUI's UICamera: the component that turns touches into messages to the widget under the
// finger. There is no screen or ray here: the host taps a widget's GameObject with Tap, which sends it
// OnPress(true), OnPress(false) and OnClick as NGUI does, while currentTouch describes that touch. An
// object whose collider is off (a disabled button's) is not hit and gets nothing.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>One touch: what it is over, and how far it moved since it went down.</summary>
    public class MouseOrTouch
    {
        public GameObject current;
        public Vector2 totalDelta;
    }

    /// <summary>The camera of the first UI camera: the one the UI is seen through.</summary>
    public static Camera mainCamera
    {
        get { UICamera ui = FindObjectOfType<UICamera>(); return ui != null ? ui.GetComponent<Camera>() : null; }
    }

    /// <summary>The UI camera handling the event being sent.</summary>
    public static UICamera current;
    /// <summary>The touch the event being sent comes from.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>
    /// What a tap on the object does: the press, the release and the click, each sent to its scripts
    /// while it is active.
    /// </summary>
    public static void Tap(GameObject target)
    {
        if (target == null || !target.activeInHierarchy) return;
        Collider c = target.GetComponent<Collider>();
        if (c != null && !c.enabled) return;
        foreach (UIButton b in target.GetComponents<UIButton>()) if (!b.Hittable) return;
        current = FindObjectOfType<UICamera>();
        currentTouch = new MouseOrTouch { current = target };
        try
        {
            Notify(target, "OnPress", true);
            Notify(target, "OnPress", false);
            Notify(target, "OnClick", null);
        }
        finally
        {
            currentTouch = null;
            current = null;
        }
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}
