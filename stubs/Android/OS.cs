// Stands in for Android.OS (Mono.Android): Bundle, Build.VERSION, BuildVersionCodes and the main
// thread's Looper, which runs the app's UI work one item at a time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    /// <summary>A map of string extras, in the order they were put.</summary>
    public class Bundle
    {
        readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        public ICollection<string> KeySet()
        {
            var keys = new List<string>();
            foreach (var item in items) keys.Add(item.Key);
            return keys;
        }

        public string GetString(string key)
        {
            foreach (var item in items)
                if (item.Key == key) return item.Value;
            return null;
        }

        public void PutString(string key, string value)
        {
            items.RemoveAll(i => i.Key == key);
            items.Add(new KeyValuePair<string, string>(key, value));
        }

        public bool IsEmpty => items.Count == 0;
    }

    public enum BuildVersionCodes
    {
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The device runs Android 10.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    /// <summary>
    /// The main (UI) thread: one thread taking work items from a queue, with a
    /// SynchronizationContext so that an await started on it resumes on it. An exception that
    /// escapes a work item is printed as "[crash] ..." and the thread goes on.
    /// </summary>
    public sealed class Looper
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper("main"));

        public static Looper MainLooper => main.Value;

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        bool running;
        long lastActivity = Stopwatch.GetTimestamp();

        /// <summary>Raised on this thread after each work item (the platform's drawing pass).</summary>
        public event Action ItemDone;

        Looper(string name)
        {
            thread = new Thread(Loop) { Name = name, IsBackground = true };
            thread.Start();
        }

        public Thread Thread => thread;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        /// <summary>True while no work item runs or waits.</summary>
        public bool IsIdle
        {
            get { lock (gate) return queue.Count == 0 && !running; }
        }

        /// <summary>Time since the last work item ended.</summary>
        public TimeSpan SinceLastActivity
        {
            get
            {
                lock (gate)
                    return Stopwatch.GetElapsedTime(lastActivity);
            }
        }

        public void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.Pulse(gate);
            }
        }

        /// <summary>Runs the function on this thread and waits for it; exceptions reach the caller.</summary>
        public T Send<T>(Func<T> function)
        {
            if (IsCurrentThread) return function();
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public void Send(Action action)
        {
            Send<object>(() => { action(); return null; });
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action action;
                lock (gate)
                {
                    while (queue.Count == 0) Monitor.Wait(gate);
                    action = queue.Dequeue();
                    running = true;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Device.Print("[crash] " + e);
                }
                action = null;
                try
                {
                    ItemDone?.Invoke();
                }
                catch (Exception e)
                {
                    Device.Print("[crash] " + e);
                }
                lock (gate)
                {
                    running = false;
                    lastActivity = Stopwatch.GetTimestamp();
                }
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => looper.Send(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
