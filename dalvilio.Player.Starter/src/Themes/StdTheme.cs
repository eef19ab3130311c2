using System;
using System.IO;
using NLog;

namespace dalvilio.Settings.Themes.StdTheme
{
    /// <summary>
    /// Das Standard-Theme, das mit dem Player ausgeliefert wird: ein leeres ResourceDictionary als
    /// Platzhalter, das ein eigenes Theme an gleicher Stelle ersetzen kann.
    /// </summary>
    public static class StdTheme
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public const string Name = "Std";
        public const string FileName = "Theme.xaml";

        private const string Inhalt =
            "<ResourceDictionary xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"\r\n" +
            "                    xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">\r\n" +
            "</ResourceDictionary>\r\n";

        /// <summary>
        /// Legt die Dateien des Standard-Themes unter root ab, wenn sie fehlen. True, wenn etwas
        /// geschrieben wurde.
        /// </summary>
        public static bool Extract(string root)
        {
            try
            {
                var file = Path.Combine(root, Name, FileName);
                if (File.Exists(file)) return false;

                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, Inhalt);
                ClassLogger.Info("Standard-Theme nach {0} geschrieben", file);
                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Standard-Theme konnte nicht geschrieben werden");
                return false;
            }
        }
    }
}
