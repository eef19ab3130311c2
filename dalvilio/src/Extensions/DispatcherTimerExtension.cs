/*
 * Sets the timer's interval, runs the action on every tick and starts the timer.
 */
using System;
using System.Windows.Threading;

namespace dalvilio.Extensions;

public static class DispatcherTimerExtension
{
    public static void EndlessTimer(this DispatcherTimer timer, TimeSpan intervall, Action action)
    {
        timer.Interval = intervall;
        // Each call adds another handler to the same timer.
        timer.Tick += (sender, args) =>
        {
            action();
        };
        timer.Start();
    }
}
