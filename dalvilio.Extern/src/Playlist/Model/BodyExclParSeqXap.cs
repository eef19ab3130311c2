using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using dalvilio.Extern.PlayerService;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Ein Spot (Xap) einer Sequenz
    /// </summary>
    [Serializable]
    public class BodyExclParSeqXap
    {
        public string Source { get; set; } = string.Empty;
        public string FileSource { get; set; } = string.Empty;
        public string Region { get; set; } = string.Empty;
        public string TransIn { get; set; } = string.Empty;
        public string TransOut { get; set; } = string.Empty;
        public string SpotType { get; set; } = string.Empty;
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

        public bool IsLogEnabled { get; set; }
        public bool PlaytoEnd { get; set; }

        /// <summary>Wird gesetzt, wenn der Spot nicht angezeigt werden kann; Sequenzen überspringen ihn dann.</summary>
        public bool IsDefect { get; set; }

        public DateTime SpotStart { get; set; }
        public DateTime SpotEnd { get; set; }

        /// <summary>Einsbasierte Position in der Sequenz, gesetzt von BodyExclParSeq.GetXap(int).</summary>
        [XmlIgnore]
        public int ActualIndex { get; set; }

        /// <summary>Ad-hoc-Angaben für die Start-/Endereignisse des Spots (nur zur Laufzeit).</summary>
        [XmlIgnore]
        [field: NonSerialized]
        public AdHocEventInfo EventInfo { get; set; }

        /// <summary>
        /// Übernimmt die Inhalte eines aktualisierten Spots (gleiche FileSource); Position und Defekt bleiben.
        /// </summary>
        public void Update(BodyExclParSeqXap xap)
        {
            Source = xap.Source;
            Region = xap.Region;
            TransIn = xap.TransIn;
            TransOut = xap.TransOut;
            SpotType = xap.SpotType;
            ImageVorschau = xap.ImageVorschau;
            Duration = xap.Duration;
            IsLogEnabled = xap.IsLogEnabled;
            PlaytoEnd = xap.PlaytoEnd;
            SpotStart = xap.SpotStart;
            SpotEnd = xap.SpotEnd;
        }
    }
}
