using System;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Kopf des Planes: die Layoutschaltung
    /// </summary>
    [Serializable]
    public class Head
    {
        public HeadSwitch Switch { get; set; } = new HeadSwitch();
    }
}
