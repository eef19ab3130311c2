using System;

namespace dalvilio.Extern.Media
{
    /// <summary>
    /// Dauer eines Mediums in Stunden, Minuten und Sekunden (XML-serialisierbar, anders als TimeSpan)
    /// </summary>
    [Serializable]
    public class MediaTimeSpan
    {
        public MediaTimeSpan()
        {
        }

        public MediaTimeSpan(int hours, int minutes, int seconds)
        {
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
        }

        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
    }
}
