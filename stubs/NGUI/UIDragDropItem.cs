// Stand-in for NGUI's UIDragDropItem: a widget that can be dragged out of a scroll view and dropped.
// A drag starts with OnDragStart (the game overrides it) and ends on the release, with
// OnDragDropRelease given the object under the touch. While it drags, its UIDragScrollView lets go of
// the scroll view; on the drop the item goes back where it was (there is no pointer to move it here).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    /// <summary>Whether the item can be dragged.</summary>
    public bool interactable = true;
    protected UIDragScrollView mDragScrollView;
    bool mDragging;
    Transform mParent;
    Vector3 mStart;

    protected virtual void Start() { mDragScrollView = GetComponent<UIDragScrollView>(); }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isPressed && mDragging) OnDragEnd();
    }

    public virtual void OnDragStart()
    {
        if (!interactable || !enabled || mDragging) return;
        mDragging = true;
        mParent = transform.parent;
        mStart = transform.localPosition;
        if (mDragScrollView != null) mDragScrollView.enabled = false;
    }

    void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        if (mDragScrollView != null) mDragScrollView.enabled = true;
        OnDragDropRelease(UICamera.currentTouch?.current);
    }

    /// <summary>The drop: the item returns to its place.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (transform.parent != mParent) transform.SetParent(mParent, false);
        transform.localPosition = mStart;
    }
}
