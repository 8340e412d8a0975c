/*
 * Checks three things the device screens rely on, using real objects and an in-memory context. A
 * unit manager's connection attempt publishes the unit's online state through the messenger, which
 * hands it only to receivers registered for that device type's message. The unit manager can be
 * asked which components a unit may take. Id-to-name lookups supply a device row's connection type
 * and language. The first test builds the messenger and the manager by hand with mocked
 * collaborators; the other tests resolve services from ServicesContainer over a context that holds
 * only the sets they seed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Presentation.GarbeRia.Messenger;
using Xunit;
using PcInterfaceNames = ObroRio.EasyAccess.Common.Localization.Model.IpAddress.PcInterface.EnumValues;
using VntLanguageNames = ObroRio.EasyAccess.Common.Localization.Model.GarbeRia.VntLanguage.EnumNames;

namespace EasyAccess.Tests.Screens.SeaNet
{
    /// <summary>
    /// The SeaNet screens (059): device states reach the UIU/VNT rows through the screens' messenger,
    /// the components the UIU detail offers its interfaces, and the texts of a device row.
    /// </summary>
    public class SeaNetTests
    {
        [Fact]
        public async Task ConnectionAttempt_ReachesTheRowsOfItsDeviceKind_UntilARowUnregisters()
        {
            // Handlers are registered under a receiver object and a message type, so the two plain
            // objects give each row its own key to unregister with later.
            var messenger = new GarbeRiaMessenger();
            var uiuRows = new List<SeaNetDeviceOnlineMessage<UiuDevice>>();
            var vntRows = new List<SeaNetDeviceOnlineMessage<VntDevice>>();
            object uiuRow = new object(), vntRow = new object();
            messenger.RegisterMessageType<SeaNetDeviceOnlineMessage<UiuDevice>>(uiuRow, uiuRows.Add);
            messenger.RegisterMessageType<SeaNetDeviceOnlineMessage<VntDevice>>(vntRow, vntRows.Add);

            // A port of this machine that nothing listens on: the unit cannot be reached.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the operating system choose a free port; reading it and stopping the
            // listener leaves a loopback port with nothing listening, so the attempt is refused.
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Id 7 is what the assertions match the published message by; the address and port
            // point at the closed loopback port.
            var unit = new UiuDevice { Id = 7, Code = 3, FunctionalStatusId = SeaNetFunctionalStatus.Programmed, IpAddress = new IpAddress { Ip = "127.0.0.1", Port = port } };
            var device = new UiuDeviceManager(messenger, unit, Mock.Of<IJobTransactionScope>(), Mock.Of<ICurrentUserManager>(),
                Mock.Of<IUiuSynchronizationManager>(), Mock.Of<ISynchronizationLogger>(), new NullLogger());

            // The failed attempt still publishes a state: exactly one message for unit 7, marked
            // offline. Nothing reaches the VNT list, which is registered for the other generic
            // message type.
            Assert.False(await device.TryConnect());
            var state = Assert.Single(uiuRows, m => m.Id == 7);
            Assert.False(state.IsOnline);
            Assert.Empty(vntRows);

            // Once the UIU row is unregistered, a second failed attempt adds no message, so the
            // list still holds the single one from the first try.
            messenger.UnregisterMessageType<SeaNetDeviceOnlineMessage<UiuDevice>>(uiuRow);
            await device.TryConnect();
            Assert.Single(uiuRows, m => m.Id == 7);
        }

        [Fact]
        public void UiuDetail_OffersFreeOnlineComponentsOfThePlan_AndTheUnitsOwn()
        {
            var context = ServicesContainer.Context();
            // Tracing the expected {1, 2, 5}: 1 and 2 are free with configurations 2 and 3; 3 has
            // configuration 1; 4 belongs to unit 9; 5 is kept despite configuration 1 because it
            // belongs to unit 7; 6 is in plan 2.
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(
                new ElectronicComponent { Id = 1, LockingplanId = ServicesContainer.LockingPlanId, SwConfigId = 2 },
                new ElectronicComponent { Id = 2, LockingplanId = ServicesContainer.LockingPlanId, SwConfigId = 3 },
                new ElectronicComponent { Id = 3, LockingplanId = ServicesContainer.LockingPlanId, SwConfigId = 1 },
                new ElectronicComponent { Id = 4, LockingplanId = ServicesContainer.LockingPlanId, SwConfigId = 2, UiuDeviceId = 9 },
                new ElectronicComponent { Id = 5, LockingplanId = ServicesContainer.LockingPlanId, SwConfigId = 1, UiuDeviceId = 7 },
                new ElectronicComponent { Id = 6, LockingplanId = 2, SwConfigId = 2 });
            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                var offered = container.Resolve<IUiuManager>().GetAvailableComponentsForUiu(7);

                // Offline components (configuration 1) and those of another unit or plan are left out.
                Assert.Equal(new[] { 1, 2, 5 }, offered.Select(c => c.Id).OrderBy(id => id));
            }
        }

        [Fact]
        public void DeviceRow_NamesItsConnectionTypeAndTheTerminalsLanguage()
        {
            var context = ServicesContainer.Context();
            // Only German and English are seeded, so a lookup of Italian finds no entry.
            context.VntLanguages = new InMemoryDbSet<VntLanguage>(
                new VntLanguage { Id = VntLanguage.German, LocKeyCode = "German" },
                new VntLanguage { Id = VntLanguage.English, LocKeyCode = "English" });
            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                var uius = container.Resolve<IUiuManager>();
                var vnts = container.Resolve<IVntManager>();

                // GetLocalization takes an id, a resource manager and a fallback text; the Lan id
                // is found and yields its resource text.
                Assert.Equal("LAN", uius.GetIpAddressConnectionTypesIdsAndNames().GetLocalization((int)PcInterface.Lan, PcInterfaceNames.ResourceManager, string.Empty));
                Assert.Equal("English", vnts.GeLanguageIdsAndNames(true).GetLocalization(VntLanguage.English, VntLanguageNames.ResourceManager, "N/A"));
                // Italian is absent from the seeded languages, so the lookup returns the fallback
                // passed in.
                Assert.Equal("N/A", vnts.GeLanguageIdsAndNames(true).GetLocalization(VntLanguage.Italian, VntLanguageNames.ResourceManager, "N/A"));
            }
        }
    }
}
