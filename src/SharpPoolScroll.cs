/*
 * SharpScroll variant for pooled pages. Only active children of the grid become pages, and every
 * release runs the swipe check and recenters, with no hold-time test.
 */
using System.Collections.Generic;
using UnityEngine;

public class SharpPoolScroll : SharpScroll
{
    #region Methods

    public override void UpdatePages()
    {
        items = new LinkedList<Transform>();

        // Unlike the base, children are not activated, so hidden pooled items are skipped.
        foreach (Transform go in grid.transform)
        {
            if (go.gameObject.activeInHierarchy) items.AddLast(go);
        }
    }

    #endregion

    #region Handlers

    protected override void onPressHandler(bool pressed)
    {
        if (pressed)
            tempPos = Input.mousePosition;
        else
        {
            ScrollInput();
            scroll.centerOnChild.CenterOn(curr_item.Value);
        }
    }

    #endregion
}
