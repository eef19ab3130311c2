using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Ein Layout (Bildschirmdesign) mit seinen Regionen (Sektoren)
    /// </summary>
    [Serializable]
    public class HeadSwitchLayout
    {
        public string Name { get; set; } = string.Empty;
        public string Backcolor { get; set; } = string.Empty;
        public string Background { get; set; } = string.Empty;
        public string BackgroundFile { get; set; } = string.Empty;
        public string Filesrc { get; set; } = string.Empty;
        public string Spottype { get; set; } = string.Empty;
        public string ImageVorschau { get; set; } = string.Empty;

        [XmlIgnore]
        public TimeSpan Duration { get; set; } = TimeSpan.Zero;

        [Browsable(false)]
        [XmlElement(DataType = "duration", ElementName = "Duration")]
        public string DurationString
        {
            get { return XmlConvert.ToString(Duration); }
            set { Duration = string.IsNullOrEmpty(value) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(value); }
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public List<HeadSwitchLayoutRegion> Regionen { get; set; } = new List<HeadSwitchLayoutRegion>();

        /// <summary>
        /// Skaliert das Layout samt Regionen auf die Renderzielgröße, z.B. 1920x1080 auf 960x540 halbiert
        /// Position und Größe jeder Region.
        /// </summary>
        public void Scale(System.Windows.Size rendersize)
        {
            if (Width <= 0 || Height <= 0) return;
            var x = rendersize.Width / Width;
            var y = rendersize.Height / Height;
            foreach (var region in Regionen)
            {
                region.Left *= x;
                region.Top *= y;
                region.Width *= x;
                region.Height *= y;
            }
            Width = rendersize.Width;
            Height = rendersize.Height;
        }
    }
}
