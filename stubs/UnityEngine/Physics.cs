// Stand-in for the Unity engine's physics queries: colliders (boxes in 3D, capsules as their bounding
// box, boxes in 2D), layers and masks, and Physics.Raycast / Physics2D.GetRayIntersection, which test a
// ray against every enabled collider on active objects in the loaded scenes and return the nearest.
// There is no simulation: nothing moves by itself.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers; a project names the others (8..31) in its settings: the host here.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
        /// <summary>The host names a user layer, as a project's Tags and Layers settings do.</summary>
        public static void DefineLayer(int layer, string layerName) { names[layer] = layerName ?? ""; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        internal float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        internal float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The collider's box in its object's local space.
        internal abstract void GetBox(out Vector3 center, out Vector3 size);

        // Where the ray enters the box, as Unity finds it: not from inside, not behind, not past maxDistance.
        internal bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            GetBox(out Vector3 c, out Vector3 size);
            Vector3 o = transform.InverseTransformPoint(ray.origin) - c, d = transform.InverseTransformVector(ray.direction);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float e = Math.Abs(size[i]) / 2f;
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -e || o[i] > e) return false; continue; }
                float t1 = (-e - o[i]) / d[i], t2 = (e - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return tmin >= 0f && tmin <= maxDistance;
        }

        // A new collider takes the size of what its object shows, as the engine fits it when added.
        internal bool FitToRenderer(out Bounds local)
        {
            var filter = GetComponent<MeshFilter>();
            var sprite = GetComponent<SpriteRenderer>();
            local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : sprite != null && sprite.sprite != null ? sprite.sprite.bounds : default;
            return local.size != Vector3.zero;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 boxCenter, boxSize = Vector3.one;
        bool fitted;

        void Fit()
        {
            if (fitted) return;
            fitted = true;
            if (FitToRenderer(out Bounds b)) { boxCenter = b.center; boxSize = b.size; }
        }
        public Vector3 center { get { Fit(); return boxCenter; } set { Fit(); boxCenter = value; } }
        public Vector3 size { get { Fit(); return boxSize; } set { Fit(); boxSize = value; } }
        internal override void GetBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    // A capsule along its Y axis, tested as its bounding box.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override void GetBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f); }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (GameObject go in GameObject.AllInScenes())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled && c.Raycast(ray, maxDistance, out float d) && (!found || d < hitInfo.distance))
                    {
                        found = true;
                        hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c };
                    }
            }
            return found;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        public Vector2 offset { get; set; }
        internal abstract bool ContainsLocal(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 boxSize = Vector2.one;
        bool fitted;

        public Vector2 size
        {
            get
            {
                if (!fitted)
                {
                    fitted = true;
                    var sprite = GetComponent<SpriteRenderer>();
                    if (sprite != null && sprite.sprite != null) { Bounds b = sprite.sprite.bounds; boxSize = b.size; offset = b.center; }
                }
                return boxSize;
            }
            set { fitted = true; boxSize = value; }
        }
        internal override bool ContainsLocal(Vector2 p)
        {
            Vector2 s = size;
            return Math.Abs(p.x - offset.x) <= Math.Abs(s.x) / 2f && Math.Abs(p.y - offset.y) <= Math.Abs(s.y) / 2f;
        }
    }

    public static class Physics2D
    {
        // 2D colliders lie in their object's XY plane; the 3D ray meets that plane or misses it.
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            RaycastHit2D best = default;
            foreach (GameObject go in GameObject.AllInScenes())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (!c.enabled) continue;
                    Vector3 o = c.transform.InverseTransformPoint(ray.origin), d = c.transform.InverseTransformVector(ray.direction);
                    if (Math.Abs(d.z) < 1e-9f) continue;
                    float t = -o.z / d.z;
                    if (t < 0f || t > distance || !c.ContainsLocal(o + d * t) || best && t >= best.distance) continue;
                    best = new RaycastHit2D { distance = t, collider = c };
                }
            }
            return best;
        }
    }
}
