/*
 * A display region that shows one piece of content in Act, with the next one staged in Preload.
 * Touch and mouse presses on it bring it to the front, restart the autoplay and fly-back timers
 * and feed a double-tap detector. Subclasses handle content changes, fullscreen, overlays and
 * navigation through the abstract members, which the base class calls from Start, Stop, Pause,
 * Resume and the FullScreen and ContentCount setters. Start attaches the size handler and runs
 * ChangeContent, and Stop detaches it, removes content and overlay and leaves the sector
 * non-fullscreen. While the sector is paused with AutoPlay on, the autoplay timer resumes it after
 * Region.AutoplayTime seconds.
 */
namespace dalvilio.PlayerLib.Display {
    #region Using references

    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using API.Spots;
    using Extern.Enums;
    using Extern.Playlist.Model;
    using Multitouch;
    using TouchButtons;

    #endregion

    public abstract class BaseSektor : BaseTimer {
        private static readonly NLog.Logger ClassLogger = NLog.LogManager.GetCurrentClassLogger();

        #region Fields

        /// <summary>
        /// Content staged for the next change. ContentResize sizes it along with Act, and Stop
        /// removes it and sets it to null.
        /// </summary>
        public FrameworkElement Preload;
        /// <summary>
        /// Content currently shown. While it is null, SDown ignores every press and MDown ignores
        /// presses unless the region is a navigation sector.
        /// </summary>
        public FrameworkElement Act;

        #endregion

        #region Constructors

        protected BaseSektor() {
            IsPaused = false;
            Position = null;
            FullScreenPositioner = null;
            Overlay = null;
            // The timer only resumes a sector that is paused. ResetAutoPlayTimer decides whether
            // it runs and for how long.
            _autoplaytimer.Tick += (sender, args) => {
                if (IsPaused) Resume(true);
            };
            ForceMute = false;
            Flybacktimer = new FlyBackTimers();

            // The delegates are kept in fields so Dispose can pass the same instances to
            // RemoveHandler.
            _delsdown = new StylusDownEventHandler(SDown);
            _delmdown = new MouseButtonEventHandler(MDown);
            // The third argument is true, so these handlers also run when content inside the
            // sector has already marked the event handled.
            AddHandler(StylusDownEvent, _delsdown, true);
            // MDown is registered for both press and release; it acts on the press only.
            AddHandler(PreviewMouseUpEvent, _delmdown, true);
            AddHandler(PreviewMouseDownEvent, _delmdown, true);
        }

        private void MDown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            ClassLogger.Debug($"{SekName}: MouseDown! {mouseButtonEventArgs.ChangedButton} {mouseButtonEventArgs.ButtonState}");
            // The release of the same click would give DoubleTap a second tap at the same spot.
            if (mouseButtonEventArgs.ButtonState != MouseButtonState.Pressed) return;
            // Navigation sectors take mouse input even when no content is shown.
            if (Act == null && Region.SektorTyp != (int) SektorTyp.Navigation) {
                ClassLogger.Debug(SekName + ": Ignore input because act==null");
                return;
            }

            // Static content is not raised above other sectors and does not restart the autoplay
            // or fly-back timers.
            if (!StaticContent) {
                Positioner.BringToFront(this);
                ResetAutoPlayTimer();
                Flybacktimer.StartFlyBackTouch();
                Flybacktimer.StartFlyBackFullScreen();
            }

            // Every press that gets this far restarts the playlist fallback timer, whether the
            // content is static or not.
            PlaylistManager.Instance.StartPlaylistFallbackTimer();
            // Positions relative to the root element, so DoubleTap compares taps in one coordinate
            // space. A touch tap already reached SDown; its promoted mouse press is not a second tap.
            if (mouseButtonEventArgs.StylusDevice == null) DoubleTap.Click(mouseButtonEventArgs.GetPosition(null));
        }

        /// <summary>
        /// Stylus counterpart of MDown. Unlike MDown, a null Act blocks navigation sectors too, and
        /// every accepted stylus press reaches DoubleTap.
        /// </summary>
        private void SDown(object sender, StylusDownEventArgs stylusDownEventArgs) {
            if (Act == null) {
                ClassLogger.Debug(SekName + ": Ignore input because act==null");
                return;
            }

            if (!StaticContent) {
                Positioner.BringToFront(this);
                ResetAutoPlayTimer();
                Flybacktimer.StartFlyBackTouch();
                Flybacktimer.StartFlyBackFullScreen();
            }

            PlaylistManager.Instance.StartPlaylistFallbackTimer();
            DoubleTap.Click(stylusDownEventArgs.GetPosition(null));
        }

        #endregion

        #region Enums

        public enum ETouchMode {
            Element,
            Content
        }

        #endregion

        #region Properties

        /// <summary>
        /// Supplies the fallback size in ContentResize, the autoplay interval and the sector type
        /// that MDown and IsEmpty check. It must be set before those run.
        /// </summary>
        public HeadSwitchLayoutRegion Region { get; set; }

        /// <summary>
        /// ContentResize takes its scale from this positioner, or from FullScreenPositioner while
        /// FullScreen is true.
        /// </summary>
        public Positioner Position { get; set; }

