/*
 * Runs the access-profile manager and the assignment command against an in-memory FocusPro plan.
 * The constructor runs afresh for each test under xUnit. It links door group 7 with components 1
 * and 2, leaves component 3 outside any group, and gives profile 20 to key 10 on both sides of the
 * relation. One test checks the manager's validation rules. The other records reference additions,
 * sets the same assignments, sends them through the command bus, then reads the entity changes
 * written and the key's compiled rights.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.AccessProfiles;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Xunit;

namespace EasyAccess.Tests.Screens.Access
{
    /// <summary>
    /// The access-profile detail of a FocusPro plan as it saves: the profile manager checks and sets
    /// the door groups, allowed and denied components, the recorded assignment jobs go through the
    /// command bus, and the profile's key gets the rights.
    /// </summary>
    public class AccessProfileAssignmentTests
    {
        private readonly ElectronicComponent inGroup = Component(1);
        private readonly ElectronicComponent refusedInGroup = Component(2);
        private readonly ElectronicComponent single = Component(3);
        private readonly DoorGroup doorGroup;
        private readonly AccessProfile profile;
        private readonly FocusPlusElectronicMedium key;
        /// <summary>
        /// Filled with the fixture's sets in the constructor. Build hands this same context to the
        /// container, so what the command writes can be read back from it.
        /// </summary>
        private readonly ObroRio.EasyAccess.Data.DataLayer.Contexts.SoltaTra context = ServicesContainer.Context();

        public AccessProfileAssignmentTests()
        {
            doorGroup = new DoorGroup { Id = 7, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponents = new List<ElectronicComponent> { inGroup, refusedInGroup } };
            // Both sides of each door-group link are set, so a walk from either the group or the
            // component finds the other.
            inGroup.DoorGroups.Add(doorGroup);
            refusedInGroup.DoorGroups.Add(doorGroup);
            profile = new AccessProfile
            {
                Id = 20,
                LockingplanId = ServicesContainer.LockingPlanId,
                OwnerTypeId = AccessProfileOwnerType.Medium,
                AllowedComponents = new List<ElectronicComponent>(),
                AllowedDoorGroups = new List<DoorGroup>(),
                DeniedComponents = new List<ElectronicComponent>()
            };
            // The key holds the profile in its AccessProfiles, and below, the profile holds the
            // key in AssignedMedia.
            key = new FocusPlusElectronicMedium
            {
                Id = 10,
                LockingplanId = ServicesContainer.LockingPlanId,
                MediumTypeId = MediumType.Key,
                Article = new ManufacturedArticle { MultiApplicationId = MultiApplication.Leer },
                ElectronicComponentsWhichMediumIsDenied = new List<ElectronicComponent>(),
                AccessProfiles = new List<AccessProfile> { profile }
            };
            profile.AssignedMedia = new List<StandardUseElectronicMedium> { key };
            context.Media = new InMemoryDbSet<Medium>(key);
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(profile);
            context.DoorGroups = new InMemoryDbSet<DoorGroup>(doorGroup);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(inGroup, refusedInGroup, single);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>();
            // Starts empty, and the saved assignment is expected to add exactly three rows here.
            context.EntityChanges = new InMemoryDbSet<EntityChange>();
        }

        private static ElectronicComponent Component(int id)
        {
            return new ElectronicComponent { Id = id, LockingplanId = ServicesContainer.LockingPlanId, ModelId = CylinderModel.Cylinder, DoorGroups = new List<DoorGroup>() };
        }

        private IContainer Build()
        {
            return ServicesContainer.Build(context, Philosophy.FocusPro, builder => builder.RegisterModule<WriteStoreModule>());
        }

        [Fact]
        public void Assignment_AllowsSingleComponentsOutsideItsDoorGroupsAndDeniesOnlyInsideThem()
        {
            using (var container = Build())
            {
                var manager = container.Resolve<IAccessProfileManager>();

                // Valid: component 3 is allowed on its own outside the group, and component 2 is
                // denied while it sits inside the allowed group 7.
                var valid = manager.ValidateAccessProfileAssignments(profile, new[] { doorGroup }, new[] { single }, new[] { refusedInGroup });
                // Wrong: component 1 is allowed singly though group 7 already covers it, and
                // component 3 is denied though no allowed group holds it, so two errors are
                // expected.
                var wrong = manager.ValidateAccessProfileAssignments(profile, new[] { doorGroup }, new[] { inGroup }, new[] { single });

                Assert.Empty(valid.EntityValidationErrors);
                Assert.Equal(2, wrong.EntityValidationErrors.Count);
            }
        }

        [Fact]
        public async Task SavedAssignment_RecordsAJobForTheProfilesKey_AndGivesItTheRights()
        {
            using (var container = Build())
            {
                var manager = container.Resolve<IAccessProfileManager>();
                // what the detail records against the stored (empty) assignments before it sets them
                var jobs = new JobTriggeringHandler();
                // Each addition is recorded while the profile's lists are still empty, before the
                // manager sets them on the next line.
                jobs.AddJobReferenceModification(profile, ap => ap.AllowedDoorGroups, doorGroup.Id);
                jobs.AddJobReferenceModification(profile, ap => ap.AllowedComponents, single.Id);
                jobs.AddJobReferenceModification(profile, ap => ap.DeniedComponents, refusedInGroup.Id);
                manager.SetAssigmentsOnAccessProfile(profile, new[] { doorGroup }, new[] { single }, new[] { refusedInGroup });

                var response = await container.Resolve<ICommandBus>().Send(new AccessProfileAssignComponentsRequest(
                    ServicesContainer.LockingPlanId, "anna", container.Resolve<IUnitOfWork>(), jobs.JobModifications));

                Assert.IsType<CommandSuccessResponse>(response);
                // There is one change per recorded addition, each against key 10 with the added id
                // as its new value: 3, 7 and 2. Both sides are sorted, so the order the rows are
                // written in does not matter.
                Assert.Equal(
                    new[] { $"{ChangeType.AccessProfile_AllowedComponents} 10 3", $"{ChangeType.AccessProfile_AllowedDoorGroups} 10 7", $"{ChangeType.AccessProfile_DeniedComponents} 10 2" }.OrderBy(s => s),
                    context.EntityChanges.Select(c => $"{(ChangeType)c.ChangeTypeId} {c.MediumId} {c.NewValue}").OrderBy(s => s));
                var rights = Assert.Single(container.Resolve<IAccessRightsManager>().GetAccessInfoForCurrentLockingPlan().AllMediumAccesses).AccessInfos;
                // The cells run over components 1, 2 and 3. Component 1 is reached through group
                // 7, 2 is denied although the group holds it, and 3 is allowed on its own.
                Assert.Equal(new[] { AccessRightStatus.Allowed, AccessRightStatus.NoAccess, AccessRightStatus.Allowed }, rights.Select(r => r.AccessInfo.Status).ToArray());
            }
        }
    }
}
