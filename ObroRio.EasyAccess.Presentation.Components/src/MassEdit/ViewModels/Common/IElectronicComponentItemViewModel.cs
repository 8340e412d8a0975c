/*
 * Contract for one component row in mass edit. It exposes read-only identifying data and editable
 * validity dates, freepass mode, time profile, calendar and battery status. It also has a modified
 * flag, revert support and validation.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    using System;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IElectronicComponentItemViewModel : IExtendedValidatingViewModel, IEntityViewModel, IRevertable
    {
        bool IsModified { get; }
        EntryPoint EntryPoint { get; }
        int CylinderCode { get; }
        string DoorNumber { get; }
        string RoomDescription { get; }
        DateTime? StartDate { get; set; }
        bool? StartDateActive { get; set; }
        DateTime? EndDate { get; set; }
        bool? EndDateActive { get; set; }
        int FreePassModeId { get; set; }
        int? ComponentTimeProfileId { get; set; }
        int? CalendarId { get; set; }
        int? BatteryStatusId { get; set; }

        /// <summary>
        /// Returns this row's changes as an EntityModificationsPackage from the write-store
        /// modifications namespace.
        /// </summary>
        EntityModificationsPackage ReturnModificationsPackage();
    }
}