        public Positioner FullScreenPositioner { get; set; }

        public Guid Id { get; set; } = Guid.NewGuid();

        #region Properties

        protected ITouchButton TouchPanel { get; set; }

        protected AdHocContainer AdHocCont { get; set; }

        protected BaseSpot Overlay { get; set; }

        public string BackgroundPath { get; set; }
        public bool HasBackground { get; set; }
        public string SekName { get; set; }
        protected bool ForceMute { get; set; }

        public bool IsPaused { get; set; }
        /// <summary>
        /// Receives each accepted stylus press and each mouse press that did not come from a
        /// stylus, in root-element coordinates.
        /// </summary>
        public DoubleTapGesture DoubleTap { get; set; } = new DoubleTapGesture();


        protected bool Sound { get; set; }
        public bool AutoPlay { get; set; }
        protected bool StaticContent { get; set; }

        protected Stretch CurrentStretch { get; set; }
        protected Size ContentSize { get; set; }
        protected bool ShowNummerierung { get; set; }
        protected bool IsNavigationEnabled { get; set; }

        protected ETouchMode Mode { get; set; }

        /// <summary>
        /// A DispatcherTimer, so its Tick handler runs on the dispatcher thread that created the
        /// sector.
        /// </summary>
        private readonly DispatcherTimer _autoplaytimer = new DispatcherTimer();
        protected readonly FlyBackTimers Flybacktimer;

        private readonly Delegate _delsdown;
        private readonly Delegate _delmdown;

        #endregion

        /// <summary>
        /// Assigning the current value does nothing. A change stores the value first and then calls
        /// SetFullscreen or RestoreOriginal followed by SetTouchButtons, so those calls already see
        /// the new value.
        /// </summary>
        public bool FullScreen {
            get { return _fullScreen; }
            set {
                if (_fullScreen == value) return;

                _fullScreen = value;

                if (value) {
                    SetFullscreen();
                } else {
                    RestoreOriginal();
                }
                SetTouchButtons();
            }
        }

        private bool _fullScreen;

        /// <summary>
        /// Every assignment calls SetNavigation, even one that repeats the current value. IsEmpty
        /// treats zero as no content.
        /// </summary>
        public long ContentCount {
            get { return _contentCountfield; }
            set {
                _contentCountfield = value;
                SetNavigation();
            }
        }

        /// <summary>
        /// The screen is held through a WeakReference, so the sector does not keep it alive. The
        /// getter returns null if the screen was never set or has been collected.
        /// </summary>
        public BaseScreen ParentScreen {
            get {
                if (_ParentScreenfield != null && _ParentScreenfield.IsAlive) {
                    return _ParentScreenfield.Target as BaseScreen;
                } else
                    return null;
            }
            set { _ParentScreenfield = new WeakReference(value); }
        }

        private WeakReference _ParentScreenfield;
        private long _contentCountfield;




        #endregion

        #region Abstract methods

        internal abstract void SetMuted(bool fmuted);

        protected abstract void RestoreOriginal(bool flyback = false);

        protected abstract void SetTouchButtons();

        protected abstract void SetNavigation();

        protected abstract void ResizeChilds();

        protected abstract void Remove(FrameworkElement element, bool sendadhoc = true);

        protected abstract void RemoveOverlay();

        protected abstract void SetFullscreen();

        public abstract void SetSektor();

        public abstract void SetOverlay(BaseSpot spot);

        public abstract void PreloadContent(FrameworkElement pel);

        public abstract Task ChangeContent(bool pstart);

        public abstract void SetStdPosition();

        public abstract void SetAdhoc(AdHocContainer pcont);

        public abstract void SetInfo(bool visible);

        public abstract void SetBorder(bool visible);

        public abstract Task<bool> GetNextAdhoc();

        #endregion

        #region Public methods

        /// <summary>
        /// Sizes Act and Preload when they are ISpot, using the sector's own size, or the region's
        /// size when both sides of the sector are below 1. If the region is also below that,
        /// nothing is sized. Exceptions are logged and not thrown.
        /// </summary>
        public void ContentResize(bool forced) {
            try {
                Size crect = new Size(Width, Height);

                // The region fallback applies only when both sides are below 1. A sector of 0 by
                // 300 is kept as it is.
                if (crect == Size.Empty || (Math.Abs(crect.Width) < 1 && Math.Abs(crect.Height) < 1))
                    crect = new Size(Region.Width, Region.Height);

                if (crect == Size.Empty || (Math.Abs(crect.Width) < 1 && Math.Abs(crect.Height) < 1))
                    return;

                // While FullScreen is true, the fullscreen positioner's scale is used instead of
                // the normal one.
                Positioner position = Position;
                if (FullScreen) {
                    position = FullScreenPositioner;
                }
                // The scale is uniform: a Scale of 0.5 gives a Size of 0.5 by 0.5, passed with the
                // sector size crect and the forced flag.
                if (Act is ISpot)
                    ((ISpot)Act).Resize(new Size(position.Scale, position.Scale), crect, forced);
                if (Preload is ISpot)
                    ((ISpot)Preload).Resize(new Size(position.Scale, position.Scale), crect, forced);
            } catch (Exception e) {
                ClassLogger.Error(e);
            }
        }

