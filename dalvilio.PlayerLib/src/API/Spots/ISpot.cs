using dalvilio.Extern.Enums;
using dalvilio.Extern.Media;
using dalvilio.Extern.Playlist.Model;
using dalvilio.PlayerLib.API.Player;
using System;
using System.Windows;

namespace dalvilio.PlayerLib.API.Spots
{
    /// <summary>
    /// Content element that the player starts, pages and resizes. It implements IDisposable, so
    /// callers should dispose a spot they are done with.
    /// </summary>
    public interface ISpot : IDisposable
    {
        bool IsTouchable { get; set; }

        IPlayerApi PlayerApi { get; set; }

        MediaFileBase ConfigFile { get; }

        Guid ID { get; set; }

        bool IsStarted { get; set; }

        bool HasPages { get; set; }

        /// <summary>
        /// IsFirstPage and IsLastPage are read-only, unlike HasPages, so only the spot itself
        /// tracks its page position.
        /// </summary>
        bool IsFirstPage { get; }

        bool IsLastPage { get; }

        bool IsMuted { get; set; }

        bool IsPaused { get; set; }

        bool TransparentBackground { get; set; }

        eFill ContentStretch { get; set; }

        eFill ContentStretchFullScreen { get; set; }

        Size OriginalSize { get; set; }

        string ContentPath { get; set; }

        /// <summary>
        /// Representiert die ContainerSize. ContainerSize ist die umschließende Größe in welcher der Spot verwendet werden kann.
        /// Dimension bei eFill.User
        /// Beim Sektor: Größe des Sektors.
        /// </summary>
        Size ContainerSize { get; set; }

        bool PlayedToEnd { get; set; }

        /// <summary>
        /// Handelt es sich um eine Benutzerdefinierte Angabe (XML File)
        /// </summary>
        bool UseContainerSize { get; set; }

        BodyExclParSeqXap CurrentXap { get; set; }

        bool IsDefect { get; set; }

        TimeSpan FlybackTime { get; set; }
        /// <summary>
        /// Das ist der WeakReference auf den Sektor, sollte isCustom = true sein,
        /// </summary>
        WeakReference ParentElement { get; set; }

        /// <summary>
        /// Diese Events für den Player (wird als Subscriber registriert)
        /// </summary>
        event EventHandler ContentLoaded;

        /// <summary>
        /// Passes the new content size as a Size rather than an EventArgs object.
        /// </summary>
        event OriginalSizeChangedHandler OriginalSizeChanged;
        /// <summary>
        /// Passes the xap that ended, so subscribers know which entry finished.
        /// </summary>
        event ContentEndedHandler ContentEnded;

        /// <summary>
        /// Diese Methoden für den Player (der Player aktiviert den Spot)
        /// </summary>
        void Start();

        void Stop();

        void SetContent(Uri pUri);

        void SetContent(string pPath);
        void Resize(Size scale, Size sektorsize, bool forced);
        void Pause();
        void Resume();

        void Forward();
        void Backward();
        void StartScroll();
        void StopScroll();
        void ResumeScroll();
        void PauseScroll();
    }

    /// <summary>
    /// The second parameter is the size itself, not an EventArgs subclass.
    /// </summary>
    public delegate void OriginalSizeChangedHandler(object sender, Size args);
    public delegate void ContentEndedHandler(object sender, BodyExclParSeqXap actxap);
}
