/*
 * A screen sends this request to ask whether its content is current. It carries the content
 * version number, a fresh BildschirmStatus, the runtime and the time of the last played spot. The
 * request counts as valid for two minutes after construction, and ToString leaves BildschirmInfo
 * out.
 */
using System;
using System.Text;

namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    public class DataServiceCheckUpdateRequest
    {
        private readonly DateTime _date;

        public DataServiceCheckUpdateRequest()
        {
            _date = DateTime.Now;
            BildschirmInhaltVersionsnummer = 0;
            BildschirmInfo = new BildschirmStatus();
            LastPlayedSpot = new DateTime(1901, 1, 1);
        }

        /// <summary>
        /// The check uses local time: for a request created at 10:00:00, TotalMinutes is 2.0 at
        /// 10:02:00 and the request is still valid, but it is about 2.02 at 10:02:01 and the
        /// request is invalid.
        /// </summary>
        public bool IsValidRequest() => (DateTime.Now - _date).TotalMinutes <= 2;

        public DateTime LastPlayedSpot { get; set; }

        public long BildschirmInhaltVersionsnummer { get; set; }

        public BildschirmStatus BildschirmInfo { get; set; }

        public int Laufzeit { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"LastPlayedSpot: {LastPlayedSpot.ToShortDateString()} {LastPlayedSpot.ToShortTimeString()}");
            sb.AppendLine($"BildschirmInhaltsVersionnummer: {BildschirmInhaltVersionsnummer.ToString()}");
            sb.AppendLine($"Laufzeit: {Laufzeit}");
            return sb.ToString();
        }
    }
}
