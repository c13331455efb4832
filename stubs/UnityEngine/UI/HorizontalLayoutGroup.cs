// Stand-in for Unity UI's HorizontalLayoutGroup (the com.unity.ugui package): while enabled it lines
// up its active child rectangles side by side from its left edge, top-aligned, each keeping its size.
// As in the product it lays out again (at the end of the frame) only when it gets enabled or its
// children, their sizes or its own size change, so children moved from code stay put until then.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [NonSerialized] int laidOut;

        void OnEnable() { laidOut = 0; }

        void LateUpdate()
        {
            var children = new List<RectTransform>();
            int state = 17 + ((RectTransform)transform).rect.size.GetHashCode();
            foreach (Transform c in transform.children)
                if (c is RectTransform r && c.gameObject.activeSelf)
                {
                    children.Add(r);
                    state = state * 31 + r.GetInstanceID() * 7 + r.rect.size.GetHashCode();
                }
            if (state == laidOut) return;
            laidOut = state;
            float x = 0f;
            foreach (RectTransform r in children)
            {
                r.SetLeftTop(x, 0f);
                x += r.rect.width;
            }
        }
    }
}
