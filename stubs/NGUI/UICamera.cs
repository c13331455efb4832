// Stand-in for NGUI's UICamera: the component that turns touches into messages to the widget under the
// finger. There is no screen or ray here: the host taps a widget's GameObject with Tap, which sends it
// OnPress(true), OnPress(false) and OnClick as NGUI does, while currentTouch describes that touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>One touch: where it went down and what it is over, and how far it moved since.</summary>
    public class MouseOrTouch
    {
        public GameObject pressed;
        public GameObject current;
        public Vector2 totalDelta;
    }

    /// <summary>The UI camera handling the event being sent.</summary>
    public static UICamera current;
    /// <summary>The touch the event being sent comes from.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>
    /// What a tap on the object does: the press, the release and the click, each sent to its scripts
    /// while it is active. A disabled UIButton's object gets nothing, as its collider is off in NGUI.
    /// </summary>
    public static void Tap(GameObject target)
    {
        if (target == null || !target.activeInHierarchy) return;
        foreach (UIButton b in target.GetComponents<UIButton>()) if (!b.colliderOn) return;
        current = FindObjectOfType<UICamera>();
        currentTouch = new MouseOrTouch { pressed = target, current = target };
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
