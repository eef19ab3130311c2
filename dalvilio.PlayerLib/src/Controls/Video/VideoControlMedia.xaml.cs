/*
 * Plays one video file through the WPFMediaKit element med and shows a still preview image as the
 * background while it loads. The config constructor sets the preview and the source. When
 * MediaOpened fires, the control sizes itself to the video's natural size, then either plays or
 * holds paused depending on whether Start or Resume has already run, and clears the preview half a
 * second later. Reaching the end and failing to open both call OnContentEnded(CurrentXap) so the
 * host can move on. Start, Resume, Pause and Stop record the playing state in _isStarted, which
 * the open handler reads. Muting works through the player's volume.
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
using WPFMediaKit.DirectShow.MediaPlayers;

namespace dalvilio.PlayerLib.Controls.Video
{
    /// <summary>
    /// Interaktionslogik für VideoControlMedia.xaml
    /// </summary>
    public sealed partial class VideoControlMedia
    {
        #region Logger

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #endregion
        /// <summary>
        /// True after Start or Resume and false after Pause or Stop. Opening finishes after
        /// SetContent returns, so MedOnMediaOpened reads this flag to decide whether to play or
        /// pause.
        /// </summary>
        private bool _isStarted = false;
        #region Properties

        /// <summary>
        /// Mute is mapped to Volume 0 and unmute to 100. The player is written only when the value
        /// changes.
        /// </summary>
        public override bool IsMuted
        {
            get { return _isMutedfield; }
            set
            {
                if (value != _isMutedfield)
                {
                    _isMutedfield = value;
                    med.Volume = (value ? 0 : 100);
                }
            }
        }
        /// <summary>
        /// Starts true to match the Volume of 0 set in the constructor, so the first unmute writes
        /// 100.
        /// </summary>
        private bool _isMutedfield = true;
        #endregion

        #region Konstruktor -Destruktor
        /// <summary>
        /// Sets the control up as a single video with no pages. Any exception during setup is
        /// logged and not rethrown, which can leave the control only partly set up.
        /// </summary>
        public VideoControlMedia()
        {
            try
            {
                InitializeComponent();
                HasPages = false;
                IsFirstPage = false;
                IsLastPage = true;

                // With Manual behaviour the player does nothing until Play or Pause is called on
                // it.
                med.LoadedBehavior = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Manual;
                med.PreferedPositionFormat = MediaPositionFormat.MediaTime;
                med.Volume = 0;

                med.MediaEnded += MedMediaEnded;
                med.MediaOpened += MedOnMediaOpened;
                // A file that fails to open is logged and reported as ended, exactly like a file
                // that finished playing.
                med.MediaFailed += (sender, args) =>
                {
                    ClassLogger.WarnException("Media Failed: ",args.Exception);
                    OnContentEnded(CurrentXap);
                };
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler beim Contructor.", e);
            }
        }

        /// <summary>
        /// Builds the video path from pstrPath and StartFileName, and the preview path from
        /// pstrPath and StartFrameImageFileName. The preview is set before the source so it is
        /// visible while the video opens. A null file name makes Path.Combine throw, and the
        /// remaining steps are then skipped.
        /// </summary>
        public VideoControlMedia(dalvilio.Media.Video pobjVideoConfig, string pstrPath) : this()
        {
            try
            {
               
                ConfigFile = pobjVideoConfig;
                var path = Path.Combine(pstrPath, pobjVideoConfig.StartFileName);
                ContentPath = pstrPath;
                var previewSource = Path.Combine(pstrPath, pobjVideoConfig.StartFrameImageFileName);
                SetBackGround(previewSource);
                // UriKind.Absolute requires a rooted pstrPath; a relative one throws
                // UriFormatException, which is caught below.
                SetContent(new Uri(path, UriKind.Absolute));
                ContentStretch = pobjVideoConfig.Fill;
                ContentStretchFullScreen = pobjVideoConfig.FullScreenFill;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Resizes the control and the player to the video's natural pixel size. If either
        /// dimension is zero, the earlier size, for example the preview image's, stays in place.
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
                    OriginalSize = size;
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        private void MedOnMediaOpened(object sender, RoutedEventArgs routedEventArgs)
        {
            try
            {
                SetSize();
                ClassLogger.Info("media opened");
                // If Start ran before opening finished, playback continues here; otherwise the
                // video is paused at its start.
                if (!_isStarted)
                    med.Pause();
                else
                    med.Play();
                // A one-shot timer: after 500 ms, SetBackGround(string.Empty) takes its else
                // branch and sets Background to null, and the tick handler then stops the timer.
                var previewTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
                previewTimer.Tick += (o, args) =>
                {
                    SetBackGround(string.Empty);
                    previewTimer.Stop();
                    previewTimer = null;

                };
                previewTimer.Start();
                ClassLogger.Info("media opened fertig");
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Pauses and rewinds to position 0 before reporting the end, so a later Resume plays from
        /// the beginning. If pausing or rewinding throws, OnContentEnded is not called and the
        /// error is only logged.
        /// </summary>
        private void MedMediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                ClassLogger.Info("media ended");
                if (med != null)
                {
                    try
                    {
                        med.Pause();
                        med.MediaPosition = 0;
                        OnContentEnded(CurrentXap);
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.ErrorException("Fehler bei replay.", ex);
                    }
                }
                ClassLogger.Info("media ended fertig");
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }

        }

        /// <summary>
        /// For an existing file, the image is loaded through GetUnlockedTask and applied on the UI
        /// thread by ContinueOnUi. The control takes the image's width and height until SetSize
        /// replaces them with the video size. A null, empty or missing path clears the background
        /// straight away.
        /// </summary>
        public void SetBackGround(string spreview)
        {
            if (!String.IsNullOrEmpty(spreview) && File.Exists(spreview))
            {
                try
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
                                ClassLogger.Warn(ex);
                            }
                        });

                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex);
                    Background = null;
                }
            }
            else
                Background = null;
        }

        /// <summary>
        /// Forces mute so each new source starts silent, then sets the source and size between
        /// BeginInit and EndInit so they are applied together. The player takes the control's
        /// current Width and Height, which can come from the preview image.
        /// </summary>
        public override void SetContent(Uri puri)
        {
            try
            {
                ClassLogger.Debug($"SetContent Dimension for puri: {puri}");
                IsMuted = true;
                med.BeginInit();
                med.Source = puri;
                med.Width = Width;
                med.Height = Height;
                med.EndInit();
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Content konnte nicht gesetzt werden.", e);
            }
        }

        /// <summary>
        /// The path must be absolute, otherwise the Uri constructor throws.
        /// </summary>
        public override void SetContent(string ppath)
        {
            SetContent(new Uri(ppath, UriKind.Absolute));
        }

        /// <summary>
        /// Plays and sets _isStarted, so a MediaOpened that arrives later keeps playing instead of
        /// pausing.
        /// </summary>
        public override void Start()
        {
            try
            {
                if (med == null)
                    return;
                ClassLogger.Info("Start");
                IsMuted = IsMuted;
                med.Play();
                _isStarted = true;
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler beim Starten von Video", e);
            }
        }

        /// <summary>
        /// Closes the player and drops the source, so Start has nothing to play until SetContent is
        /// called again.
        /// </summary>
        public override void Stop()
        {
            try
            {
                ClassLogger.Info("Video stoppen");
                if (med == null)
                    return;
                med.Stop();
                med.Close();
                med.Source = null;
                _isStarted = false;
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler beim stoppen von Video", e);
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
                ClassLogger.ErrorException("Fehler bei Pause", e);
            }
        }

        public override void Resume()
        {
            try
            {
                if (med != null)
                {
                    IsMuted = IsMuted;
                    med.Play();
                    _isStarted = true;
                }

            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler bei Pause", e);
            }
        }

        /// <summary>
        /// Forward and Backward do nothing, which matches HasPages being false.
        /// </summary>
        public override void Forward()
        {

        }

        public override void Backward()
        {

        }

        /// <summary>
        /// Runs base disposal first, then unhooks the end and open handlers before Stop closes the
        /// player.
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
                }

            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler bei Destruct.", e);
            }

        }
        #endregion
    }
}
