using NLog;
using System;
using System.Windows;
using dalvilio.PlayerLib.Display;
using dalvilio.Media;

namespace dalvilio.PlayerLib.Controls.Empty
{
    /// <summary>
    /// Interaktionslogik für EmptyControl.xaml
    /// </summary>
    public sealed partial class EmptyControl
    {
        #region Felder (Root)
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        #endregion

        /// <summary>
        /// Leeres Control, ohne Inhalt, für Bereich ohne Medien
        /// </summary>
        public EmptyControl()
        {
            InitializeComponent();
            // The control is a single page: no paging, and it is first and last page at once.
            HasPages = false;
            IsFirstPage = true;
            IsLastPage = true;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public EmptyControl(File objconf, Size sekSize = default(Size))
            : this()
        {
            // objconf must not be null, since its fill settings are read directly below.
            ConfigFile = objconf;
            // With the default sekSize the control is sized 0 by 0.
            ContainerSize = sekSize;
            ContentStretch = ConfigFile.Fill;                                     //Auswerten der Füllung
            ContentStretchFullScreen = ConfigFile.FullScreenFill;                 //Auswerten der Füllung im Vollbild
            Width = ContainerSize.Width;
            Height = ContainerSize.Height;
            OriginalSize = new Size(ContainerSize.Width, ContainerSize.Height);        //Alle Medien müssen von der Originalgröße ausgehen
            // True only for the Maximum fill mode, false for every other mode.
            UseContainerSize = ConfigFile.Fill == Extern.Enums.eFill.Maximum;         //der Container muss genutzt werden
        }

        /// <summary>
        /// Leerer, nicht genutzter Content-Ladevorgang.
        /// </summary>
        /// <param name="puri">NICHT VERWENDEN</param>
        public override void SetContent(Uri puri)
        {
            //Nothing to do
        }

        /// <summary>
        /// Leerer, nicht genutzter Content-Ladevorgang.
        /// </summary>
        /// <param name="ppath">NICHT VERWENDEN</param>
        public override void SetContent(string ppath)
        {
            //Nothing to do
        }

        /// <summary>
        /// Starten der Anzeige
        /// </summary>
        public override void Start()
        {
            //Nothing to do
        }

        /// <summary>
        /// Stoppen der Anzeige
        /// </summary>
        public override void Stop()
        {
            //Nothing to do
        }

        /// <summary>
        /// Pausiert die Wiedergabe von Medien
        /// </summary>
        public override void Pause()
        {
            //Nothing to do
        }

        /// <summary>
        /// Setzt das pausierte Medium fort
        /// </summary>
        public override void Resume()
        {
            //Nothing to do
        }

        /// <summary>
        /// Springt ein Medium bzw ein Datacontent weiter
        /// </summary>
        public override void Forward()
        {
            //Nothing to do
        }

        /// <summary>
        /// Springt ein Medium bzw ein Datacontent zurück
        /// </summary>
        public override void Backward()
        {
            //Nothing to do
        }

        /// <summary>
        /// Dispose aller Ressourcen welche das Control verwendet
        /// </summary>
        public override void Dispose()
        {
            // Dispose only drops the background; ConfigFile and the sizes are kept.
            Background = null;
        }
    }
}
