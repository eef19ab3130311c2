/*
 * Plays one video file through a WPF MediaElement named med and shows a still preview image as the
 * background while it loads. The player is first sized to the container size given to the
 * constructor, then to the video's natural size once MediaOpened fires. The open handler plays or
 * holds paused depending on _isStarted, which Start, Resume, Pause and Stop keep up to date, and
 * clears the preview after half a second. Reaching the end rewinds to zero and calls
 * OnContentEnded(CurrentXap); a failed open is logged and calls it too. Muting is passed straight
 * to MediaElement.IsMuted.
 */
using System;
using System.IO;
using File = System.IO.File;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using dalvilio.Extensions;
using dalvilio.Extern.Media;
using dalvilio.Media;
using NLog;
using NLog.Fluent;

namespace dalvilio.PlayerLib.Controls.Video
{
    /// <summary>
    /// Interaktionslogik für VideoControlWin.xaml
    /// </summary>
    public sealed partial class VideoControlWin
    {
        #region Logger

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Set by the playback commands and read in MedOnMediaOpened; marked volatile so each read
        /// sees the latest write.
        /// </summary>
        private volatile bool _isStarted = false;
        private bool _useMci = false;

        #region Properties
        /// <summary>
        /// Passed to med.IsMuted only when the value changes. The field starts true to match the
        /// constructor's med.IsMuted = true.
        /// </summary>
        public override bool IsMuted
        {
            get { return _IsMutedfield; }
            set
            {
                if (value != _IsMutedfield)
                {
                    _IsMutedfield = value;
                    med.IsMuted = value;
                }
            }
        }

        private bool _IsMutedfield = true;

        #endregion
        #region Konstruktor -Destruktor
        /// <summary>
        /// With Manual loaded and unloaded behaviour, the element never starts or stops on its own,
        /// including when it leaves the visual tree. ScrubbingEnabled makes a seek while paused
        /// update the displayed frame.
        /// </summary>
        public VideoControlWin()
        {
            try
            {
                InitializeComponent();
                HasPages = false;
                IsLastPage = true;
                IsFirstPage = true;
                med.LoadedBehavior = MediaState.Manual;
                med.UnloadedBehavior = MediaState.Manual;
                med.ScrubbingEnabled = true;
                med.IsMuted = true;
                med.MediaEnded += MedMediaEnded;
                med.MediaOpened += MedOnMediaOpened;
                // A file that fails to open is logged and reported as ended, just like one that
                // finished playing.
                med.MediaFailed += (sender, args) =>
                {
                    _logger.WarnException("Media Failed: ", args.ErrorException);
                    OnContentEnded(CurrentXap);
                };
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler beim Contructor.", e);
            }

        }

