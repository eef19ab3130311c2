/*
 * Holds the server's answer to an update request as a data-contract object: settings, playlists,
 * files to fetch, on/off schedules and flags for screenshots and log upload. Most values are
 * serialized through their private backing fields, while Lock, UpdateType and the screenshot,
 * log-file and log-level members are serialized through their public properties. Every property
 * only reads or writes its own field, so there is no shared state between members and no required
 * call order. ToString builds a readable summary, and CloneForSocDebug builds a copy with empty
 * content lists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using dalvilio.Extern.Playlist.Model;

using dalvilio.Extern.Objects;
using System.Runtime.Serialization;

namespace dalvilio.Extern.PlayerService
{
    /// <summary>
    /// Server's full update answer; only members marked DataMember cross the data-contract wire.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UpdateResponse : DataServiceObject
    {
        /// <summary>
        /// Because DataMember sits on the field, the data-contract member name defaults to the
        /// field name (for example "_Updatefield"), so renaming any marked private field changes
        /// the wire format.
        /// </summary>
        [DataMember]
        private bool _Updatefield;

        /// <summary>
        /// Serialized through the Lock property rather than the field.
        /// </summary>
        private bool _Lock;

        [DataMember]
        private int _BildschirmVersionsnummerfield;

        [DataMember]
        private string _BildschirmNamefield = string.Empty;

        [DataMember]
        private Guid _MandantIdfield = Guid.Empty;

        [DataMember]
        private string _MandantNamefield = string.Empty;

        [DataMember]
        private List<Playlist.Model.Playlist> _Playlistsfield = new List<Playlist.Model.Playlist>();

        [DataMember]
        private List<DataServiceGetUpdateFile> _Filesfield = new List<DataServiceGetUpdateFile>();

        [DataMember]
        private Objects.Week _StartupTimesfield;

        [DataMember]
        private Objects.Week _ShutDownTimesfield;

        /// <summary>
        /// The SOC time lists start null; UseNewSocTimes decides whether they are used.
        /// </summary>
        [DataMember]
        private List<Objects.SocTime> _SocOnTimes;

        [DataMember]
        private List<Objects.SocTime> _SocShutdownTimes;

        [DataMember]
        private bool _UseNewSocTimes;

        /// <summary>
        /// Set at construction, so it records when this object was built on the server.
        /// </summary>
        [DataMember]
        private DateTime _ServerTimeUTCfield = DateTime.UtcNow;

        [DataMember]
        private bool _defaultModel;

        [DataMember]
        private bool _ShouldUpdatefield;

        [DataMember]
        private string _ShouldUpdateUrlfield = string.Empty;

        /// <summary>
        /// Defaults to 60 when the server does not set it.
        /// </summary>
        [DataMember]
        private long _UpdateIntervallfield = 60L;

        /// <summary>
        /// The compare-then-assign setter ends in the same state as a plain assignment; the same
        /// pattern is used by every property below that has a block setter.
        /// </summary>
        public bool Update
        {
            get => _Updatefield;
            set {
                if (value!=_Updatefield) {
                    _Updatefield = value;
                }
            }
        }

        public int BildschirmVersionsnummer {
            get => _BildschirmVersionsnummerfield;
            set {
                if (value!=_BildschirmVersionsnummerfield) {
                    _BildschirmVersionsnummerfield = value;
                }
            }
        }

        /// <summary>
        /// For strings, != compares text, so assigning equal text keeps the existing instance. Null
        /// is accepted and replaces the empty-string default, and ToString then prints nothing
        /// after the colon.
        /// </summary>
        public string BildschirmName {
            get => _BildschirmNamefield;
            set {
                if (value!=_BildschirmNamefield) {
                    _BildschirmNamefield = value;
                }
            }
        }

        /// <summary>
        /// Starts as Guid.Empty, so a response whose id was never set reports the all-zero Guid.
        /// </summary>
        public Guid MandantId {
            get => _MandantIdfield;
            set {
                if (value!=this._MandantIdfield) {
                    _MandantIdfield = value;
                }
            }
        }

        public string MandantName {
            get => _MandantNamefield;
            set {
                if (value!=_MandantNamefield) {
                    _MandantNamefield = value;
                }
            }
        }

        /// <summary>
        /// The getter returns the live list, so a caller that adds items changes this response
        /// directly. The setter also accepts null.
        /// </summary>
        public List<Playlist.Model.Playlist> Playlists {
            get => _Playlistsfield;
            set {
                if (value!=_Playlistsfield) {
                    _Playlistsfield = value;
                }
            }
        }

        public List<DataServiceGetUpdateFile> Files {
            get => _Filesfield;
            set {
                if (value!=_Filesfield) {
                    _Filesfield = value;
                }
            }
        }

        /// <summary>
        /// Week values are stored by reference, and both schedules start null because their fields
        /// have no initializer.
        /// </summary>
        public Objects.Week StartupTimes {
            get => _StartupTimesfield;
            set {
                if (value!=_StartupTimesfield) {
                    _StartupTimesfield = value;
                }
            }
        }

        public Objects.Week ShutDownTimes {
            get => _ShutDownTimesfield;
            set {
                if (value!=_ShutDownTimesfield) {
                    _ShutDownTimesfield = value;
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only, so a value that differs from the stored one
        /// only in Kind is not stored.
        /// </summary>
        public DateTime ServerTimeUTC {
            get => _ServerTimeUTCfield;
            set {
                if (value!=_ServerTimeUTCfield) {
                    _ServerTimeUTCfield = value;
                }
            }
        }

        /// <summary>
        /// Assigns directly with no comparison, and null is allowed (it is also the initial value).
        /// </summary>
        public List<Objects.SocTime> SocOnTimes {
            get => this._SocOnTimes;
            set => this._SocOnTimes = value;
        }

        public List<Objects.SocTime> SocShutdownTimes {
            get => this._SocShutdownTimes;
            set => this._SocShutdownTimes = value;
        }

        public bool UseNewSocTimes {
            get => this._UseNewSocTimes;
            set => _UseNewSocTimes = value;
        }

        public bool DefaultModel {
            get => this._defaultModel;
            set => this._defaultModel = value;
        }

        public bool ShouldUpdate {
            get => _ShouldUpdatefield;
            set {
                if (value!=_ShouldUpdatefield) {
                    _ShouldUpdatefield = value;
                }
            }
        }

        public string ShouldUpdateUrl {
            get => _ShouldUpdateUrlfield;
            set {
                if (value!=_ShouldUpdateUrlfield) {
                    _ShouldUpdateUrlfield = value;
                }
            }
        }

        /// <summary>
        /// Any long is accepted. Zero or negative values are not rejected, and the unit is not
        /// fixed by this class.
        /// </summary>
        public long UpdateIntervall {
            get => _UpdateIntervallfield;
            set {
                if (value!=_UpdateIntervallfield) {
                    _UpdateIntervallfield = value;
                }
            }
        }

        /// <summary>
        /// WebEngine starts as an empty string and is serialized through this private field, like
        /// most members above.
        /// </summary>
        [DataMember]
        private string _WebEnginefield = "";
        public string WebEngine {
            get => _WebEnginefield;
            set {
                if (value!=_WebEnginefield) {
                    _WebEnginefield = value;
                }
            }
        }

        /// <summary>
        /// Serialized through the UpdateType property rather than the field.
        /// </summary>
        private int _UpdateTypefield;

        /// <summary>
        /// Unlike most members, the marker is on the property, so the wire name is "UpdateType" and
        /// not the field name.
        /// </summary>
        [DataMember]
        public int UpdateType {
            get => _UpdateTypefield;
            set {
                if (value!=_UpdateTypefield) {
                    _UpdateTypefield = value;
                }
            }
        }

        /// <summary>
        /// Serialized under the property name "Lock", while its field carries no DataMember.
        /// </summary>
        [DataMember]
        public bool Lock {
            get => _Lock;
            set {
                if (value!=_Lock) {
                    _Lock = value;
                }
            }
        }

        /// <summary>
        /// These fields start as false and an empty string, and they reach the wire only through
        /// the SendScreenshot and ScreenshotUrl properties below.
        /// </summary>
        private bool _sendScreenshot = false;

        private string _screenshotUrl = "";

        [DataMember]
        public bool SendScreenshot {
            get => this._sendScreenshot;
            set => this._sendScreenshot = value;
        }

        [DataMember]
        public string ScreenshotUrl {
            get => this._screenshotUrl;
            set => this._screenshotUrl = value;
        }

        /// <summary>
        /// SendLogFiles and SendLogUrl are copied by CloneForSocDebug but left out of ToString.
        /// </summary>
        private bool _sendLogFiles = false;

        private string _sendLogUrl = "";

        [DataMember]
        public bool SendLogFiles {
            get => this._sendLogFiles;
            set => this._sendLogFiles = value;
        }

        [DataMember]
        public string SendLogUrl {
            get => this._sendLogUrl;
            set => this._sendLogUrl = value;
        }

        /// <summary>
        /// Starts false, so LogLevel's value of 2 is carried along even when it is not meant to be
        /// applied.
        /// </summary>
        private bool _useLogLevel = false;

        /// <summary>
        /// Defaults to 2, applied only when UseLogLevel is true.
        /// </summary>
        private int _logLevel = 2;

        [DataMember]
        public bool UseLogLevel {
            get => this._useLogLevel;
            set => this._useLogLevel = value;
        }

        /// <summary>
        /// Stores any int without a range check.
        /// </summary>
        [DataMember]
        public int LogLevel {
            get => this._logLevel;
            set => this._logLevel = value;
        }

        /// <summary>
        /// Writes one line per member inside nested braces. Playlists and Files appear only as
        /// counts, while the schedules, SOC time lists and the log settings are not printed at all.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("{");
            sb.AppendLine($" {nameof(UpdateResponse)}");
            sb.AppendLine(" {");
            // Each line uses five spaces of indent plus the member name from nameof, so renaming a
            // property renames its label. With Update set to true, for example, the line is "
            // Update: True".
            sb.AppendLine($@"     {nameof(Update)}: {Update}");
            sb.AppendLine($@"     {nameof(BildschirmVersionsnummer)}: {BildschirmVersionsnummer}");
            sb.AppendLine($@"     {nameof(BildschirmName)}: {BildschirmName}");
            sb.AppendLine($@"     {nameof(MandantId)}: {MandantId}");
            sb.AppendLine($@"     {nameof(MandantName)}: {MandantName}");
            sb.AppendLine($@"     {nameof(ServerTimeUTC)}: {ServerTimeUTC}");
            sb.AppendLine($@"     {nameof(UpdateIntervall)}: {UpdateIntervall}");
            sb.AppendLine($@"     {nameof(WebEngine)}: {WebEngine}");
            sb.AppendLine($@"     {nameof(ShouldUpdate)}: {ShouldUpdate}");
            sb.AppendLine($@"     {nameof(ShouldUpdateUrl)}: {ShouldUpdateUrl}");
            // The Id and Created lines read base-class members, so this class does not decide
            // their format.
            sb.AppendLine($@"     Id: {ID}");
            sb.AppendLine($@"     Created: {GetCreatedTime()}");
            // Throws if Playlists or Files was set to null.
            sb.AppendLine($@"     {nameof(Playlists)}: {Playlists.Count}");
            // Like the Playlists line, this reads Count with no null check.
            sb.AppendLine($@"     {nameof(Files)}: {Files.Count}");
            sb.AppendLine($@"     {nameof(UpdateType)}: {UpdateType}");
            sb.AppendLine($@"     {nameof(DefaultModel)}: {DefaultModel}");
            sb.AppendLine($@"     {nameof(UseNewSocTimes)}: {UseNewSocTimes}");
            sb.AppendLine($@"     {nameof(Lock)}: {Lock}");
            sb.AppendLine($@"     {nameof(SendScreenshot)}: {SendScreenshot}");
            sb.AppendLine($@"     {nameof(ScreenshotUrl)}: {ScreenshotUrl}");
            sb.AppendLine(" }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Copy that keeps settings and schedules but empties the Files and Playlists lists; the
        /// clone gets a new id and creation time.
        /// </summary>
        public UpdateResponse CloneForSocDebug()
        {
            // The Week objects and SocTime lists are assigned by reference, so the clone and the
            // original share them, and changing one list's contents shows in both. ServerTimeUTC
            // is copied over the clone's own construction time.
            return new UpdateResponse()
            {
                BildschirmName = this.BildschirmName,
                BildschirmVersionsnummer = this.BildschirmVersionsnummer,
                DefaultModel = this.DefaultModel,
                Files = new List<DataServiceGetUpdateFile>(),
                Lock = this.Lock,
                MandantId = this.MandantId,
                MandantName = this.MandantName,
                Playlists = new List<Playlist.Model.Playlist>(),
                ScreenshotUrl = this.ScreenshotUrl,
                SendScreenshot = this.SendScreenshot,
                SendLogFiles = this.SendLogFiles,
                SendLogUrl = this.SendLogUrl,
                UseLogLevel = this.UseLogLevel,
                LogLevel = this.LogLevel,
                ServerTimeUTC = this.ServerTimeUTC,
                ShouldUpdate = this.ShouldUpdate,
                ShouldUpdateUrl = this.ShouldUpdateUrl,
                ShutDownTimes = this.ShutDownTimes,
                SocOnTimes = this.SocOnTimes,
                SocShutdownTimes = this.SocShutdownTimes,
                StartupTimes = this.StartupTimes,
                Update = this.Update,
                UpdateIntervall = this.UpdateIntervall,
                UpdateType = this.UpdateType,
                UseNewSocTimes = this.UseNewSocTimes,
                WebEngine = this.WebEngine
            };
        }
    }

}
