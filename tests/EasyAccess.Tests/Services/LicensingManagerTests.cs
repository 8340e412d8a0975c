/*
 * Tests licence activation with the key validator, client id store and MAC address provider
 * replaced by mocks or supplied by the real licensing module. The first test places another
 * client's single-user licence in the table and checks that each activation attempt of the second
 * client is refused without touching that row; the second shows that a refused key adds nothing.
 */
using System;
using Autofac;
using EasyAccess.Tests.DataAccess;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Licensing;
using Xunit;

namespace EasyAccess.Tests.Services
{
    public class LicensingManagerTests
    {
        private static readonly Guid FirstClient = Guid.NewGuid();
        private static readonly Guid SecondClient = Guid.NewGuid();

        [Fact]
        public void SecondClient_IsRefusedWhileAnotherHoldsASingleUserLicence()
        {
            var held = new License { Id = 1, ClientId = FirstClient, LicenseKey = "HELD-KEY", IsMultiUser = false };
            var context = ServicesContainer.Context();
            context.Licenses = new InMemoryDbSet<License>(held);

            // The key validator is handed licence infos as its own code receives them; no key is validated.
            var keys = new Mock<ILicenseKeyProvider>();
            // Every key is accepted as a basic licence; only MULTI-KEY is reported as multi-user.
            keys.Setup(k => k.GetLicenseInfo(It.IsAny<string>())).Returns((string key) => new LicenseInfo { LicenseKey = key, IsBasic = true, IsMultiUser = key == "MULTI-KEY" });
            var client = new Mock<IClientIdStore>();
            client.Setup(c => c.GetClientId()).Returns(SecondClient);

            using (var container = ServicesContainer.Build(context, Philosophy.Standard, builder =>
            {
                builder.RegisterInstance(keys.Object).As<ILicenseKeyProvider>();
                builder.RegisterInstance(client.Object).As<IClientIdStore>();
                builder.RegisterInstance(new Mock<IMacAddressProvider>().Object).As<IMacAddressProvider>();
            }))
            {
                var licensing = container.Resolve<ILicensingManager>();

                // A new key and the held key both give AlreadyInUse, and the multi-user key gives
                // CannotChange, while the first client's single-user row stays.
                Assert.Equal(ActivationResult.AlreadyInUse, licensing.ActivateLicense("OWN-KEY"));
                Assert.Equal(ActivationResult.AlreadyInUse, licensing.ActivateLicense("HELD-KEY"));
                Assert.Equal(ActivationResult.CannotChange, licensing.ActivateLicense("MULTI-KEY"));

                // The table still holds only the first row, the same instance, and the second
                // client has no current licence.
                Assert.Same(held, Assert.Single(context.Licenses));
                Assert.Null(licensing.GetCurrentLicense());
            }
        }

        [Fact]
        public void KeyTheValidatorRefuses_IsNotActivated()
        {
            var context = ServicesContainer.Context();
            context.Licenses = new InMemoryDbSet<License>();

            // Here the real validator from LicensingModule checks the key, with no mocked key
            // provider.
            using (var container = ServicesContainer.Build(context, Philosophy.Standard, builder => builder.RegisterModule<LicensingModule>()))
            {
                Assert.Equal(ActivationResult.InvalidLicenceKey, container.Resolve<ILicensingManager>().ActivateLicense("AAAA-BBBB-CCCC-DDDD"));
                Assert.Empty(context.Licenses);
            }
        }
    }
}
