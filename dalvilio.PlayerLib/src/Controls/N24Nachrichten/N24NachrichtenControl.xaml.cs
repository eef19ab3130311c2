/*
 * Shows a rotating list of news items, each with headline, text, date, source, category and either
 * a video or an image, in a styled layout that adapts to the control's aspect ratio. The
 * constructor picks one of three video paths by the string _rend: "win" uses a WPF MediaElement,
 * "draw" uses a MediaPlayer painted through a DrawingBrush, and any other value uses WPFMediaKit's
 * MediaUriElement. The playback, sizing and fading methods all branch on that same string.
 * SetContent loads the items and lays the control out, and Start resets the index and calls
 * Forward, which fills the elements through SetData, fades them in and starts two UI-thread
 * timers. At 14.5 s the fading timer fades everything out over 1.5 s, and at 16 s the news timer
 * calls Forward again, so items cycle until Stop or Pause halts both timers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using File = System.IO.File;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using dalvilio.Extensions;
using dalvilio.IOEx;
using dalvilio.Media;
using dalvilio.PlayerLib.Display;
using dalvilio.SystemEx;
using NLog;
using WPFMediaKit.DirectShow.Controls;

namespace dalvilio.PlayerLib.Controls.N24Nachrichten
{
    public sealed partial class N24NachrichtenControl
    {
        /// <summary>
        /// 1.5 s (1 s + 500 ms) for each fade-in animation started by FadeIn.
        /// </summary>
        private readonly TimeSpan _durationFadeIn = new TimeSpan(0, 0, 0, 1, 500);
        /// <summary>
        /// Also 1.5 s: the fade-out starts at the 14.5 s fading tick, so it ends at 16 s, just when
        /// the news timer switches to the next item.
        /// </summary>
        private readonly TimeSpan _durationFadeOut = new TimeSpan(0, 0, 0, 1, 500);
        private readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The brush, player and drawing serve only the "draw" renderer: the player's frames are
        /// drawn into a fixed rectangle, and the brush paints _mediacanvas's background.
        /// </summary>
        private readonly DrawingBrush _db;
        private readonly MediaPlayer _mp = new MediaPlayer();
        private readonly VideoDrawing _vd = new VideoDrawing();
        /// <summary>
        /// The constructor creates exactly one of these three, matching _rend, and leaves the other
        /// two null, so every use must sit behind the matching _rend check.
        /// </summary>
        private MediaUriElement _mediaUriElement;
        private MediaElement _mediaElement;
        private Canvas _mediacanvas;
        /// <summary>
        /// Renderer key: "media", "draw" or "win"; the playback, sizing and fading methods compare
        /// against it.
        /// </summary>
        private readonly string _rend;
        /// <summary>
        /// Index of the item Forward shows next, not the one on screen; Forward advances it after
        /// showing an item, and Backward steps it back by two.
        /// </summary>
        private int _currentNews;
        private DispatcherTimer _fadingTimer;
        private List<NewsObject> _listOfNews;
        /// <summary>
        /// Copy of _listOfNews.Count taken in SetContent; Forward compares the index against it to
        /// wrap around and to set the first and last page flags.
        /// </summary>
        private int _newsCount;
        private DispatcherTimer _newstimer;
        private bool _useActTimefield;

        /// <summary>
        /// Applies the N24 style, chooses the renderer and places its element inside cvsMedia, then
        /// creates both timers without starting them; playback begins only with Start or Forward.
        /// </summary>
        public N24NachrichtenControl()
        {
            ClassLogger.Debug("Konstruktur Start");

            InitializeComponent();

            SetStyleN24();

            _vd.Player = _mp;
            _vd.Rect = new Rect(0,0,800,600); //Rect auf 800x600 damit Video nur oben links angezeigt wird.
            _db = new DrawingBrush(_vd);

            ClassLogger.Info("System information auslesen für Video");

            var os = SystemInfo.Instance.OsName;
            ClassLogger.Info($"OS = {os}");
            // Default choice is the WPFMediaKit DirectShow path on Windows XP and WPF's
            // MediaElement everywhere else; the config can override it below.
            _rend = os == "Windows XP" ? "media" : "win"; // "win"; "draw"; "media";
            ClassLogger.Info($"Std render ist= {_rend}");

            // With UseVideoRender set, the configured string replaces the default as it is, so its
            // value decides which element gets created below.
            if (Settings.Configuration.Config<Settings.Configuration.PlayerConfig>.Settings.PlayerSettings.UseVideoRender)
            {
                ClassLogger.Info("Render soll ausgelesen werden.");
                _rend = Settings.Configuration.Config<Settings.Configuration.PlayerConfig>.Settings.PlayerSettings.VideoRender;
            }
            
            ClassLogger.Info($"Render is = {_rend}");
            // Writes the effective renderer back into the shared settings object, so it can be
            // read from the config afterwards.
            Settings.Configuration.Config<Settings.Configuration.PlayerConfig>.Settings.PlayerSettings.VideoRender = _rend;
            ClassLogger.Info($"Render in Config gespeichert.");

            // Manual loaded and unloaded behaviour means this element plays, pauses, stops and
            // closes only through the explicit calls in SetData, Stop, Pause, Resume and Dispose.
            if (_rend.ToLower() == "win")
            {
                _mediaElement = new MediaElement
                {
                    LoadedBehavior = MediaState.Manual,
                    UnloadedBehavior = MediaState.Manual,
                    Volume = 1,
                    Stretch = Stretch.Uniform
                };
                cvsMedia.Children.Add(_mediaElement);
            }
            // Draw code start
            else if (_rend.ToLower() == "draw")
            {
                // The canvas holds no video child; its background is the DrawingBrush that renders
                // _mp through _vd, so sizing the canvas sizes the video.
                _mediacanvas = new Canvas
                {
                    Background = _db
                };
                cvsMedia.Children.Add(_mediacanvas);
            }
            // Draw code ende 
            else
            {
                // Every other value ends up here: a WPFMediaKit element using the VMR9 renderer,
                // stretched to fill and looping, so a short clip repeats until the item changes.
                _mediaUriElement = new MediaUriElement
                {
                    LoadedBehavior = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Manual,
                    PreferedPositionFormat = WPFMediaKit.DirectShow.MediaPlayers.MediaPositionFormat.MediaTime,
                    Volume = 1,
                    Stretch = Stretch.Fill,
                    VideoRenderer = WPFMediaKit.DirectShow.MediaPlayers.VideoRendererType.VideoMixingRenderer9,
                    Loop = true
                };

                cvsMedia.Children.Add(_mediaUriElement);
            } // WPFMediAKit ende

            // Both timers run on the application dispatcher at Background priority, so their Tick
            // handlers execute on the UI thread and may touch controls directly; 16 s is how long
            // each item stays on screen.
            _newstimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher)
            {
                Interval = TimeSpan.FromSeconds(16)
            };
            _newstimer.Tick += NewstimerOnTick;

            ClassLogger.Info("Konfiguriere Fading Timer");
            // Fires 1.5 s before the news timer, exactly one fade-out duration, so the elements
            // have faded out when the next item arrives.
            _fadingTimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(14500)
            };
            _fadingTimer.Tick += FadingTimerTick;

            // Every size change recomputes the layout; Dispose removes this handler again.
            SizeChanged += UserControlSizeChanged;

            ClassLogger.Debug("Konstruktur Ende");
        }

        /// <summary>
        /// When true, SetData writes the current local time instead of the item's Published text;
        /// the setter only stores the value, so it takes effect with the next item shown.
        /// </summary>
        public bool UseActTime
        {
            get { return _useActTimefield; }
            set
            {
                if (value != _useActTimefield)
                {
                    _useActTimefield = value;
                }
            }
        }

        /// <summary>
        /// Resolves a resource path to a bitmap asynchronously and hands it to setaction on the UI
        /// thread. Exceptions thrown while starting the load or inside setaction are logged as
        /// warnings and swallowed, so one missing style image does not stop the others.
        /// </summary>
        private void SetStyleItem(string res, Action<BitmapSource> setaction)
        {
            try
            {
                ResourceManager.GetResourceUriFullPath(res).GetUnlockedTask().ContinueOnUi(source =>
                {
                    try
                    {
                        setaction(source);
                    }
                    catch (Exception e)
                    {
                        ClassLogger.Warn(e);
                    }
                });
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// Applies a style folder: five images (background, headline bar, video frame, logo, map)
        /// are requested from Images/{stylename}/ and arrive later on the UI thread, while the date
        /// colour is set at once.
        /// </summary>
        private void SetStyle(string stylename, System.Windows.Media.Color coldate)
        {
            try
            {
                SetStyleItem($"Controls/N24Nachrichten/Images/{stylename}/Background.png", source => cvsContent.Background = new ImageBrush(source));
                SetStyleItem($"Controls/N24Nachrichten/Images/{stylename}/Headline.png", source => cvsHeadline.Background = new ImageBrush(source));
                SetStyleItem($"Controls/N24Nachrichten/Images/{stylename}/Video.png", source => cvsMedia.Background = new ImageBrush(source));
                SetStyleItem($"Controls/N24Nachrichten/Images/{stylename}/Logo.png", source => imgLogo.Source = source);
                SetStyleItem($"Controls/N24Nachrichten/Images/{stylename}/Map.png", source => imgMap.Source = source);

                txtDate.Foreground = new SolidColorBrush(coldate);


            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Harke style: the same five images from its own folder, with white date text.
        /// </summary>
        private void SetStyleHarke()
        {
            SetStyle("Harke", System.Windows.Media.Colors.White);
        }

        /// <summary>
        /// The parameterless constructor applies this, so every instance starts in the N24 style
        /// before a template may replace it.
        /// </summary>
        private void SetStyleN24()
        {
            SetStyle("N24", System.Windows.Media.Color.FromArgb(255, 13, 59, 90));
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the renderer element and timers exist
        /// before the size, template, stretch settings and start file are applied. Any exception
        /// here is logged, and the partly configured control is still returned.
        /// </summary>
        public N24NachrichtenControl(N24News sconf, string psSpotPath, Size seksize)
            : this()
        {
            try
            {
                ConfigFile = sconf;
                Width = seksize.Width;
                Height = seksize.Height;

                // Only the exact value "harke" switches the style; any other template, null
                // included, keeps N24, which the chained constructor has already applied.
                switch (sconf.Template)
                {
                    case "harke":
                        SetStyleHarke();
                        break;
                    default:
                        SetStyleN24();
                        break;
                }

                ContentStretch = sconf.Fill;
                ContentStretchFullScreen = sconf.FullScreenFill;

                var startfilepath = Path.Combine(psSpotPath, sconf.StartFileName);

                SetContent(startfilepath);

                // Read after SetContent, but only SetData uses it, and SetData runs from Forward,
                // so the first item already honours it.
                UseActTime = Settings.Configuration.Config<Settings.Configuration.PlayerConfig>.Settings.PlayerSettings.ShowN24ActTime;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// True after Stop and cleared by Forward, so repeated Stop calls do their work only once
        /// per run.
        /// </summary>
        public bool IsStoped { get; private set; }

        /// <summary>
        /// Stopping first makes the timer fire once per item; Forward starts it again after showing
        /// the next item, which gives that item a full 16 s.
        /// </summary>
        private void NewstimerOnTick(object sender, EventArgs eventArgs)
        {
            try
            {
                _newstimer.Stop();
                ClassLogger.Debug("News muss gewechselt werden");
                Forward();
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler bei NewsTimeronTick", exception);
            }
        }

        /// <summary>
        /// Runs once per item, 14.5 s after Forward started the timer; stopping it keeps the
        /// fade-out from repeating until Forward starts the timer again.
        /// </summary>
        private void FadingTimerTick(object sender, EventArgs e)
        {
            ClassLogger.Debug("FadingTimerTick Start");
            ClassLogger.Info("Stoppe Fading Timer");
            _fadingTimer.Stop();
            ClassLogger.Info("Blende Elemente aus");
            FadeElementsOut();
            ClassLogger.Debug("FadingTimerTick Ende");
        }

        /// <summary>
        /// Loads the item list from the Uri, raises ContentLoaded and lays the control out for its
        /// current size. An empty list leaves HasPages false; if loading throws, the exception is
        /// logged and any previous list stays in use.
        /// </summary>
        public override void SetContent(Uri puri)
        {
            ClassLogger.Debug("SetContent(Uri puri) Start");

            try
            {
                ClassLogger.Info(String.Format("Content ermitteln aus {0}", puri.AbsolutePath));

                _listOfNews = NewsObjectManager.GetNewsObjects(puri);
                HasPages = _listOfNews.Count > 0;
                _newsCount = _listOfNews.Count;
                
                ClassLogger.Info(String.Format("Es sind {0} News vorhanden", _newsCount));
                ClassLogger.Info("Raise Event ContentLoaded");
                OnContentLoaded();

                InternalResize();
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler bei Contentzuweisung", exception);
            }

            ClassLogger.Debug("SetContent(Uri puri) Ende");
        }

        /// <summary>
        /// UriKind.Absolute makes a relative path throw; the exception is caught and logged here,
        /// and no content is loaded.
        /// </summary>
        public override void SetContent(string ppath)
        {
            ClassLogger.Debug("SetContent(string ppath) Start");
            try
            {
                ClassLogger.Info("Rufe SetContent(new Uri(ppath, UriKind.Absolute)) auf");
                SetContent(new Uri(ppath, UriKind.Absolute));
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler bei Contentzuweisung", exception);
            }
        }

        /// <summary>
        /// Releases in a fixed order: the list, the size handler, both timers, the image, the
        /// active renderer and finally the base class. An exception in any step is logged, and the
        /// steps after it, base.Dispose included, are skipped.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (_listOfNews != null)
                {
                    _listOfNews.Clear();
                    _listOfNews = null;
                }

                SizeChanged -= UserControlSizeChanged;

                if (_fadingTimer != null)
                {
                    _fadingTimer.Stop();
                    _fadingTimer.Tick -= FadingTimerTick;
                    _fadingTimer = null;
                }

                if (_newstimer != null)
                {
                    _newstimer.Tick -= NewstimerOnTick;
                    _newstimer.Stop();
                    _newstimer = null;
                }

                // After this, mediaImage is null; the image-load callback in SetData checks for
                // that, so a bitmap that arrives late is dropped.
                if (mediaImage != null)
                {
                    mediaImage.Source = null;
                    mediaImage = null;
                }

                if (_rend == "media")
                {
                    _mediaUriElement.Stop();
                    _mediaUriElement.Close();
                    _mediaUriElement.Source = null;
                    _mediaUriElement.UpdateLayout();
                }

                // Draw code start 
                if (_rend == "draw")
                {
                    _mp.Stop();
                    _mp.Close();
                    _mediacanvas.Children.Clear();
                }
                // Draw code ende

                if (_rend == "win")
                {
                    _mediaElement.Stop();
                    _mediaElement.Close();
                    _mediaElement.Source = null;
                }

                base.Dispose();
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler bei Destruct", exception);
            }
        }

        /// <summary>
        /// Restarts the cycle at the first item; the direct call to the size handler runs
        /// InternalResize again after the first item's texts are filled in.
        /// </summary>
        public override void Start()
        {
            ClassLogger.Debug("Start start");

            _currentNews = 0;

            ClassLogger.Info("Rufe Forward auf");
            Forward();
            ClassLogger.Info("Raise Event Started");
            UserControlSizeChanged(this, null);
            ClassLogger.Debug("Start Ende");
        }

        /// <summary>
        /// Fills every element from one item: stops and closes the previous video, clears the
        /// image, writes the text fields, then shows either the video element, when the item has a
        /// video and the file exists, or the image element. The image is requested in every case,
        /// so an item whose video file is missing still shows its picture.
        /// </summary>
        private void SetData(NewsObject news)
        {
            ClassLogger.Debug("Start SetData");
            try
            {
                if (_rend == "media")
                {
                    _mediaUriElement.Stop();
                    _mediaUriElement.Close();
                }

                if (_rend == "draw")
                {
                    _mp.Stop();
                    _mp.Close();
                }

                if (_rend == "win")
                {
                    _mediaElement.Stop();
                    _mediaElement.Close();
                }

                mediaImage.Source = null;

                ClassLogger.Info("Datum - {0}", news.Published);
                if (UseActTime)
                {
                    // Day and month names come from the current culture, so this text follows the
                    // system language.
                    var dtnow = DateTime.Now.ToString("dddd, dd MMMM yyyy HH:mm");
                    txtDate.Text = dtnow;
                }
                else
                {
                    txtDate.Text = news.Published;
                }
            
                txtHeadline.Text = news.Headline;
                txtNews.Text = news.Message;
                txtSource.Text = news.Source;
                
                if (news.HasVideo)
                {
                    mediaImage.Visibility = Visibility.Hidden;

                    var vidpath = news.VideoFile;

                    ClassLogger.Info("Setze Videopfad auf {0}", vidpath);

                    // A video item whose file is absent falls back to the image, and the video
                    // element is hidden.
                    if (File.Exists(vidpath))
                    {
                        var vidUri = new Uri(vidpath, UriKind.Absolute);

                        if (_rend == "media")
                        {
                            _mediaUriElement.Visibility = Visibility.Visible;
                            // Setting the source between BeginInit and EndInit applies it as one
                            // initialisation before Play starts the clip.
                            _mediaUriElement.BeginInit();
                            _mediaUriElement.Source = vidUri;
                            _mediaUriElement.EndInit();
                            _mediaUriElement.Play();
                        }

                        // Draw code start
                        if (_rend == "draw")
                        {
                            _mediacanvas.Visibility = Visibility.Visible;
                            // Opening and playing the MediaPlayer is enough; the canvas shows it
                            // through the DrawingBrush built in the constructor.
                            _mp.Open(vidUri);
                            _mp.Play();
                        }
                        // Draw code ende

                        if (_rend == "win")
                        {
                            _mediaElement.Visibility = Visibility.Visible;
                            _mediaElement.BeginInit();
                            _mediaElement.Source = vidUri;
                            _mediaElement.EndInit();
                            _mediaElement.Play();
                        }
                    }
                    else
                    {
                        mediaImage.Visibility = Visibility.Visible;
                        if (_rend == "media")
                        {
                            _mediaUriElement.Visibility = Visibility.Hidden;
                        }

                        // Draw code start
                        if (_rend == "draw")
                        {
                            _mediacanvas.Visibility = Visibility.Hidden;
                        }
                        // Draw code ende
                        if (_rend == "win")
                        {
                            _mediaElement.Visibility = Visibility.Hidden;
                        }
                    }
                }
                else
                {
                    mediaImage.Visibility = Visibility.Visible;
                    if (_rend == "media")
                    {
                        _mediaUriElement.Visibility = Visibility.Hidden;
                    }
                    // Draw code start
                    if (_rend == "draw")
                    {
                        _mediacanvas.Visibility = Visibility.Hidden;
                    }
                    // Draw code ende
                    if (_rend == "win")
                    {
                        _mediaElement.Visibility = Visibility.Hidden;
                    }
                }

                // Loaded asynchronously and applied on the UI thread; the null check covers
                // Dispose having cleared mediaImage before the load completes.
                new Uri(news.ImageFile, UriKind.Absolute).GetUnlockedTask().ContinueOnUi(source =>
                {
                    if (mediaImage != null) mediaImage.Source = source;
                });

                txtCategory.Text = news.Category;
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler beim setzen der Elementdaten", exception);
            }
        }

        /// <summary>
        /// Halts the video and both timers and rewinds the index, so the next Start or Forward
        /// shows the first item; element opacities stay as they were.
        /// </summary>
        public override void Stop()
        {
            ClassLogger.Debug("Stop start");
            ClassLogger.Info("Ist bereits gestoppt? - {0}", IsStoped);

            if (IsStoped)
                return;

            ClassLogger.Info("Stoppe FadingTimer");
            _fadingTimer.Stop();
            ClassLogger.Info("Stoppe Medienelement");
            
            if (_rend == "media")
            {
                _mediaUriElement.Stop();
            }

            // Draw code start
            if (_rend == "draw")
            {
                _mp.Stop();
            }
            // Draw code ende
            if (_rend == "win")
            {
                _mediaElement.Stop();
            }
            _newstimer.Stop();

            ClassLogger.Info("Setze aktuelle News zurück");
            _currentNews = 0;

            ClassLogger.Info("Setze IsStoped auf True");
            IsStoped = true;

            ClassLogger.Info("Raise Event Stoped");
            ClassLogger.Debug("Stop ende");
        }

        /// <summary>
        /// Pauses the video and stops both timers; Resume starts them again.
        /// </summary>
        public override void Pause()
        {
            ClassLogger.Debug("Pause start");

            ClassLogger.Info("Pausiere Medienelement");

            if (_rend == "media")
            {
                _mediaUriElement.Pause();
            }

            // Draw code start
            if (_rend == "draw")
            {
                _mp.Pause();
            }
            // Draw code ende
            if (_rend == "win")
            {
                _mediaElement.Pause();
            }
            ClassLogger.Info("Stoppe FadingTimer");
            _fadingTimer.Stop();

            _newstimer.Stop();
            ClassLogger.Debug("Pause ende");
        }

        /// <summary>
        /// Restarts the video and both timers; the timers were stopped by Pause, so they begin full
        /// intervals again, giving the current item another 14.5 s before fading and 16 s before
        /// switching, and the fade-in is not replayed.
        /// </summary>
        public override void Resume()
        {
            ClassLogger.Debug("Resume start");
            ClassLogger.Info("Spiele Medienelement wieder ab");
            
            if (_rend == "media")
            {
                _mediaUriElement.Play();
            }

            // Draw code start
            if (_rend == "draw")
            {
                _mp.Play();
            }
            // Draw code ende
            if (_rend == "win")
            {
                _mediaElement.Play();
            }
            ClassLogger.Info("Aktiviere FadingTimer");
            _fadingTimer.Start();

            _newstimer.Start();

            ClassLogger.Debug("Resume ende");
        }

        /// <summary>
        /// Shows the item at _currentNews, then moves the index on for the next call. With three
        /// items: index 0 sets IsFirstPage, index 1 clears both flags, and index 2 sets IsLastPage
        /// and resets the index to 0, so the cycle starts over. With a single item, the first-page
        /// check overrides the last-page check, so the index goes to 1 and wraps back to 0 on the
        /// next call.
        /// </summary>
        public override void Forward()
        {
            ClassLogger.Debug("Forward start");
            try
            {
                //Post-Increment - Im ersten Durchlauf muss 0 bleiben
                if (_currentNews >= _newsCount) _currentNews = 0;

                if (_currentNews != 0)
                {
                    IsFirstPage = false;
                    IsLastPage = false;
                }

                if (_currentNews == _newsCount - 1)
                {
                    IsLastPage = true;
                    IsFirstPage = false;
                }

                if (_currentNews == 0)
                {
                    IsFirstPage = true;
                    IsLastPage = false;
                }

                IsStoped = false;

                // An empty list makes this indexer throw, and so does a null list after a failed
                // load; the exception is logged, neither timer is started, and the rotation stops
                // there.
                SetData(_listOfNews[_currentNews]);

                // Measuring and updating the layout before the fade-in lays the new texts out at
                // the control's size before they become visible.
                Measure(new Size(Width, Height));
                InvalidateArrange();
                UpdateLayout();
                // Together with _newstimer.Start below, this schedules the fade-out 14.5 s and the
                // next item 16 s after each timer-driven switch.
                _fadingTimer.Start();

                FadeElementsIn();

                //Soll erst im nächsten Durchlauf inkrementiert werden
                if (!IsLastPage)
                    _currentNews++;
                else
                {
                    _currentNews = 0;
                }

                _newstimer.Start();
                ClassLogger.Info("Es gibt kein nächstes Element. Verlasse daher die Methode");
                
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler bei Forward", exception);
            }

            ClassLogger.Debug("Forward ende");
        }

        public override void Backward()
        {
            ClassLogger.Debug("Backward start");
            try
            {
                // The counter points at the next item, so the one shown is just before it and
                // the one before that comes next; from the first item it wraps to the last.
                ClassLogger.Info("Zähle den Counter für die aktuelle News herab");
                var count = _listOfNews.Count;
                // With three items: after item 0 is shown the index is 1, and ((1 - 2) % 3 + 3) %
                // 3 = 2 shows item 2; after item 2 the index was reset to 0, and ((0 - 2) % 3 + 3)
                // % 3 = 1 shows item 1. An empty list divides by zero here, and that exception is
                // logged.
                _currentNews = ((_currentNews - 2) % count + count) % count;

                
                ClassLogger.Info("Führe Forward aus, um die nächste News abzuspielen");
                Forward();
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler bei Backward", e);
            }

            ClassLogger.Debug("Backward ende");
        }

        /// <summary>
        /// Only a forced resize takes the sector size and lays the control out here; the base class
        /// is called in both cases.
        /// </summary>
        public override void Resize(Size scale, Size sektorsize, bool forced)
        {
            if (forced)
            {
                Width = sektorsize.Width;
                Height = sektorsize.Height;
                InternalResize();
            }
            base.Resize(scale, sektorsize, forced);
        }

        /// <summary>
        /// Chooses a layout by aspect ratio: width/height above 0.8 gets the landscape layout with
        /// the map, and anything else, NaN sizes included, gets the portrait layout. For example,
        /// 1920×1080 gives 1.78 (landscape) and 1080×1920 gives 0.56 (portrait). The portrait
        /// branch measures and arranges before checking the news text height, so DesiredSize
        /// reflects the new fonts; OriginalSize is then stored and the control is laid out again.
        /// </summary>
        private void InternalResize()
        {
            try
            {
                var elementSize = new Size(Width, Height);

                // If both dimensions fail the check, the layout uses Double.MaxValue for both, a
                // ratio of 1, so the landscape branch runs.
                if (elementSize.Height.IsNullOrNanOrInfinity() && elementSize.Width.IsNullOrNanOrInfinity())
                    elementSize = new Size(Double.MaxValue, Double.MaxValue);

                if (elementSize.Width > 0 && elementSize.Height > 0 && (elementSize.Width/elementSize.Height > 0.8))
                {
                    SetSizesByWidthGreaterThenHeight(elementSize);
                }
                else
                {
                    SetSizesByHeightGreaterThenWidth(elementSize);
                    Measure(elementSize);
                    Arrange(new Rect(elementSize));
                    UpdateLayout();

                    CheckIfNewstextIsBiggerThenWindow();
                }

                OriginalSize = new Size(Width, Height);

                Measure(elementSize);
                Arrange(new Rect(elementSize));
                UpdateLayout();
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler bei Resize", e);
            }
        }

        private void UserControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            InternalResize();
        }

        /// <summary>
        /// Stacks everything in one column: the logo top left with category and date to its right,
        /// the video box below at full width minus the side margins, then source, headline and news
        /// text. For width 1080: margin 1080/36.226 ≈ 29.8, logo width (1080 − 59.6)/2 ≈ 510.2 and
        /// height ≈ 97.3; the video box top is ≈ 147.1, its width ≈ 1020.4 and its height
        /// 1020.4/1.79 ≈ 570.0.
        /// </summary>
        private void SetSizesByHeightGreaterThenWidth(Size elementSize)
        {
            // A missing or tiny size falls back to ContainerSize for the derived sizes, while
            // cvsContent still takes the control's own Width and Height.
            if (elementSize == Size.Empty || elementSize.Width <= 1 || elementSize.Height <= 1)
                elementSize = ContainerSize;

            imgMap.Visibility = Visibility.Hidden;
            var originalWidth = elementSize.Width;
            cvsContent.Height = Height;
            cvsContent.Width = Width;

            // Breite des Logo muss immer angepasst werden, auch wenn Höhe noch in Ordnung ist
            ClassLogger.Debug("Ermittle und setze Größe und Rand für das Logo");
            imgLogo.Margin = new Thickness(elementSize.Width/36.226, elementSize.Width/36.226, 0, 0);
            imgLogo.Width = (elementSize.Width - elementSize.Width/36.226*2)/2;
            imgLogo.Height = imgLogo.Width/5.244;

            cvsMedia.Margin = new Thickness(
                elementSize.Width/36.226, imgLogo.Margin.Top + imgLogo.Height + 20, 0, 0);
            cvsMedia.Width = originalWidth - elementSize.Width/36.226*2;
            cvsMedia.Height = cvsMedia.Width/1.79;

            // Draw && MediaElement
            if (_rend == "media")
            {
                _mediaUriElement.Width = cvsMedia.Width;
                _mediaUriElement.Height = cvsMedia.Height;
            }

            // Draw code start
            if (_rend == "draw")
            {
                _mediacanvas.Width = cvsMedia.Width;
                _mediacanvas.Height = cvsMedia.Height;
            }
            // Draw code ende
            if (_rend == "win")
            {
                _mediaElement.Width = cvsMedia.Width;
                _mediaElement.Height = cvsMedia.Height;
            }

            // Image
            mediaImage.Width = cvsMedia.Width;
            mediaImage.Height = cvsMedia.Height;

            ClassLogger.Debug("Ermittle und setze Größe und Rand für die Kategorie");
            // The category font is half the logo height, and the text starts a logo margin into
            // the right half, left-aligned.
            txtCategory.FontSize = imgLogo.Height/2;
            txtCategory.Margin = new Thickness(
                elementSize.Width/2 + imgLogo.Margin.Left,
                elementSize.Width/36.226, 0, 0);
            txtCategory.Width = imgLogo.Width;
            txtCategory.TextAlignment = TextAlignment.Left;

            ClassLogger.Debug("Ermittle und setze Größe und Rand für das Datum");
            // For the 570 px video box above, this is about 29.5, placed beside the logo.
            txtDate.FontSize = cvsMedia.Height/19.338;
            txtDate.TextAlignment = TextAlignment.Left;
            txtDate.Margin = new Thickness(
                elementSize.Width/2 + imgLogo.Margin.Left,
                (imgLogo.Margin.Top + imgLogo.Height)/1.55,
                0, 0);
            txtDate.Width = elementSize.Width - (imgLogo.Margin.Left + imgLogo.Width);

            ClassLogger.Debug("Ermittle und setze Größe und Rand für die Quelle");
            txtSource.FontSize = cvsMedia.Height/20d;

            txtSource.Margin = new Thickness(
                cvsMedia.Margin.Left,
                cvsMedia.Margin.Top + cvsMedia.Height + (txtSource.FontSize/3),
                0, 0);

            ClassLogger.Debug("Ermittle und setze Größe und Rand für die Headline");

            // This is twice the landscape value: with the 570 px box, 570/5.333×2 ≈ 213.8.
            cvsHeadline.Height = cvsMedia.Height/5.333*2; // HeadLine Höhe kommt aus der Design PDF

            cvsHeadline.Margin = new Thickness(elementSize.Width/36.23,
                txtSource.Margin.Top + txtSource.Height, 0, 0);
            cvsHeadline.Width = elementSize.Width - cvsHeadline.Margin.Left;

            txtHeadline.FontSize = cvsMedia.Height/7.5;
            txtHeadline.Width = cvsHeadline.Width;
            txtHeadline.Margin = new Thickness(5, 0, 0, 0);

            brdBrush.Height = cvsHeadline.Height;

            ClassLogger.Debug("Ermittle und setze Größe und Rand für den Nachrichtentext");
            // News text uses the headline size divided by 1.143; CheckIfNewstextIsBiggerThenWindow
            // may later reduce it to headline/1.5.
            txtNews.FontSize = txtHeadline.FontSize/1.143;
            txtNews.Margin = new Thickness(cvsHeadline.Margin.Left, cvsHeadline.Margin.Top + cvsHeadline.Height + txtNews.FontSize/2.5, 0, 0);
            txtNews.Width = elementSize.Width - (txtNews.Margin.Left*2);
        }

        /// <summary>
        /// Uses the DesiredSize from the last measure: if the news text's bottom reaches the
        /// control height, the font drops to headline/1.5 and the top margin is recomputed for it;
        /// otherwise the normal headline/1.143 ratio is restored. It shrinks by one step only and
        /// does not measure again itself.
        /// </summary>
        public void CheckIfNewstextIsBiggerThenWindow()
        {
            if (txtNews.DesiredSize.Height + txtNews.Margin.Top >= Height)
            {
                txtNews.FontSize = txtHeadline.FontSize/1.5;
                txtNews.Margin = new Thickness(cvsHeadline.Margin.Left,
                    cvsHeadline.Margin.Top + cvsHeadline.Height + txtNews.FontSize/2.5, 0, 0);
            }
            else
            {
                txtNews.FontSize = txtHeadline.FontSize/1.143;
            }
        }

        /// <summary>
        /// Landscape layout: the video box top left, logo top right, map centred to the right of
        /// the video, date under the map, and headline and news text across the full width below.
        /// </summary>
        private void SetSizesByWidthGreaterThenHeight(Size elementSize)
        {
            try
            {
                imgMap.Visibility = Visibility.Visible;

                txtCategory.TextAlignment = TextAlignment.Right;

                // aus den Designmaßen
                var tmpHeight = elementSize.Height/2.25;
                var widthByHeight = tmpHeight*1.79;
                var widthByWidth = elementSize.Width/1.75;

                cvsContent.Height = Height;
                cvsContent.Width = Width;

                // The video box takes the smaller of two width limits, so at a 1.79 ratio it fits
                // both. For 1920×1080: 1080/2.25 = 480 gives 859.2, while 1920/1.75 ≈ 1097.1, so
                // the box is 859.2 wide and 480 high.
                cvsMedia.Width = (widthByHeight < widthByWidth) ? widthByHeight : widthByWidth;
                cvsMedia.Height = cvsMedia.Width/1.79;
                cvsMedia.Margin = new Thickness(elementSize.Width/36.226, elementSize.Height/22.5, 0, 0);

                // Draw && MediaElement
                if (_rend == "media")
                {
                    _mediaUriElement.Width = cvsMedia.Width;
                    _mediaUriElement.Height = cvsMedia.Height;
                }

                // Draw code start
                if (_rend == "draw")
                {
                    _mediacanvas.Width = cvsMedia.Width;
                    _mediacanvas.Height = cvsMedia.Height;
                }
                // Draw code ende
                if (_rend == "win")
                {
                    _mediaElement.Width = cvsMedia.Width;
                    _mediaElement.Height = cvsMedia.Height;
                }

                // Image
                mediaImage.Width = cvsMedia.Width;
                mediaImage.Height = cvsMedia.Height;


                ClassLogger.Debug("Ermittle und setze Größe und Rand für das Logo");

                var tmpLogoHeight = elementSize.Height/15.652;
                var logoWidthByHeight = tmpLogoHeight*5.244;
                var logoWidthByWidth = elementSize.Width/5.319;

                // Same minimum rule for the logo: 1080/15.652 × 5.244 ≈ 361.8 against 1920/5.319 ≈
                // 361.0, so it is 361.0 wide and about 68.8 high; the margin puts its right edge
                // at the control's right edge.
                imgLogo.Width = (logoWidthByHeight < logoWidthByWidth) ? logoWidthByHeight : logoWidthByWidth;
                imgLogo.Height = imgLogo.Width/5.244;

                imgLogo.Margin = new Thickness(elementSize.Width - imgLogo.Width, elementSize.Height/22.5, 0, 0);

                ClassLogger.Debug("Ermittle und setze Größe und Rand für die Weltkarte");

                var tmpMapHeight = elementSize.Height/3.418;
                var mapWidthByHeight = tmpMapHeight*2.188;
                var mapWidthByWidth = elementSize.Width/2.779;

                // For 1920×1080: 1080/3.418 × 2.188 ≈ 691.4 against 1920/2.779 ≈ 690.9, so the map
                // is 690.9 wide and about 315.8 high.
                imgMap.Width = (mapWidthByHeight < mapWidthByWidth) ? mapWidthByHeight : mapWidthByWidth;
                imgMap.Height = imgMap.Width/2.188;

                // Centred horizontally in the space right of the video box: (1920 − 859.2 − 53.0 −
                // 690.9)/2 + 53.0 + 859.2 ≈ 1070.6; its top is the box top plus the box
                // height/3.755, ≈ 175.8.
                imgMap.Margin = new Thickness(
                    (elementSize.Width - cvsMedia.Width - cvsMedia.Margin.Left - imgMap.Width)/2 +
                    cvsMedia.Margin.Left + cvsMedia.Width,
                    ((cvsMedia.Height/3.755) + cvsMedia.Margin.Top), 0, 0);

                ClassLogger.Debug("Ermittle und setze Größe und Rand für die Headline");

                cvsHeadline.Height = cvsMedia.Height/5.333; // HeadLine Höhe kommt aus der Design PDF
                // For 1080 px height, the headline band starts at 1080/1.84 ≈ 587 and is 480/5.333
                // ≈ 90 high.
                cvsHeadline.Margin = new Thickness(
                    elementSize.Width/36.23, elementSize.Height/1.84, 0, 0);
                cvsHeadline.Width = elementSize.Width - cvsHeadline.Margin.Left;

                brdBrush.Height = cvsHeadline.Height;

                txtHeadline.FontSize = cvsMedia.Height/7.5;
                txtHeadline.Margin = new Thickness(5, 0, 0, 0);
                txtHeadline.Width = elementSize.Width - txtHeadline.Margin.Left;

                ClassLogger.Debug("Ermittle und setze Größe und Rand für die Kategorie");

                txtCategory.FontSize = cvsMedia.Height/20.87;
                txtCategory.Margin = new Thickness(imgLogo.Margin.Left,
                    imgLogo.Margin.Top + imgLogo.Height + imgLogo.Height/8, 0, 0);
                txtCategory.Width = imgLogo.Width/1.672;

                ClassLogger.Debug("Ermittle und setze Größe und Rand für das Datum");

                txtDate.FontSize = cvsMedia.Height/15.118;
                // The date starts at the right edge of the video box, with its top one font size
                // (plus 2) above the box bottom, and is centred across the remaining width.
                txtDate.Margin = new Thickness(
                    cvsMedia.Margin.Left + cvsMedia.Width, 
               cvsMedia.Margin.Top + cvsMedia.Height - txtDate.FontSize + 2  , 
                    0, 0);
                txtDate.Width = elementSize.Width - (cvsMedia.Margin.Left + cvsMedia.Width);
                txtDate.TextAlignment = TextAlignment.Center;

                ClassLogger.Debug("Ermittle und setze Größe und Rand für die Quelle");

                txtSource.FontSize = cvsMedia.Height/20d;
                txtSource.Margin = new Thickness(
                    cvsMedia.Margin.Left,
                    cvsMedia.Margin.Top + cvsMedia.Height + (txtSource.FontSize/3),
                    0, 0);

                ClassLogger.Debug("Ermittle und setze Größe und Rand für den Nachrichtentext");

                txtNews.FontSize = txtHeadline.FontSize/1.143;
                txtNews.Margin = new Thickness(cvsHeadline.Margin.Left,
                    cvsHeadline.Margin.Top + cvsHeadline.Height + txtNews.FontSize/2.5, 0, 0);
                txtNews.Width = elementSize.Width - (txtNews.Margin.Left*2);
            }
            catch (Exception exception)
            {
                ClassLogger.ErrorException("Fehler bei Größensetzen.", exception);
            }
        }

        /// <summary>
        /// Fades the active video element, the image and four text fields in over 1.5 s, the source
        /// only to half opacity; logo, map and category are not animated and stay visible between
        /// items.
        /// </summary>
        private void FadeElementsIn()
        {
            ClassLogger.Debug("Start FadeElementsIn");
            if (_rend == "media")
            {
                FadeIn(_mediaUriElement, _durationFadeIn, 1);
            }

            // Draw code start
            if (_rend == "draw")
            {
                FadeIn(_mediacanvas, _durationFadeIn, 1);
            }
            // Draw code ende
            if (_rend == "win")
            {
                FadeIn(_mediaElement, _durationFadeIn, 1);
            }
            FadeIn(mediaImage, _durationFadeIn, 1);

            FadeIn(txtHeadline, _durationFadeIn, 1);
            FadeIn(txtNews, _durationFadeIn, 1);
            FadeIn(txtDate, _durationFadeIn, 1);
            FadeIn(txtSource, _durationFadeIn, 0.5);
            ClassLogger.Debug("Ende FadeElementsIn");
        }

        /// <summary>
        /// Each call replaces any running opacity animation on the element and starts from 0; the
        /// animation holds its end value until another one replaces it.
        /// </summary>
        private void FadeIn(FrameworkElement elementToFade, TimeSpan durationForFading, double maxOpacity)
        {
            ClassLogger.Debug("Start FadeIn");
            try
            {
                elementToFade.BeginAnimation(OpacityProperty, new DoubleAnimation(0, maxOpacity, durationForFading));
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler beim FadeIn", e);
            }

            ClassLogger.Debug("Ende FadeElementsIn");
        }

        private void FadeElementsOut()
        {
            ClassLogger.Debug("Start FadeElementsOut");
            if (_rend == "media")
            {
                FadeOut(_mediaUriElement, _durationFadeOut);
            }

            // Draw code start
            if (_rend == "draw")
            {
                FadeOut(_mediacanvas, _durationFadeOut);
            }
            // Draw code ende
            if (_rend == "win")
            {
                FadeOut(_mediaElement, _durationFadeOut);
            }

            FadeOut(mediaImage, _durationFadeOut);

            FadeOut(txtHeadline, _durationFadeOut);
            FadeOut(txtNews, _durationFadeOut);
            FadeOut(txtDate, _durationFadeOut);
            FadeOut(txtSource, _durationFadeOut);
            ClassLogger.Debug("Ende FadeElementsOut");
        }

        /// <summary>
        /// Always starts at 0.5, whatever the current opacity, so fully visible elements drop to
        /// half at once and then reach 0; the held end value keeps them hidden until the next
        /// FadeIn.
        /// </summary>
        private void FadeOut(FrameworkElement elementToFade, TimeSpan durationForFading)
        {
            try
            {
                elementToFade.BeginAnimation(OpacityProperty, new DoubleAnimation(0.5, 0, durationForFading));
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler beim FadeOut", e);
            }

            ClassLogger.Debug("Ende FadeElementsIn");
        }
    }
}
