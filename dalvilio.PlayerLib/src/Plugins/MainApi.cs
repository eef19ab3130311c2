using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using dalvilio.Extern.Playlist.Model;
using dalvilio.IOEx.Controller.MouseKeyboardActivity;
using dalvilio.PlayerLib.API.Player;
using dalvilio.PlayerLib.Display;
using NLog;

namespace dalvilio.PlayerLib.Plugins
{
    /// <summary>
    /// The player's commands for plugins, web pages (dsb2player) and spots. Actions run on the UI
    /// thread, queries return at once.
    /// </summary>
    public class MainApi : IPlayerApi
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Read without the lock once set; volatile keeps another thread from seeing the reference
        /// before the constructor has finished.
        /// </summary>
        private static volatile MainApi _instance;

        /// <summary>
        /// One pending flyback per target ("playlist" or a sector name); a new one replaces it.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _flybacks = new Dictionary<string, CancellationTokenSource>();

        private const string PlaylistFlyback = "playlist";

        private MainApi()
        {
        }

        public static MainApi Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null) _instance = new MainApi();
                    }
                }
                return _instance;
            }
        }

        #region Helper

        /// <summary>
        /// Every action is handed to the UI thread; an exception in it is logged and not passed on,
        /// so callers learn nothing of failures.
        /// </summary>
        private static void Run(Action action)
        {
            ThreadManager.OnUi(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex);
                }
            });
        }

        /// <summary>
        /// Runs back after seconds unless another flyback for the same key starts first, which
        /// cancels this one.
        /// </summary>
        private void Flyback(string key, int seconds, Action back)
        {
            var cts = new CancellationTokenSource();
            lock (_flybacks)
            {
                // A cancelled delay never reaches the continuation, because of
                // OnlyOnRanToCompletion.
                if (_flybacks.TryGetValue(key, out var old)) old.Cancel();
                _flybacks[key] = cts;
            }

            // Negative seconds are clamped to 0, so back runs right away; Task.Delay rejects
            // negatives other than -1 and treats -1 as waiting forever. It accepts at most
            // int.MaxValue milliseconds, about 24.8 days.
            Task.Delay(TimeSpan.FromSeconds(Math.Max(0, seconds)), cts.Token).ContinueWith(task =>
            {
                lock (_flybacks)
                {
                    // Removes the entry only if it is still this one; a newer flyback may already
                    // hold the key.
                    if (_flybacks.TryGetValue(key, out var current) && current == cts) _flybacks.Remove(key);
                }
                // back runs on the UI thread, with errors logged like any other action.
                Run(back);
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        private static void LoadSequenz(string sektorname, string sequenzname)
        {
            DisplayManager.Instance.LoadSequenzInSektorByName(sektorname, sequenzname);
            DisplayManager.Instance.SektorFirstByName(sektorname);
        }

        #endregion

        #region Queries

        /// <summary>
        /// Queries skip Run: they read the managers on the calling thread and return at once,
        /// despite the Async names.
        /// </summary>
        public Size GetFullScreenDimensionAsync()
        {
            return DisplayManager.Instance.WindowSize;
        }

        public Playlist GetActualPlaylistAsync()
        {
            return PlaylistManager.Instance.PlaylistAct;
        }

        public List<string> GetPlaylistNamesAsync()
        {
            // One name per playlist in list order; duplicate names are kept.
            return PlaylistManager.Instance.Playlists.Select(playlist => playlist.EinteilungName).ToList();
        }

        public List<BodyExclParSeq> GetSequenzesAsync()
        {
            // No active playlist or no active exclusive part gives an empty list, never null.
            var excl = PlaylistManager.Instance.PlaylistAct?.Body.GetActExclusive();
            if (excl == null) return new List<BodyExclParSeq>();
            return excl.Pars.SelectMany(par => par.Sequenzen).ToList();
        }

        public List<BaseSektor> GetSektorenAsync()
        {
            var screen = DisplayManager.Instance.ActScreen;
            return screen == null ? new List<BaseSektor>() : screen.Sektoren.ToList();
        }

        #endregion

        #region Actions

        public void SektorFullscreenAsync(string sektorid) => Run(() => DisplayManager.Instance.SpotFullScreen(sektorid));

        /// <summary>
        /// Not wrapped in Run: the check runs on the calling thread and its exceptions reach the
        /// caller.
        /// </summary>
        public void ForceUpdateAsync() => DataManager.Instance.CheckForUpdate(true);

        public void ChangeSpotbyXapIdAndSektoridAsync(string spot, string sektor) =>
            Run(() => DisplayManager.Instance.ChangeSpotbyXapidAndSektorid(spot, sektor));

        public void ChangeSpotbySpotidAndSektoridAsync(string spot, string sektor) =>
            Run(() => DisplayManager.Instance.ChangeSpotbySpotIdAndSektorid(spot, sektor));

        public void ChangeSpotbyXapIdAndSektornameAsync(string spot, string sektor) =>
            Run(() => DisplayManager.Instance.ChangeSpotbyXapidAndSektorname(spot, sektor));

        public void ChangeSpotbySpotidAndSektornameAsync(string spot, string sektor) =>
            Run(() => DisplayManager.Instance.ChangeSpotbySpotIdAndSektorname(spot, sektor));

        public void SektorShowByIdAsync(string sektor) => Run(() => DisplayManager.Instance.SektorShowById(sektor));

        public void SektorShowByNameAsync(string sektor) => Run(() => DisplayManager.Instance.SektorShowByName(sektor));

        public void SektorHideByIdAsync(string sektor) => Run(() => DisplayManager.Instance.SektorHideById(sektor));

        public void SektorHideByNameAsync(string sektor) => Run(() => DisplayManager.Instance.SektorHideByName(sektor));

        public void SektorNextByIdAsync(string sektor) => Run(() => DisplayManager.Instance.SektorNextById(sektor));

        public void SektorNextByNameAsync(string sektor) => Run(() => DisplayManager.Instance.SektorNextByName(sektor));

        public void SektorLastByIdAsync(string sektor) => Run(() => DisplayManager.Instance.SektorLastById(sektor));

        public void SektorLastByNameAsync(string sektor) => Run(() => DisplayManager.Instance.SektorLastByName(sektor));

        public void SektorPauseByIdAsync(string sektor) => Run(() => DisplayManager.Instance.SektorPauseById(sektor));

        public void SektorPauseByNameAsync(string sektor) => Run(() => DisplayManager.Instance.SektorPauseByName(sektor));

        public void SektorPlayByIdAsync(string sektor) => Run(() => DisplayManager.Instance.SektorPlayById(sektor));

        public void SektorPlayByNameAsync(string sektor) => Run(() => DisplayManager.Instance.SektorPlayByName(sektor));

        public void PlayerUseKeyAsync(bool altdown, bool strdown, string key) =>
            Run(() => DisplayManager.Instance.PlayerUseKey(altdown, strdown, key));

        public void LoadSequenzInSektorByNameAsync(string sektorname, string sequenzname) =>
            Run(() => LoadSequenz(sektorname, sequenzname));

        public void LoadSequenzInSektorByNameFlybackAsync(string sektorname, string sequenzname, int seconds)
        {
            Run(() =>
            {
                // The sequence shown before (empty for the region's own) comes back after the time.
                var back = DisplayManager.Instance.GetManualSequenzfromSektor(sektorname);
                // Must come after back is read; otherwise the flyback would return to the new
                // sequence.
                LoadSequenz(sektorname, sequenzname);
                // The key is the sector name, so a sector named "playlist" shares its slot with
                // playlist flybacks.
                Flyback(sektorname, seconds, () => LoadSequenz(sektorname, back));
            });
        }

        public void LoadSequenzInSektorByNameFlybackNameAsync(string sektorname, string sequenzname, int seconds, string backsequenzname)
        {
            Run(() =>
            {
                LoadSequenz(sektorname, sequenzname);
                Flyback(sektorname, seconds, () => LoadSequenz(sektorname, backsequenzname));
            });
        }

        public void UnloadPlaylistAsync() => Run(() => PlaylistManager.Instance.UnloadPlaylist());

        public void LoadPlayListAsync(string playlistname) => Run(() => PlaylistManager.Instance.SetPlaylist(playlistname, true));

        public void LoadPlayListFlybackAsync(string playlistname, int seconds)
        {
            Run(() =>
            {
                // Read before SetPlaylist, for the same reason as back in the sector flyback.
                var back = PlaylistManager.Instance.PlaylistAct;
                PlaylistManager.Instance.SetPlaylist(playlistname, true);
                Flyback(PlaylistFlyback, seconds, () =>
                {
                    // After a content update the old playlist is gone; the automatic choice then
                    // takes its place.
                    if (back != null && PlaylistManager.Instance.Playlists.Contains(back))
                        PlaylistManager.Instance.SetPlaylist(back, true);
                    else
                        PlaylistManager.Instance.UnloadPlaylist();
                });
            });
        }

        public void LoadPlayListFlybackNameAsync(string playlistname, int seconds, string backplaylistname)
        {
            Run(() =>
            {
                PlaylistManager.Instance.SetPlaylist(playlistname, true);
                // backplaylistname is passed on as given; nothing here checks that it exists.
                Flyback(PlaylistFlyback, seconds, () => PlaylistManager.Instance.SetPlaylist(backplaylistname, true));
            });
        }

        /// <summary>
        /// Called directly, not through Run, so Reset runs on the caller's thread.
        /// </summary>
        public void TouchOccuredAsync()
        {
            // A touch counts as user activity (DisplayManager has restarted the playlist fallback).
            MouseKeyboardActivityManager.Instance.Reset();
        }

        /// <summary>
        /// An unknown id finds no sector and the call does nothing.
        /// </summary>
        public void SetStdPositionAsync(string sektorid) =>
            Run(() => DisplayManager.Instance.GetSektorById(sektorid)?.SetStdPosition());

        #endregion
    }
}
