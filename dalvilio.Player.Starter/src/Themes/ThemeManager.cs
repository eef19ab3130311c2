using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using dalvilio.PlayerLib;
using NLog;

namespace dalvilio.Settings.Themes
{
    /// <summary>
    /// Lädt das Theme des Players (RootPath\Std\Theme.xaml, ein ResourceDictionary) in die
    /// Ressourcen der Anwendung. Ein erneutes Init ersetzt das zuvor geladene.
    /// </summary>
    public class ThemeManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile ThemeManager _instance;

        private ResourceDictionary _theme;

        private ThemeManager()
        {
        }

        public static ThemeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new ThemeManager();
                    }
                }
                return _instance;
            }
        }

        public string RootPath { get; private set; } = string.Empty;

        public void Init()
        {
            try
            {
                RootPath = Path.Combine(PlayerPaths.Instance.ConfigPath, "Themes");
                Directory.CreateDirectory(RootPath);

                var file = Path.Combine(RootPath, StdTheme.StdTheme.Name, StdTheme.StdTheme.FileName);
                if (!File.Exists(file))
                {
                    ClassLogger.Info("Kein Theme unter {0}", file);
                    return;
                }

                ResourceDictionary theme;
                using (var stream = File.OpenRead(file))
                {
                    theme = (ResourceDictionary)XamlReader.Load(stream);
                }

                var resources = Application.Current.Resources.MergedDictionaries;
                if (_theme != null)
                {
                    resources.Remove(_theme);
                }
                resources.Add(theme);
                _theme = theme;
                ClassLogger.Info("Theme {0} geladen", file);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Theme konnte nicht geladen werden");
            }
        }
    }
}
