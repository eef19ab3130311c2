/*
 * Tests whether a host answers ICMP pings. The check is skipped when a proxy is given, and the
 * host then counts as reachable. PingNetwork calls TryPing up to three times and stops at the
 * first success. TryPing pings the URI's host with a 32-byte payload and a 100 ms timeout, and
 * reports any failure as an unsuccessful reply.
 */
using NLog;
using System;
using System.Net.NetworkInformation;
using System.Text;

namespace dalvilio.IOEx.Network {

    public class PingCheck {

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public class PingReply {

            public bool Success { get; set; }

            private TimeSpan _pingTime = TimeSpan.FromMilliseconds(0);

            public PingReply() {
                Success = false;
            }

            public TimeSpan PingTime {
                get { return _pingTime; }
                set { _pingTime = value; }
            }
        }

        /// <summary>
        /// Returns true at once for a non-null proxy, without sending any ping.
        /// </summary>
        public static bool PingNetwork(string hostNameOrAddress, System.Net.IWebProxy proxy) {
            if (proxy != null) {
                return true;
            }

            logger.Info("Ping auf {0}", hostNameOrAddress);
            var r = TryPing(hostNameOrAddress);
            if (!r.Success) {
                logger.Info("2. Versuch Ping");
                r = TryPing(hostNameOrAddress);
            }
            if (!r.Success) {
                logger.Info("3. Versuch Ping");
                r = TryPing(hostNameOrAddress);
            }

            logger.Info("Ping Success = {0}", r.Success);
            return r.Success;
        }

        public static PingReply TryPing(string hostNameOrAddress) {

            var reply = new PingReply { Success = false };

            // The argument must be an absolute URI; a bare host name makes this constructor throw,
            // outside the try below.
            var uri = new Uri(hostNameOrAddress);

            var host = uri.Host;

            using (Ping p = new Ping()) {
                var data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                var bytes = Encoding.ASCII.GetBytes(data);
                int timeout = 100;
                try {
                    // Exceptions from Send are swallowed below, so the reply stays unsuccessful.
                    var pingReply = p.Send(host, timeout, bytes);
                    if ((pingReply != null) && (pingReply.Status == IPStatus.Success)) {
                        reply = new PingReply { PingTime = TimeSpan.FromMilliseconds(pingReply.RoundtripTime), Success = true };
                    }
                } catch (Exception) {
                }
            }

            return reply;
        }
    }
}
