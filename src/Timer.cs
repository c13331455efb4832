/*
 * Adds up frame time in Update and raises a tick about once per second, calling OnTick, then
 * TimerCallback.TimerTick, then OnTickAlways. On each scene load it removes every OnTick
 * subscriber whose target is not a UnixTime and then re-initializes TimerCallback. OnTickAlways
 * subscribers are kept across loads.
 */
using System;
using UnityEngine;

public class Timer : MonoBehaviour
{
    public static event timerDelegate OnTick;
    public static event timerDelegate OnTickAlways;

    public delegate void timerDelegate();

    private float time;

    public void Awake()
    {
        LoadManager.SceneLoad += LoadManagerOnSceneLoad;
    }

    private bool CheckForDestroy(Type targetType)
    {
       // UnixTime targets are the only OnTick subscribers kept across scene loads.
       if (targetType == typeof(UnixTime))
            return false;
        else
            return true;
    }

    private void Unsubscribe(Delegate del)
    {
        Type tt = del.Target.GetType();

        var destroy = CheckForDestroy(tt);
        if (destroy)
            OnTick -= del as timerDelegate;
    }

    private void LoadManagerOnSceneLoad()
    {
        if (OnTick == null)
            return;
        // The invocation list is taken as a snapshot, so removing handlers inside the loop is
        // allowed.
        var listDell = OnTick.GetInvocationList();
        foreach (var item in listDell)
        {
            Unsubscribe(item);
        }
       
       TimerCallback.Instance.InitTimer();
    }

    private void OnTickHandler()
    {
        if (OnTick != null)
            OnTick();
        TimerCallback.Instance.TimerTick();
        if (OnTickAlways != null)
            OnTickAlways();
    }

    public void Update()
    {
        time += Time.deltaTime;

        if (time < 1)
            return;
        // Subtracting 1 instead of resetting keeps the remainder, so 1.3 becomes 0.3. A frame
        // longer than two seconds still fires only one tick and carries the rest forward.
        time--;

        OnTickHandler();
    }
}