        protected ISpot GetCurrentSpot() {
            return Act as ISpot;
        }

        /// <summary>
        /// On every size change of the sector, the subclass rearranges its children. Start attaches
        /// this handler and Stop detaches it.
        /// </summary>
        private void SektorSizeChanged(object sender, SizeChangedEventArgs e) {
            ResizeChilds();
        }

        /// <summary>
        /// Clears the parent link, runs Stop to release the content and timers, and removes the
        /// three input handlers using the stored delegates.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            ParentScreen = null;
            Stop();
            RemoveHandler(StylusDownEvent, _delsdown);
            RemoveHandler(PreviewMouseUpEvent, _delmdown);
            RemoveHandler(PreviewMouseDownEvent, _delmdown);
        }

        /// <summary>
        /// Stops all timers, removes Act, Preload and the overlay through the subclass, then sets
        /// FullScreen to false, which calls RestoreOriginal and SetTouchButtons only if the sector
        /// was fullscreen. An exception ends the sequence at that step and is logged.
        /// </summary>
        public void Stop() {
            try {
                _autoplaytimer.Stop();
                StopTimer();
                Flybacktimer.StopFlyBackFullScreen();
                Flybacktimer.StopFlyBackTouch();

                ClassLogger.Debug("Sektor stoppen");

                // Detaching here stops a stopped sector from calling ResizeChilds. Start attaches
                // the handler again.
                SizeChanged -= SektorSizeChanged;

                if (Act != null)
                    Remove(Act);
                if (Preload != null)
                    Remove(Preload);
                RemoveOverlay();
                // Cleared after Remove, so SDown and MDown see Act as null and ignore presses
                // until new content arrives.
                Act = null;
                Preload = null;
                FullScreen = false;
            } catch (Exception e) {
                ClassLogger.Error(e, "Fehler beim beenden des Sektors.");
            }
        }

        /// <summary>
        /// The timer is stopped first, so each call restarts the countdown, and with AutoPlay off
        /// it stays stopped. With an AutoplayTime of 30, the tick comes 30 seconds after the last
        /// press or pause.
        /// </summary>
        protected void ResetAutoPlayTimer() {
            if (_autoplaytimer != null) {
                _autoplaytimer.Stop();

                if (!AutoPlay)
                    return;

                _autoplaytimer.Interval = TimeSpan.FromSeconds(Region.AutoplayTime);
                _autoplaytimer.Start();
            }
        }

        /// <summary>
        /// Marks the sector and its current spot as paused and halts the inherited timer, both
        /// fly-back timers and the spot's playback and scrolling. It then re-arms the autoplay
        /// timer so AutoPlay can resume the sector later.
        /// </summary>
        public void Pause() {
            try {
                IsPaused = true;
                StopTimer();
                Flybacktimer.StopFlyBackFullScreen();
                Flybacktimer.StopFlyBackTouch();

                ISpot spot = Act as ISpot;
                if (spot != null) {
                    spot.Pause();
                    spot.IsPaused = true;
                    spot.PauseScroll();
                }

                ResetAutoPlayTimer();
            } catch (Exception e) {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Cancels the pending autoplay tick and restarts the fullscreen fly-back timer, plus the
        /// touch fly-back timer only when flyback is true. It then restarts the inherited timer and
        /// resumes the current spot. CurrentPlayState is set to Play when Act is an ISpot and to
        /// Pause otherwise.
        /// </summary>
        public void Resume(bool autoplay = false, bool flyback = false) {
            try {
                _autoplaytimer.Stop();
                Flybacktimer.StartFlyBackFullScreen();
                if (flyback)
                    Flybacktimer.StartFlyBackTouch();
                IsPaused = false;
                StartTimer(true);

                ISpot spot = Act as ISpot;
                if (spot != null) {
                    spot.Resume();
                    spot.IsPaused = false;
                    spot.ResumeScroll();
                    TouchPanel.CurrentPlayState = ButtonPlayState.Play;
                } else {
                    TouchPanel.CurrentPlayState = ButtonPlayState.Pause;
                }
            } catch (Exception e) {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// The ChangeContent task, started with AutoPlay as its argument, is handed to
        /// ThreadManager.ContinueOnUi together with a forced ContentResize.
        /// </summary>
        public void Start() {
            // Stop detaches the size handler, so Start attaches it again, once however often
            // Start runs.
            SizeChanged -= SektorSizeChanged;
            SizeChanged += SektorSizeChanged;
            ThreadManager.ContinueOnUi(
                ChangeContent(AutoPlay),
                () => ContentResize(true)
            );
        }

        /// <summary>
        /// Empty only when all three hold; content, a background or a navigation sector each make it
        /// non-empty.
        /// </summary>
        public bool IsEmpty() {
            // Kein Inhalt, kein Hintergrund, kein Logo
            return new[] {
                ContentCount == 0,
                !HasBackground,
                Region.SektorTyp != (int) SektorTyp.Navigation
            }.All(check => check);
        }

        #endregion
    }
}
