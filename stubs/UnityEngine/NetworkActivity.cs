// Part of the engine stand-in's frame loop, not an engine API: the player's network requests to this
// machine's server answer within a frame, so at the end of a frame the loop waits (a little, bounded)
// for the HTTP requests in flight and for the handlers that read their answers. Requests are seen
// through the framework's HTTP diagnostics, so WWW and the game's own HttpWebRequest posts count alike.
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
        static IDisposable subscription = DiagnosticListener.AllListeners.Subscribe(instance);

        // Requests are sent from pool threads; enough of them that none waits in a queue.
        static NetworkActivity() { ThreadPool.SetMinThreads(Math.Max(32, Environment.ProcessorCount), 32); }

        /// <summary>A request made, not sent yet (WWW queues its own): counted until it ends.</summary>
        internal static void Begin() { Interlocked.Increment(ref inFlight); }
        internal static void End() { Interlocked.Decrement(ref inFlight); Volatile.Write(ref lastEndTicks, Stopwatch.GetTimestamp()); }

        /// <summary>Waits while requests are in flight or pool work (a request's next step) is queued, and a moment after the last one ended.</summary>
        internal static void WaitIdle(int maxMilliseconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < maxMilliseconds &&
                   (Volatile.Read(ref inFlight) > 0 || ThreadPool.PendingWorkItemCount > 0 || Stopwatch.GetTimestamp() - Volatile.Read(ref lastEndTicks) < Stopwatch.Frequency / 200))
                Thread.Sleep(1);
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
