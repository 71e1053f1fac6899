/*
 * Helpers that run delegates as tasks: fire-and-forget, awaitable, with a follow-up callback, or
 * on the UI thread with an awaitable result.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Services
{
    public static class WorkerService
    {
        /// <summary>
        /// Nothing is returned, so an exception thrown by the action is never observed by the
        /// caller.
        /// </summary>
        public static void RunNewTask(Action action)
        {
            new Task(() =>
            {
                action.Invoke();
            }).Start();
        }

        public static void RunNewTask(Action<object> action)
        {
            new Task(action, TaskCreationOptions.None).Start();
        }

        /// <summary>
        /// The returned task completes when the action returns; for an async lambda, that is at its
        /// first await.
        /// </summary>
        public static Task BeginNewTask(Action action)
        {
            Task task = new Task(() =>
            {
                action.Invoke();
            });
            task.Start();
            return task;
        }

        //New continuation task
        public static Task BeginNewContinuationTask(Action action, Action callback)
        {
            // ContinueWith runs the callback after the action whether it finished or threw; a null
            // callback is skipped.
            return Task.Run(() =>
            {
                action.Invoke();
            }).ContinueWith((t) => callback?.Invoke());
        }


        public static Task BeginInvokeOnMainThreadAsync(Action action)
        {
            // Lets a caller await work queued on the main thread. The task completes after the
            // action runs, or, after logging, faults with the action's exception.
            var tsc = new TaskCompletionSource<object>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action.Invoke();

                    tsc.SetResult(null);
                }
                catch (Exception e)
                {
                    LogService.Log(e.ToString());

                    tsc.SetException(e);
                }
            });
            return tsc.Task;
        }
    }
}
