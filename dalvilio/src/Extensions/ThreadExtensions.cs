/*
 * Empties a ConcurrentQueue by dequeuing items one at a time, optionally stopping once a time
 * limit has passed.
 */
using System;
using System.Collections.Concurrent;

namespace dalvilio.Extensions
{
    public static class ThreadExtensions
    {
        public static void Clear<T>(this ConcurrentQueue<T> queue, TimeSpan timeout)
        {
            DateTime start = DateTime.Now;
            while (queue.TryDequeue(out T result))
            {
                // The clock is checked only after each dequeue, so even a zero timeout removes one
                // item, and items added meanwhile are drained too.
                if (DateTime.Now - start >= timeout) return;
            }
        }

        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            // Elapsed time never reaches TimeSpan.MaxValue, so this runs until the queue is found
            // empty.
            queue.Clear(TimeSpan.MaxValue);
        }
    }
}
