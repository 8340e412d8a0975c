/*
 * Shared base for mass-edit read queries: each subclass projects its own medium type in
 * GetAllMedia, while GetAllComponents reads the plan's components the same way for every type.
 * Each call opens its own unit of work and materializes results before disposing it.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    using System.Linq;
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;

    public abstract class MediaMassEditQuery<TMedium> : IMediaMassEditQuery<TMedium>
        where TMedium : ElectronicMedium
    {
        protected MediaMassEditQuery(IUnitOfWorkFactory unitOfWorkFactory)
        {
            UnitOfWorkFactory = unitOfWorkFactory;
        }

        protected IUnitOfWorkFactory UnitOfWorkFactory { get; private set; }

        public abstract System.Collections.Generic.IEnumerable<TMedium> GetAllMedia(int lockingPlanId);
    
        /// <summary>
        /// The plan's electronic components with the door, room and hierarchy names of their entry
        /// point: level 1 is the property, 2 the building, 3 the floor.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ElectronicComponent> GetAllComponents(int lockingPlanId)
        {
            using (var uow = UnitOfWorkFactory.Create())
            {
                // The result is discarded; the call only loads the plan's hierarchies into this
                // context before the entry points are read and named below.
                uow.Context.Hierarchies.Where(h => h.LockingplanId == lockingPlanId).ToList();
                // Left join: a component with no entry point still yields one row with a null
                // EntryPoint, and one with several entry points yields one row per entry point.
                var rows = (from ec in uow.Context.ElectronicComponents
                            where ec.LockingplanId == lockingPlanId
                            join ep in uow.Context.EntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into eps
                            from ep in eps.DefaultIfEmpty()
                            select new { ec.Id, ec.CylinderCode, ec.SwConfigId, EntryPoint = ep }).ToList();

                // Mapping runs in memory on the loaded rows; a null EntryPoint leaves door, room
                // and all three hierarchy names null.
                return rows.Select(r => new ElectronicComponent
                {
                    Id = r.Id,
                    CylinderCode = r.CylinderCode,
                    SwConfigId = r.SwConfigId,
                    DoorNumber = r.EntryPoint?.DoorNumber,
                    RoomName = r.EntryPoint?.RoomName,
                    HierarchyLevel1 = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.PropertyName),
                    HierarchyLevel2 = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.BuildingName),
                    HierarchyLevel3 = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.FloorName)
                }).ToList();
            }
        }
}
}
