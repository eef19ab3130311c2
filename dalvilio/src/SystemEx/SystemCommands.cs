using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace dalvilio.SystemEx
{
    /// <summary>
    /// Process, power and desktop commands. A process name may be given with or without ".exe".
    /// A managed program run by Mono is named "mono" by the system, so a process also matches
    /// when Mono runs "name.exe" (read from /proc/&lt;pid&gt;/cmdline). The program's own process
    /// is never matched.
    /// </summary>
    public static class SystemCommands
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #region Prozesse
        /// <summary>
        /// The running processes of the program name, without the current process.
        /// </summary>
        private static List<Process> GetProcesses(string name)
        {
            // Also drops a folder: "C:\app\Player.exe" gives "Player".
            string plain = StripExe(name);
            // The own id is skipped, so the kill methods never end the calling process.
            int own = Process.GetCurrentProcess().Id;
            var result = new List<Process>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.Id == own) continue;
                    // Where /proc does not exist, as on Windows, IsMonoRunning gives false and
                    // only the process name counts.
                    if (string.Equals(process.ProcessName, plain, StringComparison.OrdinalIgnoreCase) || IsMonoRunning(process.Id, plain))
                        result.Add(process);
                }
                catch (Exception)
                {
                    // The process ended while it was looked at.
                }
            }
            return result;
        }

        public static bool CheckProcessRunning(string name)
        {
            return GetProcesses(name).Count > 0;
        }

        public static void KillProcess(string name)
        {
            foreach (Process process in GetProcesses(name))
            {
                try
                {
                    ClassLogger.Warn("Beende Prozess {0} ({1})", name, process.Id);
                    process.Kill();
                    // Waits at most 10 s. A process still running after that is left without an
                    // error.
                    process.WaitForExit(10000);
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex, "Prozess {0} konnte nicht beendet werden", name);
                }
            }
        }

        /// <summary>
        /// Ends the other copies of the current program.
        /// </summary>
        public static void KillMyOldProcesses()
        {
            KillMyOldProcesses(GetOwnName());
        }

        /// <summary>
        /// Ends the copies of name except the current process and the process keepId (-1 none);
        /// with waitForExit each is waited for until it has ended.
        /// </summary>
        public static void KillMyOldProcesses(string name, int keepId = -1, bool waitForExit = false)
        {
            // The default keepId -1 matches no real process id.
            foreach (Process process in GetProcesses(name).Where(p => p.Id != keepId))
            {
                try
                {
                    ClassLogger.Warn("Beende alten Prozess {0} ({1})", name, process.Id);
                    process.Kill();
                    // Waits without a time limit.
                    if (waitForExit) process.WaitForExit();
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex, "Alter Prozess {0} konnte nicht beendet werden", name);
                }
            }
        }

        public static Process StartProcess(string exe, string args)
        {
            ClassLogger.Info("Starte {0} {1}", exe, args);
            // Without shell execute, exe must be a program, not a document. A null args becomes
            // empty.
            return Process.Start(new ProcessStartInfo(exe, args ?? string.Empty) { UseShellExecute = false });
        }

        /// <summary>
        /// The working set in bytes of all processes of name.
        /// </summary>
        public static long GetProcessMemory(string name)
        {
            // A process whose value cannot be read counts 0. Example: 100 MB and 50 MB give
            // 157286400 bytes.
            return GetProcesses(name).Sum(p => { try { return p.WorkingSet64; } catch (Exception) { return 0L; } });
        }

        public static List<DateTime> GetProcessStartTime(string name)
        {
            var result = new List<DateTime>();
            foreach (Process process in GetProcesses(name))
            {
                try
                {
                    result.Add(process.StartTime);
                }
                catch (Exception ex)
                {
                    ClassLogger.Warn(ex, "Startzeit von {0} nicht lesbar", name);
                }
            }
            return result;
        }

        /// <summary>
        /// Logs memory, threads, handles and run time of the processes of name (empty: the
        /// current process) at level.
        /// </summary>
        public static void DebugProcess(string name, LogLevel level)
        {
            IEnumerable<Process> processes = string.IsNullOrEmpty(name) ? new[] { Process.GetCurrentProcess() } : GetProcesses(name).AsEnumerable();
            foreach (Process process in processes)
            {
                try
                {
                    // Refresh makes the values current instead of the ones cached in the Process
                    // object.
                    process.Refresh();
                    // Integer division truncates: 1572864 bytes show as 1 MB.
                    ClassLogger.Log(level, "Prozess {0} ({1}): WorkingSet {2} MB, Private {3} MB, Threads {4}, Handles {5}, Start {6}, CPU {7}",
                        process.ProcessName, process.Id, process.WorkingSet64 / 1024 / 1024, process.PrivateMemorySize64 / 1024 / 1024,
                        process.Threads.Count, process.HandleCount, process.StartTime, process.TotalProcessorTime);
                }
                catch (Exception ex)
                {
                    ClassLogger.Warn(ex, "Prozess {0} nicht lesbar", name);
                }
            }
        }

        private static string StripExe(string name)
        {
            name = Path.GetFileName(name ?? string.Empty);
            // Only a trailing ".exe" in any case is removed: "App.EXE" gives "App",
            // "app.exe.config" stays as it is.
            return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
        }

        private static string GetOwnName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            // GetEntryAssembly is null when called from unmanaged code; the process name is used
            // then.
            return entry != null ? Path.GetFileNameWithoutExtension(entry.Location) : Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>
        /// True when the process is Mono running name.exe: the first argument after mono's own
        /// options in /proc/pid/cmdline.
        /// </summary>
        private static bool IsMonoRunning(int pid, string name)
        {
            string cmdline = "/proc/" + pid + "/cmdline";
            if (!System.IO.File.Exists(cmdline)) return false;
            // cmdline separates the arguments with NUL; empty entries are dropped.
            string[] args = System.IO.File.ReadAllText(cmdline).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length < 2 || !Path.GetFileName(args[0]).StartsWith("mono", StringComparison.OrdinalIgnoreCase)) return false;
            // Mono's options start with "-". Example: "mono\0--debug\0/opt/p/Player.exe\0" gives
            // "Player.exe".
            string program = args.Skip(1).FirstOrDefault(a => !a.StartsWith("-"));
            return program != null && string.Equals(Path.GetFileName(program), name + ".exe", StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Computer
        public static void ShutDownComputer()
        {
            ClassLogger.Warn("Computer wird heruntergefahren");
            // /s shuts down, /f closes programs without asking, /t 0 sets no delay.
            Process.Start(new ProcessStartInfo("shutdown", "/s /f /t 0") { CreateNoWindow = true, UseShellExecute = false });
        }

        public static void RebootComputer()
        {
            ClassLogger.Warn("Computer wird neu gestartet");
            // /r restarts instead of shutting down.
            Process.Start(new ProcessStartInfo("shutdown", "/r /f /t 0") { CreateNoWindow = true, UseShellExecute = false });
        }
        #endregion

        #region Desktop
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;
        private const uint SPI_SETSCREENSAVEACTIVE = 0x0011;
        private const uint SPIF_SENDWININICHANGE = 0x02;

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowText);

        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hwnd, int command);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        public static void HideMouse()
        {
            Mouse.HideMouse();
        }

        public static void ShowMouse()
        {
            Mouse.MouseVisible(true);
        }

        public static void HideStartMenu()
        {
            StartButton.Hide();
        }

        public static void ShowStartMenu()
        {
            StartButton.Show();
        }

        public static void HideTaskbar()
        {
            SetTaskbar(SW_HIDE);
        }

        public static void ShowTaskbar()
        {
            SetTaskbar(SW_SHOW);
        }

        private static void SetTaskbar(int command)
        {
            try
            {
                IntPtr taskbar = FindWindow("Shell_TrayWnd", "");
                // No taskbar window found: nothing happens.
                if (taskbar != IntPtr.Zero) ShowWindow(taskbar, command);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Taskleiste nicht erreichbar");
            }
        }

        public static void SetScreensaver(bool active)
        {
            try
            {
                // uiParam 1 turns the screensaver on, 0 turns it off. SPIF_SENDWININICHANGE tells
                // running programs of the change.
                SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, active ? 1u : 0u, IntPtr.Zero, SPIF_SENDWININICHANGE);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Bildschirmschoner nicht erreichbar");
            }
        }
        #endregion
    }
}
