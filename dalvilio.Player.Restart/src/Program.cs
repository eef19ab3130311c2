using dalvilio.Extensions;
using dalvilio.SystemEx;
using dalvilio.SystemEx.Processes;
using NLog;
using System;
using System.Threading;

namespace dalvilio.Player.Restart {
    internal class Program {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        private static void SetCommandLine() {
            CommandlineArgs.Instance.Arguments = Environment.GetCommandLineArgs();
            if (!CommandlineArgs.Instance.ArgsDic.ContainsKey("delay")) {
                ClassLogger.Info($"no delay given");
                CommandlineArgs.Instance.ArgsDic.Add("delay", "30");
            }
            if (!CommandlineArgs.Instance.ArgsDic.ContainsKey("processname")) {
                ClassLogger.Info($"no processname given");
                CommandlineArgs.Instance.ArgsDic.Add("processname", "dalvilio.Player.Starter");
            }
            if (!CommandlineArgs.Instance.ArgsDic.ContainsKey("processpath")) {
                ClassLogger.Info($"no processpath given");
                CommandlineArgs.Instance.ArgsDic.Add("processpath", "dalvilio.Player.Starter.exe");
            }
            if (!CommandlineArgs.Instance.ArgsDic.ContainsKey("startmode")) {
                ClassLogger.Info($"startmode not given");
                CommandlineArgs.Instance.ArgsDic.Add("startmode", "instant");
            }
        }
        private static void Main(string[] args) {
            try {
                Thread.CurrentThread.Name = "DSB2.Restart.Main";

                NlogUtil.SetNlog();
                SystemCommands.KillMyOldProcesses();
                
                // Relative paths such as the default processpath resolve against the current
                // directory, so it is pinned to the executable's folder before any process is
                // started.
                Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                SetCommandLine();

                // The value is read as seconds; the default "30" gives a 30 second delay. The same
                // span is also the wait between checks in both wait methods.
                TimeSpan delay = TimeSpan.FromSeconds(CommandlineArgs.Instance.ArgsDic["delay"].ToDouble());
                string processname = CommandlineArgs.Instance.ArgsDic["processname"];
                string processpath = CommandlineArgs.Instance.ArgsDic["processpath"];
                string startmode = CommandlineArgs.Instance.ArgsDic["startmode"];

                ClassLogger.Warn($"Start Restart Player");
                WaitUntilEnd(processname, delay);

                ClassLogger.Warn("kill remaining processes : {0}", processname);
                SystemCommands.KillProcess(processname);

                ClassLogger.Warn("start new process : {0}", processpath);
                // Only the exact value "delay" holds back the start; "instant" or any other value
                // starts at once.
                if (startmode == "delay") {
                    ClassLogger.Warn("Delay : {0}", delay);
                    DateTime delaydate = DateTime.Now;
                    // Busy wait polled every 200 ms, so the actual pause can run up to about 200
                    // ms past the delay.
                    while (true) {
                        if (DateTime.Now - delaydate >= delay) {
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }
                WaitUntilStart(processname, delay, processpath);


                // Keeps Main, and with it the process, alive until the one-shot check below has
                // finished.
                AutoResetEvent autoreset = new AutoResetEvent(false);

                ClassLogger.Warn($"Checktimer 1 Minute");
                // The due time is 60000 ms and the period is Timeout.Infinite, so the callback
                // runs exactly once.
                Timer checktimer = new Timer(state => {
                    ClassLogger.Warn($"Timer Check Start");
                    WaitUntilStart(processname, delay, processpath);
                    // Set is reached even when WaitUntilStart fails, because that method catches
                    // its own exceptions and returns false.
                    autoreset.Set();
                }, null, TimeSpan.FromMinutes(1).TotalMilliseconds.ToInt(), Timeout.Infinite);

                autoreset.WaitOne();

                checktimer.Dispose();
                ClassLogger.Warn($"close restart");
            }
            catch (Exception ex) {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so the caller goes on to kill and restart regardless.
        /// </summary>
        private static void WaitUntilEnd(string processname, TimeSpan delay) {
            try {
                ClassLogger.Info($"wait for process to end}}");
                int count = 1;
                while (SystemCommands.CheckProcessRunning(processname) && count <= 5) {
                    ClassLogger.Warn($"process still running. wait for delay");
                    DateTime timestamp = DateTime.Now;
                    while (true) {
                        if (DateTime.Now - timestamp > delay) {
                            break;
                        }

                        Thread.Sleep(20);
                    }
                    count++;
                    ClassLogger.Info($"next check");
                }
                ClassLogger.Info($"wait done");
            }
            catch (Exception ex) {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Returns true only once the process is seen running, and false if an exception occurs.
        /// While the process stays absent, this method keeps looping and never gives up.
        /// </summary>
        private static bool WaitUntilStart(string processname, TimeSpan delay, string processpath) {
            try {
                ClassLogger.Info($"wait for process to start}}");
                int count = 0;
                while (!SystemCommands.CheckProcessRunning(processname)) {
                    ClassLogger.Warn($"process not running. wait for delay");
                    ClassLogger.Warn($"starting");
                    // A start is issued on every pass. Each pass then waits a full delay before
                    // the running check is made again.
                    System.Diagnostics.Process.Start(processpath);

                    DateTime timestamp = DateTime.Now;
                    while (true) {
                        if (DateTime.Now - timestamp > delay) {
                            break;
                        }

                        Thread.Sleep(20);
                    }
                    count++;
                    if (count > 5) {
                        ClassLogger.Warn($"Process still not started. New try");
                        System.Diagnostics.Process.Start(processpath);
                        count = 0;
                    }
                }
                ClassLogger.Info($"wait done");
                return true;
            }
            catch (Exception ex) {
                ClassLogger.Warn(ex);
                return false;
                
            }
        }
    }
}
