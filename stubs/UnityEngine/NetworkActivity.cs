// Part of the engine stand-in's frame loop, not an engine API: the player's network requests to this
// machine's server answer within a frame, so at the end of a frame the loop waits (bounded only by a
// minute, so that a busy machine's answers still come in the same frame) for the HTTP requests in
// flight and for the handlers that read their answers. Requests are seen through the framework's HTTP
// diagnostics, so WWW and the game's own HttpWebRequest posts count alike.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    internal sealed class NetworkActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static readonly NetworkActivity instance = new NetworkActivity();
        static int inFlight;
        static long lastEndTicks;
        static IDisposable subscription;

        // Requests are sent from pool threads; enough of them that none waits in a queue.
        static NetworkActivity() { ThreadPool.SetMinThreads(Math.Max(32, Environment.ProcessorCount), 32); }

        /// <summary>A request made, not sent yet (WWW queues its own): counted until it ends.</summary>
        internal static void Begin() { Interlocked.Increment(ref inFlight); }
        internal static void End() { Interlocked.Decrement(ref inFlight); Volatile.Write(ref lastEndTicks, Stopwatch.GetTimestamp()); }

        /// <summary>Waits while requests are in flight or pool work (a request's next step) is queued or running, and a moment after the last one ended.</summary>
        internal static void WaitIdle(int maxMilliseconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < maxMilliseconds &&
                   (Volatile.Read(ref inFlight) > 0 || ThreadPool.PendingWorkItemCount > 0 || Volatile.Read(ref poolWork) > 0 || Stopwatch.GetTimestamp() - Volatile.Read(ref lastEndTicks) < Stopwatch.Frequency / 200))
                Thread.Sleep(1);
        }

        // Pool threads now running work that the frame's thread started (a request's next step under way):
        // the frame's thread marks its context, which flows to the work it starts.
        static int poolWork;
        static readonly AsyncLocal<object> frameWork = new AsyncLocal<object>(c =>
        {
            if (c.ThreadContextChanged && Thread.CurrentThread.IsThreadPoolThread && (c.PreviousValue == null) != (c.CurrentValue == null))
                Interlocked.Add(ref poolWork, c.CurrentValue == null ? -1 : 1);
        });

        /// <summary>Sees the requests the calling thread makes from now on, the first one too, and the pool work they start.</summary>
        internal static void Watch()
        {
            subscription = subscription ?? DiagnosticListener.AllListeners.Subscribe(instance);
            if (frameWork.Value == null) frameWork.Value = instance;
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Begin();
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") End();
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
