/*
 * Provides the abstract base for content spots: a WPF UserControl that holds the playback state of
 * one media item, its sizes and its events, plus a keyframe scroll animation for content larger
 * than its container. StartScroll checks the settings in ConfigFile and the two sizes, then builds
 * one animation through GetAnimation. That animation chains start, hold, page-advance and end
 * frames, timed by a speed derived from the scroll settings, and runs on the single Storyboard
 * created in the constructor. PauseScroll, ResumeScroll and StopScroll act on that same storyboard
 * and share the _isScrolling and IsStarted flags. Subclasses supply SetContent and override the
 * empty playback methods, and Dispose stops the storyboard and drops the event subscribers.
 */
#region

using dalvilio.Extern;
using dalvilio.Extern.Enums;
using dalvilio.Extern.Media;
using dalvilio.Extern.Playlist.Model;
using dalvilio.PlayerLib.API.Player;
using dalvilio.PlayerLib.API.Spots;
using NLog;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using AsyncResult = System.Runtime.Remoting.Messaging.AsyncResult;

#endregion

namespace dalvilio.PlayerLib.Display {
	public abstract class BaseSpot : UserControl, ISpot, IDisposable {
		public delegate void PlayerApiFilledHandler(object sender, IPlayerApi args);

		#region Props

		private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
		public static readonly DependencyProperty IsTouchableProperty = DependencyProperty.Register("IsTouchable", typeof(bool), typeof(BaseSpot), new PropertyMetadata(false));

		public bool IsTouchable {
			get => (bool) GetValue(IsTouchableProperty);

			set => SetValue(IsTouchableProperty, value);
		}

