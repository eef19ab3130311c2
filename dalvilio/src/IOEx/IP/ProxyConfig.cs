using dalvilio.Settings.Configuration;

namespace dalvilio.IOEx.IP
{
    /// <summary>
    /// The proxy settings, kept like the other configs (ProxyConfig.xml).
    /// </summary>
    public class ProxyConfig : Config<ProxyConfig>
    {
        public bool UseProxy = false;
        public string Server = string.Empty;
        public int Port = 8080;
        public string UserName = string.Empty;
        public string Password = string.Empty;
        public string Domain = string.Empty;

        public ProxyConfig()
        {
            Configname = "ProxyConfig";
        }
    }
}
