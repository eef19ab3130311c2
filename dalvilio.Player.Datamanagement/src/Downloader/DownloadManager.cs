/*
 * Keeps a queue of files and loads them one after another through a single WebClient, writing
 * progress into the shared DownloadSettings and announcing each change through SettingsUpdated.
 * Download merges a new file list into the queue and starts the chain only when none is running.
 * DownloadNext takes the head of the queue, skips a file that already checks as valid, and starts
 * an asynchronous transfer to the file's temp path. The completion handler checks the result and
 * calls DownloadNext again, so the queue drains through that loop until OnDownloadComplete raises
 * DownloadComplete with the token from the last Download call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Threading;
using dalvilio.Extensions;
using dalvilio.IOEx.Files;
using dalvilio.IOEx.IP;
using NLog;
using File = dalvilio.IOEx.Files.File;

namespace dalvilio.Player.Datamanagement.Downloader
{
    /// <summary>
    /// Downloads a list of files one at a time with one WebClient. A stall watchdog cancels a
    /// download after TimeOut, and a file that fails its check is re-queued unless Stop was called.
    /// </summary>
    public class DownloadManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the live progress figures. The manager changes this object in place and then
        /// raises SettingsUpdated, so listeners read the values from the same instance.
        /// </summary>
        private DownloadSettings _settingsfield = new DownloadSettings();

        #region Events
        public delegate void DownloadCompleteHandler(object sender, object token);
        public delegate void SettingsUpdatedHandler(object sender);
        #endregion

        #region Properties

        public DownloadSettings Settings
        {
            get { return _settingsfield; }
            set
            {
                if (value == _settingsfield) return;
                _settingsfield = value;
            }
        }

        /// <summary>
        /// Raised after each batch of Settings changes. It carries only the sender, so listeners
        /// read Settings themselves.
        /// </summary>
        public event SettingsUpdatedHandler SettingsUpdated;
        private void OnSettingsUpdated()
        {
            var handler = SettingsUpdated;
            if (handler != null)
                handler(this);
        }

        /// <summary>
        /// True from the moment DownloadNext runs until the completion handler or a failed start
        /// clears it. Download checks it together with IsDownloading so that it does not start a
        /// second chain.
        /// </summary>
        private volatile bool _isloading;
        /// <summary>
        /// Marks the in-flight file as one that must not be re-queued. DownloadNext resets it
        /// before each new transfer.
        /// </summary>
        private volatile bool _isstopped;

        private bool _IsDownloadingfield;

        /// <summary>
        /// Inside this class it is set true by DownloadNext and false only by OnDownloadComplete,
        /// so it stays true between the files of one run.
        /// </summary>
        public bool IsDownloading
        {
            get { return _IsDownloadingfield; }
            set
            {
                if (value == _IsDownloadingfield) return;
                _IsDownloadingfield = value;
            }
        }

        /// <summary>
        /// Queue of pending files, head first. Every Add, Remove and Clear in this class runs while
        /// the list object is locked.
        /// </summary>
        private volatile List<File> _downloadListfield = new List<File>();

        public List<File> DownloadList
        {
            get { return _downloadListfield; }
            private set
            {
                if (value == _downloadListfield) return;
                _downloadListfield = value;
            }
        }

        /// <summary>
        /// Stall limit for the watchdog. The timer ticks every 5 seconds, so with the default of 60
        /// s a stalled transfer is cancelled between 60 and 65 s after its last progress event.
        /// </summary>
        private TimeSpan _timeOutfield = TimeSpan.FromSeconds(60);

        public TimeSpan TimeOut
        {
            get { return _timeOutfield; }
            set
            {
                if (value == _timeOutfield) return;
                _timeOutfield = value;
            }
        }

        /// <summary>
        /// The file being handled. DownloadNext sets it when it takes the file from the queue; it
        /// is cleared after the file's completion is handled, or by Download when there is nothing
        /// to fetch.
        /// </summary>
        private File _ActFilefield;

        public File ActFile
        {
            get { return _ActFilefield; }
            set
            {
                if (value == _ActFilefield) return;
                _ActFilefield = value;
            }
        }

        private bool _NoFileCompletedfield = true;

        public bool NoFileCompleted
        {
            get { return _NoFileCompletedfield; }
            set
            {
                if (value == _NoFileCompletedfield) return;
                _NoFileCompletedfield = value;
            }
        }

        #endregion

        /// <summary>
        /// Ticks at Send priority on the dispatcher of the thread that constructs the manager. The
        /// constructor gives it a 5-second interval and starts it.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Send, Dispatcher.CurrentDispatcher);
        /// <summary>
        /// Time of the last progress event, or of the transfer start when no event has come yet.
        /// The watchdog measures stalls from it.
        /// </summary>
        private DateTime _lastProgressChanged = DateTime.Now;
        private readonly WebClient _client = new WebClient();

        /// <summary>
        /// Start of the current transfer, used as the base for the transfer rate.
        /// </summary>
        private DateTime _downloadStarted = DateTime.Now;
#pragma warning disable CCN0001 // Non Simple Methods Have Excessive Cyclomatic Complexity
        /// <summary>
        /// The proxy is applied once here. After that, DownloadNext chooses it again for each URL,
        /// but only while the proxy manager has UseProxy set.
        /// </summary>
        public DownloadManager()
        {
            if (ProxyManager.Instance.UseProxy)
            {
                _client.Proxy = ProxyManager.Instance.GetProxy();
            }
            _client.DownloadFileCompleted += ClientOnDownloadFileCompleted;
            _client.DownloadProgressChanged += ClientOnDownloadProgressChanged;
            _timer.Interval = TimeSpan.FromSeconds(5);
            _timer.Tick += TimerOnTick;
            _timer.Start();
        }

        /// <summary>
        /// Cancels only while the client is busy, so idle ticks do nothing. The cancel ends in
        /// ClientOnDownloadFileCompleted like any other completion.
        /// </summary>
        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            if (_client.IsBusy && DateTime.Now - _lastProgressChanged > TimeOut)
            {
                _client.CancelAsync();
            }
        }

        /// <summary>
        /// Rate and remaining time come from the bytes received since _downloadStarted. For
        /// example, 2,048,000 bytes after 10 s gives 204,800 B/s, stored as 200 KB/s. With
        /// 4,096,000 bytes in total, the remaining 2,048,000 bytes give 10 s left. Sizes are stored
        /// in whole KB by integer division. Any exception is logged and that update is dropped.
        /// </summary>
        private void ClientOnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs downloadProgressChangedEventArgs)
        {
            try
            {
                // Refreshing this on every event is what keeps the watchdog from cancelling a
                // transfer that is still moving.
                _lastProgressChanged = DateTime.Now;
                var durationinsec = (DateTime.Now - _downloadStarted).TotalSeconds;
                var bytespersec = downloadProgressChangedEventArgs.BytesReceived / durationinsec;

                var timeleft =
                    TimeSpan.FromSeconds(
                        (downloadProgressChangedEventArgs.TotalBytesToReceive -
                         downloadProgressChangedEventArgs.BytesReceived) / bytespersec);
                Settings.Aktuelledownloadrate = Math.Round(bytespersec / 1024, 2);
                Settings.Downloadzeitverbleibendfile = timeleft;
                Settings.Aktuellheruntergeladenfile = downloadProgressChangedEventArgs.BytesReceived / 1024;
                Settings.Groessefile = downloadProgressChangedEventArgs.TotalBytesToReceive / 1024;
                // The file was passed as user state to DownloadFileAsync, so its Length takes the
                // total reported for the transfer.
                var file = downloadProgressChangedEventArgs.UserState as File;
                if (file != null)
                {
                    file.Length = downloadProgressChangedEventArgs.TotalBytesToReceive;
                }
                OnSettingsUpdated();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Runs after every finished, failed or cancelled transfer. A file for which
        /// HandleDownload, passed true, returns true counts as completed. A file that fails is
        /// deleted and, unless Stop cancelled it, appended to the end of the queue with its
        /// DownloadCount raised, as long as the count is below 4. The temp file is removed in both
        /// cases.
        /// </summary>
        private void ClientOnDownloadFileCompleted(object sender, AsyncCompletedEventArgs asyncCompletedEventArgs)
        {
            try
            {
                var completeFile = asyncCompletedEventArgs.UserState as File;
                // A cancel from the watchdog or from Stop still falls through to the check below.
                // The partial file then fails, and it is re-queued, unless Stop cancelled it.
                if (asyncCompletedEventArgs.Cancelled)
                {
                    ClassLogger.Warn(asyncCompletedEventArgs.Error);
                }
                if (asyncCompletedEventArgs.Error != null)
                {
                    ClassLogger.Warn(asyncCompletedEventArgs.Error);
                }
                if (completeFile != null)
                {
                    ClassLogger.Info("DownloadComplete {0}", completeFile);
                    if (FileHandling.HandleDownload(completeFile, true))
                    {
                        ClassLogger.Info("File {0} erfolgreich geladen.", completeFile.FullPath);
                        NoFileCompleted = false;
                    }
                    else
                    {
                        ClassLogger.Warn("File {0} nicht erfolgreich geladen", completeFile.FullPath);
                        completeFile.Delete();
                        if (completeFile.DownloadCount < 4 && !_isstopped)
                        {
                            completeFile.DownloadCount++;

                            lock (DownloadList)
                                DownloadList.Add(completeFile);
                        }
                    }
                    completeFile.DeleteTemp();
                }
                ActFile = null;
                // Counts every handled file, whether it loaded or not, so the figure means files
                // processed, not files that succeeded.
                Settings.Anzahlfilesfertig += 1;
                OnSettingsUpdated();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
            finally
            {
                // The finally block keeps the chain going even when handling threw. Clearing
                // _isloading and calling DownloadNext either starts the next file or ends the run.
                _isloading = false;
                DownloadNext();
            }
        }

        public void Stop()
        {
            // DownloadNext resets this flag when it starts the next transfer, so it only keeps the
            // in-flight file from being re-queued.
            _isstopped = true;
            _client.CancelAsync();
            // Empties the queue through the normal path. The cancelled download's completion
            // handler does not re-queue its file, finds the queue empty and raises DownloadComplete.
            Download(new List<File>(), null, true);
            OnSettingsUpdated();
        }

        /// <summary>
        /// Takes the head of the queue and either skips it or starts its transfer. It returns at
        /// once while the client is busy, so the completion handler and Download can both call it.
        /// Both flags are set before any check, so that Download sees a run in progress.
        /// </summary>
        private void DownloadNext()
        {
            try
            {
                _isloading = true;
                IsDownloading = true;

                if (_client.IsBusy)
                {
                    return;
                }

                // An empty queue ends the run: OnDownloadComplete resets the progress figures and
                // clears IsDownloading, then DownloadComplete fires.
                if (DownloadList.Count <= 0)
                {
                    ClassLogger.Info("DownloadList 0. Download Complete");
                    OnDownloadComplete();
                    _isloading = false;
                    return;
                }

                lock (DownloadList)
                {
                    var nextFile = DownloadList.First();
                    DownloadList.Remove(nextFile);
                    ActFile = nextFile;
                }
                ClassLogger.Info("DownloadNext {0}", ActFile);

                ActFile.IsDownloading = true;
                Settings.AktuellerFileName = ActFile.Name;

                OnSettingsUpdated();

                ActFile.DeleteTemp();

                // A file whose path ends with navigation\ (in any case) is always downloaded. Any
                // other file for which HandleDownload, passed false, returns true is counted as
                // completed and skipped by recursing to the next entry.
                if (!ActFile.Path.ToLower().EndsWith(@"navigation\"))
                    if (FileHandling.HandleDownload(ActFile, false))
                    {
                        NoFileCompleted = false;
                        ClassLogger.Info("Start DownloadNext");
                        DownloadNext();
                        return;
                    }

                ClassLogger.Info("Start Download Async {0}", ActFile);
                ActFile.CreatePath();
                // When UseProxy is off, the proxy set in the constructor is kept. When it is on,
                // the proxy is chosen for each URL and cleared for URLs the proxy manager
                // excludes.
                if (ProxyManager.Instance.UseProxy)
                {
                    ClassLogger.Info("ActFile:  {0}", ActFile.Url);
                    if (ProxyManager.Instance.UseProxyForUri(new Uri(ActFile.Url)))
                    {
                        _client.Proxy = ProxyManager.Instance.GetProxy();
                    }
                    else
                    {
                        _client.Proxy = null;
                    }
                }

                // Both timestamps are reset so that the rate and the stall watchdog measure from
                // this start, not from the previous file.
                _downloadStarted = DateTime.Now;
                _lastProgressChanged = _downloadStarted;
                _isstopped = false;
                // The file goes in as user state so that both client event handlers can reach it.
                // The data lands in TempPath and is checked in the completion handler.
                _client.DownloadFileAsync(new Uri(ActFile.Url), ActFile.TempPath, ActFile);

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                // The file that could not be started is dropped, and the queue moves on.
                _isloading = false;
                DownloadNext();
            }
        }

        /// <summary>
        /// With clearlist the queue is emptied first. With a non-empty files, the three passes
        /// leave the queue holding just the entries of files, matched by the File type's equality:
        /// the first pass removes them from the queue, the second removes every other queued entry,
        /// and the third appends all of files in order. With an empty files and no clearlist the
        /// queue is kept as it is. Entries sharing a FullPath are then collapsed, and the list
        /// object is replaced by that copy.
        /// </summary>
        private void UpdateDownloadList(ref List<File> files, bool clearlist)
        {
            try
            {
                lock (DownloadList)
                {
                    ClassLogger.Info("Update DownloadList");
                    if (clearlist)
                        DownloadList.Clear();

                    if (files.Count > 0)
                    {
                        ClassLogger.Info("New files to Download");

                        foreach (var newFile in files)
                        {
                            ClassLogger.Debug("New Downloadfile: {0}", newFile.Url);
                            DownloadList.Remove(newFile);
                        }
                        ClassLogger.Info("Get files to remove from Download");

                        foreach (var downloadFileToRemove in DownloadList.Except(files).ToList())
                        {
                            ClassLogger.Debug("Delete Downloadfile: {0}", downloadFileToRemove.Url);

                            DownloadList.Remove(downloadFileToRemove);
                        }
                        ClassLogger.Info("Get Files to add to Download");

                        foreach (var downloadfile in files.Except(DownloadList).ToList())
                        {
                            ClassLogger.Debug("Add Downloadfile: {0}", downloadfile.Url);

                            DownloadList.Add(downloadfile);
                        }
                    }
                    foreach (var downloadFile in DownloadList)
                    {
                        ClassLogger.Debug("Downloadfile: {0}", downloadFile.Url);
                    }
                    ClassLogger.Info("Remove duplicates");
                    DownloadList = DownloadList.DistinctBy(x => x.FullPath).ToList();
                    foreach (var downloadFile in DownloadList)
                    {
                        ClassLogger.Debug("Downloadfile: {0}", downloadFile.Url);
                    }
                    ClassLogger.Info("Downloadlist was updated");
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Merges files into the queue, updates the total count, and starts the chain only if none
        /// is running. During a run the updated queue is picked up by the next DownloadNext. When
        /// no run is active and the queue is empty, the call completes at once, so DownloadComplete
        /// still fires with the token.
        /// </summary>
        public void Download(List<File> files, object token, bool clearlist = false)
        {
            try
            {
                // Cleared by the first file that is loaded or found valid; stays set when every
                // file failed.
                NoFileCompleted = files.Count > 0;
                // Kept until the run ends, so a later Download call during a run replaces the
                // token that DownloadComplete will carry.
                _token = token;

                UpdateDownloadList(ref files, clearlist);

                Settings.AnzahlFiles = DownloadList.Count;

                if (!IsDownloading && !_isloading)
                {
                    if (!DownloadList.Any())
                    {
                        ActFile = null;
                        OnDownloadComplete();
                        return;
                    }

                    // The done counter restarts only when a new run begins, not when files are
                    // added during a run.
                    Settings.Anzahlfilesfertig = 0;
                    OnSettingsUpdated();
                    DownloadNext();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Fires when a run ends, from DownloadNext on an empty queue or from Download when there
        /// is nothing to fetch, with the token from the most recent Download call.
        /// </summary>
        public event DownloadCompleteHandler DownloadComplete;
        private volatile object _token;

        /// <summary>
        /// Clears every progress figure in Settings and notifies listeners. It then clears
        /// IsDownloading, so the next Download starts a fresh chain, and raises DownloadComplete.
        /// Exceptions from handlers are logged, not thrown.
        /// </summary>
        public void OnDownloadComplete()
        {
            try
            {
                Settings.Aktuelledownloadrate = 0;
                Settings.AktuellerFileName = string.Empty;
                Settings.Aktuellheruntergeladenfile = 0;
                Settings.AnzahlFiles = 0;
                Settings.Anzahlfilesfertig = 0;
                Settings.Downloadzeitverbleibendfile = TimeSpan.FromSeconds(0);
                Settings.Groessefile = 0;
                OnSettingsUpdated();

                IsDownloading = false;

                var handler = DownloadComplete;
                if (handler != null)
                    handler(this, _token);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
    }
#pragma warning restore CCN0001 // Non Simple Methods Have Excessive Cyclomatic Complexity
}
