/*
 * Drives what the player window shows. It builds Screen objects from the layouts of the loaded
 * playlists and caches them under the key "{layoutName}_{playlistDynamicName}", fills each
 * screen's sectors with preloaded spots, and picks and plays the next layout whenever a screen
 * ends. Content is chosen by walking PlaylistManager's current playlist: the active exclusive,
 * then the par for the screen, then the sequence for the region (or a manually set sequence), then
 * an xap whose ".xap" file must exist under ContentRoot. The shared singleton also offers
 * remote-control actions for sectors, most of them throttled by a 500 ms gate, and routes ad hoc
 * containers to the sector they name. Init must run before Content is used, and screen building
 * and playback are handed to the UI thread through ThreadManager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using dalvilio.Extensions;
using dalvilio.Extern.Enums;
using dalvilio.Extern.Playlist.Model;
using dalvilio.Extern.PlayerService;
using dalvilio.IOEx.Controller.MouseKeyboardActivity;
using dalvilio.IOEx.Files;
using dalvilio.Media;
using dalvilio.PlayerLib.API.Spots;
using dalvilio.PlayerLib.Plugins;
using dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls;
using dalvilio.Settings.Configuration;
using NLog;

using Action = System.Action;
using RichTextBlock = dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls.RichTextBlock;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using File = dalvilio.IOEx.Files.File;
using Directory = dalvilio.IOEx.Files.Directory;
using Path = System.IO.Path;


namespace dalvilio.PlayerLib.Display
{
    /// <summary>
    /// One shared object, reached through Instance, that owns the screen cache, the active screen,
    /// the ad hoc container list and the manual sequence overrides. Every public action works on
    /// PlaylistManager.Instance.PlaylistAct and on ActScreen as they stand at the moment of the
    /// call.
    /// </summary>
    public class DisplayManager
    {
        /// <summary>
        /// ClassLogger takes general messages. AdHocLogger is the logger named "AdhocLogger", and
        /// here it is used only for messages about ad hoc content being started, stopped and
        /// updated.
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly Logger AdHocLogger = LogManager.GetLogger("AdhocLogger");
        /// <summary>
        /// Public field that must be assigned from outside. SetTopMost dereferences it on the UI
        /// thread, so it has to be set before that method is called.
        /// </summary>
        public Window AppMainWindow;
        /// <summary>
        /// Screen cache filled by CreateScreens and GetScreenlayout and emptied by ClearScreens.
        /// ClearScreens takes _screenlock, and PlayActPlaylist holds the same lock while it builds
        /// screens and picks one. A key such as "Main_Morning" combines the layout name "Main" with
        /// the playlist's dynamic name "Morning".
        /// </summary>
        private Dictionary<string, Screen> _screens = new Dictionary<string, Screen>();

        /// <summary>
        /// Assigned only in Init, so Content returns null until Init has run.
        /// </summary>
        private MainContent _content;

        /// <summary>
        /// Signature of ActScreenChanged. The second argument is the screen that was just assigned
        /// to ActScreen, and it can be null.
        /// </summary>
        public delegate void ActScreenChangedHandler(object sender, BaseScreen args);

        public delegate void ClearContentHandler(object sender);

        /// <summary>
        /// Chooses how GetNextXap picks from a sequence. Next and Same both call the sequence's
        /// forward step, Last calls its backward step, and First takes the entry at index 0.
        /// </summary>
        public enum XapIndex
        {
            Next = 0,
            Last = 1,
            Same = 2,
            First = 3
        }

        /// <summary>
        /// Private, so the only way to get an instance is through Instance. Assigning ActScreen
        /// goes through its setter and raises ActScreenChanged, but no handler can be subscribed at
        /// this point.
        /// </summary>
        private DisplayManager()
        {
            ActScreen = null;
        }

        /// <summary>
        /// Remembers the info state last applied to the sectors. SetInfo compares against it and
        /// skips the call when nothing changes. Writing the property directly changes no sector.
        /// </summary>
        public bool InfoVisible { get; set; }
        /// <summary>
        /// Remembers the border state last applied to the sectors, and SetBorder uses it the same
        /// way.
        /// </summary>
        public bool BorderVisible { get; set; }


        /// <summary>
        /// UpdateAdhocContent replaces this list as a whole, and StartAdhoc sorts it in place
        /// before the containers start listening.
        /// </summary>
        public List<AdHocContainer> AdHocContent
        {
            get { return _mListAdHocContentValue; }
            set { _mListAdHocContentValue = value; }
        }

        /// <summary>
        ///     Singleton
        /// </summary>
        /// <value>The instance.</value>
        public static DisplayManager Instance
        {
            get
            {
                // Double-checked locking. The outer test avoids taking the lock on every read, the
                // inner test stops two threads that both saw null from creating two instances, and
                // _instance is volatile so the published reference is read fresh.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new DisplayManager();
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// Builds the root content element and hooks mouse-down and touch-down on it. Call this
        /// once before Content is used or any screen is played.
        /// </summary>
        public void Init()
        {
            ClassLogger.Info("Display DownloadManager erstellen");
            _content = new MainContent();
            // Passing true for handledEventsToo makes the handlers run even when a child spot has
            // already marked the event handled, so clicks on interactive content still count as
            // touches.
            _content.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(TouchOccured), true);
            _content.AddHandler(UIElement.TouchDownEvent, new EventHandler<TouchEventArgs>(ContentOnTouchDown), true);
        }

        private void ContentOnTouchDown(object sender, TouchEventArgs touchEventArgs)
        {
            var t = DateTime.Now;
            // Mouse and touch handlers share _lastTouch, so a touch that WPF also promotes to a
            // mouse-down is reported once. Any further touch within 2 seconds of the last accepted
            // one is dropped.
            if (t - _lastTouch <= TimeSpan.FromSeconds(2)) return;
            _lastTouch = t;
            PlaylistManager.Instance.StartPlaylistFallbackTimer();
            MainApi.Instance.TouchOccuredAsync();
        }

        /// <summary>
        /// Applies the same 2-second gate as the touch handler. Example: a mouse-down at 0.0 s is
        /// accepted, one at 1.5 s is dropped, and one at 2.1 s is accepted because 2.1 s is more
        /// than 2 s. Each accepted event restarts the playlist fallback timer and reports the touch
        /// to MainApi.
        /// </summary>
        private void TouchOccured(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var t = DateTime.Now;
            if (t - _lastTouch <= TimeSpan.FromSeconds(2)) return;
            _lastTouch = t;
            PlaylistManager.Instance.StartPlaylistFallbackTimer();
            MainApi.Instance.TouchOccuredAsync();
        }

        /// <summary>
        /// Raised only through OnClearContent. DisplayManager never calls that method itself.
        /// </summary>
        public event ClearContentHandler ClearContent;

        public void OnClearContent()
        {
            // Copies the delegate into a local first, so a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = ClearContent;
            if (handler != null) handler(this);
        }

        private BaseScreen _actScreenfield;

        /// <summary>
        /// The screen currently on display, set by PlayScreen. The setter raises ActScreenChanged
        /// on every assignment, even when the same screen is assigned again.
        /// </summary>
        public BaseScreen ActScreen
        {
            get { return _actScreenfield; }
            set
            {
                _actScreenfield = value;
                OnActScreenChanged(value);
            }
        }

        public event ActScreenChangedHandler ActScreenChanged;

        /// <summary>
        /// Time of the last accepted touch or click, shared by both input handlers. It starts at
        /// DateTime.MinValue so the very first input always passes the gate.
        /// </summary>
        private DateTime _lastTouch = DateTime.MinValue;

        private void OnActScreenChanged(BaseScreen args)
        {
            ActScreenChangedHandler handler = ActScreenChanged;
            if (handler != null) handler(this, args);
        }

        /// <summary>
        /// Counts consecutive ProcessUpdateResponse calls that found missing files. It is set back
        /// to 0 whenever that method returns false.
        /// </summary>
        private int _retrycount;

        /// <summary>
        /// Maps a sector id string to the name of a sequence that GetSeq uses instead of the
        /// region's assigned sequence. It is edited by LoadSequenzInSektorByName.
        /// </summary>
        private Dictionary<string, string> _manualSeqsfield = new Dictionary<string, string>();
        private List<AdHocContainer> _mListAdHocContentValue = new List<AdHocContainer>();

        public Dictionary<string, string> ManualSeqs
        {
            get { return _manualSeqsfield; }
            set
            {
                // Assigning the same dictionary again is skipped. Any other value replaces the
                // reference and does not merge entries.
                if (value == _manualSeqsfield) return;
                _manualSeqsfield = value;
            }
        }

        public MainContent Content
        {
            get { return _content; }
        }

        private static readonly object SyncRoot = new object();
        private readonly object _screenlock = new object();
        /// <summary>
        /// Volatile so that the check outside the lock in Instance sees a fully published
        /// reference.
        /// </summary>
        private static volatile DisplayManager _instance;
        /// <summary>
        /// Timestamp of the last action accepted by the 500 ms throttle in CheckAction.
        /// </summary>
        private DateTime _lastActionfield = DateTime.MinValue;

        /// <summary>
        /// A non-empty engine name sent by the server turns UseWebEngine on and stores the name in
        /// the player settings. A null or empty value leaves the settings as they are, so this path
        /// never switches the web engine off.
        /// </summary>
        private void HandleWebEngine(string webengine)
        {
            if (!string.IsNullOrEmpty(webengine))
            {
                ClassLogger.Info("Achtung. WebEngine über Server gesetzt auf: {0}", webengine);
                PlayerConfig.Settings.PlayerSettings.SpotSettings.UseWebEngine = true;
                PlayerConfig.Settings.PlayerSettings.SpotSettings.WebEngine = webengine;
            }
        }

        public void StopAdhocContent()
        {
            AdHocLogger.Info("Stop Adhoc Content");
            // Tells every container in the current list to stop listening. UpdateAdhocContent
            // calls this before it swaps the list, so the old containers do not keep firing.
            AdHocContent.ForEach(container => container.StopListen());
            AdHocLogger.Info("Stop done");
        }

        /// <summary>
        /// Returns without doing anything when no action is given. Otherwise the containers are
        /// sorted by CanStartTime, smallest first, and start listening in that order. Example:
        /// containers with 30 s, 5 s and 12 s start in the order 5 s, 12 s, 30 s. The action is
        /// what a container calls when it fires.
        /// </summary>
        public void StartAdhoc(Action<AdHocContainer> action = null)
        {
            if (action == null)
                return;

            AdHocLogger.Info("Start Adhoc Content");
            AdHocContent.Sort((container, hocContainer) => container.CanStartTime.TotalMilliseconds.CompareTo(hocContainer.CanStartTime.TotalMilliseconds));
            AdHocContent.ForEach(container => container.StartListen(action));
            AdHocLogger.Info("Start done");
        }

        public void UpdateAdhocContent(Playlist updateplaylist)
        {
            if (updateplaylist == null)
                return;

            // Gathers every AdHocContent entry from every sequence of every par of every exclusive
            // in the given playlist. The query is lazy and runs when the new List is built below.
            var updateset = from excls in updateplaylist.Body.Exclusives
                            from par in excls.Pars
                            from seqs in par.Sequenzen
                            from ad in seqs.AdHocContent
                            select ad;


            AdHocLogger.Info("Update AdhocContent");
            // The order matters. The old containers are stopped first, then the list is replaced,
            // then StartAdHocContent starts the new ones. StartAdHocContent does nothing when
            // UseAdhoc is off or no playlist is active.
            StopAdhocContent();
            AdHocContent = new List<AdHocContainer>(updateset);
            StartAdHocContent();
            AdHocLogger.Info("Update Complete");
        }

        /// <summary>
        ///     Prozess des UpdatResponse übernehmen
        /// </summary>
        /// <param name="response"></param>
        /// <returns>true, wenn es nochmal versucht werden Soll</returns>
        public bool ProcessUpdateResponse(UpdateResponse response)
        {
            // Returns true when the caller should try again. That covers a null response, any
            // exception, and missing content files while fewer than four retries have been spent.
            try
            {
                // The exception is caught below, so a null response is logged and returns true
                // rather than escaping.
                if (response == null) throw new ArgumentNullException("response", "Update could not be processed");
                ClassLogger.Info("Updateresponse is not null and can be processed");

                string root = PlayerConfig.Settings.PlayerSettings.PlaylistRoot;

                // Makes sure the playlist root folder exists before the playlists are read from
                // files.
                Directory.CreateDirectory(root);

                HandleWebEngine(response.WebEngine);

                if (response.Update)
                {
                    ClassLogger.Info("Updateflag is set");

                    // Reloads all playlists from disk, then picks the one that currently applies.
                    // That playlist is also used for the ad hoc update below.
                    PlaylistManager.Instance.SetPlaylistsFromFiles();
                    Playlist updateplaylist = PlaylistManager.Instance.TakeActualPlaylist(PlaylistManager.Instance.Playlists);


                    // An in-place update is tried only when a playlist is already active and
                    // UpdateType is not 0. If it succeeds, the existing screens and playback are
                    // kept. Otherwise, or when UpdateType is 0, the current playlist is unloaded
                    // and every cached screen is cleared so that they are rebuilt.
                    if ((PlaylistManager.Instance.PlaylistAct != null && response.UpdateType != 0) && PlaylistManager.Instance.PlaylistAct.Update(updateplaylist))
                    {

                    }
                    else
                    {
                        PlaylistManager.Instance.UnloadPlaylist();
                        ClearScreens();
                    }

                    // Builds the missing screens for all playlists on the UI thread. Screens whose
                    // keys are still cached after a successful in-place update are not rebuilt.
                    ThreadManager.OnUi(() => CreateScreens());
                    PlaylistManager.Instance.StartAllPlaylist();
                    UpdateAdhocContent(updateplaylist);
                }
                else
                {
                    ClassLogger.Info("No Update provided");
                }

                ClassLogger.Info("Contentordner wird aufgeräumt");

                // Retry budget. While files are missing, the first four calls in a row return true
                // and raise _retrycount to 4. The fifth call fails the count test, resets the
                // counter to 0 and returns false. When no files are missing, the counter is reset
                // at once.
                if (PlaylistManager.Instance.CheckAllPlaylistsForMissingFiles() && _retrycount < 4)
                {
                    _retrycount++;
                    return true;
                }
                else
                {
                    _retrycount = 0;
                    return false;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei Update");
                // An exception leaves _retrycount unchanged and asks for another try.
                return true;
            }
        }

        /// <summary>
        /// Finds the sequence that feeds a region: current playlist, then active exclusive, then
        /// the par for the screen, then the sequence. A missing level is logged and gives null, and
        /// so does any exception.
        /// </summary>
        private BodyExclParSeq GetSeq(string pIdScreen, string pIdRegion)
        {
            try
            {
                if (PlaylistManager.Instance.PlaylistAct != null)
                {
                    BodyExcl excl = PlaylistManager.Instance.PlaylistAct.Body.GetActExclusive();
                    if (excl != null)
                    {
                        BodyExclPar par = excl.GetPar(pIdScreen);
                        if (par != null)
                        {
                            // A non-empty manual override for this region id selects a sequence by
                            // name. An absent or empty entry falls back to the sequence assigned
                            // to the region.
                            if (ManualSeqs.ContainsKey(pIdRegion) && !string.IsNullOrEmpty(ManualSeqs [pIdRegion]))
                            {
                                return par.GetSeqByName(ManualSeqs[pIdRegion]);
                            }
                            else
                            {
                                return par.GetSeqByRegion(pIdRegion);
                            }
                        }
                        else
                        {
                            ClassLogger.Info("Es konnte für den Screen: {0} kein par gefunden werden", pIdScreen);
                            return null;
                        }
                    }
                    else
                    {
                        ClassLogger.Info("Es konnte keine gültige Exclusive im Body gefunden werden");
                        return null;
                    }
                }
                else
                {
                    ClassLogger.Warn("Es ist keine Aktuelle Playlist gesetzt");
                    return null;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim auslesen der Seq");
                return null;
            }
        }

        /// <summary>
        /// Searches every xap that PlaylistManager knows, not only those of one region. By default
        /// it matches FileSource against the given string, and a caller can pass another predicate.
        /// The first match wins.
        /// </summary>
        public BodyExclParSeqXap GetXapFromSource(string xapsource, Func<BodyExclParSeqXap, bool> pred = null)
        {
            try
            {
                if (pred == null) pred = seqXap => seqXap.FileSource == xapsource;
                var xapseqs = PlaylistManager.Instance.GetAllXaps().Where(pred);

                BodyExclParSeqXap xap = xapseqs.FirstOrDefault();

                if (xap != null)
                {
                    ClassLogger.Info("Xap konnte ausgelesen werden");
                    ClassLogger.Info("Xap source = {0}", xap.Source);

                    // The xap file is expected at ContentRoot combined with the xap's Source, plus
                    // the ".xap" extension. For Source "clip1" that is the file "clip1.xap" in the
                    // content root.
                    string fullName = Path.Combine(PlayerConfig.Settings.PlayerSettings.ContentRoot, xap.Source);
                    fullName += ".xap";
                    if (XapFile.Exists(fullName))
                    {
                        return xap;
                    }
                    // A missing file marks the xap as defective, and the method returns null.
                    // GetNextFrameworkElement later reads this flag.
                    xap.IsDefect = true;
                    ClassLogger.Warn("Xapdateien sind nicht vorhanden für Xap {0}", fullName);
                }
                else
                {
                    ClassLogger.Warn("Es konnte keine Xap ausgelesen werden.");
                }

                return null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim auslesen der nächsten XAP");
                // On an exception a fresh data update is forced, so that content which may be
                // corrupt gets downloaded again.
                DataManager.Instance.ForceNextUpdate();
                return null;
            }
        }

        /// <summary>
        /// Looks up an xap by its id within the sequence of the given screen and region. A missing
        /// xap or a missing file forces the next data update and returns null.
        /// </summary>
        public BodyExclParSeqXap GetXap(string pIdScreen, string pIdRegion, string xapid)
        {
            try
            {
                BodyExclParSeq seq = GetSeq(pIdScreen, pIdRegion);
                if (seq != null)
                {
                    BodyExclParSeqXap xap = seq.GetXap(xapid);

                    if (xap != null)
                    {
                        ClassLogger.Info("Xap konnte ausgelesen werden");
                        ClassLogger.Info("Xap source = {0}", xap.Source);

                        string fullName = Path.Combine(PlayerConfig.Settings.PlayerSettings.ContentRoot, xap.Source);
                        fullName += ".xap";
                        if (XapFile.Exists(fullName))
                        {
                            return xap;
                        }
                        xap.IsDefect = true;
                        ClassLogger.Warn("Xapdateien sind nicht vorhanden für Xap {0}", fullName);

                    }
                    else
                    {
                        ClassLogger.Warn("Es konnte keine Xap ausgelesen werden.");
                    }
                    DataManager.Instance.ForceNextUpdate();
                }

                ClassLogger.Info("Es konnte für die Region {0} keine seq gefunden werden", pIdRegion);

                return null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim auslesen der nächsten XAP");
                DataManager.Instance.ForceNextUpdate();
                return null;
            }
        }



        /// <summary>
        /// Returns the next usable xap for a region, moving in the direction given by side. An
        /// empty sequence gives null at once. A defective or missing entry makes the method call
        /// itself with the same side while the sequence still reports entries.
        /// </summary>
        public BodyExclParSeqXap GetNextXap(string pIdScreen, string pIdRegion, XapIndex side = XapIndex.Next)
        {
            try
            {
                BodyExclParSeq seq = GetSeq(pIdScreen, pIdRegion);
                if (seq != null)
                {
                    if (seq.XapCount() <= 0)
                        return null;
                    BodyExclParSeqXap xap;

                    switch (side)
                    {
                        case XapIndex.Next:
                            xap = seq.GetNextXap();
                            break;
                        case XapIndex.Last:
                            xap = seq.GetLastXap();
                            break;
                        case XapIndex.Same:
                            xap = seq.GetNextXap();
                            break;
                        case XapIndex.First:
                            xap = seq.GetXap(0);
                            break;
                        default:
                            // An unknown side value lands in the catch below and gives null.
                            throw new ArgumentOutOfRangeException("side");
                    }


                    if (xap != null)
                    {
                        ClassLogger.Info("Xap source = {0}", xap.Source);

                        string fullName = Path.Combine(PlayerConfig.Settings.PlayerSettings.ContentRoot, xap.Source);
                        fullName += ".xap";
                        if (XapFile.Exists(fullName))
                        {
                            return xap;
                        }
                        xap.IsDefect = true;
                        ClassLogger.Warn("Xapdateien sind nicht vorhanden für Xap {0}", fullName);
                    }
                    else
                    {
                        ClassLogger.Warn("Es konnte keine Xap ausgelesen werden.");
                        DataManager.Instance.ForceNextUpdate();
                    }

                    // Each retry asks the sequence for another entry, so the next call can land on
                    // an xap whose file is present.
                    if (seq.XapCount() > 0)
                    {
                        ClassLogger.Info("Es sind mehrere Xaps vorhanden");

                        return GetNextXap(pIdScreen, pIdRegion, side);
                    }
                    else
                    {
                        // The sequence reported no entries, so a new data update is forced to
                        // bring in content for the region.
                        ClassLogger.Info("Alle Xaps für die Region {0} sind defekt.", pIdRegion);
                        DataManager.Instance.ForceNextUpdate();
                    }
                }

                ClassLogger.Info("Es konnte für die Region {0} keine seq gefunden werden", pIdRegion);

                return null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim auslesen der nächsten XAP");
                return null;
            }
        }


        /// <summary>
        /// Same as the overload above, but it steps relative to the given current xap instead of
        /// the sequence's own position. When the result is unusable it retries through the overload
        /// without current. Unlike that overload, its catch block also forces a data update.
        /// </summary>
        public BodyExclParSeqXap GetNextXap(string pIdScreen, string pIdRegion, BodyExclParSeqXap current, XapIndex side = XapIndex.Next)
        {
            try
            {
                BodyExclParSeq seq = GetSeq(pIdScreen, pIdRegion);
                if (seq != null)
                {
                    if (seq.XapCount() <= 0)
                        return null;
                    BodyExclParSeqXap xap;

                    switch (side)
                    {
                        case XapIndex.Next:
                            xap = seq.GetNextXap(current);
                            break;
                        case XapIndex.Last:
                            xap = seq.GetLastXap(current);
                            break;
                        case XapIndex.Same:
                            xap = seq.GetNextXap(current);
                            break;
                        case XapIndex.First:
                            xap = seq.GetXap(0);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("side");
                    }


                    if (xap != null)
                    {
                        ClassLogger.Info("Xap konnte ausgelesen werden");
                        ClassLogger.Info("Xap source = {0}", xap.Source);

                        string fullName = Path.Combine(PlayerConfig.Settings.PlayerSettings.ContentRoot, xap.Source);
                        fullName += ".xap";
                        if (XapFile.Exists(fullName))
                        {
                            return xap;
                        }
                        xap.IsDefect = true;
                        ClassLogger.Warn("Xapdateien sind nicht vorhanden für Xap {0}", fullName);
                    }
                    else
                    {
                        ClassLogger.Warn("Es konnte keine Xap ausgelesen werden.");
                    }

                    if (seq.XapCount() > 0)
                    {
                        ClassLogger.Info("Es sind mehrere Xaps vorhanden");

                        return GetNextXap(pIdScreen, pIdRegion, side);
                    }
                    else
                    {
                        ClassLogger.Info("Alle Xaps für die Region {0} sind defekt.", pIdRegion);
                        DataManager.Instance.ForceNextUpdate();
                    }
                }

                ClassLogger.Info("Es konnte für die Region {0} keine seq gefunden werden", pIdRegion);

                return null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim auslesen der nächsten XAP");
                DataManager.Instance.ForceNextUpdate();
                return null;
            }
        }

        /// <summary>
        /// Turns the Guid into its string form and counts through the screen-less overload. Any
        /// error counts as 0.
        /// </summary>
        public int GetCountXaps(Guid pIdRegion)
        {
            try
            {
                return GetCountXaps(pIdRegion.ToString());
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
                return 0;
            }
        }
        /// <summary>
        /// Counts on the active screen. With no active screen the result is 0.
        /// </summary>
        public int GetCountXaps(string pIdRegion)
        {
            try
            {
                if (ActScreen == null) return 0;
                return GetCountXaps(ActScreen.Id, pIdRegion);
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
                return 0;
            }
        }

        public int GetCountXaps(string pIdScreen, string pIdRegion)
        {
            try
            {
                BodyExclParSeq seq = GetSeq(pIdScreen, pIdRegion);
                if (seq != null)
                {
                    // Counts all entries in the sequence's Content, whether or not their files
                    // exist. PlayScreen stores this value in sektor.ContentCount.
                    return seq.Content.Count;
                }
                else
                {
                    ClassLogger.Info("Es konnte für die Region {0} keine seq gefunden werden", pIdRegion);
                }
                return 0;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim auslesen der nächsten XAP");
                return 0;
            }
        }

        /// <summary>
        /// Removes the xap file and its unpacked folder from ContentRoot, using the Mandant value
        /// as the zip password, then forces a data update so the content is fetched again.
        /// </summary>
        private void ResetXap(BodyExclParSeqXap xap)
        {
            var xapfile = new File
            {
                Name = xap.Source,
                Extension = ".xap",
                ZipPass = DataManager.Instance.Mandant,
                Path = PlayerConfig.Settings.PlayerSettings.ContentRoot
            };

            xapfile.Delete();
            xapfile.DeleteZipDir();
            DataManager.Instance.ForceNextUpdate();
        }

        /// <summary>
        /// Builds a spot for an xap on the UI thread and hands back the result through a
        /// TaskCompletionSource. A null xap completes at once with null.
        /// </summary>
        public Task<BaseSpot> GetNextFrameworkElement(BodyExclParSeqXap xap, Size seksize = new Size())
        {
            var tcs = new TaskCompletionSource<BaseSpot>();
            if (xap == null)
            {
                tcs.SetResult(null);
                return tcs.Task;
            }

            ClassLogger.Info("Xap source = {0}", xap.Source);

            ThreadManager.OnUi(() =>
                               {
                                   CreateElement(xap, seksize).ContinueWith((task) =>
                                                                            {
                                                                                try
                                                                                {
                                                                                    BaseSpot element = task.Result;
                                                                                    // Failures get two chances. The first failure marks
                                                                                    // the xap defective and tries the same xap again. A
                                                                                    // second failure, or a first failure on an xap
                                                                                    // already marked defective by the file check,
                                                                                    // deletes its files and completes with null.
                                                                                    if (element == null || element.IsDefect)
                                                                                    {
                                                                                        if (xap.IsDefect)
                                                                                        {
                                                                                            ResetXap(xap);
                                                                                            tcs.SetResult(null);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            xap.IsDefect = true;
                                                                                            GetNextFrameworkElement(xap, seksize).ContinueWith(ret => tcs.SetResult(ret.Result));
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        ClassLogger.Info("Element wurde erstellt und wird zurückgegeben");
                                                                                        // The spot is told to use the container size only
                                                                                        // when its configuration asks for STRETCH fill.
                                                                                        element.UseContainerSize = element.ConfigFile.Fill == eFill.STRETCH;
                                                                                        tcs.SetResult(element);
                                                                                    }
                                                                                }
                                                                                catch (Exception ex)
                                                                                {
                                                                                    ClassLogger.Warn(ex);
                                                                                }
                                                                            });
                               });
            return tcs.Task;
        }


        /// <summary>
        ///     Erstellt die Sektoren und lädt sie dann in eine Liste wo das Design nachgeschlagen werden kann.
        ///     So spart man sich das erstellen alle paar Sekunden.
        /// </summary>
        private Screen GetScreen()
        {
            try
            {
                if (PlaylistManager.Instance.PlaylistAct != null)
                {
                    BodyExcl actexclusive = PlaylistManager.Instance.PlaylistAct.Body.GetActExclusive();

                    HeadSwitchLayout layout = PlaylistManager.Instance.PlaylistAct.Head.Switch.GetNextLayout(actexclusive);

                    return GetScreenlayout(layout.Name, PlaylistManager.Instance.PlaylistAct.DynamicName);
                }
                ClassLogger.Warn("ActPlaylist ist null");
                return null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler in GetScreen");
                return null;
            }
        }

        /// <summary>
        /// Returns the cached screen for a layout and playlist name and builds it on first use. The
        /// layout itself is always taken from the current playlist's switch, whatever playlist name
        /// is passed.
        /// </summary>
        public Screen GetScreenlayout(string screenId, string playlistname)
        {
            var index = $"{screenId}_{playlistname}";
            if (!_screens.ContainsKey(index))
            {
                _screens.Add(index, CreateScreen(PlaylistManager.Instance.PlaylistAct.Head.Switch.GetLayout(screenId), playlistname));
            }
            return _screens[index];
        }


        /// <summary>
        /// Builds screens for every playlist, or only for the one given. The given playlist is
        /// matched by reference. Keys already in the cache are skipped, so a screen is rebuilt only
        /// after ClearScreens. An exception stops the remaining layouts and playlists.
        /// </summary>
        public void CreateScreens(Playlist plist = null)
        {
            try
            {
                PlaylistManager.Instance.Playlists.ForEach(playlist =>
                {
                    if (plist == null || playlist == plist)
                        playlist.Head.Switch.Layouts.ForEach(layout =>
                        {
                            var index = $"{layout.Name}_{playlist.DynamicName}";
                            if (!_screens.ContainsKey(index))
                            {
                                _screens.Add(index, CreateScreen(layout, playlist.DynamicName));
                            }
                        });
                });
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim erstellen der Designs");
            }
        }

        public void ClearScreens()
        {
            try
            { 
                lock(_screenlock)
                {
                    // Works on a snapshot from ToList so the dictionary can be cleared afterwards.
                    // The active screen is not disposed, so it keeps playing until a new one
                    // replaces it. All other screens are disposed through ThreadManager.Execute.
                    _screens.ToList().ForEach(pair =>
                    {
                        if (Equals(ActScreen, pair.Value)) return;
                        ThreadManager.Execute(pair.Value.Dispose);
                    });

                    _screens.Clear();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Copies one file from the shared Screens folder into a screen's own subfolder. A blank
        /// name is ignored, a file already at the target is kept, and the target folder is created
        /// when it is missing. A missing source file is only logged.
        /// </summary>
        private void ArrangeScreenFile(string oldpath, string newpath, string file)
        {
            try
            {
                if (string.IsNullOrEmpty(file.Trim())) return;
                string path = Path.Combine(oldpath, file);
                string newpathfile = Path.Combine(newpath, file);
                if (File.Exists(newpathfile))
                    return;
                if (!Directory.Exists(newpath))
                {
                    Directory.CreateDirectory(newpath);
                }

                if (File.Exists(path))
                    File.Copy(path, newpathfile, true);
                else
                {
                    ClassLogger.Warn("background file could not be arranged");
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        ///     Hier wird einmalig ein Screen erstellt. Alle weitere angaben wie Layout oder ähnliches werden dann nur über den
        ///     Screen geregelt.
        /// </summary>
        /// <param name="playout"></param>
        /// <param name="playlistname"></param>
        /// <returns></returns>
        public Screen CreateScreen(HeadSwitchLayout playout, string playlistname)
        {
            try
            {
                // Each screen gets the layout's name and duration, and a fixed preload time of 20
                // seconds.
                var screen = new Screen {Id = playout.Name, Duration = playout.Duration, PreloadTime = TimeSpan.FromSeconds(20)};

                screen.SetBackColor(playout.Backcolor);
                screen.SetOriginSize(playout.Width, playout.Height);

                string screensdir = Path.Combine(PlayerConfig.Settings.PlayerSettings.Root, "Screens");

                // Each screen has its own subfolder named after screen.Name under Root\Screens.
                // Background images are copied there and loaded from there.
                string dirname = Path.Combine(screensdir, screen.Name);


                ArrangeScreenFile(screensdir, dirname, playout.BackgroundFile);

                if(!playout.BackgroundFile.IsNullOrEmptyOrWhiteSpace()) screen.SetBackImage(Path.Combine(dirname, playout.BackgroundFile));

                // Regions with zero or negative width or height are skipped and get no sector.
                foreach (HeadSwitchLayoutRegion region in
                         from region in playout.Regionen
                         where region.Width > 0 && region.Height > 0
                         select region)
                {
                    ArrangeScreenFile(screensdir, dirname, region.HintergrundImage);

                    // The sector gets the screen both as its parent and as the container used for
                    // positioning, before it is added to the screen.
                    Sektor sektor = CreateRegion(region, dirname);
                    sektor.ParentScreen = screen;
                    sektor.Position.Settings.Container = screen;
                    screen.AddSektor(sektor);
                }

                // When a screen ends, the next layout is chosen afresh from the current exclusive
                // and played on the UI thread, since screens are WPF elements.
                screen.Ended += (sender) =>
                {
                    ThreadManager.OnUi(() => PlayScreen(GetScreen()));
                };

                return screen;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler in CreateScreen");
                return null;
            }
        }

        /// <summary>
        /// Fills a text region with rich text from the playlist body, found by the region id. If no
        /// text is found, an empty block is still preloaded. ChangeContent(true) swaps it in at
        /// once.
        /// </summary>
        public void SetTextSektor(Body pObjbody, BaseSektor objSektorView)
        {
            var textBlock = new RichTextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            BodySmilText text = pObjbody.GetText(objSektorView.Region.Id);
            if (text != null)
            {
                textBlock.SetRichTextContent(text.Textval);
                textBlock.Width = objSektorView.Region.Width;
                textBlock.Height = objSektorView.Region.Height;
            }
            objSektorView.PreloadContent(textBlock);
            objSektorView.ChangeContent(true);
        }


        /// <summary>
        /// Puts an HTML overlay on a navigation sector. The page is named after the region id and
        /// loaded from the Navigation folder under ContentRoot. It uses a transparent background,
        /// top-left alignment, the engine name "cefsharp" and priority 99. A spot that cannot be
        /// built is only logged.
        /// </summary>
        private void SetNavigationSektor(BaseSektor sektor)
        {
            try
            {
                var path = $"{PlayerConfig.Settings.PlayerSettings.ContentRoot}\\Navigation";
                var element = new Html(){

                                            StartFileName = $"{path}\\{sektor.Region.Id}.html",

            Fill = eFill.SIZE,
            FullScreenFill = eFill.STRETCH,

                                            TransparentBackground = true,

            SpotHorizontalAlignment = HorizontalAlignment.Left,
            SpotHorizontalAlignmentFullScreen = HorizontalAlignment.Left,
            SpotVerticalAlignment = VerticalAlignment.Top,
            SpotVerticalAlignmentFullScreen = VerticalAlignment.Top,
            Duration = new dalvilio.Extern.Media.MediaTimeSpan(10, 0, 0),
                                            Priority = 99,
                                            WebEngine = "cefsharp"
                                        };
                var spot = SpotManager.Instance.GetElement(path, element, sektor.Region, new Size(sektor.Region.Width, sektor.Region.Height));
                if (spot != null)
                {
                    sektor.SetOverlay(spot);
                    // The overlay gets the same MainApi instance as regular spots.
                    spot.PlayerApi = MainApi.Instance;
                }
                else
                {
                    ClassLogger.Warn("Es konnte kein element zum Vorladen erstellt werden.");
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        ///     Erstellt einen Sektor. Noch ohne Spot
        /// </summary>
        /// <returns></returns>
        public Sektor CreateRegion(HeadSwitchLayoutRegion pregion, string newpath)
        {
            try
            {
                var sektor = new Sektor {Region = pregion, BackgroundPath = newpath};
                sektor.SetNaming();
                return sektor;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler in CreateRegion");
                return null;
            }
        }


        /// <summary>
        /// Completes synchronously even though it returns a Task: the result is set before the
        /// method returns. A null or defective spot gives null.
        /// </summary>
        public Task<BaseSpot> CreateElement(BodyExclParSeqXap xap, Size seksize = new Size())
        {
            var ret = new TaskCompletionSource<BaseSpot>();
            try
            {
                BaseSpot spot = SpotManager.Instance.GetElement(xap, seksize);

                if (spot != null && !spot.IsDefect)
                {
                    // Storing the xap on the spot lets the navigation methods compare the
                    // preloaded spot against the xap they want.
                    spot.CurrentXap = xap;
                    spot.PlayerApi = MainApi.Instance;
                    ret.SetResult(spot);
                }
                else
                {
                    ClassLogger.Warn("Element konnte nicht erstellt werden für xap {0}", xap.Source);
                    ret.SetResult(null);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler in CreateElement");
                ret.SetResult(null);
            }
            return ret.Task;
        }


        public void PlayActPlaylist()
        {
            // All of the work runs on the UI thread, since screens are WPF elements.
            ThreadManager.OnUi(() =>
                               {
                                   ClassLogger.Info("PlayActPlaylist");
                                   try
                                   {
                                       if (PlaylistManager.Instance.PlaylistAct == null)
                                           throw new NullReferenceException("ActPlaylist is null");

                                       BaseScreen screen = null;
                                       // Building the screens and choosing one happen under
                                       // _screenlock, so ClearScreens cannot empty the cache
                                       // between the two steps.
                                       lock (_screenlock)
                                       {
                                           CreateScreens(PlaylistManager.Instance.PlaylistAct);
                                           screen = GetScreen();
                                       }

                                       if (screen != null)
                                       {
                                           PlayScreen(screen);
                                       }
                                       else
                                       {
                                           ClassLogger.Error("Fehler aufgetreten. layout konnte nicht ausgelesen werden");
                                       }
                                   }
                                   catch (Exception ex)
                                   {
                                       ClassLogger.Error(ex, "Fehler beim abspielen der aktuellen Playlist");
                                   }
                               });
        }

        /// <summary>
        /// Gets a screen ready and shows it. Text and navigation sectors are filled first. Then,
        /// through the UI dispatcher, every sector gets its content count and preloaded content,
        /// and empty sectors are sent behind the others. After that ActScreen is set, the root
        /// content switches to the screen, and ad hoc content starts.
        /// </summary>
        private void PlayScreen(BaseScreen pObjScreenView)
        {
            try
            {
                pObjScreenView.Sektoren.ForEach(sektor =>
                {
                    switch (sektor.Region.SektorTyp)
                    {
                        case (int) SektorTyp.Text:
                            SetTextSektor(PlaylistManager.Instance.PlaylistAct.Body, sektor);
                            break;
                        case (int) SektorTyp.Navigation:
                            SetNavigationSektor(sektor);
                            break;
                    }
                });
                ThreadManager.OnUi(() =>
                                   {
                                       pObjScreenView.Sektoren.ForEach(sektor =>
                                                                       {
                                                                           sektor.ContentCount = GetCountXaps(pObjScreenView.Id, sektor.Region.Id);
                                                                           PreloadContentToSektor(sektor, pObjScreenView.Id);
                                                                           sektor.SetSektor();
                                                                           // A sector with no content is moved to the back so
                                                                           // it does not cover the sectors that have content.
                                                                           if (sektor.IsEmpty())
                                                                               Positioner.BringToBack(sektor);
                                                                       });
                                   });
                // Setting ActScreen raises ActScreenChanged before the screen is shown by
                // Content.ChangeContent.
                ActScreen = pObjScreenView;

                Content.ChangeContent(pObjScreenView);
                StartAdHocContent();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void StartAdHocContent()
        {
            // Does nothing when ad hoc use is turned off in the settings or no playlist is active.
            if (!PlayerConfig.Settings.PlayerSettings.UseAdhoc || PlaylistManager.Instance.PlaylistAct == null) return;
            AdHocLogger.Info("Start Adhoc");

            Action<AdHocContainer> action = container =>
            {
                AdHocLogger.Info("Get Sektor for id : {0}", container.SektorId);
                // The sector is looked up in ActScreen at the moment the container fires, so ad
                // hoc content goes to whichever screen is active then. An unknown sector id is
                // ignored.
                BaseSektor sek = GetSektorById(container.SektorId);
                if (sek != null)
                {
                    ThreadManager.OnUi(() =>
                    {
                        AdHocLogger.Info("Set AdHoc Content");
                        sek.SetAdhoc(container);
                    });
                }
            };

            AdHocLogger.Info("Start AdHoc Content in Act Playlist");
            StartAdhoc(action);
        }

        /// <summary>
        /// Walks up the logical Parent chain until it finds a Screen. It gives null when the chain
        /// ends or reaches a parent that is not a FrameworkElement, and also on any error.
        /// </summary>
        private Screen FindScreenParent(FrameworkElement element)
        {
            try
            {
                if (element is Screen) return element as Screen;
                if (element.Parent is FrameworkElement)
                {
                    return FindScreenParent(element.Parent as FrameworkElement);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Works out the sector's screen from the element tree and then preloads by screen id. A
        /// null sector does nothing.
        /// </summary>
        public void PreloadContentToSektor(Sektor sek)
        {
            try
            {
                if (sek != null)
                {
                    Screen parent = FindScreenParent(sek);
                    if (parent != null)
                    {
                        PreloadContentToSektor(sek, parent.Id);
                    }
                    else
                    {
                        ClassLogger.Error(
                            "Es konnte kein Content für Sektor geladen werden. Es wurde kein Screen gefunden.");
                    }
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Fehler beim Vorladen für sektorName");
                return;
            }
        }
        public void PreloadContentToSektor(BaseSektor sek, string screenId)
        {
            // A sector that already holds preloaded content is left alone, so repeated calls do
            // not advance the sequence.
            if (sek.Preload != null) return;
            ThreadManager.ContinueOnUi(sek.GetNextAdhoc(), foundadhoc =>
                                                           {
                                                               // Ad hoc content comes first. When GetNextAdhoc
                                                               // reports true, the regular xap is not loaded for
                                                               // this round.
                                                               if (foundadhoc) return;
                                                               ClassLogger.Info("load normal content");
                                                               BodyExclParSeqXap xap = GetNextXap(screenId, sek.Id.ToString());
                                                               if (xap != null)
                                                               {
                                                                   PreloadContentToSektor(sek, xap);
                                                               }
                                                               else
                                                               {
                                                                   ClassLogger.Info("Es konnte keine Xap vorgeladen werden.");
                                                               }
                                                           });
        }

        /// <summary>
        /// Returns true once the spot is built and preloaded into the sector, and false for a null
        /// xap, a failed build or an exception. The spot is sized to the sector's current width and
        /// height.
        /// </summary>
        public Task<bool> PreloadContentToSektor(BaseSektor sek, BodyExclParSeqXap xap)
        {
            var tcs= new TaskCompletionSource<bool>();
            try
            {
                if (xap == null)
                {
                    ClassLogger.Warn("No Xap for preload");
                    tcs.SetResult(false);
                }
                else
                {
                    ClassLogger.Info("Preload {0}", xap.Source);
                    ThreadManager.ContinueOnUi(GetNextFrameworkElement(xap, new Size(sek.Width, sek.Height)), element =>
                                                       {
                                                           if (element == null)
                                                           {
                                                               ClassLogger.Warn(
                                                                   "Es konnte kein element zum Vorladen erstellt werden.");
                                                               tcs.SetResult(false);
                                                           }
                                                           else
                                                           {
                                                               sek.PreloadContent(element);
                                                               tcs.SetResult(true);
                                                           }
                                                       });
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                tcs.SetResult(false);
            }

            return tcs.Task;
        }


        /// <summary>
        /// Finds a sector of the active screen by Name. With no active screen this throws, which is
        /// why callers wrap it in try.
        /// </summary>
        public BaseSektor GetSektor(string name)
        {
            return ActScreen.Sektoren.FirstOrDefault(sek => sek.Name == name);
        }
        /// <summary>
        /// Finds a sector of the active screen by SekName, which is a different property from the
        /// Name used by GetSektor.
        /// </summary>
        public BaseSektor GetSektorByName(string sektorName)
        {
            return ActScreen.Sektoren.FirstOrDefault(sek => sek.SekName == sektorName);
        }
        public BaseSektor GetSektorById(string sektorId)
        {
            // Converts the id string to a Guid with ToGuid and compares it with each sector's Id.
            return ActScreen.Sektoren.FirstOrDefault(sek => sek.Id == sektorId.ToGuid());
        }

        /// <summary>
        /// Info and border overlays are mutually exclusive. Turning info on switches the border off
        /// first.
        /// </summary>
        public void ToggleSetInfo()
        {
            if (!InfoVisible)
                SetBorder(false);
            SetInfo(!InfoVisible);
        }

        /// <summary>
        /// Turning the border on switches info off first.
        /// </summary>
        public void ToggleSetBorder()
        {
            if (!BorderVisible)
                SetInfo(false);
            SetBorder(!BorderVisible);
        }

        /// <summary>
        /// The flag is updated even when no screen is active. In that case no sector receives the
        /// new state.
        /// </summary>
        public void SetInfo(bool visible)
        {
            if (InfoVisible == visible) return;
            if (ActScreen != null)
            {
                foreach (BaseSektor sektor in ActScreen.Sektoren)
                {
                    sektor.SetInfo(visible);
                }
            }
            InfoVisible = visible;
        }

        public void SetBorder(bool visible)
        {
            if (BorderVisible == visible) return;
            if (ActScreen != null)
            {
                foreach (BaseSektor sektor in ActScreen.Sektoren)
                {
                    sektor.SetBorder(visible);
                }
            }
            BorderVisible = visible;
        }

        public void SetInfo()
        {
            if (InfoVisible)
                SetBorder(false);
            SetInfo(InfoVisible);
        }

        public void SetBorder()
        {
            if (BorderVisible)
                SetInfo(false);
            SetBorder(BorderVisible);
        }

        public BaseSektor GetSektor(Guid id)
        {
            return ActScreen.Sektoren.FirstOrDefault(sek => sek.Id == id);
        }

        public DateTime LastAction
        {
            get { return _lastActionfield; }
            set
            {
                if (value == _lastActionfield) return;
                _lastActionfield = value;
            }
        }

        public Size WindowSize { get; set; }

        /// <summary>
        /// Throttles remote actions to one every 500 ms. With force set, it passes without touching
        /// LastAction. Example: an action at 0 ms passes, one at 300 ms is rejected, and one at 600
        /// ms passes. A rejected call does not move the window forward.
        /// </summary>
        private bool CheckAction(bool force = false)
        {
            if (force) return true;
            DateTime now = DateTime.Now;

            if (now - LastAction > TimeSpan.FromMilliseconds(500))
            {
                LastAction = now;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Stops the sector's timer, asks for the xap to be preloaded and starts the sector. The
        /// preload runs asynchronously, so Start can run before the new spot is in place.
        /// </summary>
        public void ChangeSpot(BaseSektor changesek, BodyExclParSeqXap xap)
        {
            try
            {
                if (!CheckAction()) return;
                if (changesek == null) return;
                changesek.StopTimer();
                PreloadContentToSektor(changesek as Sektor, xap);
                changesek.Start();

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void ChangeSpotbySpotIDAndSektor(BaseSektor changesek, string spot)
        {
            try
            {
                // The forced check always passes here. ChangeSpot still applies its own unforced
                // 500 ms check and updates LastAction.
                if (!CheckAction(true)) return;
                // The spot argument is matched against FileSource across all xaps of all
                // playlists.
                var xap = GetXapFromSource(spot);
                ChangeSpot(changesek, xap);

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void ChangeSpotbySpotIdAndSektorid(string spot, string sektor)
        {
            try
            {
                if (!CheckAction(true)) return;
                ChangeSpotbySpotIDAndSektor(GetSektorById(sektor), spot);

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void ChangeSpotbyXapidAndSektorid(string spot, string sektor)
        {
            try
            {
                if (!CheckAction(true)) return;
                // The spot argument is used as an xap id inside the sequence of the given sector
                // on the active screen.
                var xap = GetXap(ActScreen.Id, sektor, spot);
                ChangeSpot(GetSektor(sektor.ToGuid()), xap);

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void ChangeSpotbySpotIdAndSektorname(string spot, string sektor)
        {
            try
            {
                if (!CheckAction(true)) return;
                var sek = GetSektorByName(sektor);
                var xap = GetXapFromSource(spot);
                ChangeSpot(sek, xap);

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void ChangeSpotbyXapidAndSektorname(string spot, string sektor)
        {
            try
            {
                if (!CheckAction(true)) return;
                var sek = GetSektorByName(sektor);
                // Throws when no sector has that name. The exception is caught and logged below.
                var xap = GetXap(ActScreen.Id, sek.Id.ToString(), spot);
                ChangeSpot(sek, xap);


            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Moves a sector forward. A spot with pages turns one page until it reaches its last page.
        /// Only then, or for spots without pages, is the next xap preloaded and the sector started.
        /// </summary>
        public void SektorNextById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektor(sektor.ToGuid());
                if (sek == null) return;


                var spot = sek.Act as ISpot;
                var preloadspot = sek.Preload as ISpot;
                var curxap = (spot == null) ? GetNextXap(ActScreen.Id, sek.Id.ToString()) : GetNextXap(ActScreen.Id, sek.Id.ToString(), spot.CurrentXap);
                if (spot != null && spot.HasPages && !spot.IsLastPage)
                    spot.Forward();
                else
                {
                    // Preloading is skipped when the content already preloaded is the xap that was
                    // asked for.
                    if (preloadspot == null || preloadspot.CurrentXap != curxap)
                    {
                        PreloadContentToSektor(sek as Sektor, curxap);
                    }
                    sek.Start();
                }

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorNextByName(string sektorName)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektorByName(sektorName);
                if (sek == null) return;


                var spot = sek.Act as ISpot;
                var preloadspot = sek.Preload as ISpot;
                var curxap = (spot == null) ? GetNextXap(ActScreen.Id, sek.Id.ToString()) : GetNextXap(ActScreen.Id, sek.Id.ToString(), spot.CurrentXap);


                if (spot != null && spot.HasPages && !spot.IsLastPage)
                    spot.Forward();
                else
                {
                    if (preloadspot == null || preloadspot.CurrentXap != curxap)
                    {
                        PreloadContentToSektor(sek as Sektor, curxap);
                    }
                    sek.Start();
                }

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Moves a sector back. A spot with pages turns back one page until it reaches its first
        /// page. The previous xap is fetched only when no page is turned.
        /// </summary>
        public void SektorLastById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektor(sektor.ToGuid());
                if (sek == null) return;

                var spot = sek.Act as ISpot;
                var preloadspot = sek.Preload as ISpot;

                if (spot != null && spot.HasPages && !spot.IsFirstPage)
                    spot.Backward();
                else
                {
                    var curxap = (spot == null) ? GetNextXap(ActScreen.Id, sek.Id.ToString(), XapIndex.Last) : GetNextXap(ActScreen.Id, sek.Id.ToString(), spot.CurrentXap, XapIndex.Last);
                    if (preloadspot == null || preloadspot.CurrentXap != curxap)
                    {
                        PreloadContentToSektor(sek as Sektor, curxap);
                    }
                    sek.Start();
                }

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorLastByName(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektorByName(sektor);
                if (sek == null) return;

                var spot = sek.Act as ISpot;
                var preloadspot = sek.Preload as ISpot;
                // Here the previous xap is fetched before the page check, so the sequence is
                // queried even when only a page is turned.
                var curxap = (spot == null) ? GetNextXap(ActScreen.Id, sek.Id.ToString(), XapIndex.Last) : GetNextXap(ActScreen.Id, sek.Id.ToString(), spot.CurrentXap, XapIndex.Last);
                if (spot != null && spot.HasPages && !spot.IsFirstPage)
                    spot.Backward();
                else
                {
                    if (preloadspot == null || preloadspot.CurrentXap != curxap)
                    {
                        PreloadContentToSektor(sek as Sektor, curxap);
                    }
                    sek.Start();
                }

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Makes a hidden sector visible again. Its content and timer are left as they are.
        /// </summary>
        public void SektorShowById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektor(sektor.ToGuid());
                if (sek == null) return;
                sek.Visibility = Visibility.Visible;

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorShowByName(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                BaseSektor sek = GetSektorByName(sektor);
                if (sek == null) return;
                sek.Visibility = Visibility.Visible;

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed, so the sector keeps its place in the layout.
        /// </summary>
        public void SektorHideById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                BaseSektor sek = GetSektor(sektor.ToGuid());
                if (sek == null) return;

                sek.Visibility = Visibility.Hidden;

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorHideByName(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                BaseSektor sek = GetSektorByName(sektor);
                if (sek == null) return;

                sek.Visibility = Visibility.Hidden;

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Jumps to the sequence entry at index 0 and starts the sector. Preloading is skipped when
        /// that entry is already preloaded.
        /// </summary>
        public void SektorFirstById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektor(sektor.ToGuid());
                if (sek == null) return;
                var preloadspot = sek.Preload as ISpot;

                var curxap = GetNextXap(ActScreen.Id, sek.Id.ToString(), XapIndex.First);
                if (preloadspot == null || preloadspot.CurrentXap != curxap)
                {
                    PreloadContentToSektor(sek as Sektor, curxap);
                }
                sek.Start();

            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorFirstByName(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = GetSektorByName(sektor);
                if (sek == null) return;
                var preloadspot = sek.Preload as ISpot;

                var curxap = GetNextXap(ActScreen.Id, sek.Id.ToString(), XapIndex.First);
                if (preloadspot == null || preloadspot.CurrentXap != curxap)
                {
                    PreloadContentToSektor(sek as Sektor, curxap);
                    // Unlike the id variant, this method swaps in the new content at once after
                    // asking for the preload.
                    sek.ChangeContent(true);
                }
                sek.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorPauseById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                // The id is compared as a string with Guid.ToString, so it must be in that exact
                // format. The Id variants above convert the string with ToGuid instead.
                var sek = ActScreen.Sektoren.FirstOrDefault(sekk => sekk.Id.ToString() == sektor);
                if (sek == null) return;
                sek.Pause();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void SektorPauseByName(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = ActScreen.Sektoren.FirstOrDefault(sekk => sekk.SekName == sektor);
                if (sek == null) return;
                sek.Pause();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotPlayAction");
            }
        }

        public void SektorPlayById(string sektor)
        {
            try
            {
                if (!CheckAction()) return;
                var sek = ActScreen.Sektoren.FirstOrDefault(sekk => sekk.Id.ToString() == sektor);
                if (sek == null) return;
                // A paused sector is resumed instead of restarted, so its current spot goes on
                // from where it stopped.
                if (sek.IsPaused)
                    sek.Resume(false, false);
                else
                    sek.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotPlayAction");
            }
        }

        public void SektorPlayByName(string sektor)
        {
            try
            {

                if (!CheckAction()) return;
                var sek = ActScreen.Sektoren.FirstOrDefault(sekk => sekk.SekName == sektor);
                if (sek == null) return;
                if (sek.IsPaused)
                    sek.Resume(false, false);
                else
                    sek.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotPlayAction");
            }
        }
        /// <summary>
        /// Simulates a key press for the activity manager. The key string must be a WinForms Keys
        /// name such as "F5", and an unknown name throws inside the try and is logged. The Alt and
        /// Ctrl flags hold only during the event and are then set to false, whatever they were
        /// before.
        /// </summary>
        public void PlayerUseKey(bool altdown, bool strdown, string key)
        {
            try
            {
                if (!CheckAction()) return;
                var vkey = (Keys)Enum.Parse(typeof(Keys), key);

                MouseKeyboardActivityManager.Instance.IsAltDown = altdown;
                MouseKeyboardActivityManager.Instance.IsControlDown = strdown;
                MouseKeyboardActivityManager.Instance.OnKeyDownEvent(new KeyEventArgsExt(vkey));
                MouseKeyboardActivityManager.Instance.IsAltDown = false;
                MouseKeyboardActivityManager.Instance.IsControlDown = false;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }


        /// <summary>
        /// Switches a sector to full screen only when it has active content.
        /// </summary>
        public void SpotFullScreen(BaseSektor changesek)
        {
            try
            {
                if (!CheckAction()) return;

                if (changesek?.Act != null)
                    changesek.FullScreen = true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotAction");
            }
        }


        /// <summary>
        /// This overload does not check the throttle itself. The overload it calls does.
        /// </summary>
        public void SpotFullScreen(string sektor)
        {
            try
            {
                var sek = ActScreen.Sektoren.FirstOrDefault(sekk => sekk.Id.ToString() == sektor);
                SpotFullScreen(sek);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotAction");
            }
        }

        /// <summary>
        /// Returns a sector to its normal size, under the same conditions as SpotFullScreen.
        /// </summary>
        public void SpotOriginal(BaseSektor changesek)
        {
            try
            {
                if (!CheckAction()) return;
                if (changesek?.Act != null)
                    changesek.FullScreen = false;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotAction");
            }
        }

        public void SpotOriginal(string sektor)
        {
            try
            {
                var sek = ActScreen.Sektoren.FirstOrDefault(sekk => sekk.Id.ToString() == sektor);
                SpotOriginal(sek);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei SpotAction");
            }
        }

        /// <summary>
        /// Sets or removes the manual sequence for a named sector, keyed by the sector's id string.
        /// An empty name removes the override so the region's default sequence is used again. The
        /// change applies from the next GetSeq call on and does not replace what is playing.
        /// </summary>
        public void LoadSequenzInSektorByName(string sektor, string sequenzname)
        {
            try
            {
                BaseSektor sec = GetSektorByName(sektor);
                if (sec != null)
                {
                    if (string.IsNullOrEmpty(sequenzname))

                        ManualSeqs.Remove(sec.Id.ToString());
                    else if(ManualSeqs.ContainsKey(sec.Id.ToString()))
                        ManualSeqs[sec.Id.ToString()] = sequenzname;
                    else
                        ManualSeqs.Add(sec.Id.ToString(),sequenzname);

                }
                else
                    ClassLogger.Warn(string.Format("The given sector {0} doesn't exist.", sektor));
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }


        /// <summary>
        /// Returns the manual sequence name for a named sector. An unknown sector, a sector with no
        /// override, or an error gives an empty string.
        /// </summary>
        public string GetManualSequenzfromSektor(string sektor)
        {
            try
            {
                BaseSektor sec = GetSektorByName(sektor);
                if (sec != null)
                {
                   if(ManualSeqs.ContainsKey(sec.Id.ToString()))
                       return ManualSeqs[sec.Id.ToString()];
                }
            
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }

            return string.Empty;
        }

        public void SetTopMost(bool topmost)
        {
            ThreadManager.OnUi(() =>
                               {
                                   // When UseTopMost is on in the settings, the window is always
                                   // made topmost and the argument is ignored.
                                   if (PlayerConfig.Settings.PlayerSettings.UseTopMost)
                                      topmost = PlayerConfig.Settings.PlayerSettings.UseTopMost;
                                   AppMainWindow.Topmost = topmost;
                               });
        }
    }
}
