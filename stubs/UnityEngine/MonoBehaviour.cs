// Stand-in for the Unity engine's MonoBehaviour: the script life cycle (Awake, OnEnable, Start before
// the first Update, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabledState, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        // ---- life cycle (called by GameObject.Refresh and the PlayerLoop) ---------------------
        internal void Activate()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                PlayerLoop.Register(this);
                CallMessage("Awake", null);
                if (destroyed || gameObjectRef == null || !gameObjectRef.lastActive) return;
            }
            if (enabledFlag && !onEnabledState)
            {
                onEnabledState = true;
                CallMessage("OnEnable", null);
            }
        }

        internal void DisableOnly()
        {
            if (!onEnabledState) return;
            onEnabledState = false;
            CallMessage("OnDisable", null);
        }

        internal void Deactivate(bool destroying = false)
        {
            DisableOnly();
            StopAllCoroutines();
            if (destroying && awoken) CallMessage("OnDestroy", null);
        }

        internal void RunStart()
        {
            started = true;
            object result = CallMessageResult("Start", null, out bool _);
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        // ---- coroutines ----------------------------------------------------------------------
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObjectRef == null || !gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = CallMessageResult(methodName, value, out bool found);
            if (!found) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var co = result is IEnumerator e ? StartCoroutine(e) : null;
            if (co != null) co.methodName = methodName;
            return co;
        }
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.Root == routine) co.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) co.Stop();
        }

        // ---- Invoke --------------------------------------------------------------------------
        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }

        // ---- messages by name ----------------------------------------------------------------
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && list.TrueForAll(o => o.GetBaseDefinition() != m.GetBaseDefinition()))
                            list.Add(m);
                return methodCache[(type, name)] = list.ToArray();
            }
        }

        internal bool CallMessage(string methodName, object value, bool noParameters = false)
        {
            CallMessageResult(methodName, value, out bool found, noParameters);
            return found;
        }

        // Calls the method of that name with the value, or with no argument where it takes none (with
        // noParameters, as Invoke does, only one that takes none).
        // An exception in the game's code is logged and the caller goes on, as in the engine.
        internal object CallMessageResult(string methodName, object value, out bool found, bool noParameters = false)
        {
            found = false;
            MethodInfo[] methods = FindMethods(GetType(), methodName);
            MethodInfo pick = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && !noParameters && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return null;
            found = true;
            try
            {
                return pick.Invoke(this, pick.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
                return null;
            }
        }
    }
}
