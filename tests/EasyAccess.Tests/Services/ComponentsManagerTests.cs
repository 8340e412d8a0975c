/*
 * Tests the components manager against in-memory sets: order numbers of new components, unique
 * codes within a plan and the delete check for mechanical components. Build sorts the given
 * entities by type into the context's four sets, so each test lists only the rows it needs, and
 * the shared container supplies a user on plan LockingPlanId.
 */
using System;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using Xunit;

namespace EasyAccess.Tests.Services
{
    public class ComponentsManagerTests
    {
        /// <summary>
        /// Rows on this plan show that codes held in another plan do not count as taken.
        /// </summary>
        private const int OtherPlanId = 2;

        private static IContainer Build(params object[] entities)
        {
            var context = ServicesContainer.Context();
            // OfType picks out the entities of each set; a type not passed leaves its set empty.
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(entities.OfType<ElectronicComponent>().ToArray());
            context.MechanicalComponents = new InMemoryDbSet<MechanicalComponent>(entities.OfType<MechanicalComponent>().ToArray());
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(entities.OfType<EntryPoint>().ToArray());
            context.DoorGroups = new InMemoryDbSet<DoorGroup>(entities.OfType<DoorGroup>().ToArray());
            return ServicesContainer.Build(context, Philosophy.Standard);
        }

        [Fact]
        public void NewComponent_TakesTheCurrentPlanAndTheNextOrderNumber()
        {
            using (var container = Build(
                new ElectronicComponent { Id = 1, LockingplanId = ServicesContainer.LockingPlanId, OrderNumber = 300 },
                new MechanicalComponent { Id = 2, LockingplanId = ServicesContainer.LockingPlanId, OrderNumber = 200 }))
            {
                var manager = container.Resolve<IComponentsManager>();

                var added = manager.CreateNewMechanicalComponent();
                Assert.Equal(ServicesContainer.LockingPlanId, added.LockingplanId);
                // The highest order number of the plan over both component kinds is 300, so the
                // next is 300 + 100 = 400.
                Assert.Equal(400, added.OrderNumber);
            }
        }

        [Fact]
        public void FirstComponentOfAPlan_StartsTheOrderNumbersAtOneStep()
        {
            using (var container = Build())
            {
                // With no components at all the first order number is 0 + 100 = 100.
                Assert.Equal(100, container.Resolve<IComponentsManager>().CreateNewMechanicalComponent().OrderNumber);
            }
        }

        [Fact]
        public void CylinderAndDoorGroupCodes_MayNotRepeatWithinAPlan()
        {
            using (var container = Build(
                new ElectronicComponent { Id = 1, LockingplanId = ServicesContainer.LockingPlanId, CylinderCode = 42 },
                new DoorGroup { Id = 5, LockingplanId = ServicesContainer.LockingPlanId, DoorGroupCode = 1 },
                new DoorGroup { Id = 6, LockingplanId = ServicesContainer.LockingPlanId, DoorGroupCode = 3 },
                new DoorGroup { Id = 7, LockingplanId = OtherPlanId, DoorGroupCode = 2 }))
            {
                var manager = container.Resolve<IComponentsManager>();

                var duplicate = new ElectronicComponent { LockingplanId = ServicesContainer.LockingPlanId, CylinderCode = 42 };
                // Cylinder code 42 is already held by component 1 on the same plan.
                Assert.Throws<InvalidOperationException>(() => manager.InsertOrUpdate(duplicate));

                // Codes 1 and 3 are taken on this plan, while 2 is taken only on the other plan,
                // so the free codes start 2, 4, 5.
                Assert.Equal(new[] { 2, 4, 5 }, manager.AvailableDoorGroupCodes(new int[0]).Take(3).ToArray());
                // Two taken codes leave 998 free ones.
                Assert.Equal(998, manager.AvailableDoorGroupCodes(new int[0]).Count());
                // A code in the passed list counts as free even though door group 6 holds it.
                Assert.Contains(3, manager.AvailableDoorGroupCodes(new[] { 3 }));
            }
        }

        [Fact]
        public void MechanicalComponentOfAnEntryPoint_CannotBeDeleted()
        {
            var assigned = new MechanicalComponent { Id = 2, LockingplanId = ServicesContainer.LockingPlanId };
            var free = new MechanicalComponent { Id = 3, LockingplanId = ServicesContainer.LockingPlanId };
            using (var container = Build(
                assigned,
                free,
                new EntryPoint { Id = 9, LockingplanId = ServicesContainer.LockingPlanId, MechanicalComponentId = 2, MechanicalComponent = assigned }))
            {
                var manager = container.Resolve<IComponentsManager>();

                var refused = manager.CanDeleteMechanicalComponent(assigned);
                // Entry point 9 refers to component 2 both by id and by navigation property; the
                // refusal carries exactly one validation error.
                Assert.False(refused.IsValid);
                Assert.Single(refused.EntityValidationErrors);
                Assert.True(manager.CanDeleteMechanicalComponent(free).IsValid);
            }
        }
    }
}
