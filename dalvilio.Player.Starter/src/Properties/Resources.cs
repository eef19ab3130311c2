using System.Drawing;

namespace dalvilio.Player.Starter.Properties
{
    /// <summary>
    /// Eingebettete Dateien des Starters. Bild und Programme sind hier leere Platzhalter: ein
    /// schwarzes Desktopbild, ein leeres BGInfo mit leerer Konfiguration und ein leeres Skript.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap dalvilio_player_desktop
        {
            get
            {
                var bitmap = new Bitmap(1, 1);
                bitmap.SetPixel(0, 0, Color.Black);
                return bitmap;
            }
        }

        internal static byte[] Bginfo
        {
            get { return new byte[0]; }
        }

        internal static byte[] DSB
        {
            get { return new byte[0]; }
        }

        internal static string get_ipconfig
        {
            get { return string.Empty; }
        }
    }
}
