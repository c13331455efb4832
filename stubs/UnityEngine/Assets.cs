// Stand-in for the Unity engine's asset types: TextAsset (a data file's text and bytes),
// ScriptableObject (data objects, read from JSON by Resources), and the art types Texture, Texture2D,
// Sprite and Material, which here are blank placeholders of a size but no pixels drawn.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in asm.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            MonoBehaviour.FindMethods(type, "Awake");
            foreach (var m in MonoBehaviour.FindMethods(type, "Awake")) if (m.GetParameters().Length == 0) m.Invoke(so, null);
            foreach (var m in MonoBehaviour.FindMethods(type, "OnEnable")) if (m.GetParameters().Length == 0) m.Invoke(so, null);
            return so;
        }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; } = 1;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            if (mipChain) mipmapCount = 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2));
            pixels = new Color[Math.Max(0, width * height)];
        }

        /// <summary>
        /// Builds a new 4×4 texture on every read; Unity returns one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.black)); return t; } }
        static Color[] Fill(int n, Color c) { var a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

        /// <summary>
        /// Out-of-range coordinates are always clamped here; Unity clamps or repeats them by
        /// wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        // Each mip level halves the size; level 0 is the texture itself.
        public Color[] GetPixels(int miplevel) { return (Color[])Mip(miplevel).Clone(); }
        public void SetPixels(Color[] colors, int miplevel) { Color[] level = Mip(miplevel); Array.Copy(colors, level, Math.Min(colors.Length, level.Length)); }
        Color[] Mip(int level)
        {
            if (level == 0) return pixels;
            if (level < 0 || level >= mipmapCount) throw new ArgumentException("Invalid mip level");
            mips ??= new Color[mipmapCount][];
            return mips[level] ??= new Color[Math.Max(1, width >> level) * Math.Max(1, height >> level)];
        }
        Color[][] mips;
        /// <summary>
        /// Empty; in Unity, Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
        // Image bytes are taken as the texture's content; their pixels are not decoded (no art here).
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>
        /// Always an empty array, unlike Unity, which returns the PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            Sprite s = Create(texture, rect, pivot, pixelsPerUnit);
            s.border = border;
            return s;
        }

        /// <summary>The blank sprite that stands for art that isn't in the project.</summary>
        public static Sprite Placeholder(string name)
        {
            Sprite s = Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here; Unity returns null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; foreach (var p in source.properties) properties[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInt(string name, int value) { properties[name] = value; }
        public int GetInt(string name) { return properties.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; properties[name] = value; }
        public Color GetColor(string name) { return name == "_Color" ? color : properties.TryGetValue(name, out object v) && v is Color c ? c : Color.clear; }
        public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; properties[name] = value; }
        public Texture GetTexture(string name) { return name == "_MainTex" ? mainTexture : properties.TryGetValue(name, out object v) ? v as Texture : null; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetVector(int nameID, Vector4 value) { properties["#" + nameID] = value; }
        /// <summary>
        /// Other names count only once set here, while Unity asks the shader.
        /// </summary>
        public bool HasProperty(string name) { return properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
    }
}
