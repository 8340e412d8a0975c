/*
 * Drives the service's device synchronization through the real Autofac modules, with mocked pools,
 * user and synchronization plan. A manager started in a lifetime scope should initialize the
 * device pools only for a SeaNet plan, and stopping it disposes that scope. The cron tests run one
 * tick of SeaNetSynchronizer by calling its private timer handler through reflection, then read
 * its private timer to see when the next run is set. The mocks record which devices were connected
 * or synchronized, and Build registers them after the modules' own services.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Moq;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
using ObroRio.EasyAccess.Service.Core;
using Utility.Logging;
using Xunit;
using Timer = System.Timers.Timer;

namespace EasyAccess.Tests.Service
{
    /// <summary>
    /// The service's device synchronization, on the program's own modules (the crons of
    /// ProgrammingDeviceModule, the SeaNet messenger and exit service of ServiceModule) with the
    /// devices, their pools and the synchronization plan as mocks.
    /// </summary>
    public class DeviceSynchronizationTests
    {
        /// <summary>
        /// The mocks are shared by Build and the test bodies; xUnit creates a new instance per
        /// test, so setups do not carry over between tests.
        /// </summary>
        private readonly Mock<IUiuDeviceManagerPool> uiuPool = new Mock<IUiuDeviceManagerPool>();
        private readonly Mock<IVntDeviceManagerPool> vntPool = new Mock<IVntDeviceManagerPool>();
        private readonly Mock<IUiuSynchronizationManager> uiuPlan = new Mock<IUiuSynchronizationManager>();
        private readonly Mock<ICurrentUserManager> user = new Mock<ICurrentUserManager>();

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Start_SchedulesOnlySeaNetPlans(bool seaNet)
        {
            // The only switch between the two cases: whether the current locking plan counts as
            // SeaNet.
            this.user.Setup(u => u.IsCurrentLockingPlanSeaNet()).Returns(seaNet);
            using (var container = this.Build())
            {
                // The test does not dispose the scope itself; the final Resolve throwing
                // ObjectDisposedException shows that Stop ended it.
                var scope = container.BeginLifetimeScope();
                var manager = scope.Resolve<IDeviceSynchronizationManager>();

                manager.Start();

                // The crons rebuild their device pools only for a SeaNet plan.
                this.uiuPool.Verify(p => p.Initialize(), Times.Exactly(seaNet ? 1 : 0));
                this.vntPool.Verify(p => p.Initialize(), Times.Exactly(seaNet ? 1 : 0));
                manager.Stop();
                Assert.Throws<ObjectDisposedException>(() => scope.Resolve<IDeviceSynchronizationManager>());
            }
        }

        [Fact]
        public void DueRun_SynchronizesFunctionalDevicesSkipsTheRestAndPlansTheNextRun()
        {
            // Arguments are id, functional status and whether TryConnect succeeds: devices 1, 2
            // and 4 have status 2, device 3 has status 1, and only device 4 fails to connect.
            var done = Device(1, 2, connects: true);
            var skipped = Device(2, 2, connects: true);
            var passive = Device(3, 1, connects: true);
            var offline = Device(4, 2, connects: false);
            this.uiuPool.Setup(p => p.GetDeviceManagerIds()).Returns(new[] { 1, 2, 3, 4 });
            // Id n maps to the n-th mock, so ids 1 to 4 select done, skipped, passive and offline
            // in turn.
            this.uiuPool.Setup(p => p.GetDeviceManager(It.IsAny<int>())).Returns((int id) => new[] { done, skipped, passive, offline }[id - 1].Object);
            // A true result marks the run as due, and the plan reports the next run only ten
            // seconds away.
            this.uiuPlan.Setup(p => p.PlanNextSynchronization(It.IsAny<DateTime>(), It.IsAny<TimeSpan>())).Returns(true);
            this.uiuPlan.Setup(p => p.GetNextSynchronizationTime()).Returns(DateTime.Now.AddSeconds(10));

            using (var container = this.Build())
            {
                var cron = container.Resolve<IUiuSynchronizationCron>();
                // With a skip registered for device 2, the run passes it without even fetching its
                // manager, as the Never check below expects.
                cron.RegisterDeviceSynchronizationSkip(2);

                var timer = RunOnce(new SeaNetSynchronizer(cron));

                // Device 1 connects and is synchronized exactly once, and passive device 3 with
                // status 1 is never connected.
                done.Verify(d => d.Synchronize(It.IsAny<CancellationToken>()), Times.Once);
                this.uiuPool.Verify(p => p.GetDeviceManager(2), Times.Never);
                passive.Verify(d => d.TryConnect(), Times.Never);
                // A device that fails gets one more attempt in the same run.
                offline.Verify(d => d.TryConnect(), Times.Exactly(2));
                // A next run closer than 30 seconds is put off to 30 seconds.
                Assert.True(timer.Enabled);
                // Ten seconds to the next run is below the thirty second floor, so the interval
                // becomes 30000 milliseconds.
                Assert.Equal(30000, timer.Interval);
            }
        }

        [Theory]
        [InlineData(false)] // the plan says it is not yet time
        [InlineData(true)] // the service is stopping
        public void RunThatIsNotDue_TouchesNoDevice(bool exiting)
        {
            // While the service stops, a run is skipped even when it is due.
            this.uiuPlan.Setup(p => p.PlanNextSynchronization(It.IsAny<DateTime>(), It.IsAny<TimeSpan>())).Returns(exiting);
            // The plan reports the next run five minutes away, which sets the interval the test
            // reads after the skipped run.
            this.uiuPlan.Setup(p => p.GetNextSynchronizationTime()).Returns(DateTime.Now.AddMinutes(5));

            using (var container = this.Build())
            {
                if (exiting)
                {
                    // Puts the exit service into its exiting state before the tick, so the run
                    // sees the service stopping.
                    container.Resolve<IPreventExitService>().PrepareExit();
                }

                var timer = RunOnce(new SeaNetSynchronizer(container.Resolve<IUiuSynchronizationCron>()));

                // No device ids are requested, which shows that no device was touched in either
                // case.
                this.uiuPool.Verify(p => p.GetDeviceManagerIds(), Times.Never);
                Assert.True(timer.Enabled);
                // Five minutes is 300000 milliseconds; the lower bound leaves room for time spent
                // between the setup and the timer being set.
                Assert.InRange(timer.Interval, 290000, 300000);
            }
        }

        private static Mock<ISeaNetDeviceManager> Device(int id, int functionalStatus, bool connects)
        {
            var device = new Mock<ISeaNetDeviceManager>();
            device.Setup(d => d.Id).Returns(id);
            device.Setup(d => d.FunctionalStatusId).Returns(functionalStatus);
            device.Setup(d => d.TryConnect()).ReturnsAsync(connects);
            device.Setup(d => d.TryDisconnect()).Returns(Task.CompletedTask);
            // Synchronize returns a one-element result of id times ten, and connect and disconnect
            // complete at once.
            device.Setup(d => d.Synchronize(It.IsAny<CancellationToken>())).ReturnsAsync(new[] { id * 10 });
            return device;
        }

        /// <summary>
        /// Lets the synchronizer's timer fire once (its first delay is a minute) and waits for the run;
        /// returns the timer as the run left it.
        /// </summary>
        private static (bool Enabled, double Interval) RunOnce(SeaNetSynchronizer synchronizer)
        {
            using (var cancel = new CancellationTokenSource())
            {
                var loop = synchronizer.RunAsync(cancel.Token);
                cancel.Cancel(); // seen after the run the signal starts
                // The handler is private, so it is found by name and invoked with a null sender
                // and null arguments; the loop must end within ten seconds or the test fails.
                typeof(SeaNetSynchronizer).GetMethod("SyncTimerOnElapsed", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(synchronizer, new object[] { null, null });
                Assert.True(loop.Wait(TimeSpan.FromSeconds(10)));
            }

            // The timer field is private as well. Its state is copied before StopSynchronization
            // and Dispose, which could change it.
            var timer = (Timer)typeof(SeaNetSynchronizer).GetField("syncTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(synchronizer);
            var state = (timer.Enabled, timer.Interval);
            synchronizer.StopSynchronization();
            synchronizer.Dispose();
            return state;
        }

        /// <summary>
        /// The real modules are registered first and the mocks after them, so the mock instances
        /// are what resolves for the interfaces both provide.
        /// </summary>
        private IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<ProgrammingDeviceModule>();
            builder.RegisterModule<ServiceModule>();
            builder.RegisterInstance(this.user.Object).As<ICurrentUserManager>();
            builder.RegisterInstance(this.uiuPool.Object).As<IUiuDeviceManagerPool>();
            builder.RegisterInstance(this.vntPool.Object).As<IVntDeviceManagerPool>();
            builder.RegisterInstance(this.uiuPlan.Object).As<IUiuSynchronizationManager>();
            builder.RegisterInstance(new Mock<IVntSynchronizationManager>().Object).As<IVntSynchronizationManager>();
            builder.RegisterInstance(new Mock<IElmDeviceManager>().Object).As<IElmDeviceManager>();
            builder.RegisterInstance(new NullLogger()).As<ILogger>();
            return builder.Build();
        }
    }
}
