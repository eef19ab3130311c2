namespace dalvilio.Settings.Configuration
{
    public class PlayerConfig : Config<PlayerConfig>
    {
        public PlayerSettings PlayerSettings = new PlayerSettings();
        public SystemInfoSettings SystemInfoSettings = new SystemInfoSettings();
        public TimeSettings TimeSettings = new TimeSettings();

        public PlayerConfig()
        {
            // Fixes the file name to PlayerConfig.xml, independent of the class name.
            Configname = "PlayerConfig";
        }
    }
}
