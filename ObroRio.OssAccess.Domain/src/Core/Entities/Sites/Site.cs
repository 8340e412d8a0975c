/*
 * Models a project's site with its components and door groups. A component can be added only once
 * the site is stored, and it then takes the site's SiteId and ProjectId. Components are unique per
 * DoorId, and door groups are unique per Id when added one at a time. Removing a door group also
 * takes its id out of every component.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.OssAccess.Domain.Core.Entities.Sites
{
    public class Site : EntityBase<int>, IProjectDependedEntity<int>
    {
        public override int Id { get; protected set; }

        public int ProjectId { get; internal set; }

        public int OssSiteId { get; private set; }

        public string Name { get; private set; }

        public static Site Create(int ossSiteId, string name)
        {
            return new()
            {
                OssSiteId = ossSiteId,
                Name = name
            };
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy gets a new empty component list but still shares
        /// the original's DoorGroups collection and Image. The zeroed Id and ProjectId mark the
        /// copy as not yet stored.
        /// </summary>
        public Site CopyCreate()
        {
            var copy = (Site)Clone();
            copy.Id = 0;
            copy.ProjectId = 0;
            copy.Components = new List<Component>();
            return copy;
        }


        public void Update(string title, int? siteId)
        {
            Name = title ?? Name;
            OssSiteId = siteId ?? OssSiteId;
        }

        public ICollection<Component> Components { get; private set; } = new List<Component>();
        public ICollection<DoorGroup> DoorGroups { get; private set; } = new List<ValueObjects.DoorGroup>();

        public bool AddComponent(Component component)
        {
            // Components take the site's Id as their SiteId, so a site with Id 0 has no valid id
            // to give them.
            if (Id <= 0)
            {
                throw new Exception("Invalid site id. A site needs to be stored to the database before adding a component");
            }

            // A second component with the same DoorId is refused with false, and both the list and
            // the component stay unchanged.
            var exists = Components.Any(a => a.DoorId == component.DoorId);

            if (exists)
            {
                return false;
            }

            Components.Add(component);
            component.SiteId = Id;
            component.ProjectId = ProjectId;
            return true;
        }

        public void AddComponents(IEnumerable<Component> components)
        {
            foreach (var component in components)
            {
                // The per-component result is dropped, so components whose DoorId is already used
                // are skipped silently.
                AddComponent(component);
            }
        }

        public bool RemoveComponent(IEnumerable<Component> components)
        {
            var removeState = true;

            foreach (var component in components)
            {
                // &= does not short-circuit, so every component is tried. The result is true only
                // if all of them were found, and it is true for an empty input.
                removeState &= RemoveComponent(component);
            }

            return removeState;
        }

        public bool RemoveComponent(Component component)
        {
            var remove = Components.FirstOrDefault(a => a.Id == component.Id);

            if (remove != null)
            {
                Components.Remove(remove);
                return true;
            }

            return false;
        }

        public bool AddDoorGroup(DoorGroup doorGroup)
        {
            // This is true when no held group has this Id, and that is the case where the group is
            // added.
            var exists = DoorGroups.All(a => a.Id != doorGroup.Id);

            if (exists)
            {
                DoorGroups.Add(doorGroup);
                return true;
            }

            return false;
        }

        public void AddDoorGroup(IEnumerable<DoorGroup> doorGroups)
        {
            foreach (var doorGroup in doorGroups)
            {
                // Adds every group as given, without the Id check that the single-group overload
                // makes.
                DoorGroups.Add(doorGroup);
            }
        }

        public bool RemoveDoorGroup(int doorGroupId)
        {
            var remove = DoorGroups.FirstOrDefault(a => a.Id == doorGroupId);

            if (remove != null)
            {
                DoorGroups.Remove(remove);

                foreach (var component in Components)
            {
                    // Components hold door group ids, so the id is removed from each one. This
                    // runs only when the site held the group.
                    component.DoorGroups.Remove(doorGroupId);
                }

                return true;
            }

            return false;
        }
    }
}
