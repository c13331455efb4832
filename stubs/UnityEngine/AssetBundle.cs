// Stand-in for the Unity engine's AssetBundle and Caching. A bundle here is what the server sends: a zip
// archive of asset files, or a JSON list of asset names. LoadAsset makes each asset once: a TextAsset from
// a text file, a ScriptableObject from an ".asset" JSON file (its "m_Script" names the class), blank
// Sprite/Texture2D placeholders for images, and for prefabs the GameObject the host registered through
// Resources.Register under the asset's name. Downloaded bundles are cached under
// Application.persistentDataPath by URL and version (WWW.LoadFromCacheOrDownload).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready { get { return true; } }

        static string FolderFor(string url)
        {
            return Path.Combine(Application.persistentDataPath, "AssetBundleCache", Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))));
        }
        internal static byte[] Read(string url, int version)
        {
            string file = Path.Combine(FolderFor(url), version.ToString());
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
        // Only the newest version of a URL is kept.
        internal static void Store(string url, int version, byte[] data)
        {
            string folder = FolderFor(url);
            // Keeps one version per URL; Unity's cache can hold several versions of the same
            // bundle.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, version.ToString()), data);
        }
    }

    public class AssetBundle : Object
    {
        readonly List<(string path, byte[] data)> entries = new List<(string, byte[])>();
        readonly Dictionary<(string, Type), Object> made = new Dictionary<(string, Type), Object>();
        bool unloaded;

        internal static AssetBundle FromBytes(string name, byte[] bytes)
        {
            var bundle = new AssetBundle { name = name };
            try
            {
                if (bytes.Length > 3 && bytes[0] == 'P' && bytes[1] == 'K')
                    using (var zip = new ZipArchive(new MemoryStream(bytes)))
                        foreach (ZipArchiveEntry e in zip.Entries.Where(e => !e.FullName.EndsWith("/")))
                            using (var s = e.Open())
                            using (var m = new MemoryStream()) { s.CopyTo(m); bundle.entries.Add((e.FullName, m.ToArray())); }
                else
                    foreach (string n in JsonConvert.DeserializeObject<string[]>(Encoding.UTF8.GetString(bytes))) bundle.entries.Add((n, null));
            }
            catch (Exception e) when (e is InvalidDataException || e is JsonException)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded: the data is not a bundle (" + e.Message + ")");
                return null;
            }
            return bundle;
        }

        public string[] GetAllAssetNames() { return entries.Select(e => e.path.ToLowerInvariant()).ToArray(); }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!Usable()) return null;
            foreach (var e in entries)
                if (e.path.Equals(name, StringComparison.OrdinalIgnoreCase) || Path.GetFileNameWithoutExtension(e.path).Equals(name, StringComparison.OrdinalIgnoreCase))
                    return Make(e.path, e.data, typeof(T)) as T;
            return null;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            if (!Usable()) return new T[0];
            return entries.Select(e => Make(e.path, e.data, typeof(T)) as T).Where(a => a != null).ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in made.Values) if (o != null) Destroy(o);
            made.Clear();
            unloaded = true;
        }

        bool Usable()
        {
            if (unloaded) Debug.LogError("AssetBundle '" + name + "' has been unloaded.");
            return !unloaded;
        }

        Object Make(string path, byte[] data, Type type)
        {
            if (made.TryGetValue((path, type), out Object done)) return done;
            string assetName = Path.GetFileNameWithoutExtension(path), ext = Path.GetExtension(path).ToLowerInvariant();
            Object asset = null;
            if (ext == ".prefab" || ext == "")
            {
                // The host's prefab; not the bundle's to make or unload.
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object)) return Resources.Load(assetName, type);
                return null;
            }
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".psd" || ext == ".tga")
            {
                // Images give a blank 64×64 sprite or 2×2 texture whatever the file holds; Unity
                // decodes the image.
                if (type == typeof(Sprite) || type == typeof(Object)) asset = Sprite.Placeholder(assetName);
                else if (type.IsAssignableFrom(typeof(Texture2D))) asset = new Texture2D(2, 2) { name = assetName };
            }
            else if (ext == ".asset")
            {
                if (data != null && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    string json = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
                    string script = (string)JObject.Parse(json)["m_Script"];
                    if (script == null || script == type.Name || script == type.FullName)
                    {
                        ScriptableObject so = ScriptableObject.CreateInstance(type);
                        JsonConvert.PopulateObject(json, so, SerializedFields.Settings);
                        asset = so;
                    }
                }
            }
            else if (type == typeof(TextAsset) || type == typeof(Object))
                asset = new TextAsset(data ?? new byte[0]);
            if (asset != null) { asset.name = assetName; made[(path, type)] = asset; }
            return asset;
        }
    }
}
