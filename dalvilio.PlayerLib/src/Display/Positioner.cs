/*
 * Lets a WPF element be moved, scaled and rotated by touch manipulation, mouse drag and mouse
 * wheel by installing a TransformGroup of rotate, scale and translate transforms on it and
 * changing those transforms from event deltas. SetElement binds the element and a
 * MouseManipulationGesture and attaches the handlers, while IsEnabled and Dispose detach them.
 * Every delta is filtered through PositionSettings: rotation wraps into 0 to 360, scale factors
 * are held to MinScale and MaxScale, and translation is limited by TranslateDirection and then by
 * the container bounds before it is added. Touch inertia speed is capped, and ManipulationFinished
 * fires when a touch manipulation completes and after each wheel step. Static helpers set
 * Canvas.ZIndex relative to the element's sibling elements.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using dalvilio.Extern.Enums;
using dalvilio.Extern.Playlist.Model;
using dalvilio.Extensions;
using dalvilio.PlayerLib.Multitouch;
using Telerik.Windows.Controls;


using NLog;
namespace dalvilio.PlayerLib.Display
{
    
    /// <summary>
    /// The instance BringToBack reads _element directly, so SetElement must have run first. Rotate,
    /// Scale, TranslateX, TranslateY and ResetPosition only touch the current transform objects and
    /// work without an element.
    /// </summary>
    public class Positioner : IDisposable
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        public delegate void ManipulationFinishedhandler(object sender, EventArgs args);

        /// <summary>
        /// The defaults allow no translation, scaling or rotation, so IsManipulatable stays false
        /// until at least one Allowed flag is set. TranslateDirection None leaves movement
        /// unfiltered, and CheckBounds with a percent of 1 keeps the element wholly inside
        /// Container.
        /// </summary>
        public class PositionSettings
        {

            public UIElement Container { get; set; }
            public Direction TranslateDirection { get; set; }
            public bool CheckBounds { get; set; }
            /// <summary>
            /// This is the fraction of the element's size that must stay inside the container while
            /// CheckBounds is on. A value of 1 keeps the element wholly inside, and 0.5 lets up to
            /// half of it pass any edge, as traced in CheckInBoundarys.
            /// </summary>
            public double CheckboundsPercent { get; set; }
            public bool TranslateAllowed { get; set; }
            public bool ScaleAllowed { get; set; }
            public bool RotateAllowed { get; set; }
            /// <summary>
            /// MaxScale and MinScale are percentages that GetScale divides by 100, so the defaults
            /// of 500 and 5 allow scale factors from 0.05 to 5.
            /// </summary>
            public int MaxScale { get; set; }
            public int MinScale { get; set; }
            /// <summary>
            /// When this is false, ManipulationStarting sets the mode to None, and the mouse drag
            /// and wheel handlers return at once.
            /// </summary>
            public bool HandleTouch { get; set; }
            /// <summary>
            /// Translation is applied only when this equals 1. Any other value makes SetTranslate
            /// ignore every move, while scaling and rotation are unaffected.
            /// </summary>
            public int ScaleMode { get; set; }

            /// <summary>
            /// ManipulationStarting checks this value; when it is false, the touch manipulation is
            /// left unhandled.
            /// </summary>
            public bool IsManipulatable
            {
                get { return TranslateAllowed || RotateAllowed || ScaleAllowed; }
            }

            public PositionSettings()
            {
                Container = null;
                TranslateDirection = Direction.None;
                CheckBounds = true;
                CheckboundsPercent = 1d;
                TranslateAllowed = false;
                RotateAllowed = false;
                ScaleAllowed = false;
                HandleTouch = true;
                MaxScale = 500;
                MinScale = 5;
                ScaleMode = 1;
            }
        }

        private UIElement _element;
        public string Name { get; set; } = Guid.NewGuid().ToString();
        /// <summary>
        /// This transform is separate from the element's own group. Touch and mouse moves are
        /// divided by its ScaleX and ScaleY, and CheckInBoundarys multiplies the element's bounds
        /// by them. The default identity transform leaves both unchanged.
        /// </summary>
        public ScaleTransform Trans { get; set; } = new ScaleTransform();
        public PositionSettings Settings { get; set; } = new PositionSettings();
        /// <summary>
        /// SetElement creates this anew for each element. Its MoveDelta drives translation, and its
        /// MouseOccured clears the axis lock.
        /// </summary>
        private MouseManipulationGesture _mouseman;


        private bool _isEnabledfield = true;
        public event ManipulationFinishedhandler ManipulationFinished;

        /// <summary>
        /// These are built once in the constructor so that AttachEvents and DetachEvents pass the
        /// same delegate instances to AddHandler and RemoveHandler.
        /// </summary>
        private readonly Delegate _delmstart;
        private readonly Delegate _delmdelta;
        private readonly Delegate _delmi;
        private readonly Delegate _delmcomplete;
        private readonly Delegate _delmwheel;

        public double Rotate
        {
            get { return _rotate.Angle; }
            set { _rotate.Angle = value; }
        }

        public double TranslateX
        {
            get { return _translate.X; }
            set { _translate.X = value; }
        }

        public double TranslateY
        {
            get { return _translate.Y; }
            set { _translate.Y = value; }
        }

        /// <summary>
        /// The scale is uniform: the getter reads only ScaleX and the setter writes both axes.
        /// SetScale also multiplies both axes by the same factor.
        /// </summary>
        public double Scale
        {
            get { return _scale.ScaleX; }
            set
            {
                _scale.ScaleX = value;
                _scale.ScaleY = value;
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabledfield; }
            set
            {
                // Only a real change does anything. Without an element, just the flag is stored,
                // and SetElement later attaches the handlers whatever its value. With an element,
                // the mouse gesture is switched too, and the handlers are attached or detached to
                // match.
                if (_isEnabledfield != value)
                {
                    _isEnabledfield = value;
                    if (_element == null) return;
                    _mouseman.IsEnabled = value;
                    if (_isEnabledfield)
                        AttachEvents();
                    else
                        DetachEvents();
                }
            }
        }
        /// <summary>
        /// SetElement replaces these with the transforms found in, or added to, the element's
        /// group. Rotate, TranslateX, TranslateY and Scale read and write whichever instances are
        /// current.
        /// </summary>
        private TranslateTransform _translate = new TranslateTransform();
        private ScaleTransform _scale = new ScaleTransform();
        private RotateTransform _rotate = new RotateTransform();
        /// <summary>
        /// This is the axis lock for Direction.Both, and Default means no axis is locked yet. The
        /// manipulation and mouse handlers both write it.
        /// </summary>
        private volatile Direction _lockedAxis = Direction.Default;

        /// <summary>
        /// This flag stops AttachEvents from adding every handler a second time; DetachEvents
        /// clears it.
        /// </summary>
        private bool _attached = false;
        public Positioner()
        {
            _delmstart = new EventHandler<ManipulationStartingEventArgs>(TouchcontainerOnManipulationStarting);
            _delmdelta = new EventHandler<ManipulationDeltaEventArgs>(TouchcontainerOnManipulationDelta);
            _delmi = new EventHandler<ManipulationInertiaStartingEventArgs>(
                TouchcontainerOnManipulationInertiaStarting);
            _delmcomplete = new EventHandler<ManipulationCompletedEventArgs>(Mcompleted);
            _delmwheel = new MouseWheelEventHandler(Mwheel);
        }

        public Positioner(UIElement element) : this()
        {
            SetElement(element);
        }

        public TransformGroup SetElement(UIElement element)
        {

            // WPF raises manipulation events on an element only when this is true.
            element.IsManipulationEnabled = true;
            // This runs while _element still points at the previous element, so that element's
            // handlers and mouse subscription are removed before the fields are replaced. With no
            // previous element it returns at once.
            DetachEvents();

            _element = element;
            // The old gesture belongs to the previous element, so it is disposed, and the new one
            // is bound to this element.
            _mouseman?.Dispose();
            _mouseman = new MouseManipulationGesture(_element, false, null);
            // Any mouse action clears the axis lock, so the next Both-direction move picks its
            // axis afresh.
            _mouseman.MouseOccured += (sender, args) => _lockedAxis = Direction.Default;
            // An existing group's transforms are reused, so the element keeps its current
            // position, scale and angle; a kind the group lacks starts new.
            var group = _element.RenderTransform as TransformGroup;
            if (group != null)
            {
                _rotate = group.Children.FirstOrDefault(transform => transform is RotateTransform) as RotateTransform ?? new RotateTransform();
                _scale = group.Children.FirstOrDefault(transform => transform is ScaleTransform) as ScaleTransform ?? new ScaleTransform();
                _translate = group.Children.FirstOrDefault(transform => transform is TranslateTransform) as TranslateTransform ?? new TranslateTransform();
            }
            else
            {
                _rotate = new RotateTransform();
                _scale = new ScaleTransform();
                _translate = new TranslateTransform();
            }

            // A new group is always built in the order rotate, scale, translate. WPF applies group
            // children in order, so the translation comes after rotation and scaling and is
            // neither scaled nor rotated.
            group = new TransformGroup { Children = { _rotate, _scale, _translate } };

            _element.RenderTransform = group;
            AttachEvents();
            return group;
        }

        /// <summary>
        /// This replaces Settings with a new instance built from the region. Properties the region
        /// does not carry (Container, HandleTouch, MaxScale and MinScale) fall back to their
        /// defaults. Container therefore becomes null, and translation produces no movement until
        /// Container is set again. A null region leaves the current Settings in place.
        /// </summary>
        public void SetRegion(HeadSwitchLayoutRegion region)
        {
            if (region == null)
            {
                ClassLogger.Warn($"{nameof(Positioner)}.{nameof(SetRegion)}({nameof(region)}) {nameof(region)} is null!");
                return;
            }

            Settings = new PositionSettings
            {
                ScaleAllowed = region.AllowScale,
                RotateAllowed = region.AllowRotate,
                TranslateAllowed = region.AllowTranslate,
                CheckboundsPercent = region.CheckBoundsPercent,
                TranslateDirection = region.TranslateDirection,
                CheckBounds = region.CheckBounds,
                ScaleMode = region.ScaleMode
            };
        }

        /// <summary>
        /// Marks the completion as handled and notifies subscribers once per finished touch
        /// manipulation. Mwheel raises the same event separately.
        /// </summary>
        private void Mcompleted(object sender, ManipulationCompletedEventArgs manipulationCompletedEventArgs)
        {
            if (!IsEnabled) return;
            manipulationCompletedEventArgs.Handled = true;
            ManipulationFinished?.Invoke(this, new EventArgs());
        }

        private void AttachEvents()
        {
            if (_element == null || _attached) return;
            // The true argument makes these handlers run even when an inner element has already
            // marked the manipulation event as handled. The wheel handler is added without it, so
            // it only sees unhandled wheel events.
            _element.AddHandler(UIElement.ManipulationStartingEvent, _delmstart, true);
            _element.AddHandler(UIElement.ManipulationDeltaEvent, _delmdelta, true);
            _element.AddHandler(UIElement.ManipulationInertiaStartingEvent, _delmi, true);
            _element.AddHandler(UIElement.ManipulationCompletedEvent, _delmcomplete, true);
            _element.AddHandler(UIElement.MouseWheelEvent, _delmwheel);
            _mouseman.MoveDelta += MousemanOnMoveDelta;
            _attached = true;
        }

        private void DetachEvents()
        {
            // Removal is not guarded by _attached. Removing handlers that are not registered
            // changes nothing, so a second call has no further effect.
            if (_element == null) return;
            _element.RemoveHandler(UIElement.ManipulationStartingEvent, _delmstart);
            _element.RemoveHandler(UIElement.ManipulationDeltaEvent, _delmdelta);
            _element.RemoveHandler(UIElement.ManipulationInertiaStartingEvent, _delmi);
            _element.RemoveHandler(UIElement.ManipulationCompletedEvent, _delmcomplete);
            _element.RemoveHandler(UIElement.MouseWheelEvent, _delmwheel);
            _mouseman.MoveDelta -= MousemanOnMoveDelta;
            _attached = false;
        }

        /// <summary>
        /// Mouse drags move the element through the same SetTranslate path as touch, so direction
        /// filtering and bounds checks apply alike. No ManipulationFinished is raised here.
        /// </summary>
        private void MousemanOnMoveDelta(object sender, MouseManipulationGesture.MoveDeltaArgs args)
        {
            if (!IsEnabled || !Settings.HandleTouch) return;
            SetTranslate(args.X, args.Y);
        }

        private void Mwheel(object sender, MouseWheelEventArgs mouseWheelEventArgs)
        {
            if (!IsEnabled || !Settings.HandleTouch) return;
            // Delta is positive when the wheel turns away from the user and is typically 120 per
            // notch. A Delta of 120 gives a factor of 1 − 0.1 = 0.9, shrinking the element by a
            // tenth, while −120 gives 1.1. The factor still passes through the limits in GetScale.
            var factor = 1 - 0.000833333 * mouseWheelEventArgs.Delta;
            SetScale(factor);
            // This is raised after every wheel step, even when ScaleAllowed is false and the scale
            // did not change.
            ManipulationFinished?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Restores identity values in place. Centre points set by earlier rotation and scaling
        /// remain but have no effect at angle 0 and scale 1.
        /// </summary>
        public void ResetPosition()
        {
            TranslateX = 0d;
            TranslateY = 0d;
            Scale = 1d;
            Rotate = 0d;
        }


        /// <summary>
        /// Only the log line depends on the element's type; every element gets Canvas.ZIndex set to
        /// zindex.
        /// </summary>
        public static void ResetZIndex(UIElement element, int zindex)
        {
            ClassLogger.Debug("public static void ResetZIndex(UIElement element, int zindex)");
            var sek = element as Sektor;
            if (sek != null)
            {
                ClassLogger.Debug($"ResetZIndex for Sektor: {sek.SekName}, Z: {zindex}");
            }

            var spot = element as BaseSpot;
            if (spot != null)
            {
                ClassLogger.Debug($"ResetZIndex for Spot: {spot.Name}, Z: {zindex}");
            }

            element.SetValue(Canvas.ZIndexProperty, zindex);
        }

        public static void BringToFront(UIElement element)
        {
            ClassLogger.Debug("public static void BringToFront(UIElement element)");
            var panel = element.ParentOfType<Panel>();
            if (panel != null)
            {
                // Takes the highest ZIndex among the ancestor panel's children and sets the
                // element one above it. With children at 0, 3 and 5, the element gets 6 even if it
                // was the one at 5, so repeated calls keep raising it. With no panel ancestor,
                // nothing changes.
                var val = panel.Children.Cast<UIElement>().OrderByDescending(child => Canvas.GetZIndex(child))
                    .Select(child => Canvas.GetZIndex(child)).Take(1).FirstOrDefault();
                element.SetValue(Canvas.ZIndexProperty, val + 1);
            }
        }

        public static void BringToBack(UIElement element)
        {
            ClassLogger.Debug("public static void BringToBack(UIElement element)");
            var panel = element.ParentOfType<Panel>();
            if (panel == null)
            {
                element.SetValue(Canvas.ZIndexProperty, -1000);
                return;
            }

            // With sibling indexes of 2, 0 and 4, the element gets −1, one below the lowest. An
            // element that is already lowest moves further down on each call. Without a panel
            // ancestor, it gets the fixed value −1000.
            var newZIndex = panel.Children.OfType<UIElement>().Select(Canvas.GetZIndex).OrderBy(uiElementZIndex => uiElementZIndex).First() - 1;
            element.SetValue(Canvas.ZIndexProperty, newZIndex);

            var sek = element as Sektor;
            if (sek != null)
            {
                ClassLogger.Debug($"{sek.Name} {nameof(newZIndex)}:{newZIndex}");

                ClassLogger.Debug($"BringToBack Sektor: {sek.Name} {nameof(newZIndex)}:{newZIndex}");
            }

            var spot = element as BaseSpot;
            if (spot != null)
            {
                ClassLogger.Debug($"BringToBack Spot: {spot.Name}, {nameof(newZIndex)}:{newZIndex}");
            }
        }

        /// <summary>
        /// This follows the same rule as the static BringToBack, applied to the bound element.
        /// </summary>
        public void BringToBack()
        {
            ClassLogger.Debug("public void BringToBack()");
            var panel = _element.ParentOfType<Panel>();
            if (panel == null)
            {
                _element.SetValue(Canvas.ZIndexProperty, -1000);
                return;
            }

            var newZIndex = panel.Children.OfType<UIElement>().Select(Canvas.GetZIndex)
                .OrderBy(uiElementZIndex => uiElementZIndex).First() - 1;

            _element.SetValue(Canvas.ZIndexProperty, newZIndex);

            var sektor = _element as Sektor;
            if(sektor != null) ClassLogger.Debug($"{sektor.Name} {nameof(newZIndex)}:{newZIndex}");
        }

        private void TouchcontainerOnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            try
            {
                // When the positioner is disabled or nothing is allowed, the event stays unhandled
                // so it can continue to other handlers.
                if (!IsEnabled || !Settings.IsManipulatable)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                    // Manipulation deltas are reported relative to this container, and the same
                    // container bounds translation in GetTranslateBoundsChecked.
                    e.ManipulationContainer = Settings.Container;
                    // All three modes are requested whenever HandleTouch is set. Whether rotation,
                    // scale or translation is actually applied is decided on each delta by the
                    // Allowed flags.
                    e.Mode = Settings.HandleTouch
                        ? ManipulationModes.Translate | ManipulationModes.Scale | ManipulationModes.Rotate
                        : ManipulationModes.None;
                }

                // Each new gesture starts without an axis lock, even when the gesture is not
                // handled.
                _lockedAxis = Direction.Default;
            }
            catch (Exception exception)
            {
                ClassLogger.Error(exception, "Fehler bei ManipulationStarting");
            }
        }

        /// <summary>
        /// Clamps each component into [min, max] separately: (1.2, −0.3) with limits of ±0.6
        /// becomes (0.6, −0.3). When only one component is clipped, the direction of the vector
        /// changes.
        /// </summary>
        private Vector CheckVelo(double min, double max, Vector vel)
        {
            var x = vel.X;
            if (vel.X > max) x = max;
            if (vel.X < min) x = min;

            var y = vel.Y;
            if (vel.Y > max) y = max;
            if (vel.Y < min) y = min;

            return new Vector(x, y);
        }

        private void TouchcontainerOnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            if (!IsEnabled) return;
            e.Handled = true;
            // Only translation inertia is configured. WPF gives velocity in device-independent
            // pixels per millisecond and deceleration per millisecond squared. At the cap of 0.6
            // and a deceleration of 0.00096, a flick stops after 0.6 / 0.00096 = 625 ms and drifts
            // 0.6² / (2 × 0.00096) = 187.5 pixels. The inertial deltas arrive through the same
            // delta handler.
            e.TranslationBehavior = new InertiaTranslationBehavior
            {
                InitialVelocity = CheckVelo(-0.6, 0.6, e.InitialVelocities.LinearVelocity),
                DesiredDeceleration = 960 / 1000000.0
            };
        }

        private void TouchcontainerOnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {

            if (!IsEnabled) return;

            e.Handled = true;
            // This is the centre of the untransformed element in its own coordinates, so rotation
            // and scaling pivot on the element's middle.
            var center = GetElementCenter(_element);

            if (Settings.RotateAllowed)
            {
                _rotate.CenterX = center.X;
                _rotate.CenterY = center.Y;
                // The delta is added and the sum wrapped into [0, 360), so 350 plus 20 gives 10.
                _rotate.Angle = Normalise(Rotate + e.DeltaManipulation.Rotation, 0d, 360d);
            }

            // Only the X scale delta is used, so pinches scale uniformly; SetScale ignores it when
            // ScaleAllowed is false.
            SetScale(e.DeltaManipulation.Scale.X);

            SetTranslate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
        }

        /// <summary>
        /// Uses RenderSize, the size after layout and before RenderTransform, so the point is the
        /// same whatever the current scale or angle.
        /// </summary>
        public static Point GetElementCenter(UIElement element)
        {
            return new Point(element.RenderSize.Width * 0.5, element.RenderSize.Height * 0.5);
        }

        private bool SetTranslate(double xtrans, double ytrans)
        {
            // Returns without moving unless TranslateAllowed is set and ScaleMode is 1.
            if (Settings.TranslateAllowed && Settings.ScaleMode == 1)
            {
                // With a Trans.ScaleX of 2, a 10-pixel delta becomes 5; a scale of 1 leaves it
                // unchanged.
                xtrans = xtrans / Trans.ScaleX;
                ytrans = ytrans / Trans.ScaleY;

                var result = GetTranslateBoundsChecked(xtrans, ytrans);

                //Transformation in CustomPanel-Pixel umwandeln

                if (Settings.Container is CustomPanel)
                {
                    // For a CustomPanel container, the checked move is added to the element's
                    // screen position. The sum is mapped back into element coordinates, and that
                    // point replaces the move.
                    var screenpoint = _element.PointToScreen(new Point(0, 0)); //Absolute Position auf dem Bildschirm in Pixel

                    screenpoint.X += result.Translate.X;
                    screenpoint.Y += result.Translate.Y;

                    screenpoint = _element.PointFromScreen(screenpoint); //neue relative Pixel-Position im Panel
                    result.Translate = new Vector(screenpoint.X, screenpoint.Y);
                }

                // Moves accumulate in the translate transform, with each call adding its filtered
                // and bounds-checked step.
                _translate.X += result.Translate.X;
                _translate.Y += result.Translate.Y;

                if (result.Cancel) return true;
            }

            return false;
        }

        private void SetScale(double scale)
        {
            if (Settings.ScaleAllowed)
            {
                // Scaling pivots on the element's centre. The factor from GetScale multiplies the
                // current scale, so steps compound: two steps of 1.1 give 1.21.
                var center = GetElementCenter(_element);

                var factor = GetScale(scale);
                _scale.CenterX = center.X;
                _scale.CenterY = center.Y;

                _scale.ScaleX *= factor;
                _scale.ScaleY *= factor;
            }
        }

        /// <summary>
        /// Returns the factor to apply, or 1 when scaling is not allowed or an exception occurs.
        /// </summary>
        private double GetScale(double scale)
        {
            try
            {
                if (Settings.ScaleAllowed)
                {
                    var max = Settings.MaxScale / 100d;
                    var min = Settings.MinScale / 100d;

                    // The limit check uses the current scale, not the result. From 4.9, a factor
                    // of 1.1 gives 5.39 and is allowed; the next enlarging step then returns 5 /
                    // 5.39 ≈ 0.93, which brings the scale back to exactly 5. Shrinking below the
                    // minimum is handled the same way, and a factor that moves back inside the
                    // range passes unchanged.
                    if (Scale > max && scale > 1)
                    {
                        return max / Scale;
                    }

                    if (Scale < min && scale < 1)
                    {
                        return min / Scale;
                    }

                    return scale;
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);

            }
            return 1d;
        }

        /// <summary>
        /// Applies Settings.TranslateDirection to one step by zeroing components. The vector is a
        /// copy, so the caller's value changes only through the return.
        /// </summary>
        private Vector GetTranslateFromDirection(Direction direction, Vector translate)
        {
            try
            {
                var xPos = translate.X > 0d;
                var yPos = translate.Y > 0d;
                switch (direction)
                {
                    // Backwards keeps only negative X, dropping Y and zeroing any rightward X.
                    case Direction.Backwards:
                        translate.Y = 0d;
                        if (xPos) translate.X = 0d;
                        break;
                    // Forwards keeps only negative Y.
                    case Direction.Forwards:
                        translate.X = 0d;
                        if (yPos) translate.Y = 0d;
                        break;
                    // Right keeps only positive X.
                    case Direction.Right:
                        translate.Y = 0d;
                        if (!xPos) translate.X = 0d;
                        break;
                    // Left keeps only positive Y, so a step of (5, 8) becomes (0, 8) and a step of
                    // (5, −8) becomes (0, 0).
                    case Direction.Left:
                        translate.X = 0d;
                        if (!yPos) translate.Y = 0d;
                        break;
                    // Horizontal zeroes X and so allows only vertical movement, while Vertical
                    // below does the reverse. The axis lock for Both stores these same values with
                    // the same meanings.
                    case Direction.Horizontal:
                        translate.X = 0d;
                        break;
                    case Direction.Vertical:
                        translate.Y = 0d;
                        break;
                    case Direction.Both:
                        // The first delta of a gesture locks an axis and keeps it in _lockedAxis until
                        // ManipulationStarting or a mouse action resets it to Default. When |X| >
                        // |Y|, Vertical is stored and Y is zeroed; a tie, including a zero delta,
                        // stores Horizontal and keeps Y.
                        if (_lockedAxis == Direction.Default)
                        {
                            if (Math.Abs(translate.X) > Math.Abs(translate.Y))
                            {
                                _lockedAxis = Direction.Vertical;
                                translate.Y = 0d;
                            }
                            else
                            {
                                _lockedAxis = Direction.Horizontal;
                                translate.X = 0d;
                            }
                        }
                        else
                        {
                            if (_lockedAxis == Direction.Vertical)
                                translate.Y = 0d;
                            else
                                translate.X = 0d;
                        }
                        break;
                    // None leaves the step unchanged and is the default in PositionSettings.
                    case Direction.None:
                        break;
                    // Default blocks all movement.
                    case Direction.Default:
                        translate.X = 0d;
                        translate.Y = 0d;
                        break;
                    // Any other value throws. The catch then logs the exception and returns the
                    // step as it came in, since no component was changed before the throw.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return translate;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                return translate;
            }
        }

        /// <summary>
        /// Carries the movement to add from GetTranslateBoundsChecked back to SetTranslate.
        /// </summary>
        private struct TranslateReturn
        {
            public bool Cancel;
            public Vector Translate;
        }
        private TranslateReturn GetTranslateBoundsChecked(double transx, double transy)
        {
            var result = new TranslateReturn {Cancel = false, Translate = new Vector()};
            try
            {
                // Without a container or an element, the result stays the zero vector, so nothing
                // moves.
                if (Settings?.Container == null || _element == null) return result;
                result.Translate = GetTranslateFromDirection(Settings.TranslateDirection, new Vector(transx, transy));
                // When IsNullOrNanOrInfinity is true for both components, the filtered step is
                // returned without a bounds check.
                if (result.Translate.X.IsNullOrNanOrInfinity() && result.Translate.Y.IsNullOrNanOrInfinity()) return result;
                // The bounds are the container's RenderSize placed at the origin.
                result.Translate = CheckInBoundarys(result.Translate, new Rect(Settings.Container.RenderSize));
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
            return result;
        }

        /// <summary>
        /// Checks each axis separately and drops that axis's whole step rather than shortening it,
        /// so the element may stop up to one step short of a limit. A step that still ends out of
        /// range is dropped even when it heads back inward: at X −10 with a percent of 1, a step of
        /// +5 reaching −5 is dropped, while +15 reaching 5 passes.
        /// </summary>
        private Vector CheckInBoundarys(Vector movement, Rect container)
        {
            if (!Settings.CheckBounds) return movement;
            try
            {
                var resulttrans = movement;

                // Computes the element's bounds in its parent: the layout offset plus the bounds
                // of its RenderTransform, which includes the translation added so far, all
                // multiplied by Trans.
                var translate = VisualTreeHelper.GetOffset(_element);
                var basebounds = new Rect(_element.RenderSize);
                var transbounds = _element.RenderTransform.TransformBounds(basebounds);
                transbounds.Offset(translate);
                transbounds.Scale(Trans.ScaleX, Trans.ScaleY);

                if (_element is Sektor)
                {

                    // With p as CheckboundsPercent, the left edge must stay above −width × (1 − p)
                    // and below the container width − width × p, and both comparisons include
                    // equality. For a container of 1000, an element width of 200 and p of 1, X
                    // must stay between 0 and 800, so from X 790 a step of +20 reaching 810 is
                    // dropped. With p of 0.5, the range widens to −100 through 900.
                    if (transbounds.X + movement.X <= 0 - (transbounds.Width * (1 - Settings.CheckboundsPercent))) resulttrans.X = 0;
                    if (transbounds.X + movement.X >= container.Width - (transbounds.Width * Settings.CheckboundsPercent)) resulttrans.X = 0;
                    if (transbounds.Y + movement.Y <= 0 - (transbounds.Height * (1 - Settings.CheckboundsPercent))) resulttrans.Y = 0;
                    if (transbounds.Y + movement.Y >= container.Height - (transbounds.Height * Settings.CheckboundsPercent)) resulttrans.Y = 0;
                }
                else
                {
                    // This branch applies the same limits as the branch above, with 1 −
                    // CheckboundsPercent held in pT.
                    Double pT = 1 - Settings.CheckboundsPercent;
                    if (transbounds.X + movement.X <= (0 - ((transbounds.Width) * pT))) resulttrans.X = 0;
                    if (transbounds.X + movement.X >= container.Width - (transbounds.Width * Settings.CheckboundsPercent)) resulttrans.X = 0;
                    if (transbounds.Y + movement.Y <= (0 - ((transbounds.Height) * pT))) resulttrans.Y = 0;
                    if (transbounds.Y + movement.Y >= container.Height - (transbounds.Height * Settings.CheckboundsPercent)) resulttrans.Y = 0;
                }

                return resulttrans;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Fehler bei CheckBoundarys. ");
            }
            // An exception blocks the move entirely by returning the zero vector.
            return new Vector();
        }

        /// <summary>
        /// Wraps value into [start, end). With 0 and 360, 370 gives 10 and −15 gives 345, because
        /// Math.Floor rounds toward negative infinity.
        /// </summary>
        private double Normalise(double value, double start, double end)
        {
            var width = end - start;
            var offsetValue = value - start;
            return offsetValue - (Math.Floor(offsetValue / width) * width) + start;
        }

        public void Dispose()
        {
            // The handlers are detached while _element is still set. SetElement attaches them
            // even while disabled, so disabling alone does not detach them.
            IsEnabled = false;
            DetachEvents();
            _element = null;
            Settings = null;
            // A second Dispose finds IsEnabled already false and _element and _mouseman null, so
            // nothing further happens.
            if (_mouseman != null)
            {
                _mouseman.Dispose();
            }
            _mouseman = null;
        }
    }
}
