using System;
using System.Windows.Threading;
using NLog;

namespace dalvilio.Objects
{
    /// <summary>
    /// Waits without blocking the dispatcher of the calling (UI) thread.
    /// </summary>
    public static class WaiterNonBlocking
    {
        /// <summary>
        /// The logger instance
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Pumps the dispatcher of the calling thread until it is shut down.
        /// </summary>
        public static void Run()
        {
            ClassLogger.Info("Dispatcher läuft");
            Dispatcher.Run();
        }

        /// <summary>
        /// Processes all dispatcher work queued so far on the calling thread, then returns.
        /// </summary>
        public static void DoEvents()
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                // Background priority runs after every waiting item of higher priority.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(state =>
                    {
                        ((DispatcherFrame)state).Continue = false;
                        return null;
                    }), frame);
                Dispatcher.PushFrame(frame);
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }
    }
}
