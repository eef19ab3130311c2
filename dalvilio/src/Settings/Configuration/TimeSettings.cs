using dalvilio.Extern.Objects;

namespace dalvilio.Settings.Configuration
{
    /// <summary>
    /// Weekly screen on (Startup) and off (Shutdown) times.
    /// </summary>
    public class TimeSettings
    {
        public Week Startup;
        public Week Shutdown;
    }
}
