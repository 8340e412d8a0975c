/*
 * Looks up entry points and electronic components in the current locking plan, checks whether
 * mechanical components can be deleted and edits them, and assigns order numbers. Every query is
 * scoped to UserManager.GetCurrentLockingplanId(). Repository include expressions eager-load
 * MechanicalComponent and up to three Parent levels of the entry point hierarchy. Order numbers
 * are the repository's maximum for the plan plus OrderStepDelimiter. They are assigned when a
 * mechanical component is created, or by TreatOrderNumbers when a component's number is still
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Data.Model.Media;
using Component = ObroRio.EasyAccess.Data.Model.Components.Component;

namespace ObroRio.EasyAccess.Common.Services
{
    public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
    {
        public EntryPoint GetEntryPointByElectronicComponentId(int id)
        {
            // Only MechanicalComponent is eager-loaded here. FirstOrDefault gives null when no
            // entry point in the current plan references the id.
            var entryPointWithElectronicComponent =
                EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(),
                                                                ep => ep.MechanicalComponent)
                                    .FirstOrDefault(ep => ep.ElectronicComponentId == id);

            return entryPointWithElectronicComponent;
        }

        public Tuple<ElectronicComponent, EntryPoint> GetElectronicComponentWithEntryPoint(int id)
        {
            // The component and its entry point come from two separate queries, so either tuple
            // item can be null on its own.
            var electronicComponentWithClosingDevice =
                ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                                    .FirstOrDefault(ec => ec.Id == id);

            // Including Hierarchy.Parent.Parent.Parent loads the entry point's hierarchy node and
            // three ancestors, giving the path from the root.
            var entryPointWithPathFromRootToEntryPoint =
                EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(),
                                                                ep => ep.Hierarchy.Parent.Parent.Parent,
                                                                ep => ep.MechanicalComponent)
                                    .FirstOrDefault(ep => ep.ElectronicComponentId == id);

            var result = new Tuple<ElectronicComponent, EntryPoint>(electronicComponentWithClosingDevice,
                                                                    entryPointWithPathFromRootToEntryPoint);
            return result;
        }

        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithEntryPoints()
        {
            // Passing false leaves the returned entities tracked by the context.
            return this.GetElectronicComponentsWithEntryPoints(ElectronicComponentRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId()), false);
        }

        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetElectronicComponentsAndEntryPointsInCurrentLockingPlan()
        {
            // Delegates without any further filtering, so the result matches
            // GetAllElectronicComponentsWithEntryPoints.
            return this.GetAllElectronicComponentsWithEntryPoints();
        }

        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetElectronicComponentsWithDetailsInCurrentLockingPlanForDoorGroup(int doorGroupId, bool asNoTracking = false)
        {
            // This stays a query and keeps only components linked to the given door group through
            // DoorGroups.
            var components = ElectronicComponentRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId())
                                                          .Where(ec => ec.DoorGroups.Any(dg => dg.Id == doorGroupId));
            return this.GetElectronicComponentsWithEntryPoints(components, asNoTracking);
        }

        /// <summary>
        /// Pairs each component with its entry point (null when it has none), loading the hierarchy
        /// path three levels up; the component query is materialized first and joined in memory.
        /// </summary>
        private IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetElectronicComponentsWithEntryPoints(IQueryable<ElectronicComponent> components, bool asNoTracking)
        {
            // Entry points without an electronic component are dropped before the join, since they
            // could never match a component id.
            var entryPoints = EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(),
                                                                              ep => ep.Hierarchy.Parent.Parent.Parent,
                                                                              ep => ep.MechanicalComponent)
                                                  .Where(ep => ep.ElectronicComponentId != null);
            // AsNoTracking must be applied before ToList below, because it only affects queries
            // that have not yet run.
            if (asNoTracking)
            {
                components = components.AsNoTracking();
                entryPoints = entryPoints.AsNoTracking();
            }

            // Each query runs once, and the join then happens in memory. The group join with
            // DefaultIfEmpty acts as a left outer join. A component with no entry point yields
            // (component, null). A component referenced by two entry points appears twice.
            var entryPointList = entryPoints.ToList();
            return (from ec in components.ToList()
                    join ep in entryPointList on ec.Id equals ep.ElectronicComponentId into epGroup
                    from item in epGroup.DefaultIfEmpty()
                    select new Tuple<ElectronicComponent, EntryPoint>(ec, item)).ToList();
        }

        public List<EntryPoint> GetEntryPointsByElectronicComponentIds(IEnumerable<int> electronicComponentIds)
        {
            // In the predicate, the null check comes before the cast. An empty id sequence gives
            // an empty list.
            var entryPointsWithElectronicComponent =
                EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId())
                                    .Where(
                                        e =>
                                        e.ElectronicComponentId != null &&
                                        electronicComponentIds.Contains((int)e.ElectronicComponentId))
                                    .ToList();

            return entryPointsWithElectronicComponent;
        }

        public List<EntryPoint> GetEntryPointsByElectronicComponentIdsWithHierarchy(IEnumerable<int> electronicComponentIds)
        {
            // Uses the same id filter as GetEntryPointsByElectronicComponentIds, but loads the
            // hierarchy path instead of relying on default loading.
            var epsWithElectronicComponentAndRoot =
                EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(),
                                                                ep => ep.Hierarchy.Parent.Parent.Parent)
                                    .Where(
                                        e =>
                                        e.ElectronicComponentId != null &&
                                        electronicComponentIds.Contains((int)e.ElectronicComponentId))
                                    .ToList();

            return epsWithElectronicComponentAndRoot;
        }

        public ValidationResult<MechanicalComponent> CanDeleteMechanicalComponent(MechanicalComponent entity)
        {
            // Starts from the repository's own validation result. An error is added when any entry
            // point in the current plan still uses this mechanical component.
            // DeleteMechanicalComponent does not run this check itself.
            var result = MechanicalComponentRepository.CanDelete(entity);
            if (EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(), ep => ep.MechanicalComponent).Any(ep => ep.MechanicalComponentId == entity.Id))
            {
                result.EntityValidationErrors.Add(ErrorMessages.MechanicalComponentIsAssignedToEntryPoint);
            }
            return result;
        }

        public void DeleteMechanicalComponent(int id)
        {
            MechanicalComponentRepository.Delete(id);
        }

        public void RevertChangesOnMechanicalComponent(MechanicalComponent entity)
        {
            MechanicalComponentRepository.RevertChanges(entity);
        }

        private int GenerateOrderNumber(int lockingplanId)
        {
            // Returns one order step above the value the repository reports as the maximum order
            // number in the given locking plan.
            return ComponentsRepository.GetMaximumOrderNumberForLockingplan(lockingplanId) + OrderStepDelimiter;
        }

        public MechanicalComponent CreateNewMechanicalComponent()
        {
            var entity = MechanicalComponentRepository.CreateNew();
            // LockingplanId must be set before GenerateOrderNumber, because the number is derived
            // from that plan's maximum.
            entity.LockingplanId = UserManager.GetCurrentLockingplanId();
            entity.OrderNumber = GenerateOrderNumber(entity.LockingplanId);

            return entity;
        }


        public void InsertOrUpdateMechanicalComponent(MechanicalComponent entity)
        {
            MechanicalComponentRepository.InsertOrUpdate(entity);
        }

        public void UpdateComponentOrderNumbers(List<Tuple<int, int>> changedOrderComponents)
        {
            // Each tuple is (mechanical component id, new order number). Only the property on the
            // found entity is changed, and nothing is persisted here.
            foreach (var component in changedOrderComponents)
            {
                ComponentsRepository.FindMechanicalComponent(component.Item1).OrderNumber = component.Item2;
            }
        }

        public void TreatOrderNumbers(Component entity)
        {
            // Zero is treated as "no order number yet". For example, if the plan's maximum is 30
            // and OrderStepDelimiter is 10, the entity gets 40. A non-zero number is kept
            // unchanged, even if another component already uses it.
            if (entity.OrderNumber == 0)
            {
                entity.OrderNumber = GenerateOrderNumber(entity.LockingplanId);
            }
        }

    }
}
