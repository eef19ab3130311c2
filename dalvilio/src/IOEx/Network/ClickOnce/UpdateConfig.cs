/*
 * Holds the update settings in a configuration object named "UpdateConfig" when constructed.
 */
using dalvilio.Settings.Configuration;

namespace dalvilio.IOEx.Network.ClickOnce {

    public class UpdateConfig : Config<UpdateConfig> {
        public UpdateSettings UpdateSettings = new UpdateSettings();

        public UpdateConfig() {
            Configname = "UpdateConfig";
        }
    }
}
