/*
 * Describes one screen's status: identity Guids, network addresses, app version and resource use,
 * operating system, screen resolution, a timestamp, runtime seconds and startup time. It also
 * holds the app name, a version number and an average download speed. The constructor fills every
 * string with string.Empty and every Guid with Guid.Empty, so a fresh instance holds no null text
 * until a caller assigns one. ToString renders a subset of the values, one labelled line each, for
 * logging. DataServiceCheckUpdateRequest, DataServiceGetUpdateRequest and UpdateRequest each carry
 * an instance.
 */
using System;
using System.Text;
using dalvilio.Extern.Playlist.Model;

namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    public class BildschirmStatus
    {
        private Guid _bildschirmStatusID;

        private Guid _lizenzID;

        private string _ipAdresse;

        private string _macAdresse;

        private string _appVersion;

        /// <summary>
        /// CPU usage and memory are stored as preformatted strings, so no numeric range is checked
        /// here.
        /// </summary>
        private string _appCPUUsage;

        private string _appMemory;

        private string _comLocalHostname;

        private string _comLocalIpAddress;

        private string _osFullName;

        private string _osPlatform;

        private string _osVersion;

        private int _aufloesungHoehe;

        private int _aufloesungBreite;

        private DateTime _date;

        private DateTime _startupTime;

        /// <summary>
        /// These backing fields for BilschirmVersionsnummer and AverageDownloadspeed keep their
        /// default of 0, because the constructor does not set them.
        /// </summary>
        private int _BilschirmVersionsnummerfield;

        private double _AverageDownloadSpeedfield;

        /// <summary>
        /// Builds one "Label value" line per value, reading the fields directly except
        /// LaufzeitInSekunden, which goes through its property. AppName, BilschirmVersionsnummer
        /// and AverageDownloadspeed are not included.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"BildschirmStatusID {_bildschirmStatusID}");
            sb.AppendLine($"LizenzID {_lizenzID}");
            sb.AppendLine($"IpAdresse {_ipAdresse}");
            sb.AppendLine($"MacAdresse {_macAdresse}");
            sb.AppendLine($"AppVersion {_appVersion}");
            sb.AppendLine($"AppCPUUsage {_appCPUUsage}");
            sb.AppendLine($"AppMemory {_appMemory}");
            sb.AppendLine($"ComLocalHostname {_comLocalHostname}");
            sb.AppendLine($"ComLocalIpAddress {_comLocalIpAddress}");
            sb.AppendLine($"OsFullName {_osFullName}");
            sb.AppendLine($"OsPlatform {_osPlatform}");
            sb.AppendLine($"OsVersion {_osVersion}");
            sb.AppendLine($"AufloesungHoehe {_aufloesungHoehe}");
            sb.AppendLine($"AufloesungBreite {_aufloesungBreite}");
            // Date and the startup values are formatted with the current culture, so the text
            // varies with the machine's locale.
            sb.AppendLine($"Date {_date}");
            sb.AppendLine($"LaufzeitInSekunden {LaufzeitInSekunden}");
            // StartupTime defaults to DateTime.MinValue, so an unset startup time prints as that
            // minimum date instead of failing.
            sb.AppendLine($"Startzeitpunkt {_startupTime.ToLongDateString()}{_startupTime.ToLongTimeString()}");
            return sb.ToString();
        }

        private string _AppNamefield = string.Empty;

        /// <summary>
        /// Every field gets a non-null default: Date takes the local time of construction, and
        /// StartupTime stays DateTime.MinValue until a caller sets it.
        /// </summary>
        public BildschirmStatus()
        {
            _bildschirmStatusID = Guid.Empty;
            _lizenzID = Guid.Empty;
            _ipAdresse = string.Empty;
            _macAdresse = string.Empty;
            _appVersion = string.Empty;
            _appCPUUsage = string.Empty;
            _appMemory = string.Empty;
            _comLocalHostname = string.Empty;
            _comLocalIpAddress = string.Empty;
            _osFullName = string.Empty;
            _osPlatform = string.Empty;
            _osVersion = string.Empty;
            _aufloesungHoehe = 0;
            _aufloesungBreite = 0;
            _date = DateTime.Now;
            // LaufzeitInSekunden is an auto-property with no named field, so it is set through the
            // property here.
            LaufzeitInSekunden = 0;
            _startupTime = DateTime.MinValue;
        }

        public Guid BildschirmStatusID
        {
            get => _bildschirmStatusID;
            set => _bildschirmStatusID = value;
        }

        public Guid LizenzID
        {
            get => _lizenzID;
            set => _lizenzID = value;
        }

        public string IPAdresse
        {
            get => _ipAdresse;
            set => _ipAdresse = value;
        }

        public string MacAdresse
        {
            get => _macAdresse;
            set => _macAdresse = value;
        }

        public string AppVersion
        {
            get => _appVersion;
            set => _appVersion = value;
        }

        public string AppCPUUsage
        {
            get => _appCPUUsage;
            set => _appCPUUsage = value;
        }

        public string AppMemory
        {
            get => _appMemory;
            set => _appMemory = value;
        }

        public string ComLocalHostname
        {
            get => _comLocalHostname;
            set => _comLocalHostname = value;
        }

        public string ComLocalIPAddress
        {
            get => _comLocalIpAddress;
            set => _comLocalIpAddress = value;
        }

        public string OSFullName
        {
            get => _osFullName;
            set => _osFullName = value;
        }

        public string OSPlatform
        {
            get => _osPlatform;
            set => _osPlatform = value;
        }

        public string OSVersion
        {
            get => _osVersion;
            set => _osVersion = value;
        }

        public int AufloesungHoehe
        {
            get => _aufloesungHoehe;
            set => _aufloesungHoehe = value;
        }

        public int AufloesungBreite
        {
            get => _aufloesungBreite;
            set => _aufloesungBreite = value;
        }

        public DateTime Date
        {
            get => _date;
            set => _date = value;
        }

        public int LaufzeitInSekunden {
            get;
            set;
        }
        public DateTime StartupTime
        {
            get => _startupTime;
            set => _startupTime = value;
        }

        /// <summary>
        /// AppName, BilschirmVersionsnummer and AverageDownloadspeed assign only when the new value
        /// differs; an equal value leaves the field as it was, so the outcome matches a plain
        /// assignment.
        /// </summary>
        public string AppName {
            get => _AppNamefield;
            set {
                if (value!=_AppNamefield) {
                    _AppNamefield = value;
                }
            }
        }

        public int BilschirmVersionsnummer {
            get => _BilschirmVersionsnummerfield;
            set {
                if (value!=_BilschirmVersionsnummerfield) {
                    _BilschirmVersionsnummerfield = value;
                }
            }
        }

        public double AverageDownloadspeed {
            get => _AverageDownloadSpeedfield;
            set {
                if (value!=_AverageDownloadSpeedfield) {
                    _AverageDownloadSpeedfield = value;
                }
            }
        }
    }
}
