using System.Configuration;

namespace dalvilio.Player.Starter.Properties
{
    /// <summary>
    /// Anwendungseinstellungen des Starters; ohne Eintrag in der .config gelten die Standardwerte.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool WithHardwareCheck
        {
            get { return (bool)this["WithHardwareCheck"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool FileBasedKennung
        {
            get { return (bool)this["FileBasedKennung"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool HideTaskBar
        {
            get { return (bool)this["HideTaskBar"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool DisableScreenSaver
        {
            get { return (bool)this["DisableScreenSaver"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool CopyToAutoStart
        {
            get { return (bool)this["CopyToAutoStart"]; }
        }
    }
}
