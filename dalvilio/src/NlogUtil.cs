using dalvilio.Extern.Objects;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;

namespace dalvilio
{
    /// <summary>
    /// Sets up NLog for a program: the NLog.config beside the executable when there is one,
    /// otherwise a console target and a daily file under LogRoot. NlogTargetConsole is registered
    /// so configs can name it, and the default setup feeds it, which passes log lines to the
    /// console windows.
    /// </summary>
    public static class NlogUtil
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public static void SetNlog()
        {
            try
            {
                ConfigurationItemFactory.Default.Targets.RegisterDefinition("NlogTargetConsole", typeof(NlogTargetConsole));
                string exeDir = AppDomain.CurrentDomain.BaseDirectory;
                string configFile = Path.Combine(exeDir, "NLog.config");
                if (System.IO.File.Exists(configFile))
                {
                    LogManager.Configuration = new XmlLoggingConfiguration(configFile);
                    return;
                }
                var config = new LoggingConfiguration();
                string exeName = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly()?.Location ?? "dalvilio");
                string logRoot = Settings.Configuration.Config<Settings.Configuration.PlayerConfig>.Settings.PlayerSettings.LogRoot;
                var console = new ConsoleTarget("console") { Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}" };
                var file = new FileTarget("file")
                {
                    FileName = Path.Combine(logRoot, exeName + "_${shortdate}.log"),
                    Layout = "${longdate} ${level:uppercase=true} ${threadname} ${logger} ${message} ${exception:format=tostring}"
                };
                var gui = new NlogTargetConsole { Name = "gui" };
                config.AddTarget(console);
                config.AddTarget(file);
                config.AddTarget(gui);
                config.AddRule(LogLevel.Info, LogLevel.Fatal, console);
                config.AddRule(LogLevel.Info, LogLevel.Fatal, file);
                config.AddRule(LogLevel.Info, LogLevel.Fatal, gui);
                LogManager.Configuration = config;
            }
            catch (Exception ex)
            {
                Console.WriteLine("NLog konnte nicht eingerichtet werden: " + ex);
            }
        }

        /// <summary>
        /// With use set, every rule logs from level on (0 Trace … 5 Fatal, 6 Off); without it
        /// the levels stay as configured.
        /// </summary>
        public static void ConfigLogLevel(bool use, int level)
        {
            try
            {
                if (!use || LogManager.Configuration == null) return;
                LogLevel minLevel = LogLevel.FromOrdinal(Math.Max(0, Math.Min(level, LogLevel.Off.Ordinal)));
                foreach (LoggingRule rule in LogManager.Configuration.LoggingRules)
                {
                    foreach (LogLevel lvl in LogLevel.AllLoggingLevels)
                    {
                        if (lvl >= minLevel) rule.EnableLoggingForLevel(lvl);
                        else rule.DisableLoggingForLevel(lvl);
                    }
                }
                LogManager.ReconfigExistingLoggers();
                ClassLogger.Info("Loglevel gesetzt auf {0}", minLevel);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
    }
}
