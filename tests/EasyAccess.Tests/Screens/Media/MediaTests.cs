/*
 * Exercises the media screens' rules that need no UI. These are the date and distance checks of
 * the three philosophies' mass-edit validators, the FocusPro mass-edit and standard component
 * mass-edit read-store queries, the FocusPro mass edit written through the command bus, and the
 * job manager's clean-up of a lost medium's jobs. Queries builds a fresh in-memory context from a
 * SoltaTraSets and returns it through a mocked factory whose Create always hands out the same unit
 * of work, so a query sees exactly the seeded sets. The write and clean-up tests instead capture
 * what reaches the unit of work (bulk updates, bulk inserts or SQL command texts) and assert on
 * that record afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Components.Standard;
using ElectronicComponent = ObroRio.EasyAccess.Data.Model.Components.ElectronicComponent;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Xunit;
using UnitOfWorkFactory = ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.IUnitOfWorkFactory;

namespace EasyAccess.Tests.Screens.Media
{
    /// <summary>
    /// The media screens' rules that hold without WPF: the mass-edit validators of each philosophy,
    /// the read-store queries the duplication and lost-medium dialogs load, the mass edit written
    /// through the command bus and the job clean-up of a lost or destroyed medium.
    /// </summary>
    public class MediaTests
    {
        /// <summary>
        /// Media and ElectronicMedia are seeded from the same array, so each key is visible both as
        /// a medium and as an electronic medium. EntryPoints is left empty.
        /// </summary>
        private static IUnitOfWorkFactory Queries(SoltaTraSets sets)
        {
            var context = ServicesContainer.Context();
            context.Media = new InMemoryDbSet<Medium>(sets.Media);
            context.ElectronicMedia = new InMemoryDbSet<StandardUseElectronicMedium>(sets.Media);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(sets.Components);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>();
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(sets.Profiles);
            var uow = new Mock<IUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            var factory = new Mock<IUnitOfWorkFactory>();
            factory.Setup(f => f.Create()).Returns(uow.Object);
            return factory.Object;
        }

        /// <summary>
        /// These are the seed arrays for Queries, and each is empty unless a test sets it.
        /// </summary>
        private class SoltaTraSets
        {
            public StandardUseElectronicMedium[] Media = new StandardUseElectronicMedium[0];
            public ElectronicComponent[] Components = new ElectronicComponent[0];
            public AccessProfile[] Profiles = new AccessProfile[0];
        }

        /// <summary>
        /// Builds a key with non-null dates and collections and a designation code of 'K' followed
        /// by its id. By default the key is handed over and belongs to
        /// ServicesContainer.LockingPlanId, which is the case the code-range queries accept.
        /// </summary>
        private static FocusPlusElectronicMedium Key(int id, int code, int status = MediaManagementStatus.HandedOver, int planId = ServicesContainer.LockingPlanId)
        {
            return new FocusPlusElectronicMedium
            {
                Id = id, MediumCode = code, MediumManagementStatusId = status, LockingplanId = planId,
                Designation = new Designation { Code = "K" + id },
                StartDate = new ActivableDate(), EndDate = new ActivableDate(),
                AccessProfiles = new List<AccessProfile>(), ElectronicComponentsWhichMediumIsDenied = new List<ElectronicComponent>()
            };
        }

        [Fact]
        public void MassEditValidators_OfEveryPhilosophy_FlagInvertedDatesOnBothFieldsAndDatesOutsideTheRange()
        {
            // There is one delegate per philosophy, so the same four checks run against each
            // validator.
            var validators = new Func<DateTime?, DateTime?, ValidationResult>[]
            {
                (start, end) => new StandardMediumValidator().Validate(new StandardMedium { StartDate = start, EndDate = end }),
                (start, end) => new FocusMediumValidator().Validate(new FocusMedium { StartDate = start, EndDate = end }),
                (start, end) => new FocusProMediumValidator().Validate(new FocusProMedium { StartDate = start, EndDate = end })
            };

            foreach (var validate in validators)
            {
                // A start later than the end flags both fields, with the start reported first.
                var inverted = validate(new DateTime(2031, 1, 1), new DateTime(2030, 1, 1)).PropertyValidationErrors;
                Assert.Equal(new[] { "StartDate", "EndDate" }, inverted.Select(e => e.PropertyName));

                // A start one day before the earliest accepted day and an end after the latest
                // accepted day flag both fields again. The message differs from the inverted case,
                // so range errors and order errors can be told apart.
                var outside = validate(new DateTime(1999, 12, 31), new DateTime(2051, 1, 1)).PropertyValidationErrors;
                Assert.Equal(new[] { "StartDate", "EndDate" }, outside.Select(e => e.PropertyName));
                Assert.NotEqual(inverted.First().ErrorMessage, outside.First().ErrorMessage);

                // The earliest and latest accepted days themselves pass, so the range is inclusive
                // at both ends.
                Assert.Empty(validate(new DateTime(2000, 1, 1), new DateTime(2050, 12, 31)).PropertyValidationErrors);
                // A missing start is not an error, even when an end is set.
                Assert.Empty(validate(null, new DateTime(2030, 1, 1)).PropertyValidationErrors);
            }
        }

        [Fact]
        public void FocusProValidator_TakesAnAutoUpdateDistanceFrom1To500OrNone()
        {
            var validator = new FocusProMediumValidator();
            // Returns only the names of the flagged properties, so the asserts check which field
            // fails and not the message text.
            Func<int?, string[]> errors = distance =>
                validator.Validate(new FocusProMedium { AutoUpdateDistance = distance }).PropertyValidationErrors.Select(e => e.PropertyName).ToArray();

            // 0 and 501 lie just outside the range and fail. 1 and 500 are the inclusive bounds,
            // and null means no distance and passes.
            Assert.Equal(new[] { "AutoUpdateDistance" }, errors(0));
            Assert.Equal(new[] { "AutoUpdateDistance" }, errors(501));
            Assert.Empty(errors(1));
            Assert.Empty(errors(500));
            Assert.Empty(errors(null));
        }

        [Fact]
        public void Duplication_ReadsTheTemplate_AndTheProfilesAndDeniedLocksOfTheUsableKeysInTheCodeRange()
        {
            var profile = new AccessProfile { Id = 70 };
            var door = new ElectronicComponent { Id = 80 };
            // The template, with code 100, carries a profile, a denied door, an active start and a
            // distance. Key 2 (code 101) is a plain usable key. Key 3 is lost, key 4 is on plan 2,
            // and key 5 has code 900, outside the range.
            var template = Key(1, 100);
            template.AccessProfiles.Add(profile);
            template.ElectronicComponentsWhichMediumIsDenied.Add(door);
            template.StartDate = new ActivableDate { Date = new DateTime(2030, 3, 1), IsActive = true };
            template.AutoUpdateDistance = 30;
            var target = Key(2, 101);
            var sets = new SoltaTraSets
            {
                Media = new StandardUseElectronicMedium[] { template, target, Key(3, 102, MediaManagementStatus.Lost), Key(4, 103, planId: 2), Key(5, 900) }
            };
            var query = new FocusProMediaMassEditQuery(Queries(sets));

            // The template is read by its id, and its activable start is split into a date value
            // and an active flag.
            var read = query.GetDuplicationTemplateMedium(1);
            Assert.Equal((100, new DateTime(2030, 3, 1), true, 30), (read.MediumCode, read.StartDate.Value, read.StartDateActive.Value, read.AutoUpdateDistance.Value));

            // Within codes 100 to 199, only keys 1 and 2 come back. Key 3 differs only in its lost
            // status and key 4 only in its plan. A usable key without profiles still gets an entry
            // holding an empty list.
            var profiles = query.GetAccessProfiles(ServicesContainer.LockingPlanId, 100, 199);
            Assert.Equal(new[] { 1, 2 }, profiles.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 70 }, profiles[1]);
            Assert.Empty(profiles[2]);
            // Denied components come back keyed by medium id in the same way.
            Assert.Equal(new[] { 80 }, query.GetDeniedComponents(ServicesContainer.LockingPlanId, 100, 199)[1]);
            // The overload without a code range also returns key 5, whose code lies outside 100 to
            // 199.
            Assert.Contains(5, query.GetAccessProfiles(ServicesContainer.LockingPlanId).Keys);
        }

        [Fact]
        public void LostMediumWizard_ListsEachLockWithTheMediaItsOwnProfileAllows()
        {
            var lostKey = Key(9, 109);
            var otherKey = Key(10, 110);
            // The first profile is component-owned and allows lock 1 for both keys. The second is
            // medium-owned and allows lock 2 for the lost key only.
            var opened = new ElectronicComponent { Id = 1, LockingplanId = ServicesContainer.LockingPlanId, DeniedMedia = new List<ElectronicMediumBase>() };
            var other = new ElectronicComponent { Id = 2, LockingplanId = ServicesContainer.LockingPlanId, DeniedMedia = new List<ElectronicMediumBase>() };
            var sets = new SoltaTraSets
            {
                Media = new StandardUseElectronicMedium[] { lostKey, otherKey },
                Components = new[] { opened, other },
                Profiles = new[]
                {
                    new AccessProfile { LockingplanId = ServicesContainer.LockingPlanId, OwnerTypeId = AccessProfileOwnerType.Component, AllowedComponents = new[] { opened }, AssignedMedia = new StandardUseElectronicMedium[] { lostKey, otherKey } },
                    new AccessProfile { LockingplanId = ServicesContainer.LockingPlanId, OwnerTypeId = AccessProfileOwnerType.Medium, AllowedComponents = new[] { other }, AssignedMedia = new StandardUseElectronicMedium[] { lostKey } }
                }
            };

            // Maps each lock id to the ids of the media it allows.
            var locks = new StandardElectronicComponentMassEditQuery(Queries(sets)).GetAllElectronicComponentsWithDetails(ServicesContainer.LockingPlanId)
                .ToDictionary(c => c.ElectronicComponent.Id, c => c.AllowedMedia);

            // The wizard edits the locks whose allowed media hold the lost key: only the first.
            Assert.Equal(new[] { 9, 10 }, locks[1]);
            // Lock 2 lists nothing even though the lost key's medium-owned profile allows it, so
            // here only the component-owned profile feeds a lock's allowed media.
            Assert.Empty(locks[2]);
        }

        [Fact]
        public async Task FocusProMassEdit_WritesEachValueToAllEditedKeys_AndRecordsJobsOnlyForWhatTheKeyHolds()
        {
            // Bulk inserts are collected in inserted, so the recorded job changes can be checked
            // after the request.
            var inserted = new List<EntityChange>();
            var uow = new Mock<IMassEditUnitOfWork>();
            uow.Setup(u => u.Context).Returns(ServicesContainer.Context());
            uow.Setup(u => u.BulkInsert(It.IsAny<IEnumerable<EntityChange>>())).Callback<IEnumerable<EntityChange>>(inserted.AddRange);
            // The write side asks this factory for a medium mass-edit unit of work and receives
            // the mock configured above.
            var factory = new Mock<UnitOfWorkFactory>();
            factory.Setup(f => f.CreateMediumMassEditUnitOfWork()).Returns(uow.Object);
            var endDate = new DateTime(2030, 6, 30);
            // Each package carries a medium id, the same id as a BigInteger, and five
            // modifications: end date, auto-update distance and the three depot fields. The status
            // modification also carries the previous status, handed over.
            Func<int, EntityModificationsPackage> package = id => new EntityModificationsPackage(id, new System.Numerics.BigInteger(id), new[]
            {
                new MediumModification(endDate, null, MediumModificationType.EndDate),
                new MediumModification(250, null, MediumModificationType.AutoUpdateDistance),
                // The mass edit's depot assignment: status Depot, the depot and its place.
                new MediumModification(MediaManagementStatus.Depot, MediaManagementStatus.HandedOver, MediumModificationType.ManagementStatus),
                new MediumModification(5, null, MediumModificationType.CurrentDepot),
                new MediumModification("Safe", null, MediumModificationType.DepotPlace)
            });

            // Registering the factory mock here makes the request handler write through uow.
            using (var container = ServicesContainer.Build(ServicesContainer.Context(), Philosophy.FocusPro, builder =>
            {
                builder.RegisterModule<WriteStoreModule>();
                builder.RegisterInstance(factory.Object).As<UnitOfWorkFactory>();
            }))
            {
                var response = await container.Resolve<ICommandBus>().Send(
                    new FocusProMediumMassEditRequest(ServicesContainer.LockingPlanId, "anna", new[] { package(7), package(8) }));
                Assert.IsType<CommandSuccessResponse>(response);
            }

            // The id lists are matched as 7 then 8, in that exact order.
            Func<IEnumerable<int>, bool> both = ids => ids.SequenceEqual(new[] { 7, 8 });
            // Each modification becomes one bulk update of a property path covering both keys at
            // once, not one update per key.
            uow.Verify(u => u.BulkUpdate("EndDate.Date", endDate, It.Is<IEnumerable<int>>(ids => both(ids))));
            uow.Verify(u => u.BulkUpdate("AutoUpdateDistance", 250, It.Is<IEnumerable<int>>(ids => both(ids))));
            uow.Verify(u => u.BulkUpdate("MediumManagementStatusId", MediaManagementStatus.Depot, It.Is<IEnumerable<int>>(ids => both(ids))));
            uow.Verify(u => u.BulkUpdate("DepotId", 5, It.Is<IEnumerable<int>>(ids => both(ids))));
            uow.Verify(u => u.BulkUpdate("DepotPlace", "Safe", It.Is<IEnumerable<int>>(ids => both(ids))));
            // The save is scoped to the request's plan id.
            uow.Verify(u => u.SaveChanges(ServicesContainer.LockingPlanId));
            // Only the end date and the auto-update distance produce job changes, one each per key
            // in medium order. Status and depot fields update the keys without recording a change.
            Assert.Equal(
                new[] { "7 Medium_EndDate", "7 Medium_AutoUpdateDistance", "8 Medium_EndDate", "8 Medium_AutoUpdateDistance" },
                inserted.Select(c => $"{c.MediumId} {(ChangeType)c.ChangeTypeId}"));
        }

        [Fact]
        public void LostOrDestroyedMedium_QueuesTheDeletionOfItsOpenJobsAndAllTheirChanges()
        {
            // There are four changes of medium 9. Change 100 sits in an edited transfer, 101 in a
            // transferred one, 102 in none, and 103 in a finished one.
            var sentChange = new EntityChange { Id = 100, MediumId = 9, LockingplanId = ServicesContainer.LockingPlanId };
            var transferredChange = new EntityChange { Id = 101, MediumId = 9, LockingplanId = ServicesContainer.LockingPlanId };
            var unsentChange = new EntityChange { Id = 102, MediumId = 9, Medium = Key(9, 109), LockingplanId = ServicesContainer.LockingPlanId, JobTransfers = new List<JobTransfer>() };
            var finishedChange = new EntityChange { Id = 103, MediumId = 9, LockingplanId = ServicesContainer.LockingPlanId };
            // Links a transfer and its single change in both directions, so navigation from either
            // side finds the other.
            Func<int, int, EntityChange, JobTransfer> transfer = (id, status, change) =>
            {
                var jt = new JobTransfer { Id = id, MediumId = 9, JobTransferStatusId = status, Changes = new List<EntityChange> { change } };
                change.JobTransfers = new List<JobTransfer> { jt };
                return jt;
            };
            var transfers = new[]
            {
                transfer(40, JobTransferStatus.Edited, sentChange),
                transfer(41, JobTransferStatus.Transferred, transferredChange),
                transfer(42, JobTransferStatus.Finished, finishedChange)
            };
            var context = ServicesContainer.Context();
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(transfers);
            context.EntityChanges = new InMemoryDbSet<EntityChange>(sentChange, transferredChange, unsentChange, finishedChange);
            var commands = new List<string>();

            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                // The container's IUnitOfWork is a Moq mock, which Mock.Get reaches in order to
                // record the text of every SQL command queued on it.
                Mock.Get(container.Resolve<IUnitOfWork>())
                    .Setup(u => u.AddSqlCommand(It.IsAny<System.Data.Common.DbCommand>()))
                    .Callback<System.Data.Common.DbCommand>(c => commands.Add(c.CommandText));

                container.Resolve<IJobManager>().DeleteAllExistingJobsOfMedium(9);
            }

            // Transfers 40 and 41 are deleted, but finished transfer 42 is kept. The changes
            // deleted are those of the deleted transfers plus the unsent change 102, while 103
            // stays with the finished transfer. Both deletions are queued as SQL commands,
            // transfers first.
            Assert.Equal(new[]
            {
                "DELETE FROM [Jobs].[JobTransfer] WHERE [Jobs].[JobTransfer].[Id] IN (40,41)",
                "DELETE FROM [Jobs].[EntityChange] WHERE [Jobs].[EntityChange].[Id] IN (100,101,102)"
            }, commands);
        }
    }
}
