/*
 * Runs the DDCP service host and its WCF client against one simulated device and checks each
 * request by the reply event the client raises or by the device's own state. The fixture starts
 * the device, opens the host and creates the client last. All tests of the class share these three
 * objects, so a test reads any device state it relies on before acting rather than assuming
 * starting values. Receive subscribes to one client event, sends, and waits, giving null when no
 * reply comes in time.
 */
using System;
using System.Configuration;
using System.Net;
using System.ServiceModel;
using System.Threading;
using DdcpDevice;
using GalleTec.Protocols.Ddcp;
using GalleTec.Utility.Core;
using ObroRio.DdcpService.Client;
using ObroRio.DdcpService.Common;
using ObroRio.DdcpService.Core;
using Xunit;

namespace EasyAccess.Tests.Ddcp
{
    /// <summary>
    /// The DDCP service host and its client on loopback, with one simulated device on 127.0.0.1, as
    /// the settings in the test project's App.config point them.
    /// </summary>
    public sealed class DdcpServiceFixture : IDisposable
    {
        public DdcpServiceFixture()
        {
            // int.Parse throws if the DdcpPort setting is missing or not a number, so the fixture
            // fails before anything starts.
            var port = int.Parse(ConfigurationManager.AppSettings["DdcpPort"]);
            // The device listens on loopback at that port with the address, serial number and
            // version the information test expects back.
            Device = new SimulatedDevice(new IPEndPoint(IPAddress.Loopback, port), DdcpAddress.Parse("02-00-00-00-00-01"), "66000001", "1.0.0");
            Device.Start();

            // The device is already running when the host opens, so it can answer the very first
            // request.
            Host = new DdcpServiceHost();
            Host.Open();
            Client = new DdcpServiceClient();
        }

        public SimulatedDevice Device { get; }
        public DdcpServiceHost Host { get; }
        public DdcpServiceClient Client { get; }

        /// <summary>
        /// Tears down in reverse order of creation: client, then host, then device.
        /// </summary>
        public void Dispose()
        {
            Client.Dispose();
            Host.Close();
            Device.Dispose();
        }
    }

    /// <summary>
    /// Runs after the parallel tests: the client's first call compiles Mono's WCF stack and must answer
    /// within the client's 3 s timeout, which a machine busy with the other tests can miss.
    /// </summary>
    [CollectionDefinition(nameof(DdcpServiceTests), DisableParallelization = true)]
    public class DdcpServiceCollection
    {
    }

    [Collection(nameof(DdcpServiceTests))]
    public class DdcpServiceTests : IClassFixture<DdcpServiceFixture>
    {
        /// <summary>
        /// The wait for a reply that should come; the unknown-device test waits only 500 ms for one
        /// that should not.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        private readonly DdcpServiceFixture fixture;

