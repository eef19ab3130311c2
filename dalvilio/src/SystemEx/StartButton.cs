/*
 * Shows or hides the taskbar's Start button through user32 window calls. SetVisibility first looks
 * for a child window of class Button titled Start under the Shell_TrayWnd window. If that fails,
 * it looks for a top-level window of class Button, then shows or hides whichever window it found.
 * Show and Hide are the public entry points, and a window that cannot be found is only logged.
 */
using System;
using System.Runtime.InteropServices;

namespace dalvilio.SystemEx
{
    public class StartButton
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Win32 ShowWindow commands: 0 hides the window, and 5 shows it in its current size and
        /// position.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private StartButton()
        {
        }

        protected static IntPtr Handle
        {
            // Looked up again on each access, so a recreated taskbar window is found. The value is
            // zero when no such window exists.
            get { return FindWindow("Shell_TrayWnd", ""); }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowText);

        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hwnd, int command);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindowEx(
            IntPtr hwndParent,
            IntPtr hwndChildAfter,
            string lpszClass,
            string lpszWindow);


        public static void Show()
        {
            logger.Info("Startmenu soll angezeigt werden");
            try
            {
                SetVisibility(true);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private static void SetVisibility(bool bvisible)
        {
            try
            {
                // Get the Handle of the Start Button
                IntPtr pstart_button = FindWindowEx(Handle, IntPtr.Zero, "Button", "Start");
                if (pstart_button == IntPtr.Zero)
                {
                    logger.Info("Startmenu nicht gefunden. Versuch Vista Startmenu");
                    // Matches the first top-level window of class Button, whatever its title.
                    pstart_button = FindWindow("Button", null);
                }

                if (pstart_button != IntPtr.Zero)
                {
                    logger.Info("Starmenu konnte gefunden werden und wird aktualisiert");
                    // Show the start button
                    if (bvisible)
                    {
                        logger.Info("Startmenu wird angezeigt");
                        ShowWindow(pstart_button, SW_SHOW);
                    }
                        else
                    {
                        logger.Info("Startmenu wird versteckt");
                        ShowWindow(pstart_button, SW_HIDE);
                    }
                }
                else
                {
                    logger.Info("Startmenu konnte nicht gefunden werden");
                }
            }
            catch (Exception exception)
            {
                // Failures in the user32 calls end here, so Show and Hide normally see no
                // exception from this method.
                logger.ErrorException("Fehler bei SetVisibility",exception);
            }
        }

        public static void Hide()
        {
            try
            {
                SetVisibility(false);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
    }
}
