using System;

namespace dalvilio.SystemEx
{
    /// <summary>
    /// Describes one supervised process. Name identifies it for the running, kill and memory
    /// queries, and Executable with Args starts it.
    /// </summary>
    public class CheckProgrammProgrammInfo
    {
        /// <summary>
        /// Name des Programms, wird mit der PID gleichgesetzt
        /// </summary>
        public string Name
        { get { return _Name; } set { _Name = value; }
        }
        private string _Name = string.Empty;

        /// <summary>
        /// Genauer Pfad zur Ausführbaren Datei
        /// </summary>
        public string Executable
        { get { return _Executable; } set { _Executable = value; }
        }
        private string _Executable = string.Empty;
        /// <summary>
        /// Zusätzliche Kommandozeilenargumente für die Anwendung <para />
        /// </summary>
        public string Args
        { get { return _Args; } set { _Args = value; }
        }
        private string _Args = string.Empty;

        /// <summary>
        /// Wie soll der Task gehandelt werden <para />
        ///  - Kill : Prozess killen wenn er läuft <para />
        ///  - Restart : Wenn läuft Prozess killen und Process starten <para />
        ///  - Start : Programm starten wenn es noch nicht läuft
        /// </summary>
        public EHandleMode HandleMode
        { get { return _HandleMode; } set { _HandleMode = value; }
        }
        /// <summary>
        /// With the default Restart, CheckForHandling always returns true, so the program is killed
        /// and started again on every tick.
        /// </summary>
        EHandleMode _HandleMode = EHandleMode.Restart;

        /// <summary>
        /// Maximal RAM in MB die der Process haben darf, ansonsten wird Kill ausgeführt <para />
        /// Standardwert 0 : Keine Größenprüfung.
        /// </summary>
        public long MaxSizeinMB { get; set; }

        /// <summary>
        /// Aktuelle größe des Rams in MB
        /// </summary>
        public long ActualRamSizeMb
        {
            get
            {
                // A process that is not running, or a failed read, yields 0, so neither can exceed
                // MaxSizeinMB.
                if(!IsRunning())
                    return 0;

                try
                {
                    logger.Info("Auslesen der größe");

                    var processMemory = SystemCommands.GetProcessMemory(Name);

                    // Both divisions truncate. Example: 157286400 becomes 150.
                    processMemory = processMemory/1024/1024;

                    logger.Info("Auslastung = {0}", processMemory);
                    return processMemory;
                }
                catch (Exception exception)
                {
                    logger.ErrorException("Fehler bei Ram auslesen", exception);
                    return 0;
                }
            }
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public CheckProgrammProgrammInfo()
        {
            // A value of 0 turns the memory limit off.
            MaxSizeinMB = 0;
        }

        /// <summary>
        /// Prüft ob der Process läuft
        /// </summary>
        /// <returns></returns>
        public bool IsRunning()
        {
            // Unlike Kill and Start, this rethrows after logging. In CheckForHandling and Handle
            // the exception ends in their catch, which returns false.
            try
            {
                logger.Info("Prüfung ob Programm läuft");
                var running = SystemCommands.CheckProcessRunning(Name);
                logger.Info("Programm {0} läuft : {1}", Name, running);

                return running;
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei IsStarted", exception);
                throw;
            }
        }

        public void Kill()
        {
            try
            {
                logger.Warn("Versuchen Prozess zu beenden");
                SystemCommands.KillProcess(Name);
                logger.Info("Kill beendet");
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei Kill" , exception);
            }
        }

        public void Start()
        {
            try
            {
                logger.Warn("Programm starten : {0} {1}", Executable, Args);
                SystemCommands.StartProcess(Executable, Args);
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei Start", exception);
            }
        }

        /// <summary>
        /// Returns true when the memory limit is exceeded, whatever the mode. Otherwise Kill
        /// returns true while running, Restart always, and Start while not running. Any exception
        /// returns false. The start times are only logged.
        /// </summary>
        public bool CheckForHandling()
        {
            try
            {
                logger.Info("Startzeit auslesen");
                foreach (var processStartTime in SystemCommands.GetProcessStartTime(Name))
                {
                    logger.Info("Startzeit für {0} = {1}", Name, processStartTime.ToLongTimeString());
                    logger.Info("Laufzeit für {0} = {1}", Name, (DateTime.Now - processStartTime));
                }
                
                logger.Info("Check Programm {0}", Name);

                // Prüfen ob RAM größer als MaxSize ist
                if (MaxSizeinMB > 0)
                {
                    if (ActualRamSizeMb > MaxSizeinMB)
                    {
                        // ActualRamSizeMb is read again for the message, so the logged value may
                        // differ from the one compared.
                        logger.Warn("ActualRamSize {0} > MaxSize {1}", ActualRamSizeMb, MaxSizeinMB);
                        return true;
                    }
                }

                switch (HandleMode)
                {
                    case EHandleMode.Kill:
                        if (IsRunning())
                            return true;
                        return false;
                    case EHandleMode.Restart:
                        return true;
                    case EHandleMode.Start:
                        if (!IsRunning())
                            return true;
                        return false;
                    default:
                        return false;
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei CheckForHandling", exception);
                return false;
            }
        }

        /// <summary>
        /// Acts by HandleMode. In Start mode a running process over the memory limit is killed;
        /// the next check starts it again. Returns true when a kill or start was issued.
        /// </summary>
        public bool Handle()
        {
            try
            {
                logger.Info("Handle Programm {0}", Name);
                switch (HandleMode)
                {
                    case EHandleMode.Kill:
                        if (IsRunning())
                        {
                            Kill();
                            return true;
                        }
                        return false;
                    case EHandleMode.Restart:
                        // Kill logs and swallows its own errors, so Start runs even if the old
                        // process is still alive.
                        if (IsRunning())
                            Kill();
                        Start();
                        return true;
                    case EHandleMode.Start:
                        if (!IsRunning())
                        {
                            Start();
                            return true;
                        }
                        if (MaxSizeinMB > 0 && ActualRamSizeMb > MaxSizeinMB)
                        {
                            Kill();
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei CheckProgramm" , exception);
                return false;
            }
        }
    }
}
