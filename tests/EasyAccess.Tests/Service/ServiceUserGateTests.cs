/*
 * Checks which locking plan the service's user manager serves, with the plan number taken from an
 * application setting forced to 4711. Each test fills a context with plans and licences, builds
 * the shared test container plus the licensing and service modules, and resolves
 * ICurrentUserManager, which must be the service's own implementation. Without a valid licence
 * only a demo plan with the configured number is served; the other cases throw
 * KeyNotFoundException from GetCurrentLockingplanId.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Service.Core;
using Xunit;

namespace EasyAccess.Tests.Service
{
    /// <summary>
    /// The service's start resolves the plan of its LockingPlanNumber setting through the service
    /// user, which checks it against the licence first.
    /// </summary>
    public class ServiceUserGateTests
    {
        /// <summary>
        /// One client id for all cases, so the licence row the theory adds belongs to the client
        /// the mocked store reports.
        /// </summary>
        private static readonly Guid Client = Guid.NewGuid();

        static ServiceUserGateTests()
        {
            // Mono reads application settings from the entry program's configuration file, the test host's here.
            var settings = typeof(ServiceUserManager).Assembly.GetType("ObroRio.EasyAccess.Service.Core.Properties.Settings").GetProperty("Default").GetValue(null);
            ((ApplicationSettingsBase)settings)["LockingPlanNumber"] = "4711";
        }

        [Theory]
        [InlineData("4711", false)] // no licence: only demo plans
        [InlineData("4711", true)] // a licence whose key the validator refuses counts as none
        [InlineData("0815", false)] // no plan has the configured number
        public void StartWithoutLicence_RefusesAPlanThatIsNotADemoPlan(string planNumber, bool licenceRow)
        {
            var context = ServicesContainer.Context();
            context.Lockingplans = new InMemoryDbSet<Lockingplan>(new Lockingplan { Id = 7, LockingplanNumber = planNumber, IsDemoPlan = false });
            context.Licenses = licenceRow
                ? new InMemoryDbSet<License>(new License { Id = 1, ClientId = Client, LicenseKey = "AAAA-BBBB-CCCC-DDDD" })
                : new InMemoryDbSet<License>();

            using (var container = Build(context))
            {
                var user = container.Resolve<ICurrentUserManager>();

                Assert.IsType<ServiceUserManager>(user);
                Assert.Throws<KeyNotFoundException>(() => user.GetCurrentLockingplanId());
            }
        }

        [Fact]
        public void StartWithoutLicence_ServesTheConfiguredDemoPlan()
        {
            var context = ServicesContainer.Context();
            // Two demo plans: the one numbered 1234 shows that the choice goes by the configured
            // number and not by the first demo plan; plan 7 alone carries Vinet, and the test
            // expects IsCurrentLockingPlanSeaNet to report true for it.
            context.Lockingplans = new InMemoryDbSet<Lockingplan>(
                new Lockingplan { Id = 3, LockingplanNumber = "1234", IsDemoPlan = true },
                new Lockingplan { Id = 7, LockingplanNumber = "4711", IsDemoPlan = true, Vinet = true });
            context.Licenses = new InMemoryDbSet<License>();

            using (var container = Build(context))
            {
                var user = container.Resolve<ICurrentUserManager>();

                Assert.Equal(7, user.GetCurrentLockingplanId());
                Assert.True(user.IsCurrentLockingPlanSeaNet());
                Assert.True(((ServiceUserManager)user).CurrentLicense.IsDemo);
            }
        }

        private static IContainer Build(SoltaTra context)
        {
            var client = new Mock<IClientIdStore>();
            client.Setup(c => c.GetClientId()).Returns(Client);
            // The callback runs after the shared registrations, and in Autofac the last
            // registration wins, so ServiceModule's user manager replaces the mocked one and the
            // mocked client store replaces any the modules register.
            return ServicesContainer.Build(context, Philosophy.Standard, builder =>
            {
                builder.RegisterModule<LicensingModule>();
                builder.RegisterModule<ServiceModule>();
                builder.RegisterInstance(client.Object).As<IClientIdStore>();
            });
        }
    }
}
