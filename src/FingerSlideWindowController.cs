using System;
using UnityEngine;

/// <summary>
/// A quest tip for a window: while a window of the given type is open, the tutorial hand slides
/// from the first point to the second (from an item to where it goes). With a third point, the
/// hand goes on from the second point to the third once that window closes (the item carried on
/// over the map). Points are positions on the UI canvas, from its centre.
/// </summary>
public class FingerSlideWindowController : TipController
{
    private Type windowType;
    private Unit unit;
    private GameObject fingerPrefab;
    private Vector3[] points;

    private Finger finger;
    private RectTransform[] marks;

    public void Initialize(Type windowType, Unit unit, GameObject fingerPrefab, Vector3 mainPoint, Vector3 endPoint)
    {
        Initialize(windowType, unit, fingerPrefab, new[] { mainPoint, endPoint });
    }

    public void Initialize(Type windowType, Unit unit, GameObject fingerPrefab, Vector3 mainPoint, Vector3 endPoint, Vector3 forthPoint)
    {
        Initialize(windowType, unit, fingerPrefab, new[] { mainPoint, endPoint, forthPoint });
    }

    private void Initialize(Type windowType, Unit unit, GameObject fingerPrefab, Vector3[] points)
    {
        this.windowType = windowType;
        this.unit = unit;
        this.fingerPrefab = fingerPrefab;
        this.points = points;
    }

    public override void Handle(object param = null, string sid = "")
    {
        Window.OnOpenWindow += HandleOpen;
        Window.OnCloseWindow += HandleClose;
    }

    public override void UnHandle()
    {
        Window.OnOpenWindow -= HandleOpen;
        Window.OnCloseWindow -= HandleClose;
        RemoveFinger();
        Destroy(this);
    }

    private void HandleOpen(Window wnd)
    {
        if (wnd.GetType() == windowType)
            Slide(0);
    }

    private void HandleClose(Window wnd, bool cascadeClose)
    {
        if (wnd.GetType() != windowType)
            return;
        if (points.Length > 2)
            Slide(1);
        else
            RemoveFinger();
    }

    /// <summary>
    /// Slides the hand from points[from] to points[from + 1], over and over.
    /// </summary>
    private void Slide(int from)
    {
        if (finger == null)
        {
            finger = Finger.PutHand(fingerPrefab);
            // Marks stand at the points under the same canvas as the hand.
            marks = new RectTransform[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                GameObject mark = new GameObject("FingerPoint" + i, typeof(RectTransform));
                mark.transform.SetParent(finger.transform.parent, false);
                marks[i] = mark.GetComponent<RectTransform>();
                marks[i].anchoredPosition = points[i];
            }
        }
        finger.MoveHand(marks[from], marks[from + 1]);
    }

    private void RemoveFinger()
    {
        if (finger != null)
            Destroy(finger.gameObject);
        finger = null;
        if (marks != null)
        {
            foreach (RectTransform mark in marks)
            {
                if (mark != null)
                    Destroy(mark.gameObject);
            }
        }
        marks = null;
    }

    private void OnDestroy()
    {
        Window.OnOpenWindow -= HandleOpen;
        Window.OnCloseWindow -= HandleClose;
    }
}
