// Stand-in for the Unity engine's renderers and what they show: Renderer, SpriteRenderer, MeshRenderer,
// MeshFilter, Mesh, TextMesh and Font. Nothing is drawn; each keeps its state (sprite, colour, sorting,
// material, mesh data, text) and its bounds in the world, from the sprite's or the mesh's size.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public abstract class Renderer : Component
    {
        Material mat;
        int materialOwner;   // the renderer that made its own copy of the material, as `material` does

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return mat; } set { mat = value; materialOwner = 0; } }
        /// <summary>This renderer's own material: a copy of the shared one, made on first use.</summary>
        public Material material
        {
            get
            {
                if (mat != null && materialOwner != GetInstanceID())
                {
                    mat = new Material(mat) { name = mat.name + " (Instance)" };
                    materialOwner = GetInstanceID();
                }
                return mat;
            }
            set { sharedMaterial = value; }
        }

        internal virtual Bounds LocalBounds { get { return default; } }

        /// <summary>The box in the world around what the renderer shows.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 min = local.min, max = local.max;
                var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return world;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        static Material defaultMaterial;

        public SpriteRenderer() { sharedMaterial = defaultMaterial ??= new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }; }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : default; } }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get { Mesh m = GetComponent<MeshFilter>()?.sharedMesh; return m != null ? m.bounds : default; }
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        int meshOwner;

        public Mesh sharedMesh { get { return shared; } set { shared = value; meshOwner = 0; } }
        /// <summary>This object's own mesh: a copy of the shared one (or a new empty one), made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (meshOwner != GetInstanceID())
                {
                    Mesh copy = new Mesh();
                    if (shared != null) { copy.name = shared.name + " Instance"; copy.vertices = shared.vertices; copy.uv = shared.uv; copy.triangles = shared.triangles; }
                    shared = copy;
                    meshOwner = GetInstanceID();
                }
                return shared;
            }
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        // As in the engine, arrays are copied in and out.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); RecalculateBounds(); } }
        public Bounds bounds { get; private set; }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class Font : Object
    {
        public Material material { get; set; } = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" };
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
    }
}
