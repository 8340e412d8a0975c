/*
 * Tests that the access rights manager turns a medium's access profiles, door groups, time
 * profiles and denials into one access info per electronic component of the locking plan. Each
 * test builds the entities and links their navigation properties by hand. It puts them into
 * in-memory sets, builds the container for one philosophy and reads the result of
 * GetAccessInfoForCurrentLockingPlan. Statuses are compared by position, so the order in which
 * components enter their set is the order the assertions expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.Services
{
    public class AccessRightsTests
    {
        /// <summary>
        /// Every component belongs to the test locking plan and starts with an empty door group
        /// list, so a test can add the link from a component back to its door group.
        /// </summary>
        private static ElectronicComponent Component(int id, int model = CylinderModel.Cylinder)
        {
            return new ElectronicComponent { Id = id, LockingplanId = ServicesContainer.LockingPlanId, ModelId = model, DoorGroups = new List<DoorGroup>() };
        }

        /// <summary>
        /// Profiles are owned by a medium; the lists are copied into new lists, and a null time
        /// profile leaves the allowed components without time limits, as the first profile of the
        /// FocusPro test expects.
        /// </summary>
        private static AccessProfile Profile(MediumTimeProfile timeProfile, IEnumerable<ElectronicComponent> allowed, IEnumerable<DoorGroup> doorGroups, IEnumerable<ElectronicComponent> denied)
        {
            return new AccessProfile
            {
                LockingplanId = ServicesContainer.LockingPlanId,
                OwnerTypeId = AccessProfileOwnerType.Medium,
                MediumTimeProfile = timeProfile,
                AllowedComponents = allowed.ToList(),
                AllowedDoorGroups = doorGroups.ToList(),
                DeniedComponents = denied.ToList()
            };
        }

        [Fact]
        public void SharedAccessInfos_CarryAnEmptyRestrictionList()
        {
            // These three instances are static and shared by every caller, so any entry in their
            // lists would show up on every right that uses them.
            Assert.Empty(AccessInfo.Allowed.AccessTimeRestrictions);
            Assert.Empty(AccessInfo.Denied.AccessTimeRestrictions);
            Assert.Empty(AccessInfo.NoAccess.AccessTimeRestrictions);
        }

        [Fact]
        public void FocusProMedium_GetsEachComponentsRightFromItsProfilesDoorGroupsTimeProfileAndDenials()
        {
            // Expected rights, in set order: 1 is allowed directly by the untimed profile. 2 is
            // reached only through door group 7 of the timed profile, so it is time limited. 3 is
            // in that group but denied by the same profile, so it has no access. 4 is allowed
            // directly but is on the medium's own denial list, so it is denied. 5 is allowed
            // directly but is a reader, so it has no access.
            var direct = Component(1);
            var inDoorGroup = Component(2);
            var deniedByProfile = Component(3);
            var deniedForMedium = Component(4);
            var reader = Component(5, CylinderModel.Reader);
            // Both directions of the door group relation are set by hand, since the in-memory sets
            // do not link them.
            var doorGroup = new DoorGroup { Id = 7, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponents = new List<ElectronicComponent> { inDoorGroup, deniedByProfile } };
            inDoorGroup.DoorGroups.Add(doorGroup);
            deniedByProfile.DoorGroups.Add(doorGroup);
            var officeHours = new TimeZone { Id = 30, TimeZoneStateId = TimeZoneState.Limited };
            var timeProfile = new FocusProMediumTimeProfile { Id = 20, TimeZones = new List<TimeZone> { officeHours } };

            var key = new FocusPlusElectronicMedium
            {
                Id = 10,
                LockingplanId = ServicesContainer.LockingPlanId,
                MediumTypeId = MediumType.Key,
                Article = new ManufacturedArticle { MultiApplicationId = MultiApplication.Leer },
                ElectronicComponentsWhichMediumIsDenied = new List<ElectronicComponent> { deniedForMedium },
                AccessProfiles = new List<AccessProfile>
                {
                    Profile(null, new[] { direct, deniedForMedium, reader }, new DoorGroup[0], new ElectronicComponent[0]),
                    Profile(timeProfile, new ElectronicComponent[0], new[] { doorGroup }, new[] { deniedByProfile })
                }
            };
            var entryPoint = new EntryPoint { Id = 40, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponentId = direct.Id, ElectronicComponent = direct };

            var context = ServicesContainer.Context();
            context.Media = new InMemoryDbSet<Medium>(key);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(direct, inDoorGroup, deniedByProfile, deniedForMedium, reader);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(entryPoint);

            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                var info = container.Resolve<IAccessRightsManager>().GetAccessInfoForCurrentLockingPlan();

                var medium = Assert.Single(info.AllMediumAccesses);
                Assert.Same(key, medium.Medium);
                Assert.Equal(
                    new[] { AccessRightStatus.Allowed, AccessRightStatus.TimeLimited, AccessRightStatus.NoAccess, AccessRightStatus.Denied, AccessRightStatus.NoAccess },
                    medium.AccessInfos.Select(a => a.AccessInfo.Status).ToArray());
                // Component 2's only restriction holds exactly the office-hours zone and no start
                // date, unlike the Standard test, where the start date comes from the medium's
                // validity.
                var restriction = Assert.Single(medium.AccessInfos[1].AccessInfo.AccessTimeRestrictions);
                Assert.Same(officeHours, Assert.Single(restriction.TimeZones));
                Assert.Null(restriction.StartDate);
                Assert.Same(entryPoint, medium.AccessInfos[0].EntryPoint);
                // AllEntryPoints has one slot per component in the same order, null where a
                // component has no entry point.
                Assert.Equal(new EntryPoint[] { entryPoint, null, null, null, null }, info.AllEntryPoints.ToArray());
            }
        }

        [Fact]
        public void StandardMedium_IsLimitedByItsOwnValidityWhereItsProfileAllowsTheComponent()
        {
            var allowed = Component(1);
            var other = Component(2);
            // Under the Standard philosophy, the medium's active start date becomes the
            // restriction. The component its profile allows is time limited from that date, with
            // no end date and no time zones. Component 2, which no profile names, stays without
            // access.
            var validFrom = new DateTime(2030, 5, 1);
            var key = new StandardFocusElectronicMedium
            {
                Id = 10,
                LockingplanId = ServicesContainer.LockingPlanId,
                MediumTypeId = MediumType.Key,
                Article = new ManufacturedArticle { MultiApplicationId = MultiApplication.Leer },
                StartDate = new ActivableDate { Date = validFrom, IsActive = true },
                AccessProfiles = new List<AccessProfile> { Profile(null, new[] { allowed }, new DoorGroup[0], new ElectronicComponent[0]) }
            };

            var context = ServicesContainer.Context();
            context.Media = new InMemoryDbSet<Medium>(key);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(allowed, other);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>();

            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                var accesses = Assert.Single(container.Resolve<IAccessRightsManager>().GetAccessInfoForCurrentLockingPlan().AllMediumAccesses).AccessInfos;

                Assert.Equal(AccessRightStatus.TimeLimited, accesses[0].AccessInfo.Status);
                var restriction = Assert.Single(accesses[0].AccessInfo.AccessTimeRestrictions);
                Assert.Equal(validFrom, restriction.StartDate);
                Assert.Null(restriction.EndDate);
                Assert.Empty(restriction.TimeZones);
                Assert.Equal(AccessRightStatus.NoAccess, accesses[1].AccessInfo.Status);
            }
        }
    }
}
