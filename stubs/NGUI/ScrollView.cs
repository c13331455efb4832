// Stand-in for NGUI's scroll view parts. UIScrollView moves a clipped panel over its content (the
// panel's position and clip offset move opposite ways); UIDragScrollView passes a press on a child to
// it; UICenterOnChild springs the view so that a child sits at the clip centre; SpringPanel and
// SpringPosition move a panel or an object toward a target a little every frame, then stop. There is
// no pointer dragging here: a scroll view only moves when code or a spring moves it.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, MomentumAndSpring }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public UICenterOnChild centerOnChild;
    /// <summary>Told when a child that drags this view is pressed (true) and released (false).</summary>
    public Action<bool> onPress;
    internal bool horizontal = true;

    internal UIPanel panel { get { return GetComponent<UIPanel>(); } }

    internal void Press(bool pressed)
    {
        if (enabled) onPress?.Invoke(pressed);
    }

    /// <summary>Moves the content by the amount and the clip region back by it, so the view shows other content.</summary>
    internal void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    /// <summary>Scrolls back to where the view started: the clip region at the panel's origin.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p != null) MoveRelative(new Vector3(p.clipOffset.x, p.clipOffset.y, 0f));
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed)
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (enabled && scrollView != null) scrollView.Press(pressed);
    }
}

public class UICenterOnChild : MonoBehaviour
{
    float springStrength = 8f;
    UIScrollView mScrollView;
    GameObject mCentered;

    /// <summary>Called with the child that the view centres on.</summary>
    public Action<GameObject> onCenter;
    public GameObject centeredObject { get { return mCentered; } }

    void OnEnable()
    {
        mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView != null) mScrollView.centerOnChild = this;
    }

    void Start() { Recenter(); }

    /// <summary>Centres on the active child nearest to the clip centre.</summary>
    public void Recenter()
    {
        if (mScrollView == null || mScrollView.panel == null) return;
        Vector3 centre = mScrollView.panel.worldCorners[0];
        Transform closest = null;
        float best = float.MaxValue;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (t.position - centre).sqrMagnitude;
            if (d < best) { best = d; closest = t; }
        }
        if (closest != null) CenterOn(closest);
    }

    public void CenterOn(Transform target)
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView == null || mScrollView.panel == null || target == null) return;
        Transform pt = mScrollView.transform;
        Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(mScrollView.panel.worldCorners[0]);
        if (mScrollView.horizontal) offset.y = 0f; else offset.x = 0f;
        offset.z = 0f;
        mCentered = target.gameObject;
        SpringPanel.Begin(mScrollView.gameObject, pt.localPosition - offset, springStrength);
        onCenter?.Invoke(mCentered);
    }
}

public class SpringPanel : MonoBehaviour
{
    /// <summary>Where the panel's local position goes.</summary>
    public Vector3 target;
    float strength = 10f;

    internal static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Spring.Step(before, target, strength, out bool done);
        UIScrollView scroll = GetComponent<UIScrollView>();
        if (scroll != null) scroll.MoveRelative(after - before);
        else transform.localPosition = after;
        if (done) enabled = false;
    }
}

public class SpringPosition : MonoBehaviour
{
    /// <summary>Where the object's local position goes.</summary>
    public Vector3 target;
    float strength = 10f;

    void Update()
    {
        transform.localPosition = Spring.Step(transform.localPosition, target, strength, out bool done);
        if (done) enabled = false;
    }
}

static class Spring
{
    // Closes the same share of the distance every second whatever the frame rate; near enough is there.
    internal static Vector3 Step(Vector3 from, Vector3 to, float strength, out bool done)
    {
        Vector3 next = Vector3.LerpUnclamped(from, to, 1f - Mathf.Exp(-strength * Time.deltaTime));
        done = (next - to).sqrMagnitude < 0.01f;
        return done ? to : next;
    }
}
