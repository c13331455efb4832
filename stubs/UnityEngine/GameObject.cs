// Stand-in for the Unity engine's GameObject: a named node that holds components, a Transform first,
// is active or not, and lives in a scene (or in none: a prefab that the host made).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneRef;
        bool activeSelfFlag = true;
        internal bool lastActive;   // activeInHierarchy as the callbacks last saw it

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManager.ActiveSceneRef) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            var t = new Transform();
            t.gameObjectRef = this;
            components.Add(t);
            sceneRef = scene;
            scene?.roots.Add(this);
            lastActive = IsLive;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public Scene scene { get { return new Scene(sceneRef); } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        internal bool IsLive { get { return !destroyed && sceneRef != null && sceneRef.isLoaded && !sceneRef.isBuilding && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Refresh();
        }

        // ---- components ----------------------------------------------------------------------
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform.GetType() == type ? transform : transform.ReplaceWith(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            if (lastActive && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectChildren(type, includeInactive, found);
            return found.ToArray();
        }
        void CollectChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children.ToArray()) child.gameObject.CollectChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T GetComponentInParent<T>(bool includeInactive) { return GetComponentsInParent<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }

        public bool CompareTag(string other) { return tag == other; }

        // ---- messages ------------------------------------------------------------------------
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // A message reaches no inactive object.
            if (activeInHierarchy)
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                    received |= mb.CallMessage(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // options is ignored here: each level is sent DontRequireReceiver, so this never logs.
            // Unity logs an error with RequireReceiver when no object on the way up receives the
            // message.
            for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Every level, children included, ends in DontRequireReceiver, so with RequireReceiver
            // this never logs. Unity logs an error when nothing in the hierarchy receives the
            // message.
            foreach (Transform t in transform.children.ToArray()) t.gameObject.BroadcastMessage(methodName, parameter, options);
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        // ---- finding -------------------------------------------------------------------------
        internal static IEnumerable<GameObject> AllInScenes()
        {
            foreach (SceneData scene in SceneManager.LoadedScenes())
                foreach (GameObject root in scene.roots.ToArray())
                    foreach (GameObject go in root.SelfAndDescendants())
                        if (!go.destroyed) yield return go;
        }
        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        // "a/b/c" is a path from a root; a plain name is searched anywhere. Only active objects.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (SceneData scene in SceneManager.LoadedScenes())
                    foreach (GameObject root in scene.roots.ToArray())
                        if (root.name == parts[0] && root.activeInHierarchy)
                        {
                            Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                        }
                return null;
            }
            return AllInScenes().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// An undefined tag gives an empty result in this stub; Unity throws for a tag not defined
        /// in the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return AllInScenes().Where(go => go.tag == tag && go.activeInHierarchy).ToArray(); }

        /// <summary>
        /// This stub only names the object after the type. Unity also adds a mesh, a renderer and a
        /// matching collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }

        // ---- life cycle ----------------------------------------------------------------------
        // Brings every object under this one in line with its activeInHierarchy: Awake and OnEnable
        // for those that became active, OnDisable for those that stopped.
        internal void Refresh()
        {
            bool now = IsLive;
            if (now != lastActive)
            {
                lastActive = now;
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (now) mb.Activate(); else mb.Deactivate();
                    }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        internal void MoveToScene(SceneData scene)
        {
            if (transform.parent == null && sceneRef != scene)
            {
                sceneRef?.roots.Remove(this);
                scene?.roots.Add(this);
            }
            foreach (GameObject go in SelfAndDescendants()) go.sceneRef = scene;
            Refresh();
        }

        internal void AttachToScene(SceneData scene) { if (transform.parent == null) MoveToScene(scene); else Refresh(); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            transform.destroyed = true;
            destroyed = true;
            transform.DetachFromParent();
            sceneRef?.roots.Remove(this);
        }

        // ---- Instantiate support -------------------------------------------------------------
        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, (SceneData)null) { tag = tag, layer = layer };
            copy.activeSelfFlag = activeSelfFlag;
            map[this] = copy;
            if (transform.GetType() != typeof(Transform)) copy.transform.ReplaceWith(transform.GetType());
            map[transform] = copy.transform;
            copy.transform.CopyLocal(transform);
            foreach (Component c in components.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectRef = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                if (child.destroyed) continue;
                GameObject cg = child.gameObject.CloneHierarchy(map);
                cg.transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        internal void CopyFieldsInto(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (!(pair.Key is Component source) || source is Transform) continue;
                foreach (var f in CopiedFields(source.GetType()))
                    f.SetValue(pair.Value, CopyValue(f.GetValue(source), map, 0));
                if (source is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
            }
        }
    }
}