		/// <summary>
		/// Runs with pfromstart false, so ScrollValX rises from container minus element width to 0.
		/// For 1000 in 400 that is −600 to 0, moving the content rightward. A failure is logged,
		/// and the storyboard may then lack this child.
		/// </summary>
		private void AnimateRight() {
			try {
				DoubleAnimationUsingKeyFrames animation = GetAnimation(ContainerSize.Width,
																	   OriginalSize.Width,
																	   false);
				Storyboard.SetTarget(animation, this);
				Storyboard.SetTargetProperty(animation, new PropertyPath(ScrollValXProperty));
				_sb.Children.Add(animation);
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		private void AnimateLeft() {
			try {
				DoubleAnimationUsingKeyFrames animation = GetAnimation(ContainerSize.Width,
																	   OriginalSize.Width,
																	   true);
				// Negating every frame, holds included, turns the run from 0 to element minus
				// container into its negative. For 1000 in 400 that is 0 to −600, so the content
				// moves left.
				foreach (LinearDoubleKeyFrame keyFrame in animation.KeyFrames) {
					keyFrame.Value *= -1;
				}

				Storyboard.SetTarget(animation, this);
				Storyboard.SetTargetProperty(animation, new PropertyPath(ScrollValXProperty));
				_sb.Children.Add(animation);
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		/// <summary>
		/// Same as AnimateLeft on the vertical axis: ScrollValY runs from 0 down to a negative
		/// offset. StartScroll uses it for Direction.Up.
		/// </summary>
		private void AnimateDown() {
			try {
				DoubleAnimationUsingKeyFrames animation = GetAnimation(ContainerSize.Height,
																	   OriginalSize.Height,
																	   true);
				foreach (LinearDoubleKeyFrame keyFrame in animation.KeyFrames) {
					keyFrame.Value *= -1;
				}

				Storyboard.SetTarget(animation, this);
				Storyboard.SetTargetProperty(animation, new PropertyPath(ScrollValYProperty));
				_sb.Children.Add(animation);
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		/// <summary>
		/// Mirror of AnimateRight on the vertical axis: ScrollValY rises from container minus
		/// element height to 0. StartScroll uses it for Direction.Down.
		/// </summary>
		private void AnimateUp() {
			try {
				DoubleAnimationUsingKeyFrames animation = GetAnimation(ContainerSize.Height,
																	   OriginalSize.Height,
																	   false);
				Storyboard.SetTarget(animation, this);
				Storyboard.SetTargetProperty(animation, new PropertyPath(ScrollValYProperty));
				_sb.Children.Add(animation);
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		/// <summary>
		/// Returns scroll units per millisecond, which every frame duration divides by. For
		/// example, ScrollAmount 2 and TickSpeed 20 ms give 0.1, scaled to 0.065, so 600 units take
		/// about 9231 ms.
		/// </summary>
		protected double GetScrollingSpeed() {
			double speed = ConfigFile.ScrollingSettings.ScrollAmount /
						   ConfigFile.ScrollingSettings.TickSpeed.TotalMilliseconds;
			speed *= 0.65;
			return speed;
		}

		/// <summary>
		///     Erster Abschnitt der Scrollanimation
		/// </summary>
		private void SetStartFrame(double pcontainer,
								   double pelement,
								   DoubleKeyFrameCollection col,
								   bool pfromstart = true) {
			try {
				// The first frame sits at time 0. Its value is 0 when running from the start,
				// otherwise container minus element, the fully shifted offset that AnimateRight
				// and AnimateUp move back from.
				double start = 0;
				if (!pfromstart) {
					start = pcontainer - pelement;
				}

				col.Add(GetFrame(start, 0L));
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		private void SetEndFrame(double pcontainer,
								 double pelement,
								 DoubleKeyFrameCollection col,
								 bool pfromstart = true) {
			try {
				// The end value aligns the last page with the container edge, but
				// ScrollThereAndBack stops at half the element and a run not from the start always
				// ends at 0. Its time adds the remaining distance over GetScrollingSpeed to the
				// last frame's time; from 400 to 600 at 0.065 per ms that adds about 3077 ms.
				double end = pelement - pcontainer;
				if (ConfigFile.ScrollingSettings.ScrollType == ScrollType.ScrollThereAndBack) {
					end = pelement * 0.5;
				}

				if (!pfromstart) end = 0;

				// Requires a non-empty collection; GetAnimation adds the start frame before
				// calling this.
				DoubleKeyFrame lastframe = col[col.Count - 1];
				double cutdist = end - lastframe.Value;
				double cuttime = cutdist / GetScrollingSpeed();
				col.Add(GetFrame(end, lastframe.KeyTime.TimeSpan.TotalMilliseconds + cuttime));
				if (ConfigFile.ScrollingSettings.ScrollStop == ScrollStop.Scroll) {
					AddStopFrame(col);
				}
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		/// <summary>
		/// Counts whole container lengths in the element, or in half of it for ScrollThereAndBack,
		/// by integer division of truncated sizes: 1000 in 400 gives 2, and the half gives 500/400
		/// = 1. A container below 1 truncates to 0, the division throws and the catch returns 0, so
		/// no page advances follow.
		/// </summary>
		private int GetSteps(double pcontainer,
							 double pelement,
							 ScrollType scrolltype = ScrollType.LoopScroll) {
			try {
				if (scrolltype == ScrollType.ScrollThereAndBack) {
					return (int) (pelement * 0.5) / (int) pcontainer;
				}

				return (int) (pelement) / (int) (pcontainer);
			} catch (Exception ex) {
				ClassLogger.Error(ex);
				return 0;
			}
		}

		/// <summary>
		/// Appends one page advance: the value grows by a full container length and the time by
		/// that length over the speed. For example, 400 at 0.065 per ms adds about 6154 ms.
		/// </summary>
		private void AddContainerFrame(double pcontainer, DoubleKeyFrameCollection col) {
			DoubleKeyFrame lastframe = col[col.Count - 1];
			double end = lastframe.Value + pcontainer;
			double endtime = lastframe.KeyTime.TimeSpan.TotalMilliseconds + pcontainer / GetScrollingSpeed();
			col.Add(GetFrame(end, endtime));
		}

		/// <summary>
		/// Repeats the last value at a later key time, so the linear animation holds still for
		/// StopTime.
		/// </summary>
		private void AddStopFrame(DoubleKeyFrameCollection col) {
			DoubleKeyFrame lastframe = col[col.Count - 1];
			col.Add(GetFrame(lastframe.Value,
							 lastframe.KeyTime.TimeSpan.TotalMilliseconds + ConfigFile.ScrollingSettings.StopTime.TotalMilliseconds));
		}

		private void SetStopFrames(double pcontainer,
								   double pelement,
								   DoubleKeyFrameCollection col,
								   bool pfromstart = true) {
			// Makes steps - 1 page advances, each followed by a hold. Example: 1000 in 400 gives 2
			// steps, so one advance of 400; the end frame covers the remaining 200. Run from the
			// start, ScrollThereAndBack ends at half the element, so its steps count that half.
			if (ConfigFile.ScrollingSettings.ScrollStop != ScrollStop.Scroll) return;
			// A run not from the start counts full pages over the whole element, whatever
			// ScrollType is configured.
			int steps = GetSteps(pcontainer, pelement, pfromstart ? ConfigFile.ScrollingSettings.ScrollType : ScrollType.LoopScroll);
			for (int t = 1; t < steps; t++) {
				AddContainerFrame(pcontainer, col);
				AddStopFrame(col);
			}
		}

		private static LinearDoubleKeyFrame GetFrame(double amount, TimeSpan time) {
			return new LinearDoubleKeyFrame(amount, KeyTime.FromTimeSpan(time));
		}

		private static LinearDoubleKeyFrame GetFrame(double amount, long timems) {
			if (timems > TimeSpan.MaxValue.TotalMilliseconds) return GetFrame(amount, TimeSpan.MaxValue);
			return GetFrame(amount, TimeSpan.FromMilliseconds(timems));
		}

		/// <summary>
		/// Times beyond TimeSpan.MaxValue are clamped, because TimeSpan.FromMilliseconds throws on
		/// them, for example when a tiny speed yields a huge duration.
		/// </summary>
		private static LinearDoubleKeyFrame GetFrame(double amount, double timems) {
			if (timems > TimeSpan.MaxValue.TotalMilliseconds) return GetFrame(amount, TimeSpan.MaxValue);
			return GetFrame(amount, TimeSpan.FromMilliseconds(timems));
		}

		#endregion Methoden

		#region ScrollValX

		/// <summary>
		/// Horizontal offset that the storyboard animates. Within this class it changes only
		/// through the animations from AnimateLeft and AnimateRight.
		/// </summary>
		public static readonly DependencyProperty ScrollValXProperty = DependencyProperty.Register("ScrollValX", typeof(double), typeof(BaseSpot), new PropertyMetadata(0.0));

		public double ScrollValX {
			get => (double) GetValue(ScrollValXProperty);

			set => SetValue(ScrollValXProperty, value);
		}

		#endregion ScrollValX

		#region ScrollValY

		public static readonly DependencyProperty ScrollValYProperty = DependencyProperty.Register("ScrollValY", typeof(double), typeof(BaseSpot), new PropertyMetadata(0.0));

		public double ScrollValY {
			get => (double) GetValue(ScrollValYProperty);

			set => SetValue(ScrollValYProperty, value);
		}

		#endregion ScrollValY

		#region Content Scrolling

		public TimeSpan FlybackTime { get; set; }

		public WeakReference ParentElement { get; set; }

		/// <summary>
		/// The one storyboard used by every scroll method. It is created in the constructor with
		/// RepeatBehavior.Forever and HoldEnd, and kept in Resources until Dispose.
		/// </summary>
		private volatile Storyboard _sb;
		/// <summary>
		/// Clock time captured by PauseScroll and sought by ResumeScroll. It is never reset, so it
		/// holds the latest pause.
		/// </summary>
		private TimeSpan? _stoptime;

		/// <summary>
		/// Set by StartScroll and cleared by StopScroll; PauseScroll and ResumeScroll do nothing
		/// while it is false.
		/// </summary>
		public bool IsStarted { get; set; }

		public void StartScroll() {
			try {
				if (!Check()) return;
				// A running storyboard is stopped before its children are replaced, so the new
				// animation starts on a fresh clock.
				if (_isScrolling) _sb.Stop(this);
				_sb.Children.Clear();
				IsStarted = true;
				// Direction.Up selects AnimateDown and Direction.Down selects AnimateUp. Both keep
				// ScrollValY at or below 0, Up moving from 0 downward and Down rising back to 0.
				switch (ConfigFile.ScrollingSettings.ScrollDirection) {
					case Direction.Left:
						AnimateLeft();
						break;
					case Direction.Up:
						AnimateDown();
						break;
					case Direction.Right:
						AnimateRight();
						break;
					case Direction.Down:
						AnimateUp();
						break;
					// Check has already excluded Direction.None, so only other values reach this;
					// the catch below logs the exception.
					default: throw new ArgumentOutOfRangeException();
				}

				// LoopScroll plays each cycle forward then backward, and RepeatBehavior.Forever
				// repeats that pair.
				if (ConfigFile.ScrollingSettings.ScrollType == ScrollType.LoopScroll) _sb.AutoReverse = true;
				// isControllable true is required for the later Pause, Seek, Stop and
				// GetCurrentState calls made with this control as the containing object.
				_sb.Begin(this, HandoffBehavior.Compose, true);
				_isScrolling = true;
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		/// <summary>
		/// Acts only when the control does not scroll itself, a scroll was begun and IsStarted is
		/// set. Clearing IsStarted blocks pause and resume until StartScroll runs again, while
		/// _isScrolling stays true.
		/// </summary>
		public void StopScroll() { if (!(!SelfScroll && _sb != null && _isScrolling) || !IsStarted) return; if (_isScrolling) _sb.Stop(this); IsStarted = false; }

		/// <summary>
		/// Restarts with SnapshotAndReplace and then seeks to the time saved by PauseScroll, so
		/// scrolling continues where it paused rather than from the start.
		/// </summary>
		public void ResumeScroll() {
			if (!(!SelfScroll && _sb != null && _isScrolling) || !IsStarted) return;
			_sb.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
			ScrollingPaused = false;
			if (_stoptime != null) _sb.SeekAlignedToLastTick(this, _stoptime.Value, TimeSeekOrigin.BeginTime);
		}

		public void PauseScroll() {
			if (!(!SelfScroll && _sb != null && _isScrolling) || !IsStarted) return;
			// Only an active clock is paused, so a second pause in a row does not overwrite the
			// saved time.
			if (_sb.GetCurrentState(this) != ClockState.Active) return;
			_stoptime = _sb.GetCurrentTime(this);
			_sb.Pause(this);
			ScrollingPaused = true;
		}

		/// <summary>
		/// Set false in the constructor and true after the first successful Begin; it decides
		/// whether Stop is called on _sb.
		/// </summary>
		private bool _isScrolling;

		/// <summary>
		/// Scrolling is needed only when the control does not scroll itself, a direction and a
		/// positive amount are set, and the content exceeds the container along that axis, for
		/// example 1000 wide in 400 for Left or Right. Equal sizes return false.
		/// </summary>
		private bool Check() {
			if (SelfScroll) return false;
			if (ConfigFile.ScrollingSettings.ScrollDirection == Direction.None ||
				ConfigFile.ScrollingSettings.ScrollAmount <= 0) return false;
			if (ConfigFile.ScrollingSettings.ScrollDirection.IsHorizontal()) {
				if (OriginalSize.Width > ContainerSize.Width) return true;
			} else {
				if (OriginalSize.Height > ContainerSize.Height) return true;
			}

			return false;
		}

		/// <summary>
		/// When true, Check fails and the pause, resume and stop methods return at once.
		/// </summary>
		public bool SelfScroll { get; set; }

		/// <summary>
		/// Builds the frames in order: start; then, with ScrollStop.Scroll, a hold and the page
		/// advances; then the end frame. From the start, 1000 in 400 with LoopScroll gives 0, hold,
		/// 400, hold, 600, hold. On failure it returns null.
		/// </summary>
		private DoubleAnimationUsingKeyFrames GetAnimation(double pcontainer,
														   double pelement,
														   bool pfromstart = true) {
			try {
				var collection = new DoubleKeyFrameCollection();
				SetStartFrame(pcontainer, pelement, collection, pfromstart);
				if (ConfigFile.ScrollingSettings.ScrollStop == ScrollStop.Scroll) {
					AddStopFrame(collection);
					SetStopFrames(pcontainer, pelement, collection, pfromstart);
				}

				SetEndFrame(pcontainer, pelement, collection, pfromstart);

				return new DoubleAnimationUsingKeyFrames {
					KeyFrames = collection,
					FillBehavior = FillBehavior.HoldEnd
				};
			} catch (Exception ex) {
				ClassLogger.Error(ex);
				return null;
			}
		}

		#endregion Content Scrolling

		#region Events

		public event PlayerApiFilledHandler PlayerApiFilled;

		/// <summary>
		/// Each subscriber gets its own BeginInvoke, so handlers run on thread-pool threads rather
		/// than the UI thread, and one handler throwing does not stop the others.
		/// </summary>
		private void OnPlayerApiFilled(IPlayerApi args) {
			PlayerApiFilledHandler handler = PlayerApiFilled;
			if (handler != null)
				foreach (PlayerApiFilledHandler @delegate in handler.GetInvocationList())
					@delegate.BeginInvoke(this, args, EndAsyncEvent, null);
		}

		/// <summary>
		/// Completion callback for each BeginInvoke. It recovers the delegate from the remoting
		/// AsyncResult and calls EndInvoke, which rethrows a handler's exception so it can be
		/// logged as a warning.
		/// </summary>
		private void EndAsyncEvent(IAsyncResult iar) {
			var ar = (AsyncResult) iar;
			var invokedMethod = (PlayerApiFilledHandler) ar.AsyncDelegate;

			try {
				invokedMethod.EndInvoke(iar);
			} catch (Exception ex) {
				ClassLogger.Warn(ex);
			}
		}

		#endregion Events

		#region Props

		private IPlayerApi _playerApi;

		public IPlayerApi PlayerApi {
			get => _playerApi;

			// No equality check here: every assignment, including null or the same instance,
			// raises PlayerApiFilled.
			set {
				_playerApi = value;
				OnPlayerApiFilled(value);
			}
		 }

		private MediaFileBase _ConfigFilefield;

		/// <summary>
		/// Supplies the scrolling settings read by every scroll method. It is null after
		/// construction, so a StartScroll before it is set ends in that method's catch.
		/// </summary>
		public MediaFileBase ConfigFile {
			get => _ConfigFilefield;

			set {
				if (value != _ConfigFilefield) {
					_ConfigFilefield = value;
				}
			}
		}

		private Guid _IDfield;

		public Guid ID {
			get => _IDfield;

			set {
				if (value != _IDfield) {
					_IDfield = value;
				}
			}
		}

		private bool _HasPagesfield;

		public bool HasPages {
			get => _HasPagesfield;

			set {
				if (value != _HasPagesfield) {
					_HasPagesfield = value;
				}
			}
		}

		private bool _IsFirstPagefield;

		private bool _IsPausedfield;

		public bool IsFirstPage {
			get => _IsFirstPagefield;

			set {
				if (value != _IsFirstPagefield) {
					_IsFirstPagefield = value;
				}
			}
		}

		public bool IsPaused {
			get => _IsPausedfield;

			set {
				if (value != _IsPausedfield) {
					_IsPausedfield = value;
				}
			}
		}

		private bool _IsLastPagefield;

		public bool IsLastPage {
			get => _IsLastPagefield;

			set => _IsLastPagefield = value;
		}

		private bool _IsMutedfield;

		public virtual bool IsMuted {
			get => _IsMutedfield;

			set {
				if (value != _IsMutedfield) {
					_IsMutedfield = value;
				}
			}
		}

		private eFill _ContentStretchfield;

		public eFill ContentStretch {
			get => _ContentStretchfield;

			set {
				if (value != _ContentStretchfield) {
					_ContentStretchfield = value;
				}
			}
		}

		private eFill _ContentStretchFullScreenfield;

		public eFill ContentStretchFullScreen {
			get => _ContentStretchFullScreenfield;

			set {
				if (value != _ContentStretchFullScreenfield) {
					_ContentStretchFullScreenfield = value;
				}
			}
		}

		private Size _OriginalSizefield;

		public Size OriginalSize {
			get => _OriginalSizefield;

			// Raises OriginalSizeChanged synchronously on every assignment, even when the size is
			// unchanged.
			set {
				_OriginalSizefield = value;
				OnOriginalSizeChanged(OriginalSize);
			}
		}

		private bool _TransparentBackgroundfield;

		public bool TransparentBackground {
			get => _TransparentBackgroundfield;

			set {
				if (value != _TransparentBackgroundfield) {
					_TransparentBackgroundfield = value;
				}
			}
		}

		private string _ContentPathfield;

		public string ContentPath {
			get => _ContentPathfield;

			set {
				if (value != _ContentPathfield) {
					_ContentPathfield = value;
				}
			}
		}

		private Size _ContainerSizefield;

		public Size ContainerSize {
			get => _ContainerSizefield;

			set {
				if (value != _ContainerSizefield) {
					_ContainerSizefield = value;
				}
			}
		}

		private bool _PlayedToEndfield;

		public bool PlayedToEnd {
			get => _PlayedToEndfield;

			set {
				if (value != _PlayedToEndfield) {
					_PlayedToEndfield = value;
				}
			}
		}

		public bool UseContainerSize { get; set; }

		private BodyExclParSeqXap _currentXapfield;

		public BodyExclParSeqXap CurrentXap {
			get => _currentXapfield;

			set {
				if (value != _currentXapfield) {
					_currentXapfield = value;
				}
			}
		}

		public bool IsDefect { get; set; }

		public Size Scale { get; set; }

	 #endregion Props

	 #region ctor

		protected BaseSpot() {
			_isScrolling = false;
			_sb = new Storyboard {
				RepeatBehavior = RepeatBehavior.Forever,
				FillBehavior = FillBehavior.HoldEnd
			};
			_ConfigFilefield = null;
			_IDfield = Guid.NewGuid();
			_HasPagesfield = false;
			_IsFirstPagefield = false;
			_IsPausedfield = false;
			_IsLastPagefield = false;
			_IsMutedfield = false;
			_ContentStretchfield = eFill.Stretch;
			_ContentStretchFullScreenfield = eFill.StretchToFill;
			_OriginalSizefield = new Size();
			_TransparentBackgroundfield = false;
			_ContentPathfield = string.Empty;
			_ContainerSizefield = Size.Empty;
			_PlayedToEndfield = false;
			_ScrollingPausedfield = false;
			// Spots start in the paused state, though the field was just set false.
			IsPaused = true;
			IsDefect = false;
			Scale = new Size(1, 1);
			// The storyboard is registered in Resources under its hash code, and Dispose removes
			// it by the same key.
			Resources.Add(_sb.GetHashCode(), _sb);
			HasPages = false;
			IsFirstPage = true;
			// A spot without pages counts as both its first and its last page.
			IsLastPage = true;
			SelfScroll = false;
			VerticalAlignment = VerticalAlignment.Stretch;
			HorizontalAlignment = HorizontalAlignment.Stretch;
			// The prefix plus a dash-free GUID gives each instance a distinct Name that starts
			// with a letter, as WPF names require.
			Name = string.Format("{0}{1}",
								 "element",
								 Guid.NewGuid().ToString().Replace("-", string.Empty));
		}

		public virtual void Start() { }

		public virtual void Stop() { }

		public virtual void Pause() { }

		public virtual void Resume() { }

		public virtual void Forward() { }

		public virtual void Backward() { }

		public virtual void Resize(Size scale,
								   Size sektorsize,
								   bool forced) { }

		public abstract void SetContent(Uri pUri);

		public abstract void SetContent(string pPath);

		public virtual void Dispose() {
			try {
				// Storyboard cleanup failures are only logged, so the events below are still
				// released.
				if (_isScrolling) _sb.Stop(this);

				Resources.Remove(_sb.GetHashCode());
				_sb.Children.Clear();
			} catch (Exception ex) {
				ClassLogger.Warn(ex);
			}

			CurrentXap = null;
			// Each content event is set to null, dropping every subscriber.
			if (OriginalSizeChanged != null) {
				foreach (Delegate del in OriginalSizeChanged.GetInvocationList()) Delegate.RemoveAll(OriginalSizeChanged, del);
				OriginalSizeChanged = null;
			}

			if (ContentEnded != null) {
				foreach (Delegate del in ContentEnded.GetInvocationList()) Delegate.RemoveAll(ContentEnded, del);
				ContentEnded = null;
			}

			if (ContentLoaded != null) {
				foreach (Delegate del in ContentLoaded.GetInvocationList()) Delegate.RemoveAll(ContentLoaded, del);
				ContentLoaded = null;
			}
		}

		#endregion ctor

		#region Event OriginalSizeChanged

		public event OriginalSizeChangedHandler OriginalSizeChanged;

		/// <summary>
		/// Called from the OriginalSize setter; it logs the size, then invokes subscribers on the
		/// caller's thread.
		/// </summary>
		public void OnOriginalSizeChanged(Size args) {
			ClassLogger.Info("Sizechanged: {0}", args);
			OriginalSizeChangedHandler handler = OriginalSizeChanged;
			if (handler != null) handler(this, args);
		}

		#endregion Event OriginalSizeChanged

		#region Event ContentLoaded

		public event EventHandler ContentLoaded;

		protected void OnContentLoaded() {
			EventHandler handler = ContentLoaded;
			// Handlers receive null rather than EventArgs.Empty.
			if (handler != null) handler(this, null);
		}

		#endregion Event ContentLoaded

		#region Event ContentEnded

		public event ContentEndedHandler ContentEnded;

		protected void OnContentEnded(BodyExclParSeqXap currentxap) {
			// PlayedToEnd is set before the handlers run, so they already see it as true.
			PlayedToEnd = true;
			ContentEndedHandler handler = ContentEnded;
			if (handler != null) handler(this, currentxap);
		}

		#endregion Event ContentEnded

		private bool _ScrollingPausedfield;

		/// <summary>
		/// Set by PauseScroll and cleared by ResumeScroll; StopScroll leaves it unchanged.
		/// </summary>
		public bool ScrollingPaused {
			get => _ScrollingPausedfield;

			set => _ScrollingPausedfield = value;
		}
	}
}
