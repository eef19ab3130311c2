using System;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Ein Text (smilText) für eine Region
    /// </summary>
    [Serializable]
    public class BodySmilText
    {
        public string Region { get; set; } = string.Empty;

        public string Textval { get; set; } = string.Empty;

        /// <summary>Größe der Region, gesetzt von Playlist.SetTextSizes</summary>
        public System.Windows.Size OriginalSize { get; set; }
    }
}
