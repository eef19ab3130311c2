/*
 * Hosts one content region on a screen: it keeps a visible element (Act) inside tcont within
 * vbmain and a hidden preloaded element (Preload) in LayoutRoot, and ChangeContent swaps the
 * preload in while Remove stops and disposes the outgoing one. SetSektor applies the Region
 * settings in a fixed order: mode and static flag first, because SetPositioner and SetStdPosition
 * read them. Two Positioner objects handle touch manipulation, Position for normal layout and
 * FullScreenPositioner while full screen, and Flybacktimer events switch navigation and return the
 * region to its configured layout. Ad-hoc containers are scheduled through SetAdhoc, PlayAdHoc and
 * GetNextAdhoc, which tag content so that start and removal events are reported.
 */
using dalvilio.Extensions;
using dalvilio.PlayerLib.Controls.Web;
using dalvilio.PlayerLib.Display.TouchButtons;
using dalvilio.PlayerLib.Helper;
using dalvilio.Extern.Playlist.Model;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using dalvilio.Extern.Enums;
using dalvilio.PlayerLib.API.Spots;
using NLog;
using dalvilio.Extern.PlayerService;
using dalvilio.PlayerLib.Controls.Video;
using dalvilio.UI;
using Thickness = System.Windows.Thickness;


namespace dalvilio.PlayerLib.Display
{
    /// <summary>
    ///     Interaktionslogik für Sektor.xaml
    /// </summary>
    [Guid("416FCE9E-04EE-451D-AC9B-02A4DCC90B6C")]
    public partial class Sektor
    {
        /// <summary>
        /// AdHocLogger writes under the logger name "AdhocLogger", so NLog configuration can route
        /// ad-hoc scheduling messages apart from the class logger.
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly Logger AdHocLogger = LogManager.GetLogger("AdhocLogger");
        /// <summary>
        /// Watch the ScaleX and ScaleY dependency properties of vbmain; both listeners are disposed
        /// in Dispose.
        /// </summary>
        private readonly DependencyPropertyListener _listenerx;
        private readonly DependencyPropertyListener _listenery;
        /// <summary>
        /// Render transform of the touch panel bpoan. In Element mode it is set to the inverse of
        /// Position.Scale, so the panel keeps its on-screen size while the whole region is scaled;
        /// SetFullscreen and SetSektor reset it to 1.
        /// </summary>
        private readonly ScaleTransform _buttonscale = new ScaleTransform(1, 1);
        /// <summary>
        /// Transform group returned by Position.SetElement(this) in the constructor;
        /// SetNullPosition and SetStdPosition look up its rotate, scale and translate children by
        /// type. Later SetElement calls in SetPositioner do not reassign this field.
        /// </summary>
        private readonly TransformGroup _tg;
        /// <summary>
        /// Set by ChangeContent when it finds no Preload; PreloadContent clears it and calls Start
        /// as soon as an element arrives, so a requested change is not lost.
        /// </summary>
        private bool _changeImmediate = false;
        private bool _HandleTouchfield = true;

        /// <summary>
        /// Zero depth with a 15 px blur draws a black halo around the region rather than an offset
        /// shadow; SetHandleTouch shows it only for a web control in Element mode while touch is
        /// handled and the positioner can manipulate.
        /// </summary>
        private readonly DropShadowEffect _shadow = new DropShadowEffect
        {
            ShadowDepth = 0,
            Color = Colors.Black,
            Opacity = 1,
            BlurRadius = 15
        };

        /// <summary>
        /// SetNavigation may force this to false directly, bypassing the IsNavigationVisible
        /// setter.
        /// </summary>
        private bool _isNavigationVisible;

        public bool HandleTouch
        {
            get { return _HandleTouchfield; }
            set { _HandleTouchfield = value; }
        }

        /// <summary>
        /// Setting true does not guarantee a visible bar: the setter calls SetNavigation, which
        /// overrides the flag to false when navigation is disabled or ContentCount is zero or less.
        /// </summary>
        public bool IsNavigationVisible
        {
            get { return _isNavigationVisible; }
            set
            {
                _isNavigationVisible = value;
                SetNavigation();
            }
        }

        public Sektor()
        {
            InitializeComponent();
            Position = new Positioner();
            // After a touch manipulation ends, the content is resized unless the region shows
            // static content. Only in Element mode is the button panel counter-scaled; for example
            // a Position.Scale of 2 gives the panel a scale of 0.5.
            Position.ManipulationFinished += (sender, args) =>
            {
                if (StaticContent) return;
                ContentResize(false);
                if (Mode != ETouchMode.Element) return;
                _buttonscale.ScaleX = 1 / Position.Scale;
                _buttonscale.ScaleY = 1 / Position.Scale;
            };
            FullScreenPositioner = new Positioner();
            // Same resize for the full-screen positioner, without counter-scaling the buttons,
            // because SetFullscreen keeps them at scale 1.
            FullScreenPositioner.ManipulationFinished += (sender, args) =>
            {
                if (StaticContent) return;
                ContentResize(false);

            };
            // Position manipulates the region itself from the start; SetPositioner switches it to
            // tcont only in Content mode.
            _tg = Position.SetElement(this);
            // Every handler added here is removed again in Dispose; a new subscription must get a
            // matching removal there.
            Ended += SektorEnded;
            MustPreload += OnMustPreload;
            Flybacktimer.FlyBackFullScreenEnded += OnFlyBackFullScreenEnded;
            Flybacktimer.FlybackTouchStarted += OnFlybackTouchStarted;
            Flybacktimer.FlyBackTouchEnded += OnFlyBackTouchEnded;
            vbmain.ClipToBounds = true;
            TouchPanel = bpoan;
            bpoan.RenderTransform = _buttonscale;
            vbmain.HorizontalAlignment = HorizontalAlignment.Left;
            vbmain.VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            // A second tap must come within 500 ms and 40 units of the first. A double tap toggles
            // HandleTouch, and a reset restores the value from the current spot's config;
            // SetHandleTouch applies the passed value only for a web control in Element mode,
            // otherwise it forces true.
            DoubleTap.MaxDelta = 40;
            DoubleTap.TapTime = TimeSpan.FromMilliseconds(500);
            DoubleTap.DoubleTapOccured += (sender, args) => { SetHandleTouch(!HandleTouch); };
            DoubleTap.ResetTap += (sender, args) =>
            {
                var spot = GetCurrentSpot();
                if (spot != null) SetHandleTouch(spot.ConfigFile.HandleTouch);
            };


            _listenerx = new DependencyPropertyListener(vbmain, CustomPanel.ScaleXProperty, null);
            _listenery = new DependencyPropertyListener(vbmain, CustomPanel.ScaleYProperty, null);

            // FullScreenPositioner always gets vbmain's current scale, while Position gets it only
            // in Content mode and an identity scale in Element mode. The action runs whenever
            // either ScaleX or ScaleY of vbmain changes.
            Action changed = () =>
            {
                FullScreenPositioner.Trans = new ScaleTransform(vbmain.ScaleX, vbmain.ScaleY);
                Position.Trans = Mode == ETouchMode.Content
                    ? new ScaleTransform(vbmain.ScaleX, vbmain.ScaleY)
                    : new ScaleTransform(1, 1);
            };

            _listenerx.Changed += (sender, args) => changed();
            _listenery.Changed += (sender, args) => changed();
        }

