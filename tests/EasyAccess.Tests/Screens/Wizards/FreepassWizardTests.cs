/*
 * Tests the freepass wizard's save path and two of its helpers without real storage. The save test
 * sends a mutation request through the command bus with a mocked mass-edit unit of work. It then
 * checks that each modified field became one bulk update over both locks, that changes were saved
 * for the plan, and that a change row was inserted for each lock and field. The other tests read
 * the assign step's lock list from a mocked repository unit of work, and run the FocusPro
 * mass-edit validator against a firmware mock that allows freepass modes 1 to 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Freepass;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Freepass;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro;
using Xunit;
using RepositoryUnitOfWorkFactory = ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWorkFactory;

namespace EasyAccess.Tests.Screens.Wizards
{
    /// <summary>
    /// The freepass wizard of a FocusPro plan: time profile, calendar, freepass mode and dates are
    /// chosen in turn, and saving gives them to the locks moved to the assign list in one freepass
    /// mutation through the command bus.
    /// </summary>
    public class FreepassWizardTests
    {
        [Fact]
        public async Task Save_GivesEveryAssignedLockTheChosenProfileCalendarAndMode_InOneFreepassMutation()
        {
            // Collects each batch passed to BulkInsert, in order, so the change rows can be
            // compared after the save.
            var inserted = new List<EntityChange>();
            var uow = new Mock<IElectronicComponentsMassEditUnitOfWork>();
            // A fresh empty context is handed out as the unit of work's context.
            uow.Setup(u => u.Context).Returns(ServicesContainer.Context());
            uow.Setup(u => u.BulkInsert(It.IsAny<IEnumerable<EntityChange>>())).Callback<IEnumerable<EntityChange>>(inserted.AddRange);
            var factory = new Mock<IUnitOfWorkFactory>();
            // The factory hands out this single mock, so the save's updates, inserts and
            // SaveChanges are all recorded on it.
            factory.Setup(f => f.CreateElectronicComponentMassEditUnitOfWork()).Returns(uow.Object);
            // The modifications a lock's row records when the assign step sets the wizard's values.
            Func<int, EntityModificationsPackage> row = id => new EntityModificationsPackage(id, new System.Numerics.BigInteger(id), new[]
            {
                new ElectronicComponentModification(12, null, ElectronicComponentModificationType.TimeProfile),
                new ElectronicComponentModification(4, null, ElectronicComponentModificationType.Calendar),
                new ElectronicComponentModification(FreepassMode.Time, FreepassMode.None, ElectronicComponentModificationType.FreepassMode)
            });

            // The factory instance is registered after the module; Autofac resolves the last
            // registration of a service, so this mock replaces the module's factory.
            using (var container = ServicesContainer.Build(ServicesContainer.Context(), Philosophy.FocusPro, builder =>
            {
                builder.RegisterModule<WriteStoreModule>();
                builder.RegisterInstance(factory.Object).As<IUnitOfWorkFactory>();
            }))
            {
                // Locks 7 and 8 carry the same three modifications: time profile 12, calendar 4,
                // and freepass mode from None to Time.
                var response = await container.Resolve<ICommandBus>().Send(
                    new FreepassWizardMutationRequest(ServicesContainer.LockingPlanId, "anna", new[] { row(7), row(8) }));
                Assert.IsType<CommandSuccessResponse>(response);
            }

            // It.Is takes an expression, so the order-sensitive check of ids 7 then 8 is wrapped
            // in a delegate it can call.
            Func<IEnumerable<int>, bool> both = ids => ids.SequenceEqual(new[] { 7, 8 });
            // Each new value is expected in one BulkUpdate over both ids, named by the component
            // property it sets.
            uow.Verify(u => u.BulkUpdate("ComponentTimeProfileId", 12, It.Is<IEnumerable<int>>(ids => both(ids))));
            uow.Verify(u => u.BulkUpdate("CalendarId", 4, It.Is<IEnumerable<int>>(ids => both(ids))));
            uow.Verify(u => u.BulkUpdate("FreepassModeId", FreepassMode.Time, It.Is<IEnumerable<int>>(ids => both(ids))));
            // The changes are expected to be saved for the current plan's id.
            uow.Verify(u => u.SaveChanges(ServicesContainer.LockingPlanId));
            // The expected rows are grouped per lock: 7's time profile, calendar and mode changes,
            // then the same three for 8.
            Assert.Equal(
                new[] { 7, 8 }.SelectMany(id => new[] { $"{id} {ChangeType.Component_TimeProfile}", $"{id} {ChangeType.Component_Calendar}", $"{id} {ChangeType.Component_FreepassMode}" }),
                inserted.Select(c => $"{c.ElectronicComponentId} {(ChangeType)c.ChangeTypeId}"));
        }

        [Fact]
        public void AssignStep_ListsEveryLockOfThePlan_WithItsEntryPointIfItHasOne()
        {
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(
                new ElectronicComponent { Id = 1, LockingplanId = ServicesContainer.LockingPlanId },
                new ElectronicComponent { Id = 2, LockingplanId = ServicesContainer.LockingPlanId },
                new ElectronicComponent { Id = 3, LockingplanId = 2 });
            // The only entry point sets just its component link and door number, tying door A1 to
            // lock 1.
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(new EntryPoint { Id = 11, ElectronicComponentId = 1, DoorNumber = "A1" });
            var uow = new Mock<ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            var factory = new Mock<RepositoryUnitOfWorkFactory>();
            // Create returns the unit of work whose Context holds the seeded sets, and the query
            // reads the plan's locks from there.
            factory.Setup(f => f.Create()).Returns(uow.Object);

            var locks = new FreepassWizardQuery(factory.Object).GetAllElectronicComponents(ServicesContainer.LockingPlanId);

            // Lock 3 belongs to plan 2 and is left out. Lock 2 has no entry point, so its
            // EntryPoint is null and prints as a dash.
            Assert.Equal(new[] { "1 A1", "2 -" }, locks.Select(l => $"{l.ElectronicComponent.Id} {l.EntryPoint?.DoorNumber ?? "-"}"));
        }

        [Fact]
        public void AssignedLocks_TakeATimeProfileOnlyWithFreepassTimeProfiles_AndTheTimeModesNeedOne()
        {
            var firmware = new Mock<IComponentsFirmware>();
            // Modes 1 to 5, calendars and the battery-off function are allowed for any firmware,
            // so the cases below turn on the time profile fields.
            firmware.Setup(f => f.AvailableFreepassModeValues(It.IsAny<int>(), It.IsAny<string>())).Returns(new[] { 1, 2, 3, 4, 5 });
            firmware.Setup(f => f.CalendarEnabled(It.IsAny<int>())).Returns(true);
            firmware.Setup(f => f.HasBatteryOffStatusFunction(It.IsAny<int>(), It.IsAny<string>())).Returns(true);
            var validator = new FocusProElectronicComponentsMassEditValidator(firmware.Object);
            // Validates one lock with empty activable dates and returns just the names of the
            // properties that failed.
            Func<bool, int, int?, string[]> errors = (timeProfiles, mode, profile) => validator.Validate(new ElectronicComponent
            {
                FreepassTimeProfileEnabled = timeProfiles,
                FreepassModeId = mode,
                ComponentTimeProfileId = profile,
                StartDate = new ActivableDate(),
                EndDate = new ActivableDate()
            }).PropertyValidationErrors.Select(e => e.PropertyName).ToArray();

            // Time mode with profile 12 and time profiles enabled passes. MediumTime without a
            // profile flags the profile. A profile while freepass time profiles are disabled is
            // flagged too. Permanent needs none.
            Assert.Empty(errors(true, FreepassMode.Time, 12));
            Assert.Equal(new[] { "ComponentTimeProfileId" }, errors(true, FreepassMode.MediumTime, null));
            Assert.Equal(new[] { "ComponentTimeProfileId" }, errors(false, FreepassMode.Time, 12));
            Assert.Empty(errors(false, FreepassMode.Permanent, null));
        }
    }
}
