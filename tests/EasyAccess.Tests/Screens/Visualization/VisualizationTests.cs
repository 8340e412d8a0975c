/*
 * Tests the hierarchy and component services behind the visualization window on one small plan.
 * The plan has a four-level chain of nodes, a node of another plan, three components of which two
 * share a door group, entry points on nodes or on none, and one floor plan position. Each test
 * builds a fresh context and container under the FocusPro philosophy and resolves only the
 * services it queries, so no test sees data changed by another.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Visualization;
using Xunit;

namespace EasyAccess.Tests.Screens.Visualization
{
    /// <summary>
    /// The visualization window (064) on the services it calls: the hierarchy tree of the plan, the
    /// entry points listed for a selected node with their places on the floor plan, and the nodes a
    /// selected door group highlights.
    /// </summary>
    public class VisualizationTests
    {
        /// <summary>
        /// The locking plan id the test services treat as current; rows with plan 2 belong to
        /// another plan and are expected to be filtered out.
        /// </summary>
        private const int Plan = ServicesContainer.LockingPlanId;

        /// <summary>
        /// The node chain is Site(1) &gt; Building(2) &gt; Floor(3) &gt; Room(4). Each node sets
        /// both ParentId and the Parent object, since the in-memory sets hold the objects exactly
        /// as given.
        /// </summary>
        private static SoltaTra Context()
        {
            var site = new Hierarchy { Id = 1, Name = "Site", LockingplanId = Plan };
            var building = new Hierarchy { Id = 2, Name = "Building", ParentId = 1, Parent = site, LockingplanId = Plan };
            var floor = new Hierarchy { Id = 3, Name = "Floor", ParentId = 2, Parent = building, LockingplanId = Plan };
            var room = new Hierarchy { Id = 4, Name = "Room", ParentId = 3, Parent = floor, LockingplanId = Plan };
            var lobby = new DoorGroup { Id = 31, LockingplanId = Plan };
            // Components 21 and 22 share door group 31 and 23 is in none, which lets the
            // door-group test pick out only the lobby's nodes.
            var inLobby = new ElectronicComponent { Id = 21, LockingplanId = Plan, DoorGroups = new List<DoorGroup> { lobby } };
            var alsoInLobby = new ElectronicComponent { Id = 22, LockingplanId = Plan, DoorGroups = new List<DoorGroup> { lobby } };
            var other = new ElectronicComponent { Id = 23, LockingplanId = Plan, DoorGroups = new List<DoorGroup>() };

            var context = ServicesContainer.Context();
            context.Hierarchies = new InMemoryDbSet<Hierarchy>(site, building, floor, room, new Hierarchy { Id = 9, Name = "Elsewhere", LockingplanId = 2 });
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(inLobby, alsoInLobby, other);
            // Entry point 10 sits on the site, 11 on the room with component 21, 12 carries
            // component 22 but no node, 13 is on the floor with component 23, and 19 is in plan 2.
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(
                new EntryPoint { Id = 10, LockingplanId = Plan, HierarchyId = 1 },
                new EntryPoint { Id = 11, LockingplanId = Plan, HierarchyId = 4, ElectronicComponent = inLobby, ElectronicComponentId = 21 },
                new EntryPoint { Id = 12, LockingplanId = Plan, ElectronicComponent = alsoInLobby, ElectronicComponentId = 22 },
                new EntryPoint { Id = 13, LockingplanId = Plan, HierarchyId = 3, ElectronicComponent = other, ElectronicComponentId = 23 },
                new EntryPoint { Id = 19, LockingplanId = 2, HierarchyId = 9 });
            // Only entry point 11 has a position, id 50 at (5, 6) on floor plan 60, so it is the
            // only pair with a non-null second item.
            context.EntryPointMapPositions = new InMemoryDbSet<EntryPointMapPosition>(
                new EntryPointMapPosition { Id = 50, LockingplanId = Plan, EntryPointId = 11, FloorPlanId = 60, X = 5, Y = 6 });
            return context;
        }

        [Fact]
        public void HierarchyTree_IsBuiltFromThePlansNodes_WithTheirParents()
        {
            using (var container = ServicesContainer.Build(Context(), Philosophy.FocusPro))
            {
                var hierarchies = container.Resolve<IHierarchyManager>();

                // Materialized once so that both assertions read the same sequence in the same
                // order.
                var tree = hierarchies.LoadCompleteTreeForCurrentLockingPlan().ToList();

                Assert.Equal(new[] { 1, 2, 3, 4 }, tree.Select(h => h.Id));
                Assert.Equal(new int?[] { null, 1, 2, 3 }, tree.Select(h => h.ParentId));
                // Only node 3 is expected under node 2, so the call yields direct children and not
                // the grandchild 4.
                Assert.Equal(new[] { 3 }, hierarchies.GetAllChildrenHierarchy(2).Select(h => h.Id));
                // A new node's depth is counted by walking up from its parent.
                Assert.Equal(2, hierarchies.GetHierarchy(3).ParentId);
                // Id 0 matches no node, and the call is expected to return null rather than throw.
                Assert.Null(hierarchies.GetHierarchy(0));
            }
        }

        [Fact]
        public void SelectedNode_ListsTheEntryPointsBelowIt_WithTheirPlacesOnTheFloorPlan()
        {
            using (var container = ServicesContainer.Build(Context(), Philosophy.FocusPro))
            {
                var components = container.Resolve<IComponentsManager>();

                // Under the site, the expected entry points are 10 (on the site itself), 11 (on
                // the room, two levels down) and 13 (on the floor), in that order. Entry point 12
                // is on no node and 19 is in another plan.
                var belowSite = components.GetRelativeEntryPointsWithMapPositionForHierarchy(1, true, true);
                var wholePlan = components.GetRelativeEntryPointsWithMapPositionForHierarchy(0, true, true);

                Assert.Equal(new[] { 10, 11, 13 }, belowSite.Select(t => t.Item1.Id));
                // Item2 is the map position of each listed entry point; only 11 has one, id 50.
                Assert.Equal(new[] { null, (int?)50, null }, belowSite.Select(t => t.Item2?.Id));
                // The plan's own root lists every entry point of the plan, also those on no node.
                Assert.Equal(new[] { 10, 11, 12, 13 }, wholePlan.Select(t => t.Item1.Id));
                // What deleting a node unassigns.
                Assert.Equal(new[] { 11 }, container.Resolve<IHierarchyManager>().GetEntryPointsForHierarchy(4).Select(e => e.Id));
            }
        }

        [Fact]
        public void SelectedDoorGroup_HighlightsTheNodesOfItsEntryPoints()
        {
            using (var container = ServicesContainer.Build(Context(), Philosophy.FocusPro))
            {
                var hierarchies = container.Resolve<IHierarchyManager>();

                // The lobby's second entry point is on no node.
                Assert.Equal(new[] { 4 }, hierarchies.GetHierarchyIdListOfEntryPointsOfDoorGroup(31));
                // Door group 32 does not exist, and the result is an empty list rather than an
                // error.
                Assert.Empty(hierarchies.GetHierarchyIdListOfEntryPointsOfDoorGroup(32));
            }
        }
    }
}
