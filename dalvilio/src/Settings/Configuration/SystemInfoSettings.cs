using System;

namespace dalvilio.Settings.Configuration
{
    public class SystemInfoSettings
    {
        /// <summary>
        /// Guid.Empty means none set. AppKennungManager.Reset writes its new Kennung here.
        /// </summary>
        public Guid AppKennung = Guid.Empty;
        public string AppName = "dalvilio.Player.Starter";
        public string AppVersion = string.Empty;
    }
}
