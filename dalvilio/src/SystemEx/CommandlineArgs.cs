using System;
using System.Collections.Generic;

namespace dalvilio.SystemEx
{
    /// <summary>
    /// Program arguments in the form key=value (e.g. "delay=10 processname=dalvilio.Player.Starter").
    /// Setting Arguments (as from Environment.GetCommandLineArgs, argv[0] being the program)
    /// fills ArgsDic; keys ignore case, an argument without '=' gets an empty value, a repeated
    /// key keeps its last value.
    /// </summary>
    public class CommandlineArgs
    {
        #region Singleton
        private static volatile CommandlineArgs _instance;
        private static readonly object SyncRoot = new object();

        private CommandlineArgs()
        {
        }

        public static CommandlineArgs Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CommandlineArgs();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        private string[] _arguments = new string[0];

        public Dictionary<string, string> ArgsDic { get; private set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string[] Arguments
        {
            get { return _arguments; }
            set
            {
                _arguments = value ?? new string[0];
                var dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < _arguments.Length; i++)
                {
                    string arg = _arguments[i];
                    if (string.IsNullOrWhiteSpace(arg)) continue;
                    int pos = arg.IndexOf('=');
                    string key = (pos < 0 ? arg : arg.Substring(0, pos)).Trim();
                    if (key.Length == 0) continue;
                    dic[key] = pos < 0 ? string.Empty : arg.Substring(pos + 1).Trim();
                }
                ArgsDic = dic;
            }
        }
    }
}