        /// <summary>
        /// Loads the region's background image only when no ImageBrush is set yet and the path is
        /// non-blank and exists. The image comes from the GetUnlockedTask extension, given the
        /// region width as an int, and the brush is assigned on the UI thread; failures inside the
        /// continuation are logged as warnings and leave the current background.
        /// </summary>
        private void SetBackImage(string file)
        {
            try
            {
                if (Background is ImageBrush || string.IsNullOrWhiteSpace(file) || !File.Exists(file)) return;
                new Uri(file, UriKind.Absolute).GetUnlockedTask(Width.ToInt())
                    .ContinueOnUi(source =>
                    {
                        try
                        {
                            Background = new ImageBrush(source)
                            {
                                Stretch = Stretch.Fill,
                                AlignmentX = AlignmentX.Center,
                                AlignmentY = AlignmentY.Center,
                                TileMode = TileMode.None
                            };
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Warn(ex);
                        }
                    });
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// A null spot is ignored. The spot is both remembered in Overlay and added to the overlay
        /// panel; RemoveOverlay reverses both steps.
        /// </summary>
        public override void SetOverlay(BaseSpot spot)
        {
            try
            {
                if (spot != null)
                {
                    Overlay = spot;
                    overlay.Children.Add(spot);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// Copies the Region's manipulation rules into Position and gives FullScreenPositioner
        /// fixed rules: bounds checked, all directions, scale 50 to 200, no rotation. Each call
        /// names both positioners with a new Guid, so names differ between calls even for the same
        /// region.
        /// </summary>
        private void SetPositioner()
        {
            try
            {
                // In Content mode Position moves tcont inside vbmain instead of the whole region,
                // and vbmain becomes its container.
                if (Mode == ETouchMode.Content)
                {
                    Position.Settings.Container = vbmain;
                    Position.SetElement(tcont);
                }
                Position.Name = string.Format("Pos{0}_{1}", Region.SektorName, Guid.NewGuid());
                Position.Settings.CheckBounds = Region.CheckBounds;
                Position.Settings.CheckboundsPercent = Region.CheckBoundsPercent;
                Position.Settings.TranslateDirection = Region.TranslateDirection;
                // The casts drop the fraction, so a MinScaleSize of 150.7 becomes 150.
                Position.Settings.MinScale = (int)Region.MinScaleSize;
                Position.Settings.MaxScale = (int)Region.MaxScaleSize;
                Position.Settings.ScaleAllowed = Region.AllowScale;
                Position.Settings.TranslateAllowed = Region.AllowTranslate;
                Position.Settings.RotateAllowed = Region.AllowRotate;
                FullScreenPositioner.Name = string.Format("Full{0}_{1}", Region.SektorName, Guid.NewGuid());
                FullScreenPositioner.Settings.Container = vbmain;
                FullScreenPositioner.SetElement(tcont);
                FullScreenPositioner.Settings.CheckBounds = true;
                FullScreenPositioner.Settings.CheckboundsPercent = 1;
                FullScreenPositioner.Settings.TranslateDirection = Direction.All;
                FullScreenPositioner.Settings.MinScale = 50;
                FullScreenPositioner.Settings.MaxScale = 200;
                FullScreenPositioner.Settings.ScaleAllowed = true;
                FullScreenPositioner.Settings.TranslateAllowed = true;
                FullScreenPositioner.Settings.RotateAllowed = false;
                FullScreenPositioner.IsEnabled = false;
                // Three outcomes: full screen enables only FullScreenPositioner; static content
                // without full screen disables both positioners; any other case enables only
                // Position.
                if (FullScreen || StaticContent)
                {
                    if (FullScreen) FullScreenPositioner.IsEnabled = true;
                    Position.IsEnabled = false;
                }
                else
                {
                    Position.IsEnabled = true;
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Navigation regions never preload; all other regions ask the DisplayManager to load their
        /// next content.
        /// </summary>
        private void OnMustPreload(object sender)
        {
            if (Region.SektorTyp == (int) SektorTyp.Navigation) return;
            DisplayManager.Instance.PreloadContentToSektor(this);
        }

        /// <summary>
        /// When the touch flyback time runs out, the navigation bar is hidden and the region
        /// returns to its configured layout, but only if it is neither full screen nor paused.
        /// </summary>
        private void OnFlyBackTouchEnded(object sender)
        {
            IsNavigationVisible = false;
            if (!FullScreen && !IsPaused)
            {
                RestoreOriginal();
            }
        }

        /// <summary>
        /// A touch restarts the timer unless paused, stops scrolling when the spot's config asks
        /// for StopOnTouch, and shows the navigation bar.
        /// </summary>
        private void OnFlybackTouchStarted(object sender, TimeSpan args)
        {
            ClassLogger.Trace(string.Format("OnFlybackTouchStarted (IsPaused: {0})", IsPaused));
            if (!IsPaused)  StartTimer(true);
            var spot = Act as ISpot;
            if (spot != null)
            {
                if (spot.ConfigFile.ScrollingSettings.StopOnTouch)spot.PauseScroll();
            }
            IsNavigationVisible = true;
        }


        /// <summary>
        /// Full screen ends when its flyback time runs out, except for a VideoControlWin that has
        /// not yet played to the end, which stays full screen. The check compares the exact type,
        /// so subclasses of VideoControlWin take the general path.
        /// </summary>
        private void OnFlyBackFullScreenEnded(object sender)
        {
            var spot = Act as ISpot;
            if (spot != null)
            {
                if (spot.GetType().Equals(typeof(VideoControlWin)))
                {
                    if (spot.PlayedToEnd)
                    {
                        FullScreen = false;
                    }
                    return;
                }
            }
            FullScreen = false;
        }

        /// <summary>
        /// Takes the alignment from Act, or from Preload when nothing is active yet; while full
        /// screen the config's separate full-screen alignment values are used.
        /// </summary>
        private void SetContentAlignment()
        {
            try
            {
                var spot = Act as ISpot ?? Preload as ISpot;
                if (spot == null) return;
                var halign = spot.ConfigFile.SpotHorizontalAlignment;
                var valign = spot.ConfigFile.SpotVerticalAlignment;

                if (FullScreen)
                {
                    halign = spot.ConfigFile.SpotHorizontalAlignmentFullScreen;
                    valign = spot.ConfigFile.SpotVerticalAlignmentFullScreen;
                }

                vbmain.HorizontalContentAlignment = halign;
                vbmain.VerticalContentAlignment = valign;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Turns the spot's eFill setting (or its full-screen variant) into a WPF Stretch for
        /// vbmain and tells the spot its container size. A null spot just gets Uniform.
        /// </summary>
        private void SetStretch(ISpot spot, double awidth, double aheight)
        {
            try
            {
                if (spot == null)
                {
                    vbmain.ContentStretch = Stretch.Uniform;
                    return;
                }
                var stretch = spot.ContentStretch;
                if (FullScreen)
                {
                    stretch = spot.ContentStretchFullScreen;
                }

                spot.ContainerSize = new Size(awidth, aheight);
                ContentSize = spot.OriginalSize;
                // sblock and scontent are height-to-width ratios. ResizeChildsinternal only calls
                // this after checking that the width is not zero, NaN or infinite.
                var sblock = aheight / awidth;
                // If the spot reports no usable original size, the container size stands in, so
                // scontent equals sblock; the strict comparisons below then pick UniformToFill,
                // which with equal ratios scales the same as Uniform.
                if (ContentSize == Size.Empty || double.IsNaN(ContentSize.Width) || double.IsNaN(ContentSize.Height) ||
                    (ContentSize.Width == 0 && ContentSize.Height == 0)) ContentSize = spot.ContainerSize;
                var scontent = ContentSize.Height / ContentSize.Width;
                switch (stretch)
                {
                    case eFill.None:
                        CurrentStretch = Stretch.None;
                        break;
                    case eFill.Uniform:
                        CurrentStretch = Stretch.Uniform;
                        break;
                    case eFill.Fill:
                        CurrentStretch = Stretch.Fill;
                        break;
                    case eFill.UniformFill:
                        CurrentStretch = Stretch.UniformToFill;
                        break;
                    // UniformHorizontal always fits the width exactly. Container 1920x1080 gives
                    // sblock 0.5625; content 1000x1000 (ratio 1) gives UniformToFill, scale
                    // max(1.92, 1.08) = 1.92, width filled and height cropped; content 2000x500
                    // (ratio 0.25) gives Uniform, scale min(0.96, 2.16) = 0.96, width filled.
                    case eFill.UniformHorizontal:
                        if (sblock > scontent)
                        {
                            CurrentStretch = Stretch.Uniform;
                        }
                        else
                        {
                            CurrentStretch = Stretch.UniformToFill;
                        }
                        break;
                    // UniformVertikal always fits the height exactly. With sblock 0.5625 and
                    // content 1000x1000 (ratio 1), Uniform uses scale min(1.92, 1.08) = 1.08,
                    // which fills the 1080 height.
                    case eFill.UniformVertikal:
                        if (sblock < scontent)
                        {
                            CurrentStretch = Stretch.Uniform;
                        }
                        else
                        {
                            CurrentStretch = Stretch.UniformToFill;
                        }

                        break;
                    default:
                        // An unknown eFill value throws here; the catch below logs it, and vbmain
                        // keeps its previous stretch.
                        throw new ArgumentOutOfRangeException();
                }
                vbmain.ContentStretch = CurrentStretch;
                // Only Stretch.None makes the spot lay itself out at the container size; every
                // other stretch resets this to false.
                spot.UseContainerSize = false;
                switch (CurrentStretch)
                {
                    case Stretch.None:
                        spot.UseContainerSize = true;
                        break;
                }

            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Fehler bei Stretchzuweisung");
            }
        }

        /// <summary>
        /// Returns from full screen or manipulation to the configured layout. The order matters:
        /// the full-screen positioner and its timer are reset before SetSektor reapplies the Region
        /// and resizes. A paused spot resumes only when AutoPlay is on, and the forced mute is
        /// lifted on every region of the screen.
        /// </summary>
        protected override void RestoreOriginal(bool flyback = false)
        {
            try
            {
                FullScreenPositioner.ResetPosition();
                Flybacktimer.StopFlyBackFullScreen();
                SetSektor();
                ContentResize(true);
                var spot = Act as ISpot;
                if (spot != null && spot.IsPaused && AutoPlay)
                {
                    Resume(false, flyback);
                }
                SetForcedMute(false);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Fehler bei RestoreOriginal.");
            }
        }

        /// <summary>
        /// Enlarges the region to the parent screen. It disables Position, raises the region above
        /// the others, clears its own transforms via SetNullPosition and resizes before starting
        /// the full-screen flyback timer. SetForcedMute(true) mutes every other region that is not
        /// itself full screen; FullScreenPositioner then starts from identity values.
        /// </summary>
        protected override void SetFullscreen()
        {
            try
            {
                Position.IsEnabled = false;
                Positioner.BringToFront(this);
                Width = ParentScreen.Width;
                Height = ParentScreen.Height;
                TouchPanel.CurrentScreenState = ButtonScreenState.FullScreen;
                // The white background stays until SetSektor reapplies the Region colour, for
                // example through RestoreOriginal.
                Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                SetNullPosition();
                ResizeChilds();
                Flybacktimer.StartFlyBackFullScreen();
                _buttonscale.ScaleX = 1;
                _buttonscale.ScaleY = 1;
                var spot = GetCurrentSpot();
                if (spot != null)
                {
                    spot.PauseScroll();
                }
                SetForcedMute(true);
                FullScreenPositioner.IsEnabled = true;
                FullScreenPositioner.TranslateX = 0;
                FullScreenPositioner.TranslateY = 0;
                FullScreenPositioner.Rotate = 0;
                FullScreenPositioner.Scale = 1;
                ContentResize(true);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Fehler bei Fullscreen");
            }
        }

        /// <summary>
        /// Starts the next ad-hoc content once the container's earliest start time has passed;
        /// before that it returns without changing anything. When GetNextAdhoc finds nothing left,
        /// the container is dropped.
        /// </summary>
        private void PlayAdHoc()
        {
            try
            {
                if (AdHocCont == null) return;
                AdHocLogger.Info("Play AdHoc");

                AdHocLogger.Info("Adhoc not null. Id : {0}", AdHocCont.AdHocContainerId);
                AdHocLogger.Info("CanStart: {0}", AdHocCont.CanStartTime);
                AdHocLogger.Info("NeedStart: {0}", AdHocCont.NeedStartTime);

                if (AdHocCont.CanStartTime.IsAfterNow) return;
                AdHocLogger.Info("Adhoc can start");
                GetNextAdhoc().ContinueOnUi(b => { if (!b) AdHocCont = null; });
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// Completes with false when there is no container, no unplayed content, or an exception
        /// occurs. Otherwise it completes with true after an immediate change, or with the preload
        /// result. It picks the first block that still has unplayed content and, within it, the
        /// unplayed content with the lowest PositionIndex.
        /// </summary>
        public override Task<bool> GetNextAdhoc()
        {
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                ClassLogger.Info("search next adhoc content");
                if (AdHocCont == null)
                {
                    tcs.SetResult(false);
                    return tcs.Task;
                }

                var block =
                    AdHocCont.Containers.FirstOrDefault(b => b.ContentList.Any(content => !content.HasPlayed));
                if (block != null)
                {
                    AdHocLogger.Info("Adhoc block found");
                    var content =
                        block.ContentList.OrderBy(content => content.PositionIndex)
                            .FirstOrDefault(content => !content.HasPlayed);
                    if (content != null)
                    {
                        AdHocLogger.Info("Adhoc Next found");
                        // Marked as played before loading, so a later call moves on to the next
                        // content even if this load fails.
                        content.HasPlayed = true;
                        // This event info makes ChangeContent report a start event (type 1) and
                        // Remove report a removal event (type 2) for the spot.
                        content.Xap.EventInfo = new AdHocEventInfo
                        {
                            AdHocContainerId = AdHocCont.AdHocContainerId,
                            AdHocBlockId = block.Id,
                            AdHocContentId = content.Id,
                            SpotId = content.Xap.FileSource.ToGuid()
                        };
                        // If the next regular change comes no later than the required start, the
                        // content is only preloaded and shown at that change; for example NextTick
                        // 10:00:30 with NeedStartTime 10:01 preloads, while NextTick 10:02
                        // switches at once through ChangeSpot.
                        if (NextTick <= AdHocCont.NeedStartTime.ToDateTime())
                        {
                            AdHocLogger.Info("Preload Adhoc");
                            DisplayManager.Instance.PreloadContentToSektor(this, content.Xap)
                                .ContinueOnUi(b => tcs.SetResult(b));
                        }
                        else
                        {
                            AdHocLogger.Info("Change Adhoc");
                            DisplayManager.Instance.ChangeSpot(this, content.Xap);
                            tcs.SetResult(true);
                        }
                    }
                    else
                    {
                        tcs.SetResult(false);
                    }
                }
                else
                {
                    tcs.SetResult(false);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
                tcs.SetResult(false);
            }
            return tcs.Task;
        }

        /// <summary>
        /// A container dated today whose required start time has already passed is rejected with a
        /// warning. Containers for other dates are stored, and PlayAdHoc decides by CanStartTime.
        /// </summary>
        public override void SetAdhoc(AdHocContainer pcont)
        {
            try
            {
                // Invalid Year, Month or Day values make the DateTime constructor throw; the catch
                // logs it and AdHocCont stays unchanged.
                var nexttime = new DateTime(pcont.Year, pcont.Month, pcont.Day);
                if (nexttime.Date == DateTime.Today && pcont.NeedStartTime.IsBeforeNow)
                {
                    AdHocLogger.Warn("Adhoc Spot could not be played. To late.");
                    return;
                }
                AdHocCont = pcont;
                PlayAdHoc();
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// Disposes the scale listeners, the touch panel and both positioners, then removes the
        /// event handlers added in the constructor and clears LayoutRoot. Position and
        /// FullScreenPositioner are null afterwards, so the region must not be configured or
        /// resized again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _listenerx.Dispose();
            _listenery.Dispose();
            bpoan.Dispose();
            Position.Dispose();
            Position = null;
            FullScreenPositioner.Dispose();
            FullScreenPositioner = null;

            Ended -= SektorEnded;
            MustPreload -= OnMustPreload;
            Flybacktimer.FlyBackFullScreenEnded -= OnFlyBackFullScreenEnded;
            Flybacktimer.FlybackTouchStarted -= OnFlybackTouchStarted;
            Flybacktimer.FlyBackTouchEnded -= OnFlyBackTouchEnded;
            LayoutRoot.Children.Clear();
        }

        /// <summary>
        /// Runs when the region's timer signals the end. Navigation regions and regions without
        /// AutoPlay do nothing more after the timer stops. A spot that must play its full content
        /// only advances once PlayedToEnd is true, and then requests a preload before Start.
        /// </summary>
        private void SektorEnded(object sender)
        {
            ClassLogger.Trace("Sektor Ended");
            if (Region.SektorTyp == (int) SektorTyp.Navigation) return;
            StopTimer();
            if (!AutoPlay)  return;

            var spot = Act as ISpot;
            if (spot != null && spot.ConfigFile.PlayFullContent)
            {
                if (spot.PlayedToEnd)
                {
                    OnMustPreload(this);
                    Start();
                }
            }
            else
            {
                Start();
            }
        }

        /// <summary>
        /// Skips layout while Width or Height is zero, NaN or infinite, for example before a size
        /// is set. The overlay panel, the Overlay element and vbmain get the region size; then
        /// alignment and stretch are set from Act, or from Preload when nothing is active, and
        /// scrolling is restarted.
        /// </summary>
        private void ResizeChildsinternal()
        {
            try
            {
                if (DoubleUtil.IsZeroOrNanOrInfinity(Width, Height)) return;
                overlay.Width = Width;
                overlay.Height = Height;
                if (Overlay != null)
                {
                    Overlay.Width = Width;
                    Overlay.Height = Height;
                }
                vbmain.Width = Width;
                vbmain.Height = Height;
                SetContentAlignment();
                if (Act != null)
                {
                    SetStretch(Act as ISpot, Width, Height);
                }
                if (Act == null && Preload != null)
                {
                    SetStretch(Preload as ISpot, Width, Height);
                }
                SetScrolling();
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        protected override void ResizeChilds()
        {
            ResizeChildsinternal();
        }

        /// <summary>
        /// The touch panel sits centred at the bottom, at most 300 wide: a 250 wide region gives
        /// 250, an 800 wide one gives 300.
        /// </summary>
        protected override void SetTouchButtons()
        {
            bpoan.HorizontalAlignment = HorizontalAlignment.Center;
            bpoan.VerticalAlignment = VerticalAlignment.Bottom;
            bpoan.Width = Width < 300 ? Width : 300;
        }

        /// <summary>
        /// Puts the region's own transforms back to identity (no rotation, scale 1, offset 0,0). If
        /// _tg lacks one of them, the null access is caught and logged as a warning, and the
        /// transforms after it keep their values.
        /// </summary>
        public void SetNullPosition()
        {
            try
            {
                try
                {
                    var rotate =
                        _tg.Children.FirstOrDefault(transform => transform is RotateTransform) as RotateTransform;
                    rotate.Angle = 0;
                    var scale = _tg.Children.FirstOrDefault(transform => transform is ScaleTransform) as ScaleTransform;
                    scale.ScaleX = 1;
                    scale.ScaleY = 1;
                    var translate =
                        _tg.Children.FirstOrDefault(transform => transform is TranslateTransform) as TranslateTransform;
                    translate.X = 0;
                    translate.Y = 0;
                }
                catch (Exception e)
                {
                    ClassLogger.Warn(e);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Applies the configured layout: the size of the parent screen while full screen,
        /// otherwise the Region size, plus the Region opacity. Rotation and scale are centred on
        /// the region, so an 800x600 region turns around 400,300. Translation is set to Region.Left
        /// and Region.Top, and a spot that had already started resumes scrolling.
        /// </summary>
        public override void SetStdPosition()
        {
            try
            {
                var spot = GetCurrentSpot();
                if (spot != null && spot.IsStarted)
                {
                    spot.ResumeScroll();
                }
                if (FullScreen && ParentScreen != null)
                {
                    Width = ParentScreen.Width;
                    Height = ParentScreen.Height;
                }
                else
                {
                    Width = Region.Width;
                    Height = Region.Height;
                }
                Opacity = Region.Opacity;
                try
                {
                    var offset = new Point(Width * 0.5, Height * 0.5);
                    var rotate =
                        _tg.Children.FirstOrDefault(transform => transform is RotateTransform) as RotateTransform;
                    {
                        rotate.Angle = Region.Rotation;
                        rotate.CenterX = offset.X;
                        rotate.CenterY = offset.Y;
                    }
                    var scale = _tg.Children.FirstOrDefault(transform => transform is ScaleTransform) as ScaleTransform;
                    {
                        scale.CenterX = offset.X;
                        scale.CenterY = offset.Y;
                        scale.ScaleX = 1;
                        scale.ScaleY = 1;
                    }
                    var translate =
                        _tg.Children.FirstOrDefault(transform => transform is TranslateTransform) as TranslateTransform;
                    translate.X = Region.Left;
                    translate.Y = Region.Top;
                }
                catch (Exception e)
                {
                    ClassLogger.Warn(e);
                }
                ResizeChilds();
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public void SetNaming()
        {
            // The region id is turned into this control's Guid via ToGuid, and the touch panel
            // keeps the raw id.
            Id = Region.Id.ToGuid();
            TouchPanel.SektorID = Region.Id;
            SekName = Region.SektorName;
        }

        /// <summary>
        /// The play button first follows AutoPlay and is then overridden by the current spot's
        /// pause state when a spot is active.
        /// </summary>
        private void SetTouchPanel()
        {
            TouchPanel.CurrentPlayState = AutoPlay ? ButtonPlayState.Play : ButtonPlayState.Pause;
            var spot = GetCurrentSpot();
            if (spot != null) TouchPanel.CurrentPlayState = spot.IsPaused ? ButtonPlayState.Pause : ButtonPlayState.Play;
            IsNavigationEnabled = Region.Touchbuttons;
            SetNavigation();
        }

        /// <summary>
        /// Static regions get their touch buttons switched off in the Region object itself, so
        /// every later read of Touchbuttons sees false. Other regions take both flyback times from
        /// the Region in seconds.
        /// </summary>
        private void SetMultitouchSettings()
        {
            if (StaticContent)
            {
                Region.Touchbuttons = false;
            }
            else
            {
                Flybacktimer.TouchFlybackTime = TimeSpan.FromSeconds(Region.FlyBackTimeTouch);
                Flybacktimer.FullScreenFlybackTime = TimeSpan.FromSeconds(Region.FlyBackTimeFullScreen);
            }
        }

        /// <summary>
        /// The colour comes from the Region's hex string; an image name is joined to BackgroundPath
        /// and loaded asynchronously on top. HasBackground is true when either a colour or an image
        /// is configured.
        /// </summary>
        private void SetBackground()
        {
            Background = new SolidColorBrush(Region.HintergrundFarbe.HexColor());
            if (!string.IsNullOrEmpty(Region.HintergrundImage) && !(Background is ImageBrush))
                SetBackImage(Path.Combine(BackgroundPath, Region.HintergrundImage));
            HasBackground = !string.IsNullOrEmpty(Region.HintergrundFarbe) ||
                            !string.IsNullOrEmpty(Region.HintergrundImage);
        }

        /// <summary>
        /// Applies all Region settings. ScaleMode 1 selects Content mode and any other value
        /// Element mode; SektorTyp 1 or 4 marks static content, which this method never sets back
        /// to false. Mode and StaticContent must be set before SetPositioner and SetStdPosition,
        /// which read them. Any exception is logged at Info level.
        /// </summary>
        public override void SetSektor()
        {
            try
            {
                Mode = Region.ScaleMode == 1 ? ETouchMode.Content : ETouchMode.Element;

                if (Region.SektorTyp == 1 || Region.SektorTyp == 4) StaticContent = true;
                SetNaming();
                SetTouchPanel();
                SetMultitouchSettings();
                Sound = Region.Sound;
                ShowNummerierung = false;
                SetPositioner();
                SetStdPosition();
                AutoPlay = Region.Autoplay;
                IsTimerEnabled = AutoPlay;
                Positioner.ResetZIndex(this, Region.ZIndex);
                _buttonscale.ScaleX = 1;
                _buttonscale.ScaleY = 1;
                SetBackground();
                // A region exactly the size of its screen gets no full-screen button state,
                // because it cannot grow further.
                if (ParentScreen != null && ParentScreen.Width == Region.Width && ParentScreen.Height == Region.Height)
                {
                    TouchPanel.CurrentScreenState = ButtonScreenState.None;
                }
                else
                {
                    TouchPanel.CurrentScreenState = ButtonScreenState.Normal;
                }
            }
            catch (Exception e)
            {
                ClassLogger.Info(e);
            }
        }

        /// <summary>
        /// Draws a thin tomato border with an empty info text, or removes border and text.
        /// </summary>
        public override void SetBorder(bool visible)
        {
            if (!visible)
            {
                BorderBrush = null;
                BorderThickness = new Thickness();
                SekInfo.Visibility = Visibility.Collapsed;
                return;
            }
            BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Tomato);
            BorderThickness = new Thickness(1);
            SekInfo.FontSize = 8;
            SekInfo.Text = string.Empty;
            SekInfo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows a debug overlay: the border is yellow for SektorTyp 4 and thicker when an overlay
        /// is present, and the text lists Region settings, positioner state and details of the
        /// current spot.
        /// </summary>
        public override void SetInfo(bool visible)
        {
            try
            {
                if (!visible)
                {
                    BorderBrush = null;
                    BorderThickness = new Thickness();
                    SekInfo.Visibility = Visibility.Collapsed;
                    return;
                }
                if (Region.SektorTyp == 4) BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
                else BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Tomato);
                BorderThickness = new Thickness(2);
                if (Overlay != null)
                {
                    BorderThickness = new Thickness(5);
                }
                var data = Region;
                var infotext = string.Format("Id:{0} Name:{1}", data.Id, data.SektorName);
                    infotext += Environment.NewLine;
                    infotext += string.Format("IsPaused: {0}", IsPaused);
                    infotext += Environment.NewLine;
                    infotext += string.Format("TYP:{0} Width:{1} Height{2} Z:{3} ", data.SektorTyp, data.Width,
                        data.Height,
                        data.ZIndex);
                    infotext += Environment.NewLine;
                    infotext += string.Format("Rotate:{0} ", data.Rotation);
                    infotext += string.Format("Opacity:{0} ", data.Opacity);
                    infotext += string.Format("Scale: {0}:{1} ", vbmain.ScaleX, vbmain.ScaleY);
                    infotext += string.Format("Alignment: {0}:{1} ", vbmain.AlignmentPoint.X, vbmain.AlignmentPoint.Y);
                    infotext += Environment.NewLine;
                    infotext += string.Format("Scale:{0} Rotate:{1} Translate:{2} CheckBounds:{3}", data.AllowScale,
                        data.AllowRotate,
                        data.AllowTranslate, data.CheckBoundsPercent);
                    infotext += string.Format("HandleTouch: {0} ", HandleTouch);
                    infotext += Environment.NewLine;
                    infotext += string.Format("ScaleMode:{0} Settings.Mode: {1} Positioner:{2}", data.ScaleMode, Mode,Position.IsEnabled);
                    infotext += Environment.NewLine;
                    infotext += string.Format("Autoplay: {0} ", AutoPlay);
                    infotext += string.Format("Stretch: {0} ", CurrentStretch);
                    infotext += Environment.NewLine;
                    var spot = GetCurrentSpot();
                    if (spot != null)
                    {
                        var xap = spot.CurrentXap;
                        if (xap != null)
                        {
                            infotext += string.Format("SpotSource: {0} {1} von {2}", xap.FileSource, xap.ActualIndex,
                                ContentCount);
                            infotext += Environment.NewLine;
                            infotext += string.Format("SpotType: {0}", xap.SpotType);
                            infotext += Environment.NewLine;
                            infotext += string.Format("Time: {0}", xap.Duration);
                            infotext += Environment.NewLine;
                        }
                        infotext += string.Format("SpotSize: {0} FullScreenPositioner:{1}", spot.OriginalSize,FullScreenPositioner.IsEnabled);
                        infotext += Environment.NewLine;
                        infotext += string.Format("Pages:{0} First:{1} Last{2}", spot.HasPages, spot.IsFirstPage,
                            spot.IsLastPage);
                    }
                    SekInfo.FontSize = 8;
                    SekInfo.Text = infotext;
                    SekInfo.Visibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Replaces the pending preload. The old one is removed without an ad-hoc removal event,
        /// since it was never shown. The new element is added hidden to LayoutRoot so it can load
        /// before ChangeContent shows it; a null element only logs a warning and leaves no preload.
        /// </summary>
        public override void PreloadContent(FrameworkElement pel)
        {
            try
            {
                ClassLogger.Info("Preload Content to {0}", SekName);

                Remove(Preload, false);
                Preload = null;
                if (pel != null)
                {
                    Preload = pel;
                    Preload.Visibility = Visibility.Hidden;
                    LayoutRoot.Children.Add(Preload);
                    ClassLogger.Info("Preloaded element");
                    // ChangeContent already asked for a change while nothing was preloaded, so the
                    // change starts now.
                    if (_changeImmediate)
                    {
                        _changeImmediate = false;
                        Start();
                    }
                }
                else
                {
                    ClassLogger.Warn("pel nicht gefüllt. Es kann nicht vorgeladen werden");
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }


        /// <summary>
        /// Detaches the element from LayoutRoot; non-spot elements need nothing more. For a spot,
        /// an ad-hoc removal event (type 2, UTC time) is sent when requested and tagged, then
        /// scrolling is stopped, the handlers added by SubscribeSpotEvents are removed, and the
        /// spot is stopped and disposed.
        /// </summary>
        protected override void Remove(FrameworkElement element, bool sendadhoc = true)
        {
            try
            {
                if (element != null)
                {
                    LayoutRoot.Children.Remove(element);
                }
                var spot = element as ISpot;
                if (spot == null)
                {
                    return;
                }

                if (sendadhoc && spot.CurrentXap != null && spot.CurrentXap.EventInfo != null)
                {
                    AdHocLogger.Info("Adhoc Spot removed");
                    PlayerEventManager.Instance.AddEvent(new PlayerEvent()
                    {
                        EventId = Guid.NewGuid(),
                        EventTime = DateTime.Now.ToUniversalTime(),
                        EventType = 2,
                        EventInfo = spot.CurrentXap.EventInfo
                    });
                }
                spot.StopScroll();
                spot.OriginalSizeChanged -= SpotSizeChanged;
                spot.ContentEnded -= SpotContentEnded;
                spot.Stop();
                spot.Dispose();
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Fehler beim Entfernen eines Elements");
            }
        }

        /// <summary>
        /// Runs on the UI thread. The overlay is removed from its panel, then stopped and disposed
        /// through Remove with the default ad-hoc removal report, and forgotten.
        /// </summary>
        protected override void RemoveOverlay()
        {
            ThreadManager.OnUi(() =>
            {
                if (Overlay != null)
                {
                    overlay.Children.Remove(Overlay);
                    Remove(Overlay);
                    Overlay = null;
                }
            });
        }

        /// <summary>
        /// The handlers added here are removed in Remove; every spot shown by ChangeContent passes
        /// through both.
        /// </summary>
        private void SubscribeSpotEvents(ISpot pspot)
        {
            try
            {
                pspot.OriginalSizeChanged += SpotSizeChanged;
                pspot.ContentEnded += SpotContentEnded;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Applies the forced mute to every region in ParentScreen.Sektoren, including this one
        /// when it is listed.
        /// </summary>
        private void SetForcedMute(bool fmute)
        {
            ParentScreen.Sektoren.ForEach((sektor =>
            {
                sektor.SetMuted(fmute);
            }));
        }

        /// <summary>
        /// A forced mute silences the spot unless this region is full screen; otherwise the spot is
        /// muted exactly when Sound is off. For example, during full screen the full-screen region
        /// with Sound on plays audibly while the others are muted.
        /// </summary>
        internal override void SetMuted(bool fmuted)
        {
            ForceMute = fmuted;
            var spot = GetCurrentSpot();
            if (spot == null) return;
            if (ForceMute && !FullScreen) spot.IsMuted = true;
            else
                spot.IsMuted = !Sound;
        }

        /// <summary>
        /// Swaps the preloaded element in on the UI thread. Without a preload it only sets
        /// _changeImmediate, so PreloadContent performs the change later. A spot is configured and
        /// optionally started before it replaces Act; the old Act is removed, and the touch, mute,
        /// button, info and timer state is rebuilt for the new spot.
        /// </summary>
        public override Task ChangeContent(bool pstart)
        {
            return ThreadManager.OnUi(() =>
            {
                try
                {
                    if (Preload == null)
                    {
                        _changeImmediate = true;
                        return;
                    }
                    // A WPF element can have only one parent, so the preload must leave LayoutRoot
                    // before it becomes the content of tcont.
                    LayoutRoot.Children.Remove(Preload);
                    Preload.Visibility = Visibility.Visible;
                    var spot = Preload as ISpot;
                    if (spot != null)
                    {

                        Duration = spot.CurrentXap.Duration;
                        spot.ParentElement = new WeakReference(vbmain);
                        spot.FlybackTime = TimeSpan.FromSeconds(Region.FlyBackTimeTouch);
                        SubscribeSpotEvents(spot);
                        // Spots accept touch themselves only in Content mode when Position can
                        // manipulate; in Element mode the positioner moves the whole region
                        // instead.
                        if (Mode == ETouchMode.Content && Position.Settings.IsManipulatable)
                            spot.IsTouchable = true;
                        else
                        {
                            spot.IsTouchable = false;
                        }
                        if (pstart) spot.Start();
                        // Tagged ad-hoc content reports a start event (type 1, UTC time) the
                        // moment it becomes active.
                        if (spot.CurrentXap.EventInfo != null)
                        {

                            AdHocLogger.Info("AdHoc Spot {0} started",spot.CurrentXap.EventInfo.SpotId);
                            PlayerEventManager.Instance.AddEvent(new PlayerEvent()
                            {
                                EventId = Guid.NewGuid(),
                                EventTime = DateTime.Now.ToUniversalTime(),
                                EventType = 1,
                                EventInfo = spot.CurrentXap.EventInfo
                            });
                        }
                        try
                        {
                            tcont.Content = Preload;
                        }
                        catch (Exception e)
                        {
                            ClassLogger.Error(e, "Fehler beim wechseln vom element");
                        }
                        // The old element is removed only after the new one sits in tcont, and
                        // with ad-hoc reporting on, so a finished ad-hoc spot reports its removal.
                        Remove(Act);
                        Act = Preload;
                        Preload = null;
                        FullScreenPositioner.ResetPosition();
                        SetHandleTouch(spot.ConfigFile.HandleTouch);
                        // Reapplies the current forced-mute state, since the new spot starts with
                        // its own mute setting.
                        SetMuted(ForceMute);
                        SetTouchButtons();
                        SetTouchPanel();
                        DisplayManager.Instance.SetInfo(DisplayManager.Instance.InfoVisible);
                        DisplayManager.Instance.SetBorder(DisplayManager.Instance.BorderVisible);
                        StartTimer(true);
                        TouchPanel.CurrentPlayState = ButtonPlayState.Play;
                    }
                    else
                    {
                        try
                        {
                            tcont.Content = Preload;
                        }
                        catch (Exception e)
                        {
                            ClassLogger.Error(e, "Fehler beim wechseln vom element");
                        }
                        Remove(Act);
                        Act = Preload;
                        Preload = null;
                    }
                    ResizeChilds();
                }
                catch (Exception e)
                {
                    ClassLogger.Warn(e);
                }
            });
        }

        /// <summary>
        /// Matches WebControlCefSharp and any type derived from it.
        /// </summary>
        public static bool IsWebControl(FrameworkElement element)
        {
            return element is WebControlCefSharp;
        }

        /// <summary>
        /// 2015-07-21 Ignorie Original Wert wegen Fehler mit Cefsharp
        /// </summary>
        private void SetHandleTouch(bool value)
        {
            // The shadow is cleared first and set again only in one case. For a web control in a
            // non-static region, Content mode switches touch handling off everywhere, while
            // Element mode takes the passed value and shows the shadow when touch is handled and
            // Position can manipulate. Every other element always gets touch handling on.
            Effect = null;
            if (IsWebControl(Act) && !StaticContent)
            {
                if (Mode == ETouchMode.Content)
                {
                    FullScreenPositioner.Settings.HandleTouch = false;
                    Position.Settings.HandleTouch = false;
                    HandleTouch = false;
                }
                else
                {
                    FullScreenPositioner.Settings.HandleTouch = value;
                    Position.Settings.HandleTouch = value;
                    HandleTouch = value;
                    if (Position.Settings.IsManipulatable) Effect = value ? _shadow : null;
                }
            }
            else
            {
                FullScreenPositioner.Settings.HandleTouch = true;
                Position.Settings.HandleTouch = true;
                HandleTouch = true;
            }
        }

        /// <summary>
        /// Navigation regions ignore the end of a spot. Otherwise the play button shows pause, a
        /// full-screen VideoControlWin leaves full screen, and a spot that must play its full
        /// content triggers SektorEnded, which advances only if it reports PlayedToEnd.
        /// </summary>
        private void SpotContentEnded(object sender, BodyExclParSeqXap actxap)
        {
            if (Region.SektorTyp == (int) SektorTyp.Navigation) return;
            TouchPanel.CurrentPlayState = ButtonPlayState.Pause;
            var snd = sender as ISpot;
            if (snd != null && snd.GetType().Equals(typeof (VideoControlWin)) && FullScreen) FullScreen = false;
            if (snd != null && snd.ConfigFile.PlayFullContent) SektorEnded(this);
        }

        /// <summary>
        /// The new original size changes the stretch decision, so layout is recomputed and
        /// scrolling restarted.
        /// </summary>
        private void SpotSizeChanged(object sender, Size args)
        {
            ResizeChilds();
            SetScrolling();
        }

        public void SetScrolling()
        {
            try
            {
                // Only the active spot scrolls, never the preload, and only when it has a config.
                var spot = Act as ISpot;
                if (spot != null && spot.ConfigFile != null)
                {
                    spot.StartScroll();
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
            
        }
        protected override void SetNavigation()
        {
            // Disabled navigation or no content forces the flag off here, overriding any earlier
            // setter value.
            if (!IsNavigationEnabled || ContentCount <= 0)
            {
                _isNavigationVisible = false;
            }
            var spot = Act as ISpot;
            // More than one content item, or a spot with pages, turns on all panel buttons; this
            // method never switches them off again.
            if (ContentCount > 1 || (spot != null && spot.HasPages))
            {
                TouchPanel.ShowAll = true;
            }
            TouchPanel.IsNavigationVisible = IsNavigationVisible;
        }

    }
}
