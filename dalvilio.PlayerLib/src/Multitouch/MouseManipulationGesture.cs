/*
 * Turns mouse presses and drags on one element, and stylus input as well if asked, into two
 * events. MouseOccured carries the press position, and MoveDelta carries the change since the last
 * reported point while the input is down. A press stores its point and sets _isdown, each move
 * measures its delta against the stored point and replaces it, and a release clears _isdown.
 * Positions are taken relative to the given container, or to the root element when it is null.
 * Dispose detaches all handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace dalvilio.PlayerLib.Multitouch {
    /// <summary>
    /// Klasse stellt Ereignisse für die Gestensteuerung mit der Maus bereit
    /// </summary>
    public class MouseManipulationGesture : IDisposable {
        private static readonly NLog.Logger ClassLogger = NLog.LogManager.GetCurrentClassLogger();

        public class MouseOccuredArgs : EventArgs {
            public Point position;
        }

        public delegate void MouseOccuredhandler(object sender, MouseOccuredArgs args);

        public event MouseOccuredhandler MouseOccured;

        /// <summary>
        /// The delegate is copied to a local before the null check. An exception from a subscriber
        /// is logged as a warning and not rethrown, and subscribers after it in the list are not
        /// called.
        /// </summary>
        public void RaiseMouseOccured(MouseOccuredArgs args) {
            try {
                MouseOccuredhandler myEvent = MouseOccured;
                if (myEvent != null) myEvent(this, args);
            } catch (Exception e) {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// The last reported position; the next move's delta is measured from this point.
        /// </summary>
        private Point _lastCompletePoint;
        /// <summary>
        /// The handlers are kept in fields so Dispose can remove the same delegate instances.
        /// </summary>
        private MouseButtonEventHandler pmd;
        private MouseEventHandler pmm;
        private MouseButtonEventHandler pmu;
        private StylusDownEventHandler psd;
        private StylusEventHandler psm;
        private StylusEventHandler psu;

        /// <summary>
        /// Set by a press and cleared by a release; moves are ignored while it is false.
        /// </summary>
        private volatile bool _isdown = false;

        public bool IsEnabled {
            get { return _IsEnabledfield; }
            set { _IsEnabledfield = value; }
        }

        private bool _IsEnabledfield = true;

        /// <summary>
        /// The container is captured by every handler and decides the coordinate space of both
        /// events.
        /// </summary>
        public MouseManipulationGesture(UIElement element, bool trackstylus = false, IInputElement container = null) {
            _element = element;
            pmd = (sender, args) => {
                // Handled is set to false, so an event already marked handled still reaches
                // handlers after this one.
                args.Handled = false;
                // While the gesture is disabled, a press raises nothing and leaves _isdown
                // unchanged.
                if (!IsEnabled) return;
                _lastCompletePoint = args.GetPosition(container);
                RaiseMouseOccured(new MouseOccuredArgs { position = _lastCompletePoint });
                _isdown = true;
            };
            pmm = (sender, args) => {
                args.Handled = false;
                if (!IsEnabled || !_isdown) return;
                // Only left-button drags produce deltas, although a press of any button sets
                // _isdown.
                if (args.LeftButton != MouseButtonState.Pressed) return;

                var pos = args.GetPosition(container);
                // A press at (100,50) followed by a move to (110,45) gives X 10 and Y -5. The
                // stored point becomes (110,45), so the next move is measured from there.
                var delta = new Point(pos.X - _lastCompletePoint.X, pos.Y - _lastCompletePoint.Y);
                _lastCompletePoint = pos;

                RaiseMoveDelta(new MoveDeltaArgs {
                    X = delta.X,
                    Y = delta.Y
                });
            };
            pmu = (sender, args) => {
                args.Handled = false;
                // A release of any button ends the drag. A release while disabled leaves _isdown
                // set.
                if (!IsEnabled) return;
                _isdown = false;
            };
            psd = (sender, args) => {
                args.Handled = false;
                if (!IsEnabled) return;
                _lastCompletePoint = args.GetPosition(container);
                RaiseMouseOccured(new MouseOccuredArgs { position = _lastCompletePoint });
                _isdown = true;
            };
            // Unlike the mouse path, stylus moves have no button check, and the stored point is
            // updated after MoveDelta is raised.
            psm = (sender, args) => {
                args.Handled = false;
                if (!IsEnabled || !_isdown) return;

                var pos = args.GetPosition(container);
                var delta = new Point(pos.X - _lastCompletePoint.X, pos.Y - _lastCompletePoint.Y);
                RaiseMoveDelta(new MoveDeltaArgs {
                    X = delta.X,
                    Y = delta.Y
                });
                _lastCompletePoint = pos;
            };
            psu = (sender, args) => {
                args.Handled = false;
                if (!IsEnabled) return;

                _isdown = false;
            };
            element.AddHandler(UIElement.PreviewMouseDownEvent, pmd, true);
            element.AddHandler(UIElement.PreviewMouseMoveEvent, pmm, true);
            element.AddHandler(UIElement.PreviewMouseUpEvent, pmu, true);
            // The stylus handlers are attached only when trackstylus is true, and manipulation is
            // enabled on the element at the same time.
            if (trackstylus) {
                element.IsManipulationEnabled = true;
                element.AddHandler(UIElement.PreviewStylusDownEvent, psd, true);
                element.AddHandler(UIElement.PreviewStylusMoveEvent, psm, true);
                element.AddHandler(UIElement.PreviewStylusUpEvent, psu, true);
            }
        }

        /// <summary>
        /// X and Y are the movement since the last reported point, in the container's coordinate
        /// units.
        /// </summary>
        public class MoveDeltaArgs : EventArgs {
            public double X = 0;
            public double Y = 0;
        }

        public delegate void MoveDeltahandler(object sender, MoveDeltaArgs args);
        public event MoveDeltahandler MoveDelta;

        public void RaiseMoveDelta(MoveDeltaArgs args) {
            try {
                MoveDeltahandler myEvent = MoveDelta;
                if (myEvent != null) myEvent(this, args);
            } catch (Exception e) {
                ClassLogger.Warn(e);
            }
        }

        #region Dispose

        private UIElement _element;

        /// <summary>
        /// Removes all six handlers from the element, including the stylus ones when trackstylus
        /// was false, then drops the delegate references.
        /// </summary>
        public void Dispose() {
            if (_element != null) {
                _element.RemoveHandler(UIElement.PreviewMouseDownEvent, pmd);
                _element.RemoveHandler(UIElement.PreviewMouseMoveEvent, pmm);
                _element.RemoveHandler(UIElement.PreviewMouseUpEvent, pmu);
                _element.RemoveHandler(UIElement.PreviewStylusDownEvent, psd);
                _element.RemoveHandler(UIElement.PreviewStylusMoveEvent, psm);
                _element.RemoveHandler(UIElement.PreviewStylusUpEvent, psu);

                pmd = null;
                pmu = null;
                pmm = null;

                psd = null;
                psm = null;
                psu = null;
            }
        }

        #endregion
    }
}
