/*
 * Runs a slide show of image files inside one control. The constructor joins each configured file
 * name to psPath, keeps only paths of files that exist, copies the size and stretch settings, and
 * loads the first picture. A DispatcherTimer with the per-page duration calls Forward on each
 * tick, and the index wraps around the list. Forward, Backward, Start and Resize all load pictures
 * through SetImage. SetImage requests a bitmap at container width times scale and, once it
 * arrives, assigns it to img, updates the first/last flags and raises OnContentLoaded. Start,
 * Stop, Pause and Resume share _isStopped to decide whether the Tick handler must be attached
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using dalvilio.Extensions;
using dalvilio.Extern.Media;
using dalvilio.Media;
using NLog;
using dalvilio.PlayerLib.Display;
using dalvilio.PlayerLib.WpfAnimatedGif;
using dalvilio.UI;

namespace dalvilio.PlayerLib.Controls.ImageSlide
{
    /// <summary>
    ///     Interaction logic for ImageSlideControl.xaml
    /// </summary>
    public partial class ImageSlideControl
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Ticks at Send priority. The handler is attached in the parameterless constructor and
		/// detached by Stop.
		/// </summary>
		private readonly DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Send);
        /// <summary>
        /// Holds only non-empty paths of files that existed when SetContent ran. Dispose empties
        /// it.
        /// </summary>
        private readonly List<string> _imagesList = new List<string>();
        /// <summary>
        /// Holds the request width of the last bitmap that was assigned successfully. SetImage
        /// compares against it to decide whether to reload.
        /// </summary>
        private double _iwidth = 0;
        /// <summary>
        /// Starts true and is set again by Forward and Backward, so each new slide resizes the
        /// control to that bitmap's pixel size.
        /// </summary>
        private bool _needSize = true;
        private TimeSpan _framelengthfield = TimeSpan.FromSeconds(2);

        public TimeSpan Framelength
        {
            get
            {
                return this._framelengthfield;
            }
            set
            {
                if ((value != this._framelengthfield))
                {
                    this._framelengthfield = value;
                }
            }
        }

        public ImageSlideControl()
        {
            InitializeComponent();
            _index = 0;
            _timer.Tick += TimerOnTick;
        }

        public ImageSlideControl(ImageSlideShow pimage, string psPath, Size seksize)
            : this()
        {
            ConfigFile = pimage;
            // Only the Hours, Minutes and Seconds parts are copied. For example, 0:00:05 gives a
            // five-second page.
            Framelength = new TimeSpan(pimage.DurationPerPage.Hours, pimage.DurationPerPage.Minutes,
                pimage.DurationPerPage.Seconds);
        	// A zero, NaN or infinite configured width or height falls back to the sector size.
        	OriginalSize = DoubleUtil.IsZeroOrNanOrInfinity(ConfigFile.OriginalWidth, ConfigFile.OriginalHeight) ? seksize : new Size(ConfigFile.OriginalWidth, ConfigFile.OriginalHeight);
			SetContent(pimage.FileNameList.Select(e => Path.Combine(psPath, e)));
            ContainerSize = seksize;
            ContentStretch = pimage.Fill;
            ContentStretchFullScreen = pimage.FullScreenFill;

            HasPages = true;
            IsFirstPage = true;
            // The interval is read from Framelength only here.
            _timer.Interval = Framelength;
            // This needs at least one path that passed the filter in SetContent, because _index is
            // 0 and the list is indexed directly.
            SetImage(new Uri(_imagesList[_index]));
        }

        public override void Resize(Size scale, Size sektorsize, bool forced)
        {
            ContainerSize = sektorsize;
            Scale = scale;
            SetImage(new Uri(_imagesList[_index]));
        }

        Uri _actsource = null;
        private void SetImage(Uri puri)
        {
			double nw = (ContainerSize.Width * Scale.Width);
			// The picture reloads when the file changes or the width moves by more than 10. For
			// example, a container of 800 at scale 1.5 gives 1200; if the last width was 1195,
			// only the flags and OnContentLoaded run.
			if (puri != _actsource || Math.Abs(nw - _iwidth) > 10)
			{
				// _actsource is set before the load finishes, so Start will not request the same
				// picture again while it is pending.
				_actsource = puri;
				var imageTask = puri.GetUnlockedTask(nw.ToInt());
				imageTask.ContinueOnUi(bitmap =>
				{
					try
					{
						img.BeginInit();
						img.Source = bitmap;
						img.EndInit();
						if (_needSize)
						{
							_needSize = false;

							if (img.Source != null)
							{
								Width = img.Source.Width;
								Height = img.Source.Height;

								img.Width = Width;
								img.Height = Height;
							}

							// When img.Source is null, OriginalSize takes the control's current
							// Width and Height.
							OriginalSize = new Size(Width, Height);
						}
						SetFirstLast();

						OnContentLoaded();
						// The width is stored only after the bitmap was assigned without an
						// exception, so a failed assignment lets the next call retry.
						_iwidth = nw;
					}
					catch (Exception ex)
					{
						ClassLogger.ErrorException("Fehler bei Contentzuweisung", ex);
					}
				});
			}
			else
			{
				SetFirstLast();
				OnContentLoaded();
			}
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            Forward();
        }

        /// <summary>
        /// Content comes only from the file list given to the constructor, so these overrides do
        /// nothing.
        /// </summary>
        public override void SetContent(Uri pUri)
        {
        }

        public override void SetContent(string ppath)
        {
        }

        public override void Dispose()
        {
            try
            {
                // Stopping first detaches Tick, so no Forward runs while the control is torn down.
                Stop();
                base.Dispose();

                if (ImageBehavior.GetAnimationController(img) != null)
                {
                    ImageBehavior.GetAnimationController(img).Pause();

                    ImageBehavior.GetAnimationController(img).Dispose();
                }
                _imagesList.Clear();
                img.BeginInit();
                img.Source = null;
                img.EndInit();
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei Destruct", ex);
            }
        }

        public override void Start()
        {
            try
            {
                // After Stop, Tick is attached again so the pictures page once more.
                if (_isStopped)
                {
                    _timer.Tick += TimerOnTick;
                    _isStopped = false;
                }
                // With a single picture the timer is not started, so that picture stays on screen.
                if (_imagesList != null && _imagesList.Count > 1)
                {
                    _timer.Start();
                    if (_index >= _imagesList.Count())
                    {
                        _index = 0;
                    }
                    // The Uri operator compares by value, so the picture reloads only when the
                    // current index points to another file.
                    if (_actsource != new Uri(_imagesList[_index])) SetImage(new Uri(_imagesList[_index]));
                }
                SetFirstLast();
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei start", ex);
            }
        }

        public override void Stop()
        {
            try
            {
                // Stop runs once and also detaches Tick; Start or Resume attach it again.
                if (_isStopped) return;
                _timer.Stop();
                _timer.Tick -= TimerOnTick;
                _isStopped = true;
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei Stop", ex);
            }
        }

        public override void Pause()
        {
            // Unlike Stop, Pause leaves Tick attached, so Resume only has to restart the timer.
            _timer.Stop();
        }

        public override void Resume()
        {
            if (_isStopped)
            {
                _timer.Tick += TimerOnTick;
                _isStopped = false;
            }
            _timer.Start();
        }

        private void SetFirstLast()
        {
            if (_imagesList != null && _imagesList.Count > 0)
            {
                IsFirstPage = _index == 0;
                // With one picture, both flags are true.
                IsLastPage = _index == (_imagesList.Count - 1);
            }
        }

        private bool _isStopped;
        public override void Forward()
        {
            if (_imagesList != null && _imagesList.Count > 1)
            {
                // The index wraps around. With three pictures, Forward from index 2 goes to 0, and
                // Backward from 0 goes to 2.
                _index = _index + 1;
                if (_index >= _imagesList.Count())
                {
                    _index = 0;
                }
                _needSize = true;
                SetImage(new Uri(_imagesList[_index]));
                SetFirstLast();
            }
        }

        public override void Backward()
        {
            if (_imagesList != null && _imagesList.Count > 1)
            {
                _index = _index - 1;
                if (_index < 0)
                {
                    _index = _imagesList.Count - 1;
                }
                _needSize = true;
                SetImage(new Uri(_imagesList[_index]));
                SetFirstLast();
            }
        }

        private int _index;

        private void SetContent(IEnumerable<string> imagepaths)
        {

            try
            {
                // New paths are added to the existing list, not replacing it.
                _imagesList.AddRange(imagepaths.Where(ipath => !string.IsNullOrEmpty(ipath)).Where(File.Exists));
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei SetContent", ex);
            }
        }
    }
}