        public DdcpServiceTests(DdcpServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        private DdcpServiceClient Client => fixture.Client;
        private SimulatedDevice Device => fixture.Device;

        [Fact]
        public void BroadcastGetInformation_ReportsTheDevicesIdentityAndSettings()
        {
            var info = Receive<GetInformationResponse>(h => Client.GetInformationReceived += h, h => Client.GetInformationReceived -= h,
                () => Client.CreateChannel().BroadcastGetInformation(), Wait);

            Assert.Equal(Device.Address.ToString(), info.Address);
            Assert.Equal("66000001", info.SerialNumber);
            Assert.Equal("1.0.0", info.SoftwareVersion);
            Assert.Equal(Device.IpAddress.ToString(), info.IpAddress);
            Assert.Equal(Device.NetworkMask.ToString(), info.NetworkMask);
            Assert.Equal(0, info.ErrorCode);
        }

        [Fact]
        public void SendAnnounce_MakesTheDeviceAnnounceItself()
        {
            // Read first, because other tests on the shared device may already have made it
            // announce.
            var before = Device.AnnounceCount;

            var response = Receive<AnnounceResponse>(h => Client.AnnounceReceived += h, h => Client.AnnounceReceived -= h,
                () => Client.CreateChannel().SendAnnounce(Device.Address.ToString()), Wait);

            Assert.Equal(Device.Address.ToString(), response.Address);
            Assert.Equal(before + 1, Device.AnnounceCount);
        }

        [Fact]
        public void SendSetConfiguration_GivesTheDeviceItsNewSettings()
        {
            var request = new SetConfigurationRequest { Address = Device.Address.ToString(), IpAddress = "10.0.0.5", NetworkMask = "255.255.255.0", Gateway = "10.0.0.1" };

            // The configuration reply alone does not show the change, so a GetInformation to the
            // same device reads the settings back.
            var response = Receive<SetConfigurationResponse>(h => Client.SetConfigurationReceived += h, h => Client.SetConfigurationReceived -= h,
                () => Client.CreateChannel().SendSetConfiguration(request), Wait);
            var info = Receive<GetInformationResponse>(h => Client.GetInformationReceived += h, h => Client.GetInformationReceived -= h,
                () => Client.CreateChannel().SendGetInformation(Device.Address.ToString()), Wait);

            Assert.Equal(0, response.ErrorCode);
            Assert.Equal("10.0.0.5", info.IpAddress);
            Assert.Equal("255.255.255.0", info.NetworkMask);
            Assert.Equal("10.0.0.1", info.Gateway);
            Assert.False(info.DhcpEnabled);
        }

        [Fact]
        public void SendSetConfiguration_ForAnUnknownDevice_IsSentButNobodyAnswers()
        {
            // Read before the call, since an earlier test may have changed the shared device's
            // address.
            var ipAddress = Device.IpAddress;
            var request = new SetConfigurationRequest { Address = "02-00-00-00-00-99", DhcpEnabled = true };

            var response = Receive<SetConfigurationResponse>(h => Client.SetConfigurationReceived += h, h => Client.SetConfigurationReceived -= h,
                () => Client.CreateChannel().SendSetConfiguration(request), TimeSpan.FromMilliseconds(500));

            // No reply, and the device keeps DHCP off and its address, so the request changed no
            // device.
            Assert.Null(response);
            Assert.False(Device.DhcpEnabled);
            Assert.Equal(ipAddress, Device.IpAddress);
        }

        [Fact]
        public void SendSetConfiguration_WithoutAFixedAddress_FaultsBeforeAnythingIsSent()
        {
            // Counts each request the device handles from here on.
            var handled = 0;
            EventHandler<DdcpDatagramEventArgs<DdcpRequest>> count = (s, e) => Interlocked.Increment(ref handled);
            Device.RequestHandled += count;
            try
            {
                var request = new SetConfigurationRequest { Address = Device.Address.ToString(), DhcpEnabled = false, IpAddress = "10.0.0.7" };

                // DHCP is off but the request gives no network mask or gateway; the call must
                // throw a FaultException.
                Assert.ThrowsAny<FaultException>(() => Client.CreateChannel().SendSetConfiguration(request));
                // The pause gives any datagram that did go out time to reach the device before the
                // count is checked.
                Thread.Sleep(200);
                Assert.Equal(0, handled);
            }
            finally
            {
                Device.RequestHandled -= count;
            }
        }

        /// <summary>The first reply that the client raises while send runs and for up to wait after; default when none comes.</summary>
        private static T Receive<T>(Action<EventHandler<DataEventArgs<T>>> add, Action<EventHandler<DataEventArgs<T>>> remove, Action send, TimeSpan wait)
            where T : class
        {
            T received = null;
            using (var arrived = new ManualResetEventSlim())
            {
                EventHandler<DataEventArgs<T>> handler = (s, e) =>
                {
                    // CompareExchange keeps the first reply; any later one does not replace it.
                    Interlocked.CompareExchange(ref received, e.Data, null);
                    arrived.Set();
                };
                // Subscribing before sending means a reply that arrives while send still runs is
                // not missed.
                add(handler);
                try
                {
                    send();
                    // The false result on timeout is ignored, leaving received null.
                    arrived.Wait(wait);
                }
                finally
                {
                    // The handler is removed before the event is disposed, so a late reply no
                    // longer reaches this call.
                    remove(handler);
                }
            }
            return received;
        }
    }
}
