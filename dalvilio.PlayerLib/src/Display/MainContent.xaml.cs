using System;
using NLog;
using System.Windows.Controls;

namespace dalvilio.PlayerLib.Display
{
    /// <summary>
    /// Interaction logic for MainContent.xaml
    /// </summary>
    public partial class MainContent : UserControl
    {
        #region [PRIVATE]

        /// <summary>
        /// INTERNAL ClassLogger
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #endregion [PRIVATE]

        #region [PUBLIC METHODS]

        public MainContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Entfernt das vorhandene Childelement
        /// </summary>
        public void Dispose()
        {
            try
            {
                try
                {
                    BaseScreen lObjScreen = Content as BaseScreen;

                    // If Stop or Dispose throws, Content is not cleared and the success message is
                    // not logged.
                    if (lObjScreen != null)
                    {
                        // Screen stoppen, wenn Screen aktiv ist.
                        lObjScreen.Stop();

                        // Screen mittels BaseScreen-Dispose entsorgen
                        // WICHTIG: Screen muss von BaseScreen kommen, sonst Memoryleaks
                        lObjScreen.Dispose();
                    }

                    // Element für die alte Ansicht entfernen
                    Content = null;

                    ClassLogger.Info("Screen wurde gestoppt und entfernt");
                }
                catch (Exception e)
                {
                    ClassLogger.Error(e);
                }
            }
            catch (Exception exc)
            {
                ClassLogger.ErrorException("Fehler beim entfernen von Element", exc);
            }
        }

        /// <summary>
        /// Aktuellen Wechsel von z.B. Screens vornehmen.
        /// </summary>
        /// <param name="pObjScreenView"></param>
        public void ChangeContent(BaseScreen pObjScreenView)
        {
            // Stop and Start both act on whatever Content holds, so Stop must run before the swap
            // and Start after it. If Stop throws, the catch logs it and the old screen stays
            // shown. The replaced screen is only stopped here, never disposed.
            try
            {
                // Aktuellen Screen stoppen
                Stop();

                // Neue Content verbinden
                Content = pObjScreenView;

                // Neuen Screen starten, wenn vorhanden
                Start();
            }
            catch (Exception exc)
            {
                ClassLogger.ErrorException("Fehler bei Changecontent.", exc);
            }
        }

        /// <summary>
        /// Schaltet den ContainerScreen ein.
        /// </summary>
        public void Start()
        {
            try
            {
                // After ChangeContent(null), Content is null and nothing is started.
                BaseScreen lObjScreen = Content as BaseScreen;
                if (lObjScreen != null)
                    lObjScreen.Start();
            }
            catch (Exception exc)
            {
                ClassLogger.ErrorException("Fehler bei Start", exc);
            }
        }

        /// <summary>
        /// Ausschalten des ContainerScreen.
        /// </summary>
        public void Stop()
        {
            // Exceptions from the screen's Stop are not caught here and reach the caller. Null or
            // non-BaseScreen content is left alone.
            BaseScreen lObjScreen = Content as BaseScreen;
            if (lObjScreen != null) lObjScreen.Stop();
        }

        #endregion [PUBLIC METHODS]
    }
}
