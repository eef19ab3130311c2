/*
 * Collects a snapshot of the host, operating system, process and network state into one shared
 * object, and offers static helpers that read memory figures from ComputerInfo and WMI. Callers
 * take the lazily created object from Instance and call Refresh, which overwrites most properties
 * from configuration, the primary screen, Environment, IPManager and the memory helpers. Until
 * Refresh has run, the properties hold their type defaults. The WMI readers go through
 * GetSingleWmi, which wraps GetWMI, and a failure anywhere in that chain is logged and turned into
 * null or 0 rather than thrown.
 */
using dalvilio.Extensions;
using dalvilio.IOEx.IP;
using dalvilio.Settings.Configuration;
using dalvilio.SystemEx.Processes;
using Microsoft.VisualBasic.Devices;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace dalvilio.SystemEx
{
    public class SystemInfo
    {
        #region Singleton
        /// <summary>
        /// Marked volatile so that a thread passing the unlocked null check in Instance sees a
        /// fully constructed object, not a half-published reference.
        /// </summary>
        private static volatile SystemInfo _instance;
        private static readonly object syncRoot = new Object();

        /// <summary>
        /// Private so that Instance is the only way to obtain an object. All state is filled later
        /// by Refresh, not here.
        /// </summary>
        private SystemInfo()
        {
        }

        public static SystemInfo Instance
        {
            get
            {
                // First check without the lock keeps every call after creation lock-free.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        // Second check inside the lock stops two threads that both passed the
                        // first check from each creating their own instance.
                        if (_instance == null)
                        {
                            _instance = new SystemInfo();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private ProcessLocal _process = new ProcessLocal();

        #region Properties

        /// <summary>
        /// Aktuell installierte Version vor Update.
        /// </summary>
        public string AppVersion
        {
            get;
            set;
        }

        public string AppName
        {
            get;
            set;
        }


        /// <summary>
        /// Die Breite des Hauptmonitors
        /// </summary>
        public double ScreenWidth
        {
            get;
            set;
        }


        /// <summary>
        /// Die Höhe des Hauptmonitors
        /// </summary>
        public double ScreenHeight
        {
            get;
            set;
        }

        /// <summary>
        /// System Plattform z.B.: Win32NT
        /// </summary>
        public string OsPlatform
        {
            get;
            set;
        }

        /// <summary>
        /// Name des OS
        /// </summary>
        public string OsName
        {
            set;
            get;
        }

        /// <summary>
        /// Version des OS
        /// </summary>
        public string OsVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Servicepack
        /// </summary>
        public string OsServicepack
        {
            get;
            set;
        }

        /// <summary>
        /// Produkttyp des OS
        /// </summary>
        public string OsProduct
        {
            get;
            set;
        }

        /// <summary>
        /// Liefert True wenn das OS x64 ist
        /// </summary>
        public bool Is64BitOs
        {
            get;
            set;
        }

        /// <summary>
        /// Liefert true wenn die Anwendung x64 ist
        /// </summary>
        public bool Is64BitApp
        {
            get;
            set;
        }


        /// <summary>
        /// Refresh never assigns this, so it keeps whatever a caller set, or its default.
        /// </summary>
        public Guid AppKennung
        {
            get;
            set;
        }

        /// <summary>
        /// Lokale Systemzeit
        /// </summary>
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// Utcsystemzeit
        /// </summary>
        public DateTime UtcTime
        {
            get;
            set;
        }

        /// <summary>
        /// Rechnername
        /// </summary>
        public string HostName
        {
            get;
            set;
        }

        /// <summary>
        /// der Benutzername
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// Domainname oder Arbeitsgruppenname
        /// </summary>
        public string DomainName
        {
            get;
            set;
        }

        /// <summary>
        /// Lokale IPv4 Adresse
        /// </summary>
        public SerializableIpAdress LocalIpAdress
        {
            get;
            set;
        }

        public List<SerializableIpAdress> IpAdresses
        {
            get;
            set;
        }

        /// <summary>
        /// Auslastung des Cpu
        /// </summary>
        public string CurrentCpuLoad
        {
            get;
            set;
        }

        /// <summary>
        /// Aktueller Ramverbrauch des Prozesses in Byte.
        /// </summary>
        public string CurrentRamLoad
        {
            get;
            set;
        }


        /// <summary>
        /// Aktueller Ramverbrauch in Mb
        /// </summary>
        public string CurrentRamLoadMb
        {
            get;
            set;
        }

        /// <summary>
        /// Ram Gesamt minus Ram in Benutzung.
        /// </summary>
        public string CurrentAvailableRam
        {
            get;
            set;
        }

        /// <summary>
        /// Momentanes Arbeitsverezeichins.
        /// </summary>
        public string WorkingDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Die uebergebenen Programmparameter.
        /// </summary>
        public string CommandLineArgs
        {
            get;
            set;
        }



        /// <summary>
        /// Anzahl vorhandener Prozessoren.
        /// </summary>
        public int CpuCount
        {
            get;
            set;
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Assigns the properties one after another inside a single try. If any step throws, for
        /// example reading the configuration or asking IPManager, the steps after it are skipped.
        /// Properties already assigned keep their new values and later ones keep their previous
        /// values, and the error is only logged, so callers get no signal of a partial refresh.
        /// </summary>
        public void Refresh()
        {
            try
            {
                logger.Info("Systeminformationen auslesen");

                // Both values come from the PlayerConfig settings rather than from the running
                // assembly.
                AppVersion = Config<PlayerConfig>.Settings.SystemInfoSettings.AppVersion;
                AppName = Config<PlayerConfig>.Settings.SystemInfoSettings.AppName;
                
                // Screen.PrimaryScreen gives the primary monitor only, and its bounds are in
                // pixels. Without a display it throws; the sizes then stay and the rest is read.
                try
                {
                    ScreenHeight = Screen.PrimaryScreen.Bounds.Height;
                    logger.Debug("ScreenHeight = {0}", ScreenHeight);

                    ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
                    logger.Debug("ScreenWidth = {0}", ScreenWidth);
                }
                catch (Exception e)
                {
                    logger.Warn(e, "Bildschirm nicht lesbar");
                }


                OsName = OsInformation.GetOsName();
                OsProduct = OsInformation.GetOsProductType();
                // Platform, version string and service pack are all taken from this one
                // OperatingSystem value.
                var os = Environment.OSVersion;
                OsPlatform = os.Platform.ToString();
                OsVersion = os.VersionString;
                OsServicepack = os.ServicePack;
                Is64BitOs = Environment.Is64BitOperatingSystem;
                Is64BitApp = Environment.Is64BitProcess;

                Time = DateTime.Now;
                UtcTime = DateTime.UtcNow;
                HostName = Environment.MachineName;
                UserName = Environment.UserName;
                DomainName = Environment.UserDomainName;
                // Both address values are delegated to the IPManager singleton, so they are only
                // as current as what it returns.
                LocalIpAdress = IPManager.Instance.GetStdIPv4(true);
                IpAdresses = IPManager.Instance.GetIpAdresses();
                CurrentCpuLoad = String.Empty;
                CurrentAvailableRam = String.Empty;
                // Process working set in bytes, kept as a string.
                CurrentRamLoad = GetCurrentUsedRam();
                WorkingDirectory = Environment.CurrentDirectory;
                CommandLineArgs = Environment.CommandLine;
                CpuCount = Environment.ProcessorCount;
                // Despite its name, this uses GetCurrentUsedRamlng, which is system-wide used
                // physical memory, not the process figure above. Dividing by 1000 twice gives
                // decimal megabytes: 8,000,000,000 bytes used becomes "8000", and 1,234,567,890
                // becomes "1234.56789".
                CurrentRamLoadMb = (Convert.ToDouble(GetCurrentUsedRamlng()) / 1000 / 1000).ToString();
                logger.Debug("Systeminformationen wurden ausgelesen");
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        ///   Verfügbarer virtueller Ram in Kb.
        /// </summary>
        public static int GetAvailableVirtualRamlong()
        {
            // WMI reports FreeSpaceInPagingFiles in kilobytes. If GetSingleWmi returns null, the
            // Properties access throws, and the catch below turns that into 0.
            logger.Info("Get Available Virtual ram");

            try
            {
                var result = GetSingleWmi("SELECT * FROM Win32_OperatingSystem").Properties
                    .Cast<PropertyData>()
                    .Where(x => x.Name == "FreeSpaceInPagingFiles")
                    .Select(x => x.Value.ToString())
                    .FirstOrDefault();

                logger.Info("Ausgelesen: {0}", result);
                return result.ToInt();
            }
            catch (Exception e)
            {
                logger.ErrorException("Fehler bei auslesen des virtuallen Rams", e);
                return 0;
            }
        }

        /// <summary>
        /// AvailablePhysicalMemory is an unsigned byte count, cast here to long for callers.
        /// </summary>
        public static long GetAvailableRamlong()
        {
            ComputerInfo info = new ComputerInfo();
            return (long)info.AvailablePhysicalMemory;
        }

        public static string GetCurrentUsedRam()
        {
            // Process.WorkingSet64 is the same figure as Environment.WorkingSet on Windows and is
            // also filled under Mono, where Environment.WorkingSet gives 0.
            return System.Diagnostics.Process.GetCurrentProcess().WorkingSet64.ToString();
        }

        /// <summary>
        /// Computed as total minus available physical memory, both in bytes, so it covers every
        /// process on the machine. With 16,000,000,000 total and 6,000,000,000 available it returns
        /// 10,000,000,000.
        /// </summary>
        public static long GetCurrentUsedRamlng()
        {
            ComputerInfo info = new ComputerInfo();
            return (long)(info.TotalPhysicalMemory - info.AvailablePhysicalMemory);
        }

        public static long GetTotalRamlng()
        {
            ComputerInfo info = new ComputerInfo();
            return (long)info.TotalPhysicalMemory;
        }

        /// <summary>
        /// Returns only the first object of the result, or null when the query matched nothing or
        /// GetWMI failed. In the failure case the Cast on a null collection throws, and that
        /// exception is caught here. The collection is disposed after the first item is taken.
        /// </summary>
        public static ManagementObject GetSingleWmi(string query)
        {
            try
            {
                using (ManagementObjectCollection collection = GetWMI(query))
                {
                    return collection.Cast<ManagementObject>().FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Fehler bei GetSingleWMI", e);
                return null;
            }
        }

        /// <summary>
        /// Runs the query immediately through Get and disposes the searcher before returning the
        /// collection, which the caller owns. Returns null on any error, so callers must check for
        /// null before using the result.
        /// </summary>
        public static ManagementObjectCollection GetWMI(string query)
        {
            try
            {
                var searcher = new ManagementObjectSearcher(new ObjectQuery(query));
                var collections = searcher.Get();
                searcher.Dispose();
                return collections;
            }
            catch (Exception e)
            {
                logger.ErrorException("Fehler bei GetWMI", e);
                return null;
            }
        }


        /// <summary>
        ///   Liefert den maximale virtuellen Ram (in Kb)
        /// </summary>
        public static int GetTotalVirtualRamLong()
        {
            try
            {
                logger.Info("GetTotalVirtualRam");

                // Same path as GetAvailableVirtualRamlong, but reads SizeStoredInPagingFiles,
                // which WMI also reports in kilobytes. A missing WMI object ends in the catch and
                // yields 0.
                var result = GetSingleWmi("SELECT * FROM Win32_OperatingSystem").Properties
                    .Cast<PropertyData>()
                    .Where(x => x.Name == "SizeStoredInPagingFiles")
                    .Select(x => x.Value.ToString())
                    .FirstOrDefault();

                logger.Info("Ausgelesen = {0}", result);
                return result.ToInt();
            }
            catch (Exception e)
            {
                logger.ErrorException("Fehler beim auslesen des Maximalen virtuellen speichers", e);
                return 0;
            }
        }

        #endregion
    }
}
