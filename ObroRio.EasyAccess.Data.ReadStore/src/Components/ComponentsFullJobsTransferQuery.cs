/*
 * Lists every electronic component of a locking plan with location details taken from its entry
 * point. One unit of work serves the whole call. The plan's hierarchies are loaded first. Then
 * components are left-joined to entry points and read into memory. The rows are mapped to transfer
 * items in memory, where the hierarchy names are resolved per entry point.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components;

using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using DataLayer.Repositories;
using Model.Components;

public class ComponentsFullJobsTransferQuery : IComponentsFullJobsTransferQuery
{
    private readonly IUnitOfWorkFactory uowFactory;

    public ComponentsFullJobsTransferQuery(IUnitOfWorkFactory uowFactory)
    {
        this.uowFactory = uowFactory;
    }

    /// <summary>
    /// Every electronic component of the plan with the door, room and hierarchy names of its
    /// entry point, if it has one.
    /// </summary>
    public IEnumerable<ComponentsFullJobsTransferItem> GetAllElectronicComponents(int lockingPlanId)
    {
        // Both ToList calls run before the unit of work is disposed, so the returned list needs no
        // open context.
        using (var uow = uowFactory.Create())
        {
            // Loads the plan's hierarchies into this unit of work before entry points are read;
            // the list itself is not kept.
            uow.Context.Hierarchies.Where(h => h.LockingplanId == lockingPlanId).ToList();
            // Left outer join: a component with no entry point still yields one row with
            // EntryPoint null, and a component matched by several entry points yields one row per
            // match.
            var rows = (from ec in uow.Context.ElectronicComponents
                        where ec.LockingplanId == lockingPlanId
                        join ep in uow.Context.EntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into eps
                        from ep in eps.DefaultIfEmpty()
                        select new { ec.Id, ec.UiuDeviceId, ec.CylinderCode, EntryPoint = ep }).ToList();

            // The mapping runs on materialized objects, so the null-conditionals leave every
            // location field null for components without an entry point.
            return rows.Select(r => new ComponentsFullJobsTransferItem
            {
                Id = r.Id,
                UiuDeviceId = r.UiuDeviceId,
                CylinderCode = r.CylinderCode,
                DoorNumber = r.EntryPoint?.DoorNumber,
                RoomName = r.EntryPoint?.RoomName,
                PropertyName = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.PropertyName),
                BuildingName = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.BuildingName),
                FloorName = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.FloorName),
                HierarchyId = r.EntryPoint?.HierarchyId
            }).ToList();
        }
    }
}
