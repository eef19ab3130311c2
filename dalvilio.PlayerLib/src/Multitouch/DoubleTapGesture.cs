using System;
using System.Windows;

namespace dalvilio.PlayerLib.Multitouch {
    /// <summary>
    /// Two taps within TapTime and MaxDelta of each other make a double tap. A tap that starts a
    /// new gesture raises ResetTap.
    /// </summary>
    public class DoubleTapGesture {
        public event EventHandler DoubleTapOccured;
        public event EventHandler ResetTap;

        public double MaxDelta { get; set; } = 40;

        public TimeSpan TapTime { get; set; } = TimeSpan.FromMilliseconds(500);

        private Point? _lastTap;
        private DateTime _lastTapTime = DateTime.MinValue;

        public void Click(Point position) {
            DateTime now = DateTime.Now;
            if (_lastTap.HasValue && now - _lastTapTime <= TapTime && (position - _lastTap.Value).Length <= MaxDelta) {
                _lastTap = null;
                DoubleTapOccured?.Invoke(this, EventArgs.Empty);
                return;
            }

            _lastTap = position;
            _lastTapTime = now;
            ResetTap?.Invoke(this, EventArgs.Empty);
        }
    }
}
