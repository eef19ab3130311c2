using System;
using System.Linq;
using System.Management;

namespace dalvilio.SystemEx
{
    public static class OsInformation
    {
        /// <summary>
        /// "Windows XP", "Windows 7", … from the Windows version; other systems give the version
        /// string.
        /// </summary>
        public static string GetOsName()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT) return os.VersionString;
            Version v = os.Version;
            if (v.Major == 5 && v.Minor == 0) return "Windows 2000";
            if (v.Major == 5) return "Windows XP";
            if (v.Major == 6 && v.Minor == 0) return "Windows Vista";
            if (v.Major == 6 && v.Minor == 1) return "Windows 7";
            if (v.Major == 6 && v.Minor == 2) return "Windows 8";
            if (v.Major == 6 && v.Minor == 3) return "Windows 8.1";
            if (v.Major == 10) return "Windows 10";
            return os.VersionString;
        }

        /// <summary>
        /// Workstation, Domain Controller or Server (WMI ProductType) on Windows; the platform
        /// name elsewhere; empty when WMI gives nothing.
        /// </summary>
        public static string GetOsProductType()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return Environment.OSVersion.Platform.ToString();
            ManagementObject os = SystemInfo.GetSingleWmi("SELECT ProductType FROM Win32_OperatingSystem");
            if (os == null) return string.Empty;
            switch (Convert.ToInt32(os["ProductType"]))
            {
                case 1: return "Workstation";
                case 2: return "Domain Controller";
                case 3: return "Server";
                default: return string.Empty;
            }
        }
    }
}