        /// <summary>
        /// ContainerSize must be set before SetContent, which sizes the control from it. A null
        /// file name makes Path.Combine throw, and everything after it, including SetContent, is
        /// skipped.
        /// </summary>
        public VideoControlWin(dalvilio.Media.Video pobjVideoConfig, string pstrPath, Size seksize) : this()
        {
            try
            {
                ContainerSize = seksize;
                ConfigFile = pobjVideoConfig;
                var path = Path.Combine(pstrPath, pobjVideoConfig.StartFileName);
                ContentPath = pstrPath;
                var previewSource = Path.Combine(pstrPath, pobjVideoConfig.StartFrameImageFileName);
                SetBackGround(previewSource);
                ContentStretch = pobjVideoConfig.Fill;
                ContentStretchFullScreen = pobjVideoConfig.FullScreenFill;
                SetContent(new Uri(path, UriKind.Absolute));
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Resizes the control and the player to the natural pixel size. If either dimension is
        /// zero, the container size set by SetContent stays in place.
        /// </summary>
        private void SetSize()
        {
            try
            {
                if (med == null) return;
                Size size = new Size(med.NaturalVideoWidth, med.NaturalVideoHeight);
                if (size.Width > 0 && size.Height > 0)
                {
                    Width = size.Width;
                    Height = size.Height;
                    med.Width = Width;
                    med.Height = Height;
                    OriginalSize = new Size(Width, Height);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        private void MedOnMediaOpened(object sender, RoutedEventArgs routedEventArgs)
        {
            try
            {
                _logger.Info("media opened");
                // If Start ran before opening finished, playback continues here; otherwise the
                // video is paused at its start.
                if (!_isStarted)
                    med.Pause();
                else
                    med.Play();
                // A one-shot timer: after 500 ms it clears Background through SetBackGround's
                // empty-path branch and stops itself. The size is only applied after the timer has
                // been started.
                var previewTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
                previewTimer.Tick += (o, args) =>
                {
                    SetBackGround(string.Empty);
                    previewTimer.Stop();
                    previewTimer = null;

                };
                previewTimer.Start();
                SetSize();
                _logger.Info("media opened fertig");
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        /// <summary>
        /// Pauses and moves Position to zero before reporting the end. Because scrubbing is
        /// enabled, the paused element then shows the first frame. If pausing or seeking throws,
        /// OnContentEnded is not called.
        /// </summary>
        private void MedMediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                _logger.Info("media ended");
                if (med != null)
                {
                    try
                    {
                        med.Pause();
                        med.Position = TimeSpan.FromSeconds(0);
                        OnContentEnded(CurrentXap);
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorException("Fehler bei replay.", ex);
                    }
                }
                _logger.Info("media ended fertig");
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }

        }

        /// <summary>
        /// There is no outer try here, so a failure while building the Uri or starting the load
        /// reaches the caller. Only errors inside the UI continuation are caught, and they also
        /// clear the background. The control takes the image's size until SetSize runs.
        /// </summary>
        public void SetBackGround(string spreview)
        {
            if (!String.IsNullOrEmpty(spreview) && File.Exists(spreview))
            {
                new Uri(spreview, UriKind.Absolute).GetUnlockedTask()
                    .ContinueOnUi(img =>
                    {
                        try
                        {
                            if (img != null)
                            {
                                Width = img.Width;
                                Height = img.Height;
                                Background = new ImageBrush(img);
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                            Background = null;
                        }
                    });
            }
            else
                Background = null;
        }

        /// <summary>
        /// Setzt den Content und sorgt für die passende Skalierung
        /// </summary>
        public override void SetContent(Uri puri)
        {
            // The control and the player start at the container size, for example 1920 x 1080,
            // until MedOnMediaOpened replaces it with the natural video size. Mute is forced, so
            // each new source starts silent.
            try
            {
                _logger.Debug($"SetContent Dimension for puri: {puri}");
                IsMuted = true;
                Width = ContainerSize.Width;
                Height = ContainerSize.Height;
                med.BeginInit();
                med.Source = puri;
                med.Width = Width;
                med.Height = Height;
                med.EndInit();
            }
            catch (Exception e)
            {
                _logger.ErrorException("Content konnte nicht gesetzt werden.", e);
            }
        }

        public override void SetContent(string ppath)
        {
            SetContent(new Uri(ppath, UriKind.Absolute));
        }

        /// <summary>
        /// Does not touch mute, so playback stays silent unless IsMuted was set to false.
        /// _isStarted makes a MediaOpened that arrives later keep playing.
        /// </summary>
        public override void Start()
        {
            try
            {
                if (med == null)
                    return;
                _logger.Info("Start");
                med.Play();
                _isStarted = true;
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler beim Starten von Video", e);
            }
        }

        /// <summary>
        /// Closes the player and drops the source, so playback needs a new SetContent before Start
        /// does anything visible.
        /// </summary>
        public override void Stop()
        {
            try
            {
                _logger.Info("Video stoppen");
                if (med == null)
                    return;
                med.Stop();
                med.Close();
                med.Source = null;
                _isStarted = false;
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler beim stoppen von Video", e);
            }
        }

        /// <summary>
        /// Clearing _isStarted also makes a pending MediaOpened hold the video paused.
        /// </summary>
        public override void Pause()
        {
            try
            {
                if (med != null)
                {
                    med.Pause();
                    _isStarted = false;
                }

            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler bei Pause", e);
            }
        }

        /// <summary>
        /// Sets _isStarted so that a MediaOpened still pending after Resume plays the video rather
        /// than pausing it.
        /// </summary>
        public override void Resume()
        {
            try
            {
                if (med != null)
                {
                    med.Play();
                    _isStarted = true;
                }

            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler bei Pause", e);
            }
        }

        public override void Forward()
        {

        }

        public override void Backward()
        {

        }

        /// <summary>
        /// Unhooks the handlers and stops playback, then sets med to null. After that, Start, Stop,
        /// Pause and Resume return early through their null checks, while SetContent throws, logs
        /// and returns.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                if (med != null)
                {
                    med.MediaEnded -= MedMediaEnded;
                    med.MediaOpened -= MedOnMediaOpened;
                    Stop();
                    med = null;
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler bei Destruct.", e);
            }
        }
        #endregion
    }
}
