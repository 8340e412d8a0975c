/*
 * Tests of the component screens' logic run against in-memory sets instead of a database.
 * Validators are built directly. Queries, managers, the formatter and write-store requests come
 * either from a container that ServicesContainer.Build wraps around a context, or from a mocked
 * unit-of-work factory over that same context. Each test replaces only the sets it needs. It then
 * asserts on the very entity instances it put in, often after the container is disposed, because
 * managers change those objects in place. Lock supplies a baseline lock that each test alters
 * field by field.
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
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Components.Validators.Focus;
using ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro;
using ObroRio.EasyAccess.Presentation.Components.Validators.Standard;
using Xunit;

namespace EasyAccess.Tests.Screens.Components
{
    /// <summary>
    /// The component screens' jobs through the classes they call that run without WPF: the mass-edit
    /// validators, the read-store queries, the component, entry-point and hierarchy managers, the
    /// formatter of the live job and the write-store requests, on in-memory sets. The view models
    /// themselves build on a WPF-typed base.
    /// </summary>
    public class ComponentsTests
    {
        /// <summary>
        /// The locking plan the container treats as current; entities meant to fall outside it use
        /// Plan + 1.
        /// </summary>
        private const int Plan = ServicesContainer.LockingPlanId;

        /// <summary>
        /// Flattens a result into one array so a test can compare all faults at once: property
        /// errors first, by property name in their reported order, then entity-level messages. For
        /// example, a result with three property faults and no entity fault gives just those three
        /// names.
        /// </summary>
        private static string[] Faults(ValidationResult result)
        {
            return result.PropertyValidationErrors.Select(e => e.PropertyName).Concat(result.EntityValidationErrors).ToArray();
        }

        /// <summary>
        /// Builds an electronic lock in Plan with the given type and firmware string, plus fixed
        /// baseline settings (SwConfigId 1, a transaction limit of 200). Tests then change single
        /// fields to reach the case they check.
        /// </summary>
        private static ElectronicComponent Lock(int id, ComponentType type, string firmware)
        {
            // Permanent free pass is offered on every firmware; no dates, profiles or logs.
            return new ElectronicComponent
            {
                Id = id, LockingplanId = Plan, TypeId = (int)type, SwVersion = firmware, SwConfigId = 1,
                FreepassModeId = FreepassMode.Permanent, MaxTransactionLimit = 200
            };
        }

        /// <summary>
        /// Wraps the test's context in a mocked unit of work, and every Create() returns that same
        /// instance. Queries built from this factory therefore read exactly the sets the test
        /// filled in.
        /// </summary>
        private static IUnitOfWorkFactory Factory(SoltaTra context)
        {
            var uow = new Mock<IUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            var factory = new Mock<IUnitOfWorkFactory>();
            factory.Setup(f => f.Create()).Returns(uow.Object);
            return factory.Object;
        }

        [Fact]
        public void StandardMassEdit_RefusesAnEarlyStartATimedFreepassWithoutProfileAndAccessOnErrorTheFirmwareLacks()
        {
            // The firmware table decides which functions a type and firmware pair offers, and so
            // which fields the validator rejects.
            var validator = new StandardElectronicComponentsMassEditValidator(new ComponentsFirmware());
            // A standard cylinder on the test firmware. The next lines set a timed free pass with
            // no time profile, a start date in the past, a second configuration and access on
            // error.
            var edited = Lock(1, ComponentType.CylinderStandard, "DK 100");
            edited.FreepassTimeProfileEnabled = true;
            edited.FreepassModeId = FreepassMode.Time;
            edited.StartDate = new ActivableDate { Date = new DateTime(1999, 12, 31), IsActive = true };
            edited.SwConfigId = 2;
            edited.AllowAccessOnError = true;

            // Three property faults come back in this order. The timed free pass is reported under
            // ComponentTimeProfileId because no profile id is set.
            Assert.Equal(new[] { "StartDate", "ComponentTimeProfileId", "AllowAccessOnError" }, Faults(validator.Validate(edited)));

            // Changing the date on the existing ActivableDate moves it into the future; SwConfigId
            // 2 and the timed free-pass mode stay. The result is valid, so none of these three was
            // a fault by itself.
            edited.StartDate.Date = new DateTime(2030, 1, 1);
            edited.ComponentTimeProfileId = 4;
            edited.AllowAccessOnError = false;
            Assert.True(validator.Validate(edited).IsValid);
        }

        [Fact]
        public void FocusMassEdit_NeedsTheLocksOwnAccessProfileServingItAlone()
        {
            // For Focus locks the validator looks at the access profiles the lock allows and at
            // how many locks the component-owned one serves.
            var validator = new FocusElectronicComponentsMassEditValidator(new ComponentsFirmware());
            var edited = Lock(1, ComponentType.CylinderFocus, "SK 600");
            var own = new AccessProfile { OwnerTypeId = AccessProfileOwnerType.Component, AllowedComponents = new List<ElectronicComponent> { edited } };
            var keys = new AccessProfile { OwnerTypeId = AccessProfileOwnerType.Medium, AllowedComponents = new List<ElectronicComponent> { edited } };

            // Only a medium-owned profile is present, so the lock has no profile of its own and
            // the single entity message is returned.
            edited.AllowedAccessProfiles = new List<AccessProfile> { keys };
            Assert.Equal(new[] { ErrorMessages.FocusAndStandardComponentAccessProfileError }, Faults(validator.Validate(edited)));

            // With its own component-owned profile added, and that profile serving only this lock,
            // the lock passes.
            edited.AllowedAccessProfiles.Add(own);
            Assert.True(validator.Validate(edited).IsValid);

            // A second lock in the lock's own profile gives a different entity message. So the
            // rule needs both ownership and a single served lock.
            own.AllowedComponents.Add(Lock(2, ComponentType.CylinderFocus, "SK 600"));
            Assert.Equal(new[] { ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents }, Faults(validator.Validate(edited)));
        }

        [Fact]
        public void FocusProMassEdit_LeavesALockWithoutTheFunctionsOnlyTheRegularModeAndTheDisabledBatteryOffState()
        {
            // The Pro validator rejects values for functions the type and firmware pair does not
            // offer.
            var validator = new FocusProElectronicComponentsMassEditValidator(new ComponentsFirmware());
            // A standard cylinder on DK 100, which offers neither function here, set to the
            // offline mode and to an open battery-off state.
            var edited = Lock(1, ComponentType.CylinderStandard, "DK 100");
            edited.ValidationModeId = ValidationMode.Offline;
            edited.BatteryOffStatusId = BatteryOffStatus.Open;

            // Both fields are reported by property name, validation mode first.
            Assert.Equal(new[] { "ValidationModeId", "BatteryOffStatusId" }, Faults(validator.Validate(edited)));

            // Regular mode and the disabled battery-off state are the values accepted without the
            // functions.
            edited.ValidationModeId = ValidationMode.Regular;
            edited.BatteryOffStatusId = BatteryOffStatus.Disabled;
            Assert.True(validator.Validate(edited).IsValid);

            // An advanced lock of that firmware has both functions.
            edited.TypeId = (int)ComponentType.CylinderAdvanced;
            // Only TypeId changed, with the firmware string the same, yet the offline and open
            // values that failed before now pass.
            edited.ValidationModeId = ValidationMode.Offline;
            edited.BatteryOffStatusId = BatteryOffStatus.Open;
            Assert.True(validator.Validate(edited).IsValid);
        }

        [Fact]
        public void Duplication_OffersThePlansLocksWithTheirDoors_TheTemplateCarryingItsOwnProfilesMedia()
        {
            // Lock 1 is the template, lock 2 a candidate copy in the same plan, and lock 3 belongs
            // to Plan + 1.
            var template = Lock(1, ComponentType.CylinderStandard, "DK 100");
            var elsewhere = Lock(3, ComponentType.CylinderStandard, "DK 100");
            elsewhere.LockingplanId = Plan + 1;
            // The component set holds all three locks; a door is tied to lock 1 by
            // ElectronicComponentId, and a component-owned profile serves lock 1 with medium 20.
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(template, Lock(2, ComponentType.CylinderStandard, "DK 100"), elsewhere);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(new EntryPoint { Id = 9, LockingplanId = Plan, ElectronicComponentId = 1, DoorNumber = "A-1" });
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(new AccessProfile
            {
                LockingplanId = Plan, OwnerTypeId = AccessProfileOwnerType.Component, AllowedComponents = new List<ElectronicComponent> { template },
                AssignedMedia = new List<StandardUseElectronicMedium> { new StandardFocusElectronicMedium { Id = 20 } }
            });

            // The dialog picks the template among these and offers the others as copies.
            var locks = new StandardElectronicComponentMassEditQuery(Factory(context)).GetAllElectronicComponentsWithDetails(Plan).ToArray();

            // Lock 3 of the other plan is dropped; locks 1 and 2 come back in this order.
            Assert.Equal(new[] { 1, 2 }, locks.Select(l => l.ElectronicComponent.Id));
            // The template's allowed media are read as ids from the media assigned to its
            // component-owned profile.
            Assert.Equal(new[] { 20 }, locks[0].AllowedMedia);
            // The door is matched through its ElectronicComponentId, so the template carries door
            // A-1.
            Assert.Equal("A-1", locks[0].EntryPoint.DoorNumber);
            // Lock 2 has no door, so its EntryPoint is null rather than an empty entry.
            Assert.Null(locks[1].EntryPoint);
        }

        [Fact]
        public void Reorder_StoresTheSwappedOrderNumbersOfMechanicalLocksAndDoors()
        {
            // Two mechanical locks ordered 10 and 20. The first door points at the second lock
            // through both its id and its navigation property; the second door has no lock.
            var first = new MechanicalComponent { Id = 1, LockingplanId = Plan, OrderNumber = 10 };
            var second = new MechanicalComponent { Id = 2, LockingplanId = Plan, OrderNumber = 20 };
            var door = new EntryPoint { Id = 5, LockingplanId = Plan, OrderNumber = 1, MechanicalComponentId = 2, MechanicalComponent = second };
            var otherDoor = new EntryPoint { Id = 6, LockingplanId = Plan, OrderNumber = 2 };
            var context = ServicesContainer.Context();
            context.MechanicalComponents = new InMemoryDbSet<MechanicalComponent>(first, second);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(door, otherDoor);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>();
            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                // The manager resolved from the container works on the same in-memory sets.
                var components = container.Resolve<IComponentsManager>();

                // The reorder list holds every mechanical lock, with its door where it has one.
                var listed = components.GetAllMechanicalComponentsWithEntryPoints().OrderBy(t => t.Item1.OrderNumber).ToArray();
                // Sorted by order number, both mechanical locks are listed, including one without
                // a door.
                Assert.Equal(new[] { 1, 2 }, listed.Select(t => t.Item1.Id));
                // The pair for lock 2 holds the door instance itself, found through the door's
                // MechanicalComponentId.
                Assert.Same(door, listed[1].Item2);

                // Each tuple is (id, new order number); here the two locks swap 10 and 20.
                components.UpdateComponentOrderNumbers(new List<Tuple<int, int>> { Tuple.Create(1, 20), Tuple.Create(2, 10) });
                // Doors use the same (id, new order number) pairs; here doors 5 and 6 swap 1 and
                // 2.
                container.Resolve<IEntryPointsManager>().UpdateEntryPointOrderNumbers(new List<Tuple<int, int>> { Tuple.Create(5, 2), Tuple.Create(6, 1) });
            }

            // Read after the container is gone: the updates were written onto the tracked
            // instances in the sets.
            Assert.Equal((20, 10), (first.OrderNumber, second.OrderNumber));
            Assert.Equal((2, 1), (door.OrderNumber, otherDoor.OrderNumber));
        }

        [Fact]
        public void HierarchyEdit_AMovedFloorTakesItsDoorsToTheNewBuilding_AndADeletedNodeListsItsDoorsAndLeavesThePlan()
        {
            // The tree is Campus, with House A and House B below it and Ground floor under House
            // A; a fifth node lives in another plan.
            var campus = new Hierarchy { Id = 1, Name = "Campus", LockingplanId = Plan };
            var houseA = new Hierarchy { Id = 2, Name = "House A", Parent = campus, ParentId = 1, LockingplanId = Plan };
            var houseB = new Hierarchy { Id = 3, Name = "House B", Parent = campus, ParentId = 1, LockingplanId = Plan };
            var floor = new Hierarchy { Id = 4, Name = "Ground floor", Parent = houseA, ParentId = 2, LockingplanId = Plan };
            var elsewhere = new Hierarchy { Id = 5, Name = "Other plan", LockingplanId = Plan + 1 };
            // Door 9 hangs on the floor. The second door hangs on House A, by id only.
            var door = new EntryPoint { Id = 9, LockingplanId = Plan, Hierarchy = floor, HierarchyId = 4 };
            var context = ServicesContainer.Context();
            context.Hierarchies = new InMemoryDbSet<Hierarchy>(campus, houseA, houseB, floor, elsewhere);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(door, new EntryPoint { Id = 10, LockingplanId = Plan, HierarchyId = 2 });
            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                var hierarchies = container.Resolve<IHierarchyManager>();
                // Only nodes of the current plan are loaded, in id order, so node 5 is left out.
                Assert.Equal(new[] { 1, 2, 3, 4 }, hierarchies.LoadAllForCurrentLockingPlan().Select(h => h.Id));

                // The dialog moves a node by giving it another parent; the grids read the door's names upwards.
                floor.Parent = houseB;
                // Reading House B shows that the name lookup walks Parent references rather than
                // ParentId.
                Assert.Equal("House B", container.Resolve<IHierarchyLogic>().GetHierarchyNameAtLevel(door, HierarchyDepthIndex.BuildingName));
                // The floor level still gives the door's own node.
                Assert.Equal("Ground floor", container.Resolve<IHierarchyLogic>().GetHierarchyNameAtLevel(door, HierarchyDepthIndex.FloorName));

                // Deleting a leaf: its doors are named in the confirmation and detached, the node is removed.
                Assert.Equal(new[] { door }, hierarchies.GetEntryPointsForHierarchy(4));
                hierarchies.Delete(floor);
            }

            // The node is gone from the set once the manager has deleted it.
            Assert.DoesNotContain(floor, context.Hierarchies);
        }

        [Fact]
        public void FullJobs_ListThePlansLocksAndRewriteTheChosenOnesAfterResettingTheirJobNumbers()
        {
            // Lock 7 is rewritten and starts with job number 12. Lock 8 is not touched and keeps
            // 3.
            var chosen = Lock(7, ComponentType.CylinderStandard, "DK 100");
            chosen.MutationNumber = 12;
            var kept = Lock(8, ComponentType.CylinderStandard, "DK 100");
            kept.MutationNumber = 3;
            // The door's node House A sits under Campus; the listing takes its building name from
            // here.
            var building = new Hierarchy { Id = 2, Name = "House A", Parent = new Hierarchy { Id = 1, Name = "Campus" } };
            // Both jobs are in the edited state, one for each lock.
            var waiting = new JobTransfer { Id = 1, LockingplanId = Plan, ElectronicComponentId = 7, JobTransferStatusId = JobTransferStatus.Edited };
            var waitingElsewhere = new JobTransfer { Id = 2, LockingplanId = Plan, ElectronicComponentId = 8, JobTransferStatusId = JobTransferStatus.Edited };
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(chosen, kept);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(new EntryPoint { Id = 9, LockingplanId = Plan, ElectronicComponentId = 7, DoorNumber = "A-1", Hierarchy = building, HierarchyId = 2 });
            context.Hierarchies = new InMemoryDbSet<Hierarchy>(building);
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(waiting, waitingElsewhere);
            context.EntityChanges = new InMemoryDbSet<EntityChange>();
            // A single factory over the context is registered in the container, so the read store,
            // the write store and the managers all see the same sets.
            var factory = Factory(context);
            using (var container = ServicesContainer.Build(context, Philosophy.Standard, builder =>
            {
                builder.RegisterModule<ReadStoreModule>();
                builder.RegisterModule<WriteStoreModule>();
                builder.RegisterInstance(factory).As<IUnitOfWorkFactory>();
            }))
            {
                // Each listed row gives the lock id, its door number and its building name.
                var listed = container.Resolve<IComponentsFullJobsTransferQuery>().GetAllElectronicComponents(Plan).ToArray();
                // Lock 8 has no door, so both texts are null and the interpolation leaves only its
                // id and two spaces.
                Assert.Equal(new[] { "7 A-1 House A", "8  " }, listed.Select(l => $"{l.Id} {l.DoorNumber} {l.BuildingName}"));

                // The dialog sends the reset first, then the rewrite, as one sequence.
                var done = new TaskCompletionSource<IResponse>();
                // The requests run in the given order. The callback completes the task source, and
                // reading Result waits for that.
                container.Resolve<ICommandBus>().Send(new IRequest[]
                {
                    new ResetComponentJobNumbersRequest(Plan, new[] { 7 }),
                    new ComponentFullMutationRequest(Plan, "anna", new[] { new FullRewriteModification(ModifiedEntityType.ElectronicComponent, 7) })
                }, done.SetResult);

                // The sequence as a whole reports success.
                Assert.IsType<CommandSuccessResponse>(done.Task.Result);
            }

            // The reset removed lock 7's waiting job; the job for lock 8 is kept.
            Assert.Equal(new[] { waitingElsewhere }, context.JobTransfers);
            // The reset sets lock 7's job number to 0 and marks it to be ignored; lock 8 keeps 3
            // and is not flagged.
            Assert.Equal((0, true, 3, false), (chosen.MutationNumber, chosen.IgnoreMutationNumber, kept.MutationNumber, kept.IgnoreMutationNumber));
            // The rewrite adds exactly one change, of the full-rewrite type, for lock 7 under the
            // requesting user.
            var rewrite = Assert.Single(context.EntityChanges);
            Assert.Equal(((int)ChangeType.Component_FullRewrite, 7, "anna"), (rewrite.ChangeTypeId, rewrite.ElectronicComponentId.Value, rewrite.User));
        }
        [Fact]
        public void LiveJob_LoadsTheLockWithItsDoor_AndSendsTheSearchThenTheLocksFullRewrite()
        {
            // The medium reaches the lock through a component-owned profile.
            var anna = new StandardFocusElectronicMedium { Id = 20, MediumCode = 120 };
            // An easy cylinder with a transaction limit, an empty time profile and a calendar, so
            // the formatter has every part it reads.
            var easy = Lock(7, ComponentType.CylinderEasy, "NK 100");
            easy.TransactionLimit = 30;
            easy.TimeProfile = new StandardAndFocusComponentTimeProfile { TimeZones = new List<ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone>() };
            easy.Calendar = new ObroRio.EasyAccess.Data.Model.Calendars.Calendar();
            easy.AllowedAccessProfiles = new List<AccessProfile> { new AccessProfile { OwnerTypeId = AccessProfileOwnerType.Component, AssignedMedia = new List<StandardUseElectronicMedium> { anna } } };
            var door = new EntryPoint { Id = 9, LockingplanId = Plan, ElectronicComponentId = 7, DoorNumber = "A-1" };
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(easy);
            // The door without a lock comes first in the set, so the lookup has to match by
            // ElectronicComponentId rather than take the first door.
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(new EntryPoint { Id = 8, LockingplanId = Plan }, door);
            using (var container = ServicesContainer.Build(context, Philosophy.Standard, b => b.RegisterModule<FormattersModule>()))
            {
                // The result pairs the lock with its door.
                var loaded = container.Resolve<IComponentsManager>().GetElectronicComponentWithEntryPoint(7);
                Assert.Equal((easy, door), (loaded.Item1, loaded.Item2));

                // No recorded changes are passed, so the commands come from the lock's stored
                // state alone.
                var commands = container.Resolve<IFormattersManager>().GetFormatter().GenerateComponentCommandsLive(easy, new EntityChange[0], 77).ToList();

                // An easy cylinder keeps no clock: nothing sets its time after the rewrite.
                Assert.Equal(new[] { typeof(SearchComponent), typeof(ReadIdentification), typeof(EraseBlacklist), typeof(EnableMedium), typeof(WriteTransactionListSetup) },
                    commands.Select(c => c.GetType()));
            }
        }

        [Fact]
        public void Deletion_IsRefusedForUsedDoorsDoorGroupsAndStatuses()
        {
            // Group 4 is allowed by an access profile and assigned to lock 7. Group 5 is only
            // named by a pending door-group change, and group 6 is free.
            var used = new DoorGroup { Id = 4, LockingplanId = Plan };
            var inJob = new DoorGroup { Id = 5, LockingplanId = Plan };
            var free = new DoorGroup { Id = 6, LockingplanId = Plan };
            var lockWithGroup = Lock(7, ComponentType.CylinderStandard, "DK 100");
            lockWithGroup.DoorGroups = new List<DoorGroup> { used };
            // Status 1 carries the import key of the installed status, status 2 is set on lock 7,
            // and status 3 is unused.
            var imported = new ComponentStatus { Id = 1, Name = "Installed", ImportKey = ComponentStatus.InstalledImportKey, ComponentsWithStatus = new List<Component>() };
            var inUse = new ComponentStatus { Id = 2, Name = "Own", ComponentsWithStatus = new List<Component> { lockWithGroup } };
            var unused = new ComponentStatus { Id = 3, Name = "Spare", ComponentsWithStatus = new List<Component>() };
            var doorWithLock = new EntryPoint { Id = 9, LockingplanId = Plan, ElectronicComponentId = 7 };
            var context = ServicesContainer.Context();
            context.DoorGroups = new InMemoryDbSet<DoorGroup>(used, inJob, free);
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(new AccessProfile { LockingplanId = Plan, AllowedDoorGroups = new List<DoorGroup> { used } });
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(lockWithGroup);
            // The change names group 5 by its id written as text in NewValue.
            context.EntityChanges = new InMemoryDbSet<EntityChange>(new EntityChange { ChangeTypeId = (int)ChangeType.Component_DoorGroups, NewValue = "5", JobTransfers = new List<JobTransfer>() });
            context.ComponentStatuses = new InMemoryDbSet<ComponentStatus>(imported, inUse, unused);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(doorWithLock);
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                var components = container.Resolve<IComponentsManager>();
                // A group in use gets both messages, the access-profile message first.
                Assert.Equal(new[] { ErrorMessages.DoorGroupContainsAccessProfile, ErrorMessages.ElectronicalComponentsAsignedToDoorGroup }, components.CanDeleteDoorGroup(used).EntityValidationErrors);
                // A group named by a door-group change is refused, even though it has no profile
                // or lock.
                Assert.Equal(new[] { ErrorMessages.DoorGroupIsUsedInPendingOrTransferredJob }, components.CanDeleteDoorGroup(inJob).EntityValidationErrors);
                // A group with no profile, lock or change can be deleted.
                Assert.True(components.CanDeleteDoorGroup(free).IsValid);

                // The imported installed status is refused with a fixed English text rather than a
                // shared message constant.
                Assert.Equal(new[] { "Installed status cannot be modified." }, components.CanDeleteComponentStatus(imported).EntityValidationErrors);
                // A status set on a lock is refused.
                Assert.Equal(new[] { ErrorMessages.ComponentHasAssignedStatus }, components.CanDeleteComponentStatus(inUse).EntityValidationErrors);
                // An unused status can be deleted.
                Assert.True(components.CanDeleteComponentStatus(unused).IsValid);

                // A door holding a lock is refused, and the delete itself refuses it as stored.
                var doors = container.Resolve<IEntryPointsManager>();
                // A door whose ElectronicComponentId is set is refused by the check.
                Assert.Equal(new[] { ErrorMessages.EntryPointContainsElectronicComponent }, doors.CanDeleteEntryPoint(doorWithLock).EntityValidationErrors);
                // The delete does not depend on the check having run first; it throws for the
                // stored door on its own.
                Assert.Throws<InvalidOperationException>(() => doors.DeleteEntryPoint(9));
            }
        }

        [Fact]
        public async Task DetailSave_AddsTheChangesOfTheEditedValuesToTheDialogsOwnUnitOfWork()
        {
            // An advanced lock of this firmware offers both functions being changed.
            var edited = Lock(7, ComponentType.CylinderAdvanced, "DK 100");
            // The handler collects one modification per recorded property.
            var handler = new JobTriggeringHandler();
            // As the detail's setters do: record, then set.
            handler.SetJobValueModification(edited, ec => ec.FreepassModeId, FreepassMode.Medium);
            edited.FreepassModeId = FreepassMode.Medium;
            // The battery-off status was never set on Lock, so the value recorded as the original
            // is 0.
            handler.SetJobValueModification(edited, ec => ec.BatteryOffStatusId, BatteryOffStatus.Closed);
            edited.BatteryOffStatusId = BatteryOffStatus.Closed;
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(edited);
            context.EntityChanges = new InMemoryDbSet<EntityChange>();
            // The dialog's own unit of work is a separate mock over the same context. The request
            // is given this unit of work rather than one made by a factory.
            var dialogs = new Mock<IUnitOfWork>();
            dialogs.Setup(u => u.Context).Returns(context);
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro, b => b.RegisterModule<WriteStoreModule>()))
            {
                // This Send returns a task with the response instead of calling back.
                var response = await container.Resolve<ICommandBus>().Send(new ElectronicComponentDetailMutationRequest(Plan, "anna", dialogs.Object, handler.JobModifications));
                Assert.IsType<CommandSuccessResponse>(response);
            }

            // One change per modification, in recorded order, each holding its type, the original
            // value and the new value.
            Assert.Equal(
                new[] { $"{(int)ChangeType.Component_FreepassMode} {FreepassMode.Permanent} {FreepassMode.Medium}", $"{(int)ChangeType.Component_BatteryOffStatus} 0 {BatteryOffStatus.Closed}" },
                context.EntityChanges.Select(c => $"{c.ChangeTypeId} {c.OriginalValue} {c.NewValue}"));
            // Every change is tied to lock 7 and to the requesting user.
            Assert.All(context.EntityChanges, c => Assert.Equal((7, "anna"), (c.ElectronicComponentId.Value, c.User)));
        }
    }
}
