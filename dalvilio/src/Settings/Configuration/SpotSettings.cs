namespace dalvilio.Settings.Configuration
{
    /// <summary>
    /// Which spot types the player shows, and the web spot options.
    /// </summary>
    public class SpotSettings
    {
        public bool UseHtml = true;
        public bool UseImage = true;
        public bool UseImageSlide = true;
        public bool UseN24Nachrichten = true;
        public bool UseUrl = true;
        public bool UseVideo = true;
        public bool UseXps = true;
        public bool UseWebEngine = false;
        public string WebEngine = string.Empty;
        public bool WebGL = false;
        public string WebCSS = string.Empty;
        /// <summary>Wait at the end of a scrolled page in ms.</summary>
        public int WebScrollingEnd = 2000;
        /// <summary>Refresh period of the web renderer in ms.</summary>
        public int WebUpdateTime = 40;
        public bool SaveNewsImage = false;
    }
}
