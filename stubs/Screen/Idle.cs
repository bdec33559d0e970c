// Stands in for the phone's display refresh: waits until the app is idle, i.e. the main thread has
// nothing to run, no HTTP request is in flight (counted through the "HttpHandlerDiagnosticListener"
// DiagnosticListener), no thread-pool work is queued, and all has been quiet for a moment. A timer
// that appeared since the last idle point (such as Home's Task.Delay before its pop-up) is waited
// for, up to a few seconds. Once idle, the garbage collector runs, as it would on an idle phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.OS;

namespace Screen
{
    static class Idle
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        static readonly TimeSpan TimerGrace = TimeSpan.FromSeconds(3);
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(60);
        static readonly object gate = new object();
        static int httpInFlight;
        static long baselineTimers = -1;
        static bool listening;

        /// <summary>HTTP requests sent and not yet answered.</summary>
        public static int HttpInFlight => Volatile.Read(ref httpInFlight);

        public static void Listen()
        {
            lock (gate)
            {
                if (listening) return;
                listening = true;
            }
            DiagnosticListener.AllListeners.Subscribe(new ListenerObserver());
            if (baselineTimers < 0) baselineTimers = Timer.ActiveCount;
        }

        /// <summary>Returns once the app is idle (or after a minute, whatever it does).</summary>
        public static void Wait()
        {
            var looper = Looper.MainLooper;
            var started = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (started.Elapsed < Limit)
            {
                Thread.Sleep(10);
                // Running pool threads are not counted: the app may block one for good (a
                // login page's semaphore), and a test host keeps its own busy.
                bool busy = !looper.IsIdle || HttpInFlight > 0 || ThreadPool.PendingWorkItemCount > 0;
                if (busy || looper.SinceLastActivity < Quiet)
                {
                    quiet.Restart();
                    continue;
                }
                if (quiet.Elapsed < Quiet) continue;
                if (Timer.ActiveCount <= baselineTimers || quiet.Elapsed >= TimerGrace) break;
            }
            baselineTimers = Timer.ActiveCount;
            // The device's garbage collector runs while the app is idle, so pages left behind
            // (and their weak MessagingCenter subscriptions) go away at a known point.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        sealed class ListenerObserver : IObserver<DiagnosticListener>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new HttpObserver(), name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }

        sealed class HttpObserver : IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref httpInFlight);
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref httpInFlight);
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }
    }
}
