/*
 * Reads mechanical and electronic components and entry points of the current locking plan through
 * the repositories. Each query is scoped by the locking plan id that UserManager gives at call
 * time. Entry point and component queries eagerly load the related data callers use, such as the
 * hierarchy three parents up. The list results are materialized before they are returned.
 * GetAllMechanicalComponentsWithEntryPoints merges two queries, and the electronic component
 * loaders add Include chains, with a conditional second load for details.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using ElectronicComponent = ObroRio.EasyAccess.Data.Model.Components.ElectronicComponent;
using MechanicalComponent = ObroRio.EasyAccess.Data.Model.Components.MechanicalComponent;

namespace ObroRio.EasyAccess.Common.Services
{
    public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
    {
        /// <summary>
        ///     Get all mechanical components and for existing entry points. (There are mechanical components without an entry
        ///     point, and vice versa.)
        ///     Tuple:Item1: MechanicalComponent, Item2: Entry point holding the component, or null
        /// </summary>
        public IEnumerable<Tuple<MechanicalComponent, EntryPoint>> GetAllMechanicalComponentsWithEntryPoints()
        {
            // The result is built in two passes: first one tuple per entry point that holds a
            // component, then the components no entry point holds, each paired with null.
            List<Tuple<MechanicalComponent, EntryPoint>> result = new List<Tuple<MechanicalComponent, EntryPoint>>();

            // Entry points without a mechanical component are dropped here. If two entry points
            // shared a component, that component would appear in two tuples.
            foreach (EntryPoint ep in EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId()
                , ep => ep.Hierarchy.Parent.Parent.Parent
                , ep => ep.MechanicalComponent
                , ep => ep.MechanicalComponent.ConceptPosition
                , ep => ep.ElectronicComponent
            ).Where(ep => ep.MechanicalComponent != null))
            {
                result.Add(new Tuple<MechanicalComponent, EntryPoint>(ep.MechanicalComponent, ep));
            }


            // These are the ids already paired with an entry point, so the second pass does not
            // list those components again with null. Example: entry point E1 holds M1 and the plan
            // has M1 and M2, so the result is (M1, E1), (M2, null).
            List<int> mcid = result.Select(r => r.Item1.Id).ToList();
            foreach (MechanicalComponent mc in ComponentsRepository.AllMechanicalComponentsForLockingPlanIncluding(UserManager.GetCurrentLockingplanId()
                            , mc => mc.Lockingplan
                            , mc => mc.ConceptPosition
                            , mc => mc.Status
            ).Where(mc => !mcid.Contains(mc.Id)))
            {
                result.Add(new Tuple<MechanicalComponent, EntryPoint>(mc, null));
            }

            return result;
        }

        /// <summary>
        /// Returns null when the id does not belong to a mechanical component of the current
        /// locking plan.
        /// </summary>
        public MechanicalComponent GetMechanicalComponentWithDetails(int id)
        {
            return ComponentsRepository.AllMechanicalComponentsForLockingPlanIncluding(UserManager.GetCurrentLockingplanId()
                                                , mc => mc.ConceptPosition)
                                                .FirstOrDefault(m => m.Id == id);
        }

        public Tuple<MechanicalComponent, EntryPoint> GetMechanicalComponentWithEntryPoint(int id)
        {
            MechanicalComponent component = ComponentsRepository.AllMechanicalComponentsForLockingPlanIncluding(UserManager.GetCurrentLockingplanId()
                , mc => mc.Lockingplan
                , mc => mc.ConceptPosition)
                .FirstOrDefault(mc => mc.Id == id);
            // The entry point is looked up separately by its foreign key, so either tuple item may
            // be null. When several entry points reference the id, the first one returned wins.
            EntryPoint entryPoint = EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId()
                , ep => ep.Hierarchy.Parent.Parent.Parent
                , ep => ep.ElectronicComponent).FirstOrDefault(ep => ep.MechanicalComponentId == id);
            return new Tuple<MechanicalComponent, EntryPoint>(component, entryPoint);
        }

        public ValidationResult<MechanicalComponent> ValidateMechanicalComponentProperty(MechanicalComponent entity, System.Linq.Expressions.Expression<System.Func<MechanicalComponent, object>> propertyDescriptor)
        {
            // Delegates to the repository; the expression selects which property of the entity is
            // checked.
            return MechanicalComponentRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public IEnumerable<EntryPoint> GetAllEntryPointsNotAssignedToMechanicalComponent()
        {
            return EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId()
                , ep => ep.Hierarchy.Parent.Parent.Parent
                , ep => ep.MechanicalComponent
                , ep => ep.ElectronicComponent
                ).Where(ep => ep.MechanicalComponentId == null).ToList();
        }

        public IEnumerable<EntryPoint> GetAllEntryPointsNotAssignedToElectronicComponent()
        {
            return EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId()
                , ep => ep.Hierarchy.Parent.Parent.Parent
                , ep => ep.MechanicalComponent
                , ep => ep.ElectronicComponent
            ).Where(ep => ep.ElectronicComponentId == null).ToList();
        }

        /// <summary>
        /// Returns free entry points plus those already on this component, so an edit can keep its
        /// current assignments. Example: with E1 free, E2 on component 5 and E3 on 7, id 5 yields
        /// E1 and E2.
        /// </summary>
        public IEnumerable<EntryPoint> GetAllEntryPointsForElectronicComponentEdit(int electronicComponentId)
        {
            return  EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId()
                , ep => ep.Hierarchy.Parent.Parent.Parent
                , ep => ep.MechanicalComponent.ConceptPosition
                , ep => ep.ElectronicComponent)
                .Where(ep => ep.ElectronicComponentId == null || ep.ElectronicComponentId == electronicComponentId).ToList();
        }

        public ElectronicComponent GetElectronicComponentIncludingDetails(int electronicComponentId)
        {
            // Uses the query variant that includes denied media, then adds the time profile, door
            // groups and allowed access profiles. The result is null if the id is not in the
            // current plan.
            ElectronicComponent ecs = ComponentsRepository.AllElectronicComponentForLockingPlanIncludingDeniedMedia(UserManager.GetCurrentLockingplanId())
                .Where(ec => ec.Id == electronicComponentId)
                .Include(c => c.TimeProfile)
                .Include(c => c.DoorGroups)
                .Include(c => c.AllowedAccessProfiles)
                .FirstOrDefault();
            // AssignedMedia is loaded only when a component was found and the current locking
            // plan's philosophy is not FocusPro. Single throws unless exactly one allowed access
            // profile has OwnerTypeId 2, so a component with none or several of them fails here.
            if (ecs != null && UserManager.GetCurrentLockingPlanPhilosophy() != Common.Core.Philosophy.Philosophy.FocusPro)
            {
                AccessProfileRepository.LoadCollection(ecs.AllowedAccessProfiles.Single(a => a.OwnerTypeId == Data.Model.AccessProfiles.AccessProfileOwnerType.Component), ac => ac.AssignedMedia);
            }
            return ecs;
        }

        public ElectronicComponent GetElectronicComponentForMutation(int electronicComponentId, Common.Core.Philosophy.Philosophy philosophy)
        {
            // Loads the time profile with its time zones and the calendar with its details.
            // Returns null when no component of the current plan has the id.
            return ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                .Where(c => c.Id == electronicComponentId)
                .Include(c => c.TimeProfile.TimeZones)
                .Include(c => c.Calendar.Details)
                .FirstOrDefault();
        }
    }
}
