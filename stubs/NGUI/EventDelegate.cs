// Stand-in for NGUI's EventDelegate: one callback in a list such as a button's onClick or a tween's
// onFinished, run by Execute. It is made from a delegate, or from a target script and a method name
// that is looked up by reflection when it runs (with the object the prefab hands it as its parameter). Instantiate deep-copies it ([Serializable]), so a copied
// button calls the copied script: a delegate on a script method is kept as target and name for that.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    MonoBehaviour mTarget;
    string mMethodName;
    UnityEngine.Object mParameter; // the object the prefab hands the method (its first parameter), if any
    [NonSerialized] Action mCallback;

    EventDelegate() { }
    public EventDelegate(Action call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour mb) { mTarget = mb; mMethodName = call.Method.Name; }
    }
    public EventDelegate(MonoBehaviour target, string methodName, UnityEngine.Object parameter = null) { mTarget = target; mMethodName = methodName; mParameter = parameter; }

    bool Execute()
    {
        // A delegate whose script was destroyed is skipped, as is an empty one.
        if (!ReferenceEquals(mTarget, null) && mTarget == null) return false;
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo method = null;
        for (Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == mMethodName) { method = m; break; }
        if (method == null) { Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName); return false; }
        // Parameters that nothing set get their type's default value.
        ParameterInfo[] ps = method.GetParameters();
        var args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++) args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
        if (ps.Length > 0 && mParameter != null) args[0] = mParameter;
        try { method.Invoke(mTarget, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        return true;
    }

    /// <summary>Runs every delegate of the list, on a copy of it so that a callback may change the list.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d?.Execute();
    }

    /// <summary>Adds a delegate for the callback unless the list already has one for it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Action callback)
    {
        foreach (EventDelegate d in list)
            if (d != null && d.mCallback != null && d.mCallback.Equals(callback)) return d;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }
}
