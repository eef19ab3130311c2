using System;
using System.Runtime.InteropServices;
using NLog;

namespace dalvilio.Player.Datamanagement
{
    /// <summary>
    /// Sets the system clock (UTC) through Win32 SetSystemTime; the process needs the right to
    /// change the time.
    /// </summary>
    public static class SystemTime
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetSystemTime(ref SYSTEMTIME time);

        public static void SetTime(ushort day, ushort month, ushort year, ushort hour, ushort minute, ushort second)
        {
            try
            {
                var time = new SYSTEMTIME { wDay = day, wMonth = month, wYear = year, wHour = hour, wMinute = minute, wSecond = second };
                if (!SetSystemTime(ref time))
                {
                    ClassLogger.Warn("Systemzeit konnte nicht gesetzt werden: {0}", Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Systemzeit konnte nicht gesetzt werden.");
            }
        }
    }
}
