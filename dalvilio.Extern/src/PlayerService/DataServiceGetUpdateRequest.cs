/*
 * Requests the update files and holds a content version number and a BildschirmStatus.
 * IsValidRequest accepts it for two minutes of local time after construction, and BildschirmInfo
 * starts null.
 */
using System;

namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    public class DataServiceGetUpdateRequest
    {
        private readonly DateTime _date;

        public DataServiceGetUpdateRequest()
        {
            _date = DateTime.Now;
        }

        public bool IsValidRequest() => (DateTime.Now - _date).TotalMinutes <= 2;

        public int BildschirmInhaltVersionsnummer { get; set; }

        public BildschirmStatus BildschirmInfo { get; set; }
    }
}
