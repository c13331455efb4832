// Stand-in for the Unity engine's RectTransform, RectTransformUtility and CanvasRenderer (the UI's
// rectangle layout). A RectTransform places its pivot at anchoredPosition from the anchor point in the
// parent's rectangle and sizes itself from its anchors and sizeDelta; it keeps the plain Transform's
// localPosition in line with that, so world positions, Instantiate and SetParent work as for any
// Transform. Screen points are world points, as on a screen-space overlay canvas.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        internal Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 anchored, size = new Vector2(100f, 100f), pivotValue = new Vector2(0.5f, 0.5f);
        Vector3 synced;   // the localPosition this RectTransform last wrote

        public Vector2 anchoredPosition { get { Sync(); return anchored; } set { Sync(); anchored = value; Apply(); } }
        public Vector2 sizeDelta { get { return size; } set { Edit(() => size = value); } }
        public Vector2 pivot { get { return pivotValue; } set { Edit(() => pivotValue = value); } }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(size, pivotValue); }
            set { Vector2 d = value - offsetMin; Edit(() => { size -= d; anchored += Vector2.Scale(d, Vector2.one - pivotValue); }); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(size, Vector2.one - pivotValue); }
            set { Vector2 d = value - offsetMax; Edit(() => { size += d; anchored += Vector2.Scale(d, pivotValue); }); }
        }

        // The rectangle in this transform's own space: the pivot is at (0, 0).
        public Rect rect
        {
            get
            {
                Vector2 s = Vector2.Scale(ParentRect(parentRef).size, anchorMax - anchorMin) + size;
                return new Rect(-pivotValue.x * s.x, -pivotValue.y * s.y, s.x, s.y);
            }
        }

        // Bottom left, top left, top right, bottom right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements."); return; }
            SyncChain();
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = TransformPoint(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = TransformPoint(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = TransformPoint(r.xMax, r.yMin, 0f);
        }

        // ---- keeping localPosition in line ---------------------------------------------------
        static Rect ParentRect(Transform p) { return p is RectTransform r ? r.rect : Rect.zero; }

        // Where anchoredPosition (0, 0) puts the pivot, in the parent's space.
        Vector2 AnchorPoint(Transform p)
        {
            Rect pr = ParentRect(p);
            return pr.position + Vector2.Scale(pr.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivotValue));
        }

        // A localPosition set through Transform (or by SetParent keeping the world position) moves
        // anchoredPosition; otherwise anchoredPosition stays and localPosition follows the parent.
        internal void Sync()
        {
            if (!localPosition.Equals(synced)) anchored = (Vector2)localPosition - AnchorPoint(parentRef);
            Apply();
        }
        void Apply()
        {
            Vector2 p = AnchorPoint(parentRef) + anchored;
            synced = new Vector3(p.x, p.y, localPosition.z);
            if (!localPosition.Equals(synced)) localPosition = synced;
        }
        internal void SyncChain()
        {
            var chain = new List<RectTransform>();
            for (Transform t = this; t != null; t = t.parentRef) if (t is RectTransform r) chain.Add(r);
            for (int i = chain.Count - 1; i >= 0; i--) chain[i].Sync();
        }
        static void SyncChildren(Transform t)
        {
            foreach (Transform c in t.children) if (c is RectTransform r) { r.Sync(); SyncChildren(r); }
        }
        // A change of size, anchors or pivot moves the anchor points of the children.
        void Edit(System.Action change)
        {
            Sync();
            SyncChildren(this);
            change();
            Apply();
            SyncChildren(this);
        }

        // Puts the rectangle at a distance from the parent's left and top edges (what a layout group does).
        internal void SetLeftTop(float left, float top)
        {
            Vector2 s = rect.size;
            Edit(() =>
            {
                anchorMin = anchorMax = new Vector2(0f, 1f);
                size = s;
                anchored = new Vector2(left + s.x * pivotValue.x, -(top + s.y * (1f - pivotValue.y)));
            });
        }
        internal void SetSizeWithFixedAnchor(Vector2 s)
        {
            Edit(() => { anchorMax = anchorMin; size = s; });
        }

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            if (source is RectTransform r)
            {
                r.Sync();
                anchorMin = r.anchorMin; anchorMax = r.anchorMax; anchored = r.anchored; size = r.size; pivotValue = r.pivotValue; synced = r.synced;
            }
            else
            {
                // AddComponent<RectTransform>: the object stays where it is.
                anchored = (Vector2)source.localPosition - AnchorPoint(source.parentRef);
                synced = source.localPosition;
            }
        }
    }

    public static class RectTransformUtility
    {
        // With no camera (an overlay canvas) world and screen points are the same.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return ScreenPointToLocal(rect, screenPoint, out Vector2 local) && rect.rect.Contains(local);
        }

        // The screen point pushed along the view axis onto the rectangle's plane, in its own space.
        internal static bool ScreenPointToLocal(RectTransform rect, Vector2 screenPoint, out Vector2 local)
        {
            local = Vector2.zero;
            rect.SyncChain();
            Vector3 normal = rect.rotation * Vector3.forward, start = screenPoint;
            if (Mathf.Abs(normal.z) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - start, normal) / normal.z;
            local = rect.InverseTransformPoint(start + Vector3.forward * t);
            return true;
        }
    }

    // What the UI hands to the renderer; here it keeps the colour the game sets.
    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        public void SetColor(Color color) { this.color = color; }
    }
}
