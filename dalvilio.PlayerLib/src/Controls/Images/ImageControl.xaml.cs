/*
 * Shows one image file in a control at the size of its area. The constructor builds an absolute
 * Uri from psPath and the configured start file and starts loading it through SetContent; Resize
 * calls SetContent again with the new area. SetContent asks for a bitmap at container width times
 * scale and holds a cancellation token source for the request. The arriving bitmap is handed to
 * SetImage, which assigns it to img, sizes the control on first use, and raises OnContentLoaded.
 */
using System;
using System.Threading;
using System.Windows;
using dalvilio.Extensions;
using dalvilio.Extern.Media;
using dalvilio.Media;
using NLog;
using dalvilio.PlayerLib.Display;
using dalvilio.PlayerLib.WpfAnimatedGif;
using dalvilio.UI;

namespace dalvilio.PlayerLib.Controls.Images
{
    /// <summary>
    ///     Interaction logic for ImageControl.xaml
    /// </summary>
    public sealed partial class ImageControl
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

		bool _needSize = true;

		private Uri _ImageSourcefield = null;
		/// <summary>
		/// The setter only stores the Uri. Loading happens through SetContent.
		/// </summary>
		public Uri ImageSource
		{
			get
			{
				return this._ImageSourcefield;
			}
			set
			{
				if (value != this._ImageSourcefield)
				{
					this._ImageSourcefield = value;
				}
			}
		}

		/// <summary>
		/// _nwidth and _uri describe the last request, not the last image shown. SetContent updates
		/// them before the load starts.
		/// </summary>
		double _nwidth = 0;
		Uri _uri = null;
		/// <summary>
		/// Only one token source is held at a time. SetContent and Dispose cancel and dispose it
		/// before replacing or dropping it.
		/// </summary>
		CancellationTokenSource _tok = null;

        public ImageControl()
        {
            InitializeComponent();
        }

        public ImageControl(Image pimage, string psPath, Size seksize)
            : this()
        {
            ConfigFile = pimage;

            var p = System.IO.Path.Combine(psPath, pimage.StartFileName);

            // A zero, NaN or infinite configured size falls back to the sector size.
            OriginalSize = DoubleUtil.IsZeroOrNanOrInfinity(ConfigFile.OriginalWidth, ConfigFile.OriginalHeight) ? seksize : new Size(ConfigFile.OriginalWidth, ConfigFile.OriginalHeight);
            ContainerSize = seksize;
            ContentStretch = pimage.Fill;
            ContentStretchFullScreen = pimage.FullScreenFill;

            ImageSource = new Uri(p, UriKind.Absolute);

            SetContent(ImageSource);
        }

        public override void Resize(Size scale, Size sektorsize, bool forced)
        {
            ContainerSize = sektorsize;
            Scale = scale;

            SetContent(ImageSource);
        }

        private void SetImage(System.Windows.Media.Imaging.BitmapSource bitmap)
        {
            try
            {
                img.BeginInit();
				img.Source = bitmap;
                img.EndInit();

                // Resize only during first image use.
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

                    // When the bitmap is null, OriginalSize takes the control's current Width and
                    // Height.
                    OriginalSize = new Size(Width, Height);
                }

                OnContentLoaded();
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei Contentzuweisung", ex);
            }
        }

        public override void SetContent(Uri puri)
        {
			// For example, a 640 container at scale 1.0 gives 640. A later Resize to scale 1.5
			// gives 960, which starts a new request.
			double naktwidth = (ContainerSize.Width * Scale.Width);
			// The same file at a width within 0.1 of the last request returns without reloading,
			// so repeated Resize calls with an unchanged area do nothing and a load still pending
			// goes on.
			if (_uri == puri && Math.Abs(_nwidth - naktwidth) < 0.1) return;

			// The previous request's token is cancelled before the new one starts.
			if (_tok != null)
			{
				_tok.Cancel();
				_tok.Dispose();
				_tok = null;
			}

			_tok = new CancellationTokenSource();

			_nwidth = naktwidth;
			_uri = puri;

			// The width is rounded by ToInt before it is passed as the requested decode width.
			var task = puri.GetUnlockedTask(_nwidth.ToInt(), token: _tok.Token);
			task.ContinueOnUi(SetImage);

        }

        public override void SetContent(string ppath)
        {
			// ppath must be an absolute path, because the Uri is built with UriKind.Absolute.
			SetContent(new Uri(ppath, UriKind.Absolute));
        }

        public override void Dispose()
        {
            try
            {
                base.Dispose();
                // The pending load's token is cancelled first, then the animation controller is
                // shut down, and then the image is cleared.
                if (_tok != null)
                {
                    _tok.Cancel();
                    _tok.Dispose();
                    _tok = null;
                }
                if (ImageBehavior.GetAnimationController(img) != null)
                {

                    ImageBehavior.GetAnimationController(img).Pause();

                    ImageBehavior.GetAnimationController(img).Dispose();

                }

                // Passing null clears img.Source and still calls OnContentLoaded through SetImage
                // before img is dropped.
                SetImage(null);
                img = null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
    }
}
