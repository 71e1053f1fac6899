// Part of the stand-in phone: its main (UI) thread. Work posted to it runs one item at a time, and
// awaits that start on it continue on it, as on a phone's UI thread.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Host
{
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly TextWriter errors;
        int pending;
        DateTime lastWork = DateTime.UtcNow;

        public MainLoop(TextWriter errors)
        {
            this.errors = errors;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public void BeginInvoke(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        public override void Post(SendOrPostCallback callback, object state) => BeginInvoke(() => callback(state));

        public override void Send(SendOrPostCallback callback, object state) => Invoke(() => callback(state));

        /// <summary>
        /// Runs the action on the main thread and waits for it.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsMainThread) return function();
            var done = new TaskCompletionSource<T>();
            BeginInvoke(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>
        /// Waits until nothing has run on the main thread for the given time.
        /// </summary>
        public void WaitIdle(TimeSpan quiet)
        {
            while (Volatile.Read(ref pending) > 0 || DateTime.UtcNow - lastWork < quiet)
                Thread.Sleep(20);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // A phone would close the app; the stand-in reports it and goes on.
                    errors.WriteLine("Unhandled exception on the main thread: " + e);
                }
                lastWork = DateTime.UtcNow;
                Interlocked.Decrement(ref pending);
            }
        }
    }
}
