using System.Runtime.InteropServices;

namespace dalvilio.SystemEx
{
    public class Mouse
    {
        [DllImport("user32.dll",EntryPoint="ShowCursor")]
        private static extern int ShowCursor(bool bShow);
        /// <summary>
        /// ShowCursor keeps a system display counter. This field counts the hides issued here, less
        /// the shows, so they can be undone together.
        /// </summary>
        private static int _counter = 0;

        public static void HideMouse()  // Versteckt den Mauscursor
        {
            ShowCursor(false);
            _counter++;
        }
        // Macht den Mauscursor wieder sichtbar
        public static void ShowMouse()
        {
            ShowCursor(true);
            _counter--;
        }

        /// <summary>
        /// With true, ShowCursor(true) is called once per recorded hide and the count resets. With
        /// false, the cursor is hidden one more time.
        /// </summary>
        public static void MouseVisible(bool show)
        {
            if (show)
            {
                for (int i = 0; i < _counter; i++)
                {
                    ShowCursor(true);
                }
                _counter = 0;
            }
            else
                Mouse.HideMouse();
        }
    }
}
