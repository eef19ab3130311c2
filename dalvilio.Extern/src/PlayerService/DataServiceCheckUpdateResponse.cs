/*
 * Answers a check-update request with a Result flag, a screen update number, screen and Mandant
 * names and IDs as strings, the response time and the server's time. The constructor fills each
 * text with string.Empty and records ResponseDate in local time but ServerTimeUtc in UTC.
 */
using System;

namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    public class DataServiceCheckUpdateResponse
    {
        public DataServiceCheckUpdateResponse()
        {
            ResponseDate = DateTime.Now;
            Bildschirmupdatenumber = 0L;
            Result = false;
            MandantName = string.Empty;
            MandantId = string.Empty;
            BildschirmName = string.Empty;
            BildschirmId = string.Empty;
            ServerTimeUtc = DateTime.UtcNow;
        }

        public long Bildschirmupdatenumber { get; set; }

        public DateTime ResponseDate { get; set; }

        public bool Result { get; set; }

        public string BildschirmName { get; set; }

        public string BildschirmId { get; set; }

        public string MandantName { get; set; }

        public string MandantId { get; set; }

        public DateTime ServerTimeUtc { get; set; }
    }
}
