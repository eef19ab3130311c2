using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using dalvilio.Media;
using dalvilio.PlayerLib.Display;
using NLog;
using Size = System.Windows.Size;

namespace dalvilio.PlayerLib.Controls.XPS
{
    /// <summary>
    /// Shows an XPS document in a DocumentViewer, one page at a time; with several pages it turns
    /// them after DurationPerPage (without one, the spot duration is split across the pages).
    /// </summary>
    public sealed class XpsControl : BaseSpot
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        private readonly DocumentViewer _viewer = new DocumentViewer();
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private XpsDocument _document;

        public XpsControl(Xps objConfig, string spotPath, Size sekSize)
        {
            ConfigFile = objConfig;
            ContainerSize = sekSize;
            ContentStretch = objConfig.Fill;
            ContentStretchFullScreen = objConfig.FullScreenFill;
            Width = sekSize.Width;
            Height = sekSize.Height;
            OriginalSize = sekSize;
            HasPages = false;
            IsFirstPage = true;
            IsLastPage = true;

            _viewer.ShowPageBorders = false;
            _viewer.Width = sekSize.Width;
            _viewer.Height = sekSize.Height;
            Content = _viewer;
            _timer.Tick += (sender, args) => Forward();

            SetContent(Path.Combine(spotPath, objConfig.StartFileName));
        }

        public override void SetContent(Uri pUri)
        {
            SetContent(pUri.LocalPath);
        }

        public override void SetContent(string pPath)
        {
            try
            {
                // The previous package is closed before the next one is opened, so reloading does
                // not keep the old file open.
                _document?.Close();
                _document = new XpsDocument(pPath, FileAccess.Read);
                _viewer.Document = _document.GetFixedDocumentSequence();
                _viewer.FitToHeight();
                HasPages = _viewer.PageCount > 1;
                SetFirstLast();

                // Rebuilding from Hours, Minutes and Seconds drops days and fractions of a second;
                // anything under one second counts as unset.
                var perPage = new TimeSpan(ConfigFile.DurationPerPage.Hours, ConfigFile.DurationPerPage.Minutes, ConfigFile.DurationPerPage.Seconds);
                if (perPage < TimeSpan.FromSeconds(1))
                {
                    var all = new TimeSpan(ConfigFile.Duration.Hours, ConfigFile.Duration.Minutes, ConfigFile.Duration.Seconds);
                    // Splits the spot duration evenly, e.g. 60 s over 4 pages gives 15 s per page;
                    // Math.Max keeps an empty document from dividing by zero.
                    perPage = TimeSpan.FromSeconds(all.TotalSeconds / Math.Max(1, _viewer.PageCount));
                }
                // A zero result leaves the interval untouched, and Start and Resume then never run
                // the timer.
                if (perPage > TimeSpan.Zero) _timer.Interval = perPage;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "XPS {0} could not be opened", pPath);
                // The page flags keep whatever state they had before the failed load.
                IsDefect = true;
            }
        }

        private void SetFirstLast()
        {
            IsFirstPage = !_viewer.CanGoToPreviousPage;
            IsLastPage = !_viewer.CanGoToNextPage;
        }

        public override void Start()
        {
            _viewer.FirstPage();
            SetFirstLast();
            IsPaused = false;
            if (HasPages && _timer.Interval > TimeSpan.Zero) _timer.Start();
        }

        public override void Stop()
        {
            _timer.Stop();
            IsPaused = true;
        }

        public override void Pause()
        {
            _timer.Stop();
            IsPaused = true;
        }

        public override void Resume()
        {
            IsPaused = false;
            if (HasPages && _timer.Interval > TimeSpan.Zero) _timer.Start();
        }

        public override void Forward()
        {
            // Turning past the last page wraps to the first, so the timer cycles endlessly.
            if (_viewer.CanGoToNextPage) _viewer.NextPage();
            else _viewer.FirstPage();
            SetFirstLast();
        }

        public override void Backward()
        {
            // Turning back from the first page wraps to the last.
            if (_viewer.CanGoToPreviousPage) _viewer.PreviousPage();
            else _viewer.LastPage();
            SetFirstLast();
        }

        public override void Dispose()
        {
            base.Dispose();
            _timer.Stop();
            // The viewer lets go of the pages before their package is closed.
            _viewer.Document = null;
            _document?.Close();
            _document = null;
        }
    }
}
