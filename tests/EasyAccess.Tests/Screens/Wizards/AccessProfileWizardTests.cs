/*
 * Tests the two sides of saving in the access profile wizard. A request sent on the command bus
 * turns recorded add and remove modifications of keys' profile lists into entity change rows. The
 * block size the profile manager computes for a new profile decides whether a key's item still
 * validates. xUnit creates a new instance per test, so the fields give each test fresh keys and a
 * fresh context. The constructor seeds that context with both keys, the profile and an empty
 * change set for the save to write into.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.AccessProfiles;
using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Xunit;

namespace EasyAccess.Tests.Screens.Wizards
{
    /// <summary>
    /// The access profile wizard of a FocusPro plan: a chosen or newly created profile is given to
    /// keys, and saving hands the keys' jobs to the command bus; a key without room for the profile's
    /// blocks is refused.
    /// </summary>
    public class AccessProfileWizardTests
    {
        /// <summary>
        /// Profile 20 of the current plan, owned by media, is the one given and taken in the save
        /// test.
        /// </summary>
        private readonly AccessProfile profile = new AccessProfile { Id = 20, LockingplanId = ServicesContainer.LockingPlanId, OwnerTypeId = AccessProfileOwnerType.Medium };
        private readonly FocusPlusElectronicMedium key = Key(10);
        private readonly FocusPlusElectronicMedium otherKey = Key(11);
        private readonly ObroRio.EasyAccess.Data.DataLayer.Contexts.SoltaTra context = ServicesContainer.Context();

        public AccessProfileWizardTests()
        {
            // Only the second key starts with the profile, so the save test can give it to key 10
            // and take it from key 11.
            otherKey.AccessProfiles.Add(profile);
            context.Media = new InMemoryDbSet<Medium>(key, otherKey);
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(profile);
            // Starts empty, so the assertion sees only the rows the save adds.
            context.EntityChanges = new InMemoryDbSet<EntityChange>();
        }

        /// <summary>
        /// Each key has 20 blocks of which 15 are occupied, leaving 5 free; the block-size test
        /// relies on that number.
        /// </summary>
        private static FocusPlusElectronicMedium Key(int id)
        {
            return new FocusPlusElectronicMedium
            {
                Id = id,
                LockingplanId = ServicesContainer.LockingPlanId,
                MediumTypeId = MediumType.Key,
                AccessProfiles = new List<AccessProfile>(),
                MediumCapacity = new MediumCapacity { BlockCount = 20, OccupiedBlocks = 15 }
            };
        }

        [Fact]
        public async Task SavedMedia_RecordTheProfileJobOfEachKeyGivenOrTaken_ThroughTheCommandBus()
        {
            // The write store module is registered on top of the test services before the command
            // bus is resolved from the container.
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro, builder => builder.RegisterModule<WriteStoreModule>()))
            {
                // As the assign-media step records its moves: one key gets the profile, the other loses it.
                var jobs = new JobTriggeringHandler();
                // The generic arguments name the base medium type and the collection.
                // key.GetType() supplies the concrete type, and the id array lets one call cover
                // several keys.
                jobs.AddJobReferenceModifications<StandardFocusElectronicMedium, ICollection<AccessProfile>>(key.GetType(), new[] { key.Id }, m => m.AccessProfiles, profile);
                jobs.RemoveJobReferenceModifications<StandardFocusElectronicMedium, ICollection<AccessProfile>>(otherKey.GetType(), new[] { otherKey.Id }, m => m.AccessProfiles, profile);

                // The request carries the profile, the plan, a user name, the unit of work from
                // the same container and the collected modifications.
                var response = await container.Resolve<ICommandBus>().Send(new AccessProfileAssignMediaRequest(
                    profile.Id, ServicesContainer.LockingPlanId, "anna", container.Resolve<IUnitOfWork>(), jobs.JobModifications));

                Assert.IsType<CommandSuccessResponse>(response);
                // Each row reads as change type, medium id, old value and new value. Key 10 goes
                // from nothing to 20, and key 11 from 20 to nothing, in that order.
                Assert.Equal(
                    new[] { $"{ChangeType.Medium_AccessProfiles} 10 - 20", $"{ChangeType.Medium_AccessProfiles} 11 20 -" },
                    context.EntityChanges.Select(c => $"{(ChangeType)c.ChangeTypeId} {c.MediumId} {Or(c.OriginalValue)} {Or(c.NewValue)}"));
            }
        }

        /// <summary>
        /// Maps null or empty to a dash, so a missing old or new value reads the same in the
        /// expected strings.
        /// </summary>
        private static string Or(string value)
        {
            return string.IsNullOrEmpty(value) ? "-" : value;
        }

        [Fact]
        public void CreatedProfile_TakesTheBlocksOfItsTimeProfileDoorGroupsAndLocks_AndAKeyWithoutThatRoomIsRefused()
        {
            // One limited zone active on Monday with three empty time ranges, repeated five times
            // in the profile below.
            var zone = new TimeZone { TimeZoneStateId = TimeZoneState.Limited, MondayActive = true, Time1 = new TimeRange(), Time2 = new TimeRange(), Time3 = new TimeRange() };
            var created = new AccessProfile
            {
                // five time zones of weight 1: the first fits in the base block, the others in ceil(4 / 3) = 2 blocks
                MediumTimeProfile = new FocusProMediumTimeProfile { TimeZones = Enumerable.Repeat(zone, 5).ToList() },
                AllowedDoorGroups = Enumerable.Range(1, 4).Select(id => new DoorGroup { Id = id }).ToList(),
                AllowedComponents = Enumerable.Range(1, 8).Select(id => new ElectronicComponent { Id = id }).ToList(),
                DeniedComponents = new List<ElectronicComponent>()
            };

            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                // The size is computed inside the container, and the result is kept on the profile
                // for the capacity checks after it.
                created.BlockSize = container.Resolve<IAccessProfileManager>().CalculateAccessProfileBlockSize(created);
            }

            // config block + time profile 2 + door groups ceil(1 / 12) = 1 + locks ceil(8 / 7) = 2
            Assert.Equal(6, created.BlockSize);
            // As the assign-media step moves a key with 5 free blocks to the profile and back.
            var item = new AccessProfileElectronicMediumItem(key);
            // The item wraps the same key object, so changing its capacity changes what Validate
            // sees: 15 + 6 = 21 occupied of 20 fails, and back at 15 it passes.
            key.MediumCapacity.OccupiedBlocks += created.BlockSize;
            Assert.False(item.Validate());
            key.MediumCapacity.OccupiedBlocks -= created.BlockSize;
            Assert.True(item.Validate());
        }
    }
}
