using dalvilio.Extern.Objects;

namespace dalvilio.IOEx.Network.ClickOnce {

    /// <summary>
    /// Update switches kept in UpdateConfig: AutoUpdate checks for a new version; with UseCheckTime
    /// the check runs daily at Checktime.
    /// </summary>
    public class UpdateSettings {
        public bool AutoUpdate = true;
        public bool UseCheckTime = false;
        public Time Checktime = new Time { Hours = 4 };
    }
}
