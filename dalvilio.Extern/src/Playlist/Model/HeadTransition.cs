using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Übergang zwischen den Layouts; Transitions ordnet Namen einem Übergang zu
    /// </summary>
    [Serializable]
    public class HeadTransition
    {
        public string Id { get; set; } = string.Empty;

        public string TransitionType { get; set; } = string.Empty;

        [XmlIgnore]
        public TimeSpan Duration { get; set; } = TimeSpan.Zero;

        [Browsable(false)]
        [XmlElement(DataType = "duration", ElementName = "Duration")]
        public string DurationString
        {
            get { return XmlConvert.ToString(Duration); }
            set { Duration = string.IsNullOrEmpty(value) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(value); }
        }

        [XmlIgnore]
        public Dictionary<string, string> Transitions { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Transitions als Liste für den XmlSerializer, der kein Dictionary kann
        /// </summary>
        [Browsable(false)]
        [XmlArray("Transitions")]
        [XmlArrayItem("transitionitem")]
        public TransitionItem[] TransitionItems
        {
            get { return Transitions.Select(x => new TransitionItem { Name = x.Key, Trans = x.Value }).ToArray(); }
            set { Transitions = (value ?? new TransitionItem[0]).ToDictionary(x => x.Name, x => x.Trans); }
        }

        [Serializable]
        public class TransitionItem
        {
            [XmlAttribute("name")] public string Name { get; set; }
            [XmlAttribute("trans")] public string Trans { get; set; }
        }
    }
}
