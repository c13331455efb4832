// Stand-in for NGUI's layout components. UIGrid puts its active children in cells of cellWidth by
// cellHeight, maxPerLine to a row (or column), from the top left; UITable puts them in rows of
// `columns` cells sized by the widgets each child holds. UIWrapContent keeps a few children under a
// scroll view in place of a long list: it spaces them itemSize apart and moves the ones that leave
// the view to its other end, telling the game which list index each one now shows.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Custom }

    public Arrangement arrangement;
    public Sorting sorting;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    /// <summary>Set it to lay the children out on the next frame.</summary>
    public bool repositionNow;
    public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); }
    void Update() { if (repositionNow) Reposition(); }

    List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    /// <summary>The index-th child in layout order.</summary>
    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public void Reposition()
    {
        repositionNow = false;
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class UITable : MonoBehaviour
{
    /// <summary>Cells in a row; 0 puts every child in one row.</summary>
    public int columns;

    void Start() { Reposition(); }

    public void Reposition()
    {
        var children = new List<Transform>();
        foreach (Transform t in transform) if (t.gameObject.activeSelf) children.Add(t);
        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        var bounds = new Bounds[children.Count];
        var colWidth = new float[cols];
        var rowHeight = new float[(children.Count + cols - 1) / cols];
        for (int i = 0; i < children.Count; i++)
        {
            // The box of the child's widgets, measured from the child's own position.
            Bounds b = NGUITools.RelativeWidgetBounds(transform, children[i]);
            b.center -= children[i].localPosition;
            bounds[i] = b;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
        }
        float top = 0f;
        for (int row = 0, i = 0; row < rowHeight.Length; top += rowHeight[row++])
        {
            float left = 0f;
            for (int col = 0; col < cols && i < children.Count; left += colWidth[col++], i++)
                children[i].localPosition = new Vector3(left - bounds[i].min.x, -top - bounds[i].max.y, children[i].localPosition.z);
        }
    }
}

public class UIWrapContent : MonoBehaviour
{
    int itemSize = 100;
    /// <summary>Called with a child, its slot among the children and the list index it now shows.</summary>
    public Action<GameObject, int, int> onInitializeItem;

    UIScrollView Scroll { get { return NGUITools.FindInParents<UIScrollView>(gameObject); } }
    bool Horizontal { get { UIScrollView s = Scroll; return s == null || s.horizontal; } }

    void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
    }
    void Update() { WrapContent(); }

    // Orders the children by where they are along the scroll and spaces them itemSize apart from 0.
    void SortBasedOnScrollMovement()
    {
        bool h = Horizontal;
        var children = new List<Transform>();
        foreach (Transform t in transform) children.Add(t);
        children.Sort((a, b) => h ? a.localPosition.x.CompareTo(b.localPosition.x) : b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetSiblingIndex(i);
            Vector3 p = children[i].localPosition;
            children[i].localPosition = h ? new Vector3(i * itemSize, p.y, p.z) : new Vector3(p.x, -i * itemSize, p.z);
            UpdateItem(children[i], i);
        }
    }

    // A child further than half the row's length from the view's centre jumps to the other end.
    void WrapContent()
    {
        UIScrollView scroll = Scroll;
        if (scroll == null || transform.childCount == 0) return;
        bool h = scroll.horizontal;
        Vector3 centre = transform.InverseTransformPoint(scroll.panel.worldCorners[0]);
        float extents = itemSize * transform.childCount * 0.5f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            Vector3 p = t.localPosition;
            float distance = h ? p.x - centre.x : p.y - centre.y;
            if (Mathf.Abs(distance) <= extents) continue;
            float shift = distance < 0f ? extents * 2f : -extents * 2f;
            if (h) p.x += shift; else p.y += shift;
            t.localPosition = p;
            UpdateItem(t, i);
        }
    }

    void UpdateItem(Transform item, int index)
    {
        Vector3 p = item.localPosition;
        int realIndex = Mathf.RoundToInt(Horizontal ? p.x / itemSize : -p.y / itemSize);
        onInitializeItem?.Invoke(item.gameObject, index, realIndex);
    }
}
