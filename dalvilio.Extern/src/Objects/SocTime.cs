using System;
using System.Runtime.Serialization;

namespace dalvilio.Extern.Objects
{
    /// <summary>
    /// Ein Eintrag der Ein- bzw. Ausschaltzeiten (SOC) für einen Wochentag.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SocTime
    {
        /// <summary>Wochentag 1 bis 7</summary>
        [DataMember] public int TimeIndex { get; set; }

        [DataMember] public Enums.TimeType TimeType { get; set; }
    }
}
