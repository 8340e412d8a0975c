using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;

namespace ObroRio.EasyAccess.Data.ReadStore.Calendars
{
    public partial class CalendarGridQuery : ICalendarGridQuery
    {
        /// <summary>
        /// Each query creates and disposes its own unit of work through this factory.
        /// </summary>
        private readonly IUnitOfWorkFactory uowFactory;

        public CalendarGridQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }
    }

    /// <summary>
    /// Flat projection row for the component grids; nullable fields hold values that may be absent
    /// for a component.
    /// </summary>
    public class ElectronicComponentGridRowItem
    {
        public int Id { get; set; }
        public int CylinderCode { get; set; }
        public string EntryPointDoorNumber { get; set; }
        public string EntryPointRoomName { get; set; }
        /// <summary>
        /// Null when no mechanical component is attached, as opposed to a count of zero.
        /// </summary>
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

    /// <summary>
    /// Lists the electronic components that use the given calendar within one locking plan.
    /// </summary>
    public interface ICalendarGridQuery
    {
        IEnumerable<ElectronicComponentGridRowItem> GetComponentsForCalendar(int lockingPlanId, int calendarId);
    }
}
