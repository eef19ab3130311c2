using System;
using System.Runtime.Serialization;

namespace dalvilio.Extern.Objects
{
    /// <summary>
    /// Wochenplan: eine Uhrzeit je Wochentag (null = an diesem Tag keine).
    /// </summary>
    [Serializable]
    [DataContract]
    public class Week : IDisposable
    {
        [DataMember] public Time Montag { get; set; }
        [DataMember] public Time Dienstag { get; set; }
        [DataMember] public Time Mittwoch { get; set; }
        [DataMember] public Time Donnerstag { get; set; }
        [DataMember] public Time Freitag { get; set; }
        [DataMember] public Time Samstag { get; set; }
        [DataMember] public Time Sonntag { get; set; }

        /// <summary>Die Uhrzeit des Wochentags oder null.</summary>
        public Time GetDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return Montag;
                case DayOfWeek.Tuesday: return Dienstag;
                case DayOfWeek.Wednesday: return Mittwoch;
                case DayOfWeek.Thursday: return Donnerstag;
                case DayOfWeek.Friday: return Freitag;
                case DayOfWeek.Saturday: return Samstag;
                default: return Sonntag;
            }
        }

        public Time Today()
        {
            return GetDay(DateTime.Today.DayOfWeek);
        }

        public Time Tomorrow()
        {
            return GetDay(DateTime.Today.AddDays(1).DayOfWeek);
        }

        /// <summary>
        /// Verbleibende Zeit bis zur heutigen Uhrzeit; TimeSpan.Zero, wenn heute keine gesetzt oder sie schon vorbei ist.
        /// </summary>
        public TimeSpan GetTimeSpan()
        {
            var today = Today();
            if (today == null || !today.IsAfterNow) return TimeSpan.Zero;
            return today.GetRange();
        }

        public void Dispose()
        {
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                GetDay(day)?.Dispose();
            }
        }

        public override string ToString()
        {
            return $"Mo {Montag}; Di {Dienstag}; Mi {Mittwoch}; Do {Donnerstag}; Fr {Freitag}; Sa {Samstag}; So {Sonntag}";
        }
    }
}
