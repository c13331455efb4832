// Stand-in for the Unity engine's Resources: Load reads the game's data from the Resources folder
// beside the program (TextAsset from any file, a ScriptableObject from JSON), gives what the host
// registered under a path (prefabs), and a blank placeholder for art that isn't there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>The Resources folder: beside the program unless the host points elsewhere.</summary>
        public static string Root { get; set; }
        static string RootPath { get { return Root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>The host registers what a project's Resources folder holds as assets (prefabs).</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            lock (loaded)
            {
                if (loaded.TryGetValue((path, systemTypeInstance), out Object cached) && cached) return cached;
                Object result = LoadFile(path, systemTypeInstance);
                if (result != null) loaded[(path, systemTypeInstance)] = result;
                return result;
            }
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            var result = new List<Object>();
            string prefix = path.TrimEnd('/');
            foreach (var pair in registered)
                if ((pair.Key.Equals(prefix, StringComparison.OrdinalIgnoreCase) || pair.Key.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase)) && type.IsInstanceOfType(pair.Value))
                    result.Add(pair.Value);
            string dir = Path.Combine(RootPath, prefix);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string rel = Path.GetRelativePath(RootPath, file).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    Object o = Load(rel, type);
                    if (o != null && !result.Contains(o)) result.Add(o);
                }
            else if (type == typeof(Sprite))
            {
                // A sprite sheet that isn't there: one blank sprite for it.
                result.Add(Load(path, type));
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once and the request is done before it is returned. Unity's
            // request finishes on a later frame.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (loaded)
                foreach (var key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) loaded.Remove(key);
        }
        /// <summary>
        /// This completes at once and drops nothing from the cache, while Unity unloads the assets
        /// that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

        static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string nameOnly = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f).Equals(nameOnly, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        static Object LoadFile(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            bool art = typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite) || type == typeof(Material) || type.Name == "AudioClip" || type.Name == "Font";
            // A missing texture, sprite, material, audio clip or font still gives a blank object
            // named after the path. Unity's Load gives null for a path with no asset.
            if (file == null && !art) return null;

            if (type == typeof(TextAsset) || type == typeof(Object) && file != null && !IsImage(file))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && file != null)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonConvert.PopulateObject(File.ReadAllText(file), so, SerializedFields.Settings);
                so.name = name;
                return so;
            }
            if (type == typeof(Sprite) || type == typeof(Object)) return Sprite.Placeholder(name);
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(2, 2) { name = name };
            if (art)
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            return null;
        }

        static bool IsImage(string file) { string ext = Path.GetExtension(file).ToLowerInvariant(); return ext == ".png" || ext == ".jpg" || ext == ".psd" || ext == ".tga"; }

        internal static void Clear() { lock (loaded) loaded.Clear(); }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>JSON settings that read and write fields the way the engine serializes them:
    /// public fields and [SerializeField] private ones.</summary>
    public static class SerializedFields
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
