/*
 * Derives machine identifiers from WMI queries. On first access the singleton instance reads a
 * processor ID, the C: volume serial number, a base board serial and an operating system serial,
 * and keeps them as properties; any value that comes back empty is replaced with a fixed
 * placeholder. GenerateMachineIdentification does not use the instance. It reads 21 hardware and
 * firmware properties, joins them line by line and reduces them to a grouped MD5 hex string. Each
 * WMI failure is logged and becomes an empty value rather than an exception.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace dalvilio.SystemEx
{
    public class HardWareId
    {
        #region Singleton Pattern
        /// <summary>
        /// Volatile, so a thread reading the field outside the lock sees a fully constructed
        /// instance once the reference is set.
        /// </summary>
        static volatile HardWareId _instance;
        static readonly object SyncRoot = new Object();

        private HardWareId()
        {           
            this.IDCpu = RequestWmi("ProcessorID", "Win32_processor");
            // Only the volume whose DeviceID is c: is read. The filter text is passed through
            // unchanged as the query's WHERE clause.
            this.IDHdd = RequestWmi("VolumeSerialNumber", "win32_logicaldisk", "Where DeviceID=\"c:\"");
            this.IDMb = RequestWmi("SerialNumber", "Win32_BaseBoard");
            this.IDWin = RequestWmi("SerialNumber", "Win32_OperatingSystem");

            // The placeholder keeps these properties from being empty after construction, so
            // comparisons need no null or empty check.
            if (string.IsNullOrEmpty(IDCpu))
                IDCpu = "noentry";
            if (string.IsNullOrEmpty(IDHdd))
                IDHdd = "noentry";
            if (string.IsNullOrEmpty(IDMb))
                IDMb = "noentry";
            if (string.IsNullOrEmpty(IDWin))
                IDWin = "noentry";
        }

        /// <summary>
        /// Generiert eine eindeutige Identifikation für den Rechner auf dem das Dokument ausgeführt wird <para />
        /// Erstellt um sicherzustellen, dass das gleichzeitige Löschen von Datensätzen nur für einen Client möglich ist.
        /// </summary>
        /// <returns></returns>
        public static string GenerateMachineIdentification()
        {
            // Each row holds a class, a property and an optional WHERE clause. RequestWmi expects
            // property, class and clause, so columns 1, 0 and 2 are passed in that order.
            var list = new[,] {
            { "Win32_NetworkAdapterConfiguration", "MACAddress", "WHERE IPEnabled = 'True'" },
            { "Win32_Processor", "UniqueId", string.Empty },
            { "Win32_Processor", "ProcessorId", string.Empty },
            { "Win32_Processor", "Name", string.Empty },
            { "Win32_Processor", "Manufacturer", string.Empty },
            { "Win32_BIOS", "Manufacturer", string.Empty },
            { "Win32_BIOS", "SMBIOSBIOSVersion", string.Empty },
            { "Win32_BIOS", "IdentificationCode", string.Empty },
            { "Win32_BIOS", "SerialNumber", string.Empty },
            { "Win32_BIOS", "ReleaseDate", string.Empty },
            { "Win32_BIOS", "Version", string.Empty },
            { "Win32_DiskDrive", "Model", string.Empty },
            { "Win32_DiskDrive", "Manufacturer", string.Empty },
            { "Win32_DiskDrive", "Signature", string.Empty },
            { "Win32_DiskDrive", "TotalHeads", string.Empty },
            { "Win32_BaseBoard", "Model", string.Empty },
            { "Win32_BaseBoard", "Manufacturer", string.Empty },
            { "Win32_BaseBoard", "Name", string.Empty },
            { "Win32_BaseBoard", "SerialNumber", string.Empty },
            { "Win32_VideoController", "DriverVersion", string.Empty },
            { "Win32_VideoController", "Name", string.Empty } ,
            };
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < list.GetLength(0); i++)
            {
                // AppendLine adds a line break even for an empty result, so a missing value still
                // keeps its own position, and a value that moves between properties changes the
                // hash.
                s.AppendLine(RequestWmi(list[i, 1], list[i, 0], list[i, 2]));
            }
            return HashFormat(s.ToString());
        }

        private static string HashFormat(string input)
        {
            var result = new StringBuilder();
            try
            {
                // MD5 yields 16 bytes, which become 32 hex digits.
                using (var md = new MD5CryptoServiceProvider())
                {
                    var encoder = new ASCIIEncoding();
                    // ASCII encoding maps characters outside ASCII to '?', so values that differ
                    // only in such characters hash the same.
                    var buffer = encoder.GetBytes(input);
                    buffer = md.ComputeHash(buffer);
                    for (var i = 0; i < buffer.Length; i++)
                    {
                        // A hyphen goes before every even index after the first byte. This gives
                        // eight groups of four hex digits, for example
                        // 0A1B-2C3D-4E5F-6071-8293-A4B5-C6D7-E8F9.
                        if (i > 0 && i % 2 == 0)
                            result.Append('-');
                        result.AppendFormat("{0:X2}", buffer[i]);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Warn(e);
            }

            // If hashing throws, whatever digits were already appended are returned, which is
            // usually an empty string.
            return result.ToString();
        }

        private static string RequestWmi(string select, string from, string expression = "")
        {
            try
            {
                // The query is built by plain interpolation. For example, SerialNumber and
                // Win32_BaseBoard with an empty clause give SELECT SerialNumber FROM
                // Win32_BaseBoard followed by a trailing space.
                var search = new ManagementObjectSearcher($"SELECT {select} FROM {from} {expression}");
                // Sets a five-second timeout on the WMI enumeration.
                search.Options = new EnumerationOptions(){Timeout = TimeSpan.FromSeconds(5)};
                using (search)
                using (var mc = search.Get())
                {
                    foreach (var m in mc)
                    {
                        var managementObject = m as ManagementObject;
                        if (managementObject != null)
                        {
                            // Only the first object whose value is a string is used. A null or
                            // non-string value is skipped, and if no object qualifies the result
                            // is empty.
                            var requestWmi = managementObject[select] as string;
                            if (requestWmi != null)
                            {
                                return requestWmi;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Warn(e);
            }
            return string.Empty;
        }

        public static HardWareId Instance
        {
            get
            {
                // Double-checked locking. The outer test avoids the lock once the instance exists.
                // The inner test stops a thread that waited on the lock from building a second
                // instance and repeating all four WMI queries.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new HardWareId();
                    }
                }

                return _instance;
            }
        }
        #endregion
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public string IDCpu { get { return _IDCpu; } set { _IDCpu = value; } }
        public string IDHdd { get { return _IDHdd; } set { _IDHdd = value; } }
        public string IDMb { get { return _IDMb; } set { _IDMb = value; } }
        public string IDWin { get { return _IDWin; } set { _IDWin = value; } }

        private string _IDCpu = String.Empty;
        private string _IDHdd = String.Empty;
        private string _IDMb = String.Empty;
        private string _IDWin = String.Empty;
    }
}
