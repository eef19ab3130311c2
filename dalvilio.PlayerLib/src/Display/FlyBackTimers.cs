/*
 * Runs two independent one-shot countdowns on the dispatcher thread, one for touch and one for
 * full screen. Each Start method restarts its timer with the currently configured interval and
 * raises a Started event carrying that interval. When the interval elapses, the Tick handler stops
 * the timer and raises the matching Ended event. The Stop methods cancel a countdown without
 * raising any event.
 */
using System;
using System.Windows.Threading;

namespace dalvilio.PlayerLib.Display
{
    public class FlyBackTimers
    {
        public delegate void FlybackTouchStartedHandler(object sender, TimeSpan args);
        public delegate void FlyBackTouchEndedHandler(object sender);

        public delegate void FlyBackFullScreenStartedHandler(object sender, TimeSpan args);
        public delegate void FlyBackFullScreenEndedHandler(object sender);

        public event FlyBackFullScreenStartedHandler FlybackFullScreenStarted;
        public event FlybackTouchStartedHandler FlybackTouchStarted;

        public event FlyBackFullScreenEndedHandler FlyBackFullScreenEnded;
        public event FlyBackTouchEndedHandler FlyBackTouchEnded;

        /// <summary>
        /// Defaults to zero and is read only when StartFlyBackTouch runs, so a change during a
        /// running countdown applies from the next start.
        /// </summary>
        public TimeSpan TouchFlybackTime
        {
            get;
            set;
        } = TimeSpan.Zero;

        public TimeSpan FullScreenFlybackTime
        {
            get;
            set;
        } = TimeSpan.Zero;

        private readonly DispatcherTimer _timerFullScreen = new DispatcherTimer(DispatcherPriority.Normal);
        private readonly DispatcherTimer _timerTouch = new DispatcherTimer(DispatcherPriority.Normal);

        public FlyBackTimers()
        {
            // Stopping inside Tick makes each start fire once; otherwise DispatcherTimer would
            // repeat and raise Ended every interval.
            _timerFullScreen.Tick += ( sender, args ) =>
            {
                 _timerFullScreen.Stop();
                FlyBackFullScreenEnded?.Invoke(this);
            };

            _timerTouch.Tick += ( sender, args ) =>
            {
                _timerTouch.Stop();
                FlyBackTouchEnded?.Invoke(this);
            };
        }

        public FlyBackTimers( TimeSpan touch, TimeSpan fullscreen ) : this()
        {
            TouchFlybackTime = touch;
            FullScreenFlybackTime = fullscreen;
        }

        public void StartFlyBackFullScreen()
        {
            // Stopping first makes a repeated call restart the countdown from the full interval.
            if( _timerFullScreen.IsEnabled )
            {
                _timerFullScreen.Stop();
            }
            _timerFullScreen.Interval = FullScreenFlybackTime;
            _timerFullScreen.Start();
            FlybackFullScreenStarted?.Invoke(this, _timerFullScreen.Interval);
        }

        public void StartFlyBackTouch()
        {

            if( _timerTouch.IsEnabled )
            {
                _timerTouch.Stop();
            }
            _timerTouch.Interval = TouchFlybackTime;
            _timerTouch.Start();
            FlybackTouchStarted?.Invoke(this, _timerTouch.Interval);
        }

        /// <summary>
        /// Cancels silently: FlyBackFullScreenEnded is not raised.
        /// </summary>
        public void StopFlyBackFullScreen()
        {
            _timerFullScreen.Stop();
        }

        public void StopFlyBackTouch()
        {
            _timerTouch.Stop();
        }
    }
}
