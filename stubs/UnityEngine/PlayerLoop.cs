// Stand-in for the Unity player's frame loop, on a simulated clock that the host drives: each frame
// advances Time by a fixed step, finishes scene loads, calls Start, FixedUpdate, Update, due Invokes,
// coroutines, LateUpdate, end-of-frame coroutines, and then destroys what was destroyed in the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();

        /// <summary>The simulated length of one frame, in seconds.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;
        /// <summary>Set by Application.Quit; the host stops running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action<Scene> builder) { SceneManager.Register(name, builder); }

        internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }

        public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) RunFrame(); }

        public static void RunFrame()
        {
            NetworkActivity.Watch();
            Time.Advance(FrameTime);
            SceneManager.Pump();
            // As the player does when the application starts: the first scene's scripts hear that
            // it has focus and is not paused, before their Start.
            if (Time.frameCount == 1)
            {
                BroadcastAll("OnApplicationFocus", true);
                BroadcastAll("OnApplicationPause", false);
            }
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour mb in live)
                if (!mb.destroyed && !mb.started && mb.onEnabledState && mb.gameObjectRef.lastActive) mb.RunStart();
            Call(live, "FixedUpdate");
            Call(live, "Update");
            RunInvokes();
            RunCoroutines(false);
            Call(live, "LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            NetworkActivity.WaitIdle(60000);
            Input.EndFrame();
        }

        static void Call(MonoBehaviour[] live, string message)
        {
            foreach (MonoBehaviour mb in live)
                if (!mb.destroyed && mb.started && mb.onEnabledState && mb.gameObjectRef.lastActive && MonoBehaviour.FindMethods(mb.GetType(), message).Length > 0)
                    mb.CallMessage(message, null);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.coroutines.Count == 0) continue;
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (co.IsReady(endOfFrame)) co.Step();
            }
        }

        // ---- Invoke --------------------------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(e => e.target == (object)target && (method == null || e.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.Where(e => e.at <= Time.time).OrderBy(e => e.at).ToArray())
            {
                if (e.target.destroyed) { invokes.Remove(e); continue; }
                if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
                if (!e.target.CallMessage(e.method, null, true))
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- Destroy -------------------------------------------------------------------------
        internal static void QueueDestroy(Object obj) { destroyQueue.Add((obj, 0f)); }
        internal static void QueueDestroyAt(Object obj, float at) { destroyQueue.Add((obj, at)); }
        static void RunDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) if (!d.obj.destroyed) d.obj.DestroyNow();
        }

        // ---- messages to every script --------------------------------------------------------
        /// <summary>Sends a message to every live script (OnApplicationPause, OnApplicationQuit...).</summary>
        public static void BroadcastAll(string message, object value = null)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObjectRef.lastActive) mb.CallMessage(message, value);
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            // As the player does when the application is left: focus goes, it is paused, then it quits.
            BroadcastAll("OnApplicationFocus", false);
            BroadcastAll("OnApplicationPause", true);
            BroadcastAll("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Every open scene, the DontDestroyOnLoad one last: what the host's tree shows.</summary>
        public static Scene[] OpenScenes() { return SceneManager.LoadedScenes().Select(s => new Scene(s)).ToArray(); }

        /// <summary>
        /// A prefab: a GameObject in no scene. Its scripts don't run until Instantiate puts a copy in one.
        /// </summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(name, (SceneData)null); }

        /// <summary>Clears every scene, script, timer and the clock: a new start of the player.</summary>
        public static void Reset()
        {
            SceneManager.UnloadAll();
            behaviours.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Time.Reset();
            QuitRequested = false;
            NetworkActivity.Watch();
        }
    }
}
