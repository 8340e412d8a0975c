/*
 * Builds the runner's container inside a second application domain and brings back only plain
 * values: a list of resolution faults and two flags about Stop. The test method creates the
 * domain, runs the static ComposeAndStop there and reads the results with GetData, because objects
 * made in that domain stay in it. ComposeAndStop reaches the private InitContainer and
 * appContainer by reflection, resolves each service Start and Stop need, checks the service's own
 * registrations and then times Stop against an exit blocker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Infrastructure;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Service.Core;
using Utility.Logging;
using Xunit;

namespace EasyAccess.Tests.Service
{
    /// <summary>
    /// The runner's container, built as its start builds it, from the modules the service program's
    /// own configuration file lists (in an application domain that reads that file).
    /// </summary>
    public class ServiceContainerTests
    {
        [Fact]
        public void ServiceConfiguration_ComposesTheRunner_AndStopWaitsForExitBlockers()
        {
            // Starting from the current setup keeps its base directory, so the new domain loads
            // the same test assemblies; only the configuration file is swapped.
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Service", "ObroRio.EasyAccess.Service.config");
            var domain = AppDomain.CreateDomain("service", null, setup);
            try
            {
                domain.DoCallBack(ComposeAndStop);
                // Each value crossed the domain boundary by SetData, so only serializable types (a
                // string array and two bools) are read here.
                Assert.Empty((string[])domain.GetData("faults"));
                Assert.True((bool)domain.GetData("waited"));
                Assert.True((bool)domain.GetData("stopped"));
            }
            finally
            {
                // Unloading in finally drops the second domain even when an assertion above fails.
                AppDomain.Unload(domain);
            }
        }

        private static void ComposeAndStop()
        {
            var runner = new EasyAccessRunner();
            typeof(EasyAccessRunner).GetMethod("InitContainer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(runner, null);
            var container = (IContainer)typeof(EasyAccessRunner).GetField("appContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(runner);

            // What Start and Stop resolve. Some managers read the database when they are made: for those the
            // resolution is complete once it reaches the context's own error (here its licence check).
            string databaseError = null;
            try
            {
                // If this initialization succeeds, databaseError stays null, and every resolution
                // failure is then counted as a fault.
                new SoltaTra("GarveDexAccess").Database.Initialize(false);
            }
            catch (Exception e)
            {
                databaseError = e.GetBaseException().Message;
            }

            var faults = new List<string>();
            var services = new[]
            {
                typeof(ILogger), typeof(IExceptionHandler), typeof(IVersionManager), typeof(UnitOfWorkTracking), typeof(ICurrentUserManager),
                typeof(ITransactionCleanUpManager), typeof(IJobCleanUpManager), typeof(ILogCleanUpManager), typeof(IDeviceSynchronizationManager),
                typeof(IElmDeviceManager), typeof(IPreventExitService)
            };
            foreach (var service in services)
            {
                try
                {
                    container.Resolve(service);
                }
                catch (Exception e)
                {
                    // A failure is excused only when its innermost message equals the one the
                    // context gave on its own.
                    if (e.GetBaseException().Message != databaseError)
                    {
                        faults.Add(service.Name + ": " + e.GetBaseException().Message);
                    }
                }
            }

            // ServiceModule, listed last, replaces the desktop's current user and messenger.
            if (!(container.Resolve<ICurrentUserManager>() is ServiceUserManager) || !(container.Resolve<ISeaNetMessenger>() is EmptySeaNetMessenger))
            {
                faults.Add("the service's own registrations are not the ones resolved");
            }

            var blocker = container.Resolve<IPreventExitService>().StartBlocking();
            var stop = Task.Run(() => runner.Stop());
            // Stop must still be running after 300 ms while the blocker is held, so a Wait that
            // returns false is stored as waited = true.
            AppDomain.CurrentDomain.SetData("waited", !stop.Wait(300));
            blocker.Dispose();
            // Once the blocker is disposed, Stop has ten seconds to finish; an exception from Stop
            // surfaces here as an AggregateException and fails the callback.
            AppDomain.CurrentDomain.SetData("stopped", stop.Wait(TimeSpan.FromSeconds(10)));
            AppDomain.CurrentDomain.SetData("faults", faults.ToArray());
        }
    }
}
