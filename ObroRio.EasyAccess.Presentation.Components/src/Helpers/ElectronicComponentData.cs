/*
 * Declares the lookup collections that an electronic component editor exposes: calendars, freepass
 * modes, component time profiles and battery-off statuses. It also declares a factory contract
 * that fills these collections, either in general or for one given electronic component.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Helpers
{
    using System.Collections.ObjectModel;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;

    public interface IElectronicComponentData
    {
        ObservableCollection<CalendarItemViewModel> Calendars { get; set; }
        ObservableCollection<FreepassModeItem> FreepassModes { get; set; }
        ObservableCollection<ComponentTimeProfile> ComponentTimeProfiles { get; set; }
        ObservableCollection<BatteryOffStatusItem> BatteryOffStatuses { get; set; }

    }

    public interface IElectronicComponentDataInitFactory
    {
        void InitializeData(IElectronicComponentData electronicComponentData);
        /// <summary>
        /// This overload also receives the electronic component whose data is being filled.
        /// </summary>
        void InitializeData(IElectronicComponentData electronicComponentData, ElectronicComponent electronicComponent);
    }
}
