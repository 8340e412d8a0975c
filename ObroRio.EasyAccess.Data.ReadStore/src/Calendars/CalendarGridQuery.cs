/*
 * Builds the grid rows for the electronic components of one locking plan that use a given
 * calendar. GetComponentsForCalendar opens a unit of work and loads the plan's hierarchies. It
 * then runs one left-join query from components to entry points and maps each result row in memory
 * to an ElectronicComponentGridRowItem. The list is complete before the unit of work is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;

namespace ObroRio.EasyAccess.Data.ReadStore.Calendars
{
    public partial class CalendarGridQuery : ICalendarGridQuery
    {
        /// <summary>
        /// A new unit of work is created for each call, so no context is kept between calls.
        /// </summary>
        private readonly IUnitOfWorkFactory uowFactory;

        public CalendarGridQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }

        /// <summary>
        /// The plan's electronic components that use the calendar, with their entry point's names
        /// and the mechanical component mounted there.
        /// </summary>
        public IEnumerable<ElectronicComponentGridRowItem> GetComponentsForCalendar(int lockingPlanId, int calendarId)
        {
            using (var uow = uowFactory.Create())
            {
                // Reads the plan's hierarchies into this unit of work and throws the list away.
                // Its only effect is on what the context already holds when the hierarchy names
                // are read below.
                uow.Context.Hierarchies.Where(h => h.LockingplanId == lockingPlanId).ToList();
                // Left join: a component with no entry point gives one row with EntryPoint null,
                // and a component with two entry points gives two rows. The int? cast matches the
                // nullable ElectronicComponentId.
                var rows = (from ec in uow.Context.ElectronicComponents
                            where ec.LockingplanId == lockingPlanId && ec.CalendarId == calendarId
                            join ep in uow.Context.EntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into eps
                            from ep in eps.DefaultIfEmpty()
                            select new { Component = ec, EntryPoint = ep, MechanicalComponent = ep.MechanicalComponent }).ToList();

                // Runs in memory after the first ToList, because GetHierarchyNameAtLevel is an
                // ordinary method. The final ToList fills the list while the unit of work is still
                // open.
                return rows.Select(r => new ElectronicComponentGridRowItem
                {
                    Id = r.Component.Id,
                    CylinderCode = r.Component.CylinderCode,
                    StatusId = r.Component.StatusId,
                    FunctionalStatusId = r.Component.FunctionalStatusId,
                    SwConfigId = r.Component.SwConfigId,
                    EntryPointDoorNumber = r.EntryPoint?.DoorNumber,
                    EntryPointRoomName = r.EntryPoint?.RoomName,
                    EntryPointPropertyName = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.PropertyName),
                    EntryPointBuildingName = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.BuildingName),
                    EntryPointFloorName = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.FloorName),
                    EntryPointTenantCompany = r.EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.TenantCompany),
                    HierarchyId = r.EntryPoint?.HierarchyId,
                    MechanicalComponentCount = r.MechanicalComponent?.Count,
                    MechanicalComponentArticleNumber = r.MechanicalComponent?.ArticleNumber
                }).ToList();
            }
        }
    }

    /// <summary>
    /// One grid row. The entry-point fields and HierarchyId are null when the component has no
    /// entry point, and the mechanical fields are also null when the entry point has no mechanical
    /// component.
    /// </summary>
    public class ElectronicComponentGridRowItem
    {
        public int Id { get; set; }
        public int CylinderCode { get; set; }
        public string EntryPointDoorNumber { get; set; }
        public string EntryPointRoomName { get; set; }
        public int? MechanicalComponentCount { get; set; }
        public string MechanicalComponentArticleNumber { get; set; }
        public int? StatusId { get; set; }

        public string EntryPointPropertyName { get; set; }

        public string EntryPointBuildingName { get; set; }

        public string EntryPointFloorName { get; set; }

        public string EntryPointTenantCompany { get; set; }

        public int? FunctionalStatusId { get; set; }

        public int SwConfigId { get; set; }

        public int? HierarchyId { get; set; }
    }

    public interface ICalendarGridQuery
    {
        IEnumerable<ElectronicComponentGridRowItem> GetComponentsForCalendar(int lockingPlanId, int calendarId);
    
}
}
