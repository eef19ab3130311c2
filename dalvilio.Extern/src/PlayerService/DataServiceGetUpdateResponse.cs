/*
 * Answers a get-update request with five lists of DataServiceGetUpdateFile entries: media files,
 * config files and ad hoc, default and idle playlists. It also holds the screen licence ID, a
 * version number, and start and end times as Week values. The constructor creates every list
 * empty, so callers can add to or iterate them without a null check, but it does not set
 * Startzeiten or Endzeiten.
 */
using System;
using System.Collections.Generic;
using dalvilio.Extern.Objects;

namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    public class DataServiceGetUpdateResponse
    {
        public DataServiceGetUpdateResponse()
        {
            Files = new List<DataServiceGetUpdateFile>();
            AdhocPlaylists = new List<DataServiceGetUpdateFile>();
            DefaultPlaylists = new List<DataServiceGetUpdateFile>();
            IdlePlaylists = new List<DataServiceGetUpdateFile>();
            ConfigFiles = new List<DataServiceGetUpdateFile>();
        }

        public List<DataServiceGetUpdateFile> Files { get; set; }

        public List<DataServiceGetUpdateFile> ConfigFiles { get; set; }

        public List<DataServiceGetUpdateFile> AdhocPlaylists { get; set; }

        public List<DataServiceGetUpdateFile> DefaultPlaylists { get; set; }

        public List<DataServiceGetUpdateFile> IdlePlaylists { get; set; }

        public Guid BildschirmlizenzId { get; set; }

        public int Bildschirmversionsnummer { get; set; }

        public Week Startzeiten { get; set; }

        public Week Endzeiten { get; set; }
    }
}
