using System;
using System.Collections.Generic;
using NLog;

namespace dalvilio.Objects
{
    /// <summary>
    /// Holds handlers that each run once, on the next event passed to <see cref="Handle"/>.
    /// </summary>
    /// <typeparam name="TEventArgs">The event args of the event</typeparam>
    public class OneShotHandlerQueue<TEventArgs>
    {
        /// <summary>
        /// The logger instance
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The waiting handlers
        /// </summary>
        private readonly Queue<EventHandler<TEventArgs>> _handlers = new Queue<EventHandler<TEventArgs>>();

        /// <summary>
        /// Adds a handler for the next event
        /// </summary>
        /// <param name="handler">the handler</param>
        public void Add(EventHandler<TEventArgs> handler)
        {
            lock (_handlers)
                _handlers.Enqueue(handler);
        }

        /// <summary>
        /// Event handler: runs and removes every handler added so far
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="args">the event args</param>
        public void Handle(object sender, TEventArgs args)
        {
            EventHandler<TEventArgs>[] handlers;
            lock (_handlers)
            {
                handlers = _handlers.ToArray();
                _handlers.Clear();
            }
            foreach (EventHandler<TEventArgs> handler in handlers)
            {
                try
                {
                    handler(sender, args);
                }
                catch (Exception e)
                {
                    ClassLogger.Warn(e);
                }
            }
        }
    }
}
