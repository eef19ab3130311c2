using dalvilio.Settings.Configuration;
using NLog;
using System;
using System.Net;

namespace dalvilio.IOEx.IP
{
    /// <summary>
    /// The proxy the player uses for the service and the downloads. Local addresses always go
    /// direct.
    /// </summary>
    public class ProxyManager
    {
        #region Singleton
        private static volatile ProxyManager _instance;
        private static readonly object SyncRoot = new object();

        private ProxyManager()
        {
            Load();
        }

        public static ProxyManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ProxyManager();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        private static ProxyConfig Settings
        {
            get { return Config<ProxyConfig>.Settings; }
        }

        #region Properties
        public bool UseProxy { get { return Settings.UseProxy; } set { Settings.UseProxy = value; } }
        public string Server { get { return Settings.Server; } set { Settings.Server = value; } }
        public int Port { get { return Settings.Port; } set { Settings.Port = value; } }
        public string UserName { get { return Settings.UserName; } set { Settings.UserName = value; } }
        public string Password { get { return Settings.Password; } set { Settings.Password = value; } }
        public string Domain { get { return Settings.Domain; } set { Settings.Domain = value; } }
        #endregion

        public void Load()
        {
            try
            {
                Settings.Load();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Proxyeinstellungen konnten nicht geladen werden");
            }
        }

        public void Save()
        {
            try
            {
                Settings.Save();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Proxyeinstellungen konnten nicht gespeichert werden");
            }
        }

        /// <summary>
        /// True when a proxy is switched on and named.
        /// </summary>
        public bool CheckIfProxyMustUse()
        {
            return UseProxy && !string.IsNullOrEmpty(Server);
        }

        /// <summary>
        /// The configured proxy with its credentials when a user is given; null without a server.
        /// </summary>
        public IWebProxy GetProxy()
        {
            if (string.IsNullOrEmpty(Server)) return null;
            var proxy = new WebProxy(Server, Port) { BypassProxyOnLocal = true };
            if (!string.IsNullOrEmpty(UserName))
                proxy.Credentials = new NetworkCredential(UserName, Password, Domain);
            return proxy;
        }

        /// <summary>
        /// Makes the configured proxy the default for all web requests, or the system's proxy
        /// when none must be used.
        /// </summary>
        public void SetDefaultProxy()
        {
            try
            {
                WebRequest.DefaultWebProxy = CheckIfProxyMustUse() ? GetProxy() : WebRequest.GetSystemWebProxy();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Standardproxy konnte nicht gesetzt werden");
            }
        }

        public bool UseProxyForUri(Uri uri)
        {
            if (!CheckIfProxyMustUse()) return false;
            IWebProxy proxy = GetProxy();
            return proxy != null && !uri.IsLoopback && !proxy.IsBypassed(uri);
        }
    }
}
