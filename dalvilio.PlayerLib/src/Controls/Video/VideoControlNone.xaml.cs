/*
 * Shows a single still image instead of playing a video. The config constructor uses the
 * configured start-frame image, or preview.png from the content folder when no name is configured,
 * and loads it into img as a BitmapImage. Start only logs, and the other playback commands do
 * nothing. Stop releases the image and empties the root panel; Dispose releases the image if Stop
 * has not already done so.
 */
using System;
using System.IO;
using File = System.IO.File;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using dalvilio.Extern.Media;
using dalvilio.Media;
using NLog;

namespace dalvilio.PlayerLib.Controls.Video
{
    /// <summary>
    /// Interaktionslogik für VideoControlNone.xaml
    /// </summary>
    public sealed partial class VideoControlNone
    {
        #region Logger

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        #endregion
        
        #region Konstruktor -Destruktor
        /// <summary>
        /// A single page that counts as both the first and the last.
        /// </summary>
        public VideoControlNone()
        {
            InitializeComponent();
            HasPages = true;
            IsFirstPage = true;
            IsLastPage = true;
        }

        /// <summary>
        /// If a start-frame name is configured but its file does not exist, preview.png is not
        /// tried and the image stays empty.
        /// </summary>
        public VideoControlNone(dalvilio.Media.Video pobjVideoConfig, string pstrPath) : this()
        {
            ConfigFile = pobjVideoConfig;
            ContentStretch = pobjVideoConfig.Fill;
            if (!string.IsNullOrEmpty(pobjVideoConfig.StartFrameImageFileName))
            {
                if (File.Exists(Path.Combine(pstrPath, pobjVideoConfig.StartFrameImageFileName)))
                {
                    SetContent(new Uri(Path.Combine(pstrPath, pobjVideoConfig.StartFrameImageFileName),
                        UriKind.Absolute));
                }
            }
            else
            {
                if (File.Exists(Path.Combine(pstrPath, "preview.png")))
                {
                    SetContent(new Uri(Path.Combine(pstrPath, "preview.png"),
                        UriKind.Absolute));
                }
            }
        }
        
        #endregion
        #region Methoden
        /// <summary>
        /// A null puri throws at AbsolutePath, and a bad image throws in the BitmapImage
        /// constructor; both are caught and logged.
        /// </summary>
        public override void SetContent(Uri puri)
        {
            try
            {
                logger.Info("Content setzen auf {0}", puri.AbsolutePath);
                img.Source = new BitmapImage(puri);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler bei Contentzuweisung", ex);
            }
        }

        public override void SetContent(string ppath)
        {
            try
            {
                SetContent(new Uri(ppath, UriKind.Absolute));
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler bei Contentzuweisung", ex);
            }
        }

        public override void Start()
        {
            logger.Info("Start Spot");
        }

        /// <summary>
        /// After Stop, img is null, so a second Stop returns early and Dispose skips the image. A
        /// later SetContent throws on the null img, and the error is caught and logged.
        /// </summary>
        public override void Stop()
        {
            try
            {
                if (img == null)
                    return;
                img.Source = null;
                img = null;
                root.Children.Clear();
                logger.Info("Stop spot");

            }
            catch (Exception e)
            {
                logger.ErrorException("Fehler bei Stop", e);
            }
        }

        public override void Pause()
        {

        }

        public override void Resume()
        {

        }

        public override void Forward()
        {

        }

        public override void Backward()
        {

        }

        /// <summary>
        /// Releases the image only if Stop has not already done so.
        /// </summary>
        public override void Dispose()
        {

            logger.Debug("Image source auf null setzen");
            if(img != null)
            {
                img.Source = null;
                logger.Debug("Image source wurde auf null gesetzt");
                img = null;
            }
            logger.Info("Image Desctruct.");
        }
        #endregion
    }
}
