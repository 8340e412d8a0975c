/*
 * Runs the component and focus-medium change generators against in-memory contexts and checks the
 * EntityChange rows they yield, flattened by Describe into comparable strings. The component
 * generator returns its rows, while the focus-medium generator hands them to the unit of work's
 * BulkInsert, which the second test captures in a list. The third test feeds one generated batch
 * onward to the SeaNet formatter and the change handlers of a built container, tying generation,
 * command output, translation and revert together. Each test takes a fresh context from
 * ServicesContainer.Context and replaces only the sets it needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using Xunit;

namespace EasyAccess.Tests.WriteStore
{
    /// <summary>
    /// The change generators on entities in memory: which changes an edit leaves, on which entity,
    /// under which ChangeType and with which values.
    /// </summary>
    public class ChangeGeneratorTests
    {
        /// <summary>
        /// Lets whole batches compare in order with one Assert.Equal. A null id interpolates as
        /// nothing, so a change with no medium reads 'medium :', and empty values show as ''.
        /// </summary>
        private static string Describe(EntityChange c)
        {
            return $"{(ChangeType)c.ChangeTypeId} entity {c.EntityId} component {c.ElectronicComponentId} medium {c.MediumId}: '{c.OriginalValue}' -> '{c.NewValue}'";
        }

        /// <summary>
        /// Component 7 sits only on profile 40, which is on plan 1, the plan passed to the
        /// generator; profile 41 neither holds it nor shares the plan, so nothing lands on it.
        /// Allowed media become rows on profile 40, one per medium id, so ids 5 and 6 give two
        /// rows. Denied media and door groups stay on the lock itself as entity 7, and the
        /// EntryPoint edit leaves no row.
        /// </summary>
        [Fact]
        public void ComponentLists_GiveOneChangePerMediumOrDoorGroup_AllowedMediaOnTheComponentsOwnProfile()
        {
            var component = new ElectronicComponent { Id = 7 };
            var context = ServicesContainer.Context();
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(
                new AccessProfile { Id = 40, LockingplanId = 1, OwnerTypeId = AccessProfileOwnerType.Component, AllowedComponents = new List<ElectronicComponent> { component } },
                new AccessProfile { Id = 41, LockingplanId = 2, OwnerTypeId = AccessProfileOwnerType.Component, AllowedComponents = new List<ElectronicComponent> { new ElectronicComponent { Id = 9 } } });
            var uow = new Mock<IElectronicComponentsMassEditUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            // For an add, the listed ids appear as the new value; for a remove, they appear as the
            // original. So medium 3 shows '3' -> '' while door group 11 shows '' -> '11'.
            var package = new EntityModificationsPackage(7, 0, new[]
            {
                new ElectronicComponentModification(new[] { 5, 6 }, new int[0], ElectronicComponentModificationType.AddAllowedMedia),
                new ElectronicComponentModification(new[] { 3 }, new int[0], ElectronicComponentModificationType.RemoveDeniedMedia),
                new ElectronicComponentModification(new[] { 11 }, new int[0], ElectronicComponentModificationType.AddDoorGroup),
                new ElectronicComponentModification(12, null, ElectronicComponentModificationType.EntryPoint)
            });
            // Every call returns a fresh Guid, so two rows sharing a group id came from one call.
            // The asserts below use this to show that both allowed-media rows share a group while
            // the denied-media row has its own.
            var groupIds = new Mock<IChangeGroupIdCache>();
            groupIds.Setup(g => g.GenerateChangeGroupId(It.IsAny<ChangeType>())).Returns(() => Guid.NewGuid());

            var changes = new ElectronicComponentEntityChangeGenerator()
                .GenerateChanges(uow.Object, package, groupIds.Object, 1, "anna", DateTime.Now).ToArray();

            Assert.Equal(new[]
            {
                "Component_AllowedMedia entity 40 component 7 medium : '' -> '5'",
                "Component_AllowedMedia entity 40 component 7 medium : '' -> '6'",
                "Component_DeniedMedia entity 7 component 7 medium : '3' -> ''",
                "Component_DoorGroups entity 7 component 7 medium : '' -> '11'"
            }, changes.Select(Describe));
            // The changes of one edit travel as one group.
            Assert.Equal(changes[0].ChangeGroupId, changes[1].ChangeGroupId);
            Assert.NotEqual(changes[0].ChangeGroupId, changes[2].ChangeGroupId);
        }

        /// <summary>
        /// The rows are read from BulkInsert, not from a return value. Scalar settings stay on
        /// medium 20. The time profile and allowed components move to the medium's own profile 50.
        /// A denied component is written from the lock's side, as a Component_DeniedMedia row on
        /// entity 8 whose new value is medium id 20. CurrentDepot leaves no row.
        /// </summary>
        [Fact]
        public void FocusMedium_RecordsScalarsOnTheMediumAndTimeProfileAndLocksOnItsOwnProfile()
        {
            var medium = new StandardFocusElectronicMedium { Id = 20 };
            var context = ServicesContainer.Context();
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(
                new AccessProfile { Id = 50, LockingplanId = 1, OwnerTypeId = AccessProfileOwnerType.Medium, AssignedMedia = new List<StandardUseElectronicMedium> { medium } });
            var inserted = new List<EntityChange>();
            var uow = new Mock<IMassEditUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            uow.Setup(u => u.BulkInsert(It.IsAny<IEnumerable<EntityChange>>())).Callback<IEnumerable<EntityChange>>(inserted.AddRange);
            // MediumModification takes the new value first and the original second: (true, false)
            // yields 'False' -> 'True', and (2, 1) yields '1' -> '2'.
            var package = new EntityModificationsPackage(20, 0, new[]
            {
                new MediumModification(true, false, MediumModificationType.CollectBatteryStatus),
                new MediumModification(2, 1, MediumModificationType.MediumTimeProfile),
                new MediumModification(new[] { 7 }, null, MediumModificationType.AddAllowedComponents),
                new MediumModification(new[] { 8 }, null, MediumModificationType.AddDeniedComponents),
                new MediumModification(4, null, MediumModificationType.CurrentDepot)
            });

            new FocusMediumEntityChangeGenerator().GenerateChanges(uow.Object, new IEntityModificationsPackage[] { package }, new FocusMediumModificationChangeMapper(), 1, "anna", DateTime.Now);

            Assert.Equal(new[]
            {
                "Medium_CollectBatteryStatus entity 20 component  medium 20: 'False' -> 'True'",
                "Component_DeniedMedia entity 8 component 8 medium : '' -> '20'",
                "AccessProfile_MediumTimeProfile entity 50 component  medium 20: '1' -> '2'",
                "AccessProfile_AllowedComponents entity 50 component  medium 20: '' -> '7'"
            }, inserted.Select(Describe));
        }

        /// <summary>
        /// The entities already hold the edited state: the lock has the new start date and profile
        /// 40 already lists medium 5. Reverting the generated changes must therefore bring both
        /// back to their originals.
        /// </summary>
        [Fact]
        public void ComponentMassEdit_IsWhatTheFormatterWritesAndWhatTheChangeHandlersShowAndRevert()
        {
            var medium = new StandardFocusElectronicMedium { Id = 5, LockingplanId = 1, MediumCode = 105 };
            var component = new ElectronicComponent
            {
                Id = 7, LockingplanId = 1, CylinderCode = 4711, FreepassModeId = FreepassMode.None,
                StartDate = new ActivableDate { IsActive = true, Date = new DateTime(2030, 5, 1) },
            };
            var profile = new AccessProfile
            {
                Id = 40, LockingplanId = 1, OwnerTypeId = AccessProfileOwnerType.Component,
                AllowedComponents = new List<ElectronicComponent> { component }, AssignedMedia = new List<StandardUseElectronicMedium> { medium },
            };
            var context = ServicesContainer.Context();
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(profile);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(component);
            context.Media = new InMemoryDbSet<Medium>(medium);
            var uow = new Mock<IElectronicComponentsMassEditUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            // The start date's original side is null, which is what the revert below restores.
            var package = new EntityModificationsPackage(7, 0, new[]
            {
                new ElectronicComponentModification(component.StartDate.Date, null, ElectronicComponentModificationType.StartDate),
                new ElectronicComponentModification(new[] { 5 }, new int[0], ElectronicComponentModificationType.AddAllowedMedia)
            });
            // The group id mock has no setup, because nothing in this test compares group ids.
            var groupIds = new Mock<IChangeGroupIdCache>();

            var changes = new ElectronicComponentEntityChangeGenerator().GenerateChanges(uow.Object, package, groupIds.Object, 1, "anna", DateTime.Now).ToArray();

            // The container is built over the same context, so handlers that load an entity by id
            // find the profile and medium set up above.
            using (var container = ServicesContainer.Build(context, Philosophy.Standard, b => b.RegisterModule<FormattersModule>()))
            {
                // The lock gets its new start date and its allowed-media list.
                var formatter = (ISeaNetFormatter)container.Resolve<IFormattersManager>().GetFormatter();
                Assert.Equal(new[] { UiuCommandCodes.WriteExtendedLockData, UiuCommandCodes.WriteMediaList },
                    formatter.GenerateSeaNetComponentCommands(component, changes).Select(c => c.CommandCode).ToArray());

                var handlers = container.Resolve<IChangeHandlerManager>();
                // changes[1] is the allowed-media row, and its translation names the medium by its
                // code: 105 gives 'MC105'.
                Assert.Equal("MC105", new ChangeTranslationManager(handlers).TranslateChange(changes[1]).Item3);
                foreach (var change in changes)
                {
                    // Each change type has its own handler. Both stored strings are converted back
                    // to values before the entity is set to the original side.
                    var handler = handlers.GetChangeHandler((ChangeType)change.ChangeTypeId);
                    // Loading a lock also loads its profile's media from the database: the lock in hand stands for it.
                    var entity = change.EntityId == component.Id ? component : handler.GetEntity(change.EntityId);
                    handler.RevertChange(entity, handler.ConvertValue(change.OriginalValue), handler.ConvertValue(change.NewValue), new EntityChangeInfo(change));
                }
                // The start date had no original, and medium 5 had not been on the profile.
                // Reverting therefore leaves the date null and the profile with no media.
                Assert.Null(component.StartDate.Date);
                Assert.Empty(profile.AssignedMedia);
            }
        }
    }
}
