/*
 * Tests of the licensing code: the key provider that the licensing module registers in Autofac,
 * how LicenseInfo derives its demo flag, and the client id store on a machine with no stored id.
 */
using System;
using Autofac;
using ObroRio.EasyAccess.Common.Licensing;
using Xunit;

namespace EasyAccess.Tests.Foundation
{
    public class LicensingTests
    {
        /// <summary>
        /// The container is disposed before the provider is returned, and the tests afterwards only
        /// call GetLicenseInfo on it.
        /// </summary>
        private static ILicenseKeyProvider ResolveKeyProvider()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule(new LicensingModule());
            using (var container = builder.Build())
            {
                return container.Resolve<ILicenseKeyProvider>();
            }
        }

        [Fact]
        public void RegisteredKeyProvider_RefusesAMadeUpKey()
        {
            var provider = ResolveKeyProvider();

            Assert.IsType<LicenseKeyProvider>(provider);
            // A key of plausible shape that was never issued gives null, not a license.
            Assert.Null(provider.GetLicenseInfo("EA-1234-5678-9ABC-DEF0"));
        }

        [Fact]
        public void RegisteredKeyProvider_RefusesAnEmptyKey()
        {
            Assert.Null(ResolveKeyProvider().GetLicenseInfo(string.Empty));
        }

        [Theory]
        [InlineData(false, false, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void LicenceInfo_IsDemoUnlessBasicOrPro(bool isBasic, bool isPro, bool isDemo)
        {
            // An unlicensed start keeps the empty LicenseInfo that ReloadLicenseInfo sets first.
            var info = new LicenseInfo { IsBasic = isBasic, IsPro = isPro };

            // Across the three rows above, demo is true only when both IsBasic and IsPro are
            // false.
            Assert.Equal(isDemo, info.IsDemo);
        }

        [Fact]
        public void ClientIdStore_GivesNoClientIdOnAMachineWithoutOne()
        {
            // Guid.Empty is the result when the machine running the test has no client id stored.
            Assert.Equal(Guid.Empty, new ClientIdStore().GetClientId());
        }
    }
}
