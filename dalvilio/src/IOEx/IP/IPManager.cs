using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace dalvilio.IOEx.IP
{
    /// <summary>
    /// The machine's addresses from its network interfaces.
    /// </summary>
    public class IPManager
    {
        #region Singleton
        private static volatile IPManager _instance;
        private static readonly object SyncRoot = new object();

        private IPManager()
        {
        }

        public static IPManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new IPManager();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Every address of every interface that is up, with the interface's MAC.
        /// </summary>
        public List<SerializableIpAdress> GetIpAdresses()
        {
            var result = new List<SerializableIpAdress>();
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up))
                {
                    string mac = Mac(nic);
                    foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                    {
                        result.Add(new SerializableIpAdress { Adress = address.Address.ToString(), MacAdress = mac });
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "IP-Adressen konnten nicht gelesen werden");
            }
            return result;
        }

        /// <summary>
        /// The first IPv4 address of an interface that is up; with withoutLoopback the loopback
        /// interface is skipped. Null when there is none.
        /// </summary>
        public SerializableIpAdress GetStdIPv4(bool withoutLoopback)
        {
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback))
                {
                    if (withoutLoopback && nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    var address = nic.GetIPProperties().UnicastAddresses
                        .Select(a => a.Address)
                        .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && (!withoutLoopback || !System.Net.IPAddress.IsLoopback(a)));
                    if (address == null) continue;
                    return new SerializableIpAdress { Adress = address.ToString(), MacAdress = Mac(nic) };
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "IPv4-Adresse konnte nicht gelesen werden");
            }
            return null;
        }

        private static string Mac(NetworkInterface nic)
        {
            return string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }
    }
}
