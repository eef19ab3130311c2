using System;
using System.Threading;
using dalvilio.Extern.Communication;
using Xunit;

namespace dalvilio.Tests
{
    public class HealthCheckTests
    {
        [Fact]
        public void ClientSeesServiceAndRunsFailedActionAfterMaxFailCountMisses()
        {
            // A fresh name per run keeps parallel tests and leftovers of earlier runs off this
            // check.
            var name = "dt." + Guid.NewGuid().ToString("N").Substring(0, 8);
            var service = new HealthCheck(name, 0.5);
            var client = new HealthCheck(name) { MaxFailCount = 3 };
            var positive = new AutoResetEvent(false);
            var failed = new ManualResetEventSlim();
            var countAtFailure = -1;
            client.PositiveHealthCheck += (sender, args) => positive.Set();
            client.FailedAction = () =>
            {
                // The action may run again on later misses; only the count at the first failure is
                // kept.
                if (!failed.IsSet) countAtFailure = client.FailedCheckCount;
                failed.Set();
            };
            try
            {
                service.StartService();
                client.ConnectClient();
                Assert.True(positive.WaitOne(5000));
                // The first wait consumed the signal, so a second one proves the checks repeat.
                Assert.True(positive.WaitOne(3000), "the service keeps pinging");
                Assert.True(client.IsClientConnected());
                Assert.False(failed.IsSet, "no failure while the service runs");

                service.StopService();
                Assert.True(failed.Wait(8000), "failed after the service stopped");
                // Three misses are tolerated and the failure comes on the fourth: MaxFailCount + 1
                // = 4.
                Assert.Equal(client.MaxFailCount + 1, countAtFailure);

                // a restarted service is found again and the misses start over
                service = new HealthCheck(name, 0.5);
                service.StartService();
                // Drops any signal left from before the stop.
                positive.Reset();
                Assert.True(positive.WaitOne(5000), "reconnected");
                // A positive check starts the miss count over.
                Assert.True(client.FailedCheckCount <= client.MaxFailCount);
            }
            finally
            {
                // Runs even after a failed assert, so no client or service outlives the test.
                client.DisconnectClient();
                service.StopService();
            }
        }

        [Fact]
        public void ClientWithoutServiceFailsAndLeavesNoOldClientBehind()
        {
            var name = "dt." + Guid.NewGuid().ToString("N").Substring(0, 8);
            var client = new HealthCheck(name, 0.2) { MaxFailCount = 1 };
            var service = new HealthCheck(name, 0.5);
            var failed = new ManualResetEventSlim();
            var positive = new ManualResetEventSlim();
            client.FailedAction = failed.Set;
            client.PositiveHealthCheck += (sender, args) => positive.Set();
            try
            {
                client.ConnectClient();
                // Connecting twice on purpose: the second call must not leave the first client
                // running.
                client.ConnectClient();
                Assert.True(failed.Wait(3000), "failed although the service never answered");

                // after DisconnectClient no client of this check may find the service
                client.DisconnectClient();
                service.StartService();
                Assert.False(positive.Wait(2000));
            }
            finally
            {
                // The client is already disconnected here, so a second DisconnectClient must be
                // tolerated.
                client.DisconnectClient();
                service.StopService();
            }
        }
    }
}
