using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace dalvilio
{
    /// <summary>
    /// Runs work in the background or on the UI thread. Init hands in the UI scheduler; without
    /// it (console programs) UI work runs on the thread pool.
    /// </summary>
    public static class ThreadManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static TaskScheduler _uiScheduler;

        private static TaskScheduler UiScheduler
        {
            get { return _uiScheduler ?? TaskScheduler.Default; }
        }

        public static void Init(TaskScheduler uiScheduler)
        {
            _uiScheduler = uiScheduler;
        }

        public static Task OnUi(Action action)
        {
            return Task.Factory.StartNew(() => Run(action), CancellationToken.None, TaskCreationOptions.None, UiScheduler);
        }

        public static Task Execute(Action action)
        {
            return Task.Factory.StartNew(() => Run(action), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Runs action on the UI thread once task has completed; a faulted or cancelled task is
        /// logged and action is skipped.
        /// </summary>
        public static Task ContinueOnUi(this Task task, Action action)
        {
            return task.ContinueWith(t =>
            {
                if (Succeeded(t)) Run(action);
            }, CancellationToken.None, TaskContinuationOptions.None, UiScheduler);
        }

        public static Task ContinueOnUi<T>(this Task<T> task, Action<T> action)
        {
            return task.ContinueWith(t =>
            {
                if (Succeeded(t)) Run(() => action(t.Result));
            }, CancellationToken.None, TaskContinuationOptions.None, UiScheduler);
        }

        public static Thread StartThread(Action action, string name)
        {
            var thread = new Thread(() => Run(action)) { Name = name, IsBackground = true };
            thread.Start();
            return thread;
        }

        private static bool Succeeded(Task task)
        {
            if (task.IsFaulted)
            {
                ClassLogger.Error(task.Exception, "Task fehlgeschlagen");
                return false;
            }
            return !task.IsCanceled;
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
    }
}
