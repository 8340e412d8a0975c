/*
 * Fills an IElectronicComponentData with the selectable lists an editor needs: calendars and
 * component time profiles from the current locking plan, plus freepass modes and battery-off
 * statuses with localized names. There are two entry points. One offers every mode and status the
 * components manager knows, and the other narrows both lists to the values the firmware reports
 * for a given component's type and software version. Each private step builds a new
 * ObservableCollection and assigns it to the data object, replacing whatever list was there. The
 * components manager and firmware service are injected once and only read afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.Helpers
{
    public class ElectronicComponentDataInitFactory : IElectronicComponentDataInitFactory
    {
        private readonly IComponentsManager componentsManager;

        private readonly IComponentsFirmware componentsFirmware;

        /// <summary>
        /// Both dependencies are required, and a null one throws ArgumentNullException naming the
        /// parameter, so the init methods use them without further checks.
        /// </summary>
        public ElectronicComponentDataInitFactory(IComponentsManager componentsManager, IComponentsFirmware componentsFirmware)
        {
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            if (componentsFirmware == null)
            {
                throw new ArgumentNullException("componentsFirmware");
            }

            this.componentsManager = componentsManager;
            this.componentsFirmware = componentsFirmware;
        }

        /// <summary>
        /// This is the unfiltered path, used when no concrete component is given. Calendars are
        /// assigned before InitFreepassModes performs its null check, so a null argument surfaces
        /// as a NullReferenceException from that first assignment rather than as
        /// ArgumentNullException.
        /// </summary>
        public void InitializeData(IElectronicComponentData electronicComponentData)
        {
            this.InitializeCalendars(electronicComponentData);
            this.InitializeComponentTimeProfiles(electronicComponentData);
            this.InitFreepassModes(electronicComponentData);
            this.InitBatteryOffStatuses(electronicComponentData);
        }

        public void InitializeData(IElectronicComponentData electronicComponentData, Data.Model.Components.ElectronicComponent electronicComponent)
        {
            // This call runs first because its null checks on both arguments guard the later
            // steps. IntiBatteryOffStatuses has no checks of its own and reads
            // electronicComponent.TypeId directly, so a null component would otherwise fail there
            // with a NullReferenceException.
            this.InitFreepassModes(electronicComponentData, electronicComponent);
            this.InitializeCalendars(electronicComponentData);
            this.InitializeComponentTimeProfiles(electronicComponentData);
            this.IntiBatteryOffStatuses(electronicComponentData, electronicComponent);
        }

        /// <summary>
        /// Initialize Calendars
        /// </summary>
        /// <param name="electronicComponent">The electronic component.</param>
        private void InitializeCalendars(IElectronicComponentData electronicComponent)
        {
            // Each calendar is wrapped in a CalendarItemViewModel, and the collection's membership
            // is fixed here until this method runs again.
            var availableCalendars = this.componentsManager.GetAllCalendarsForCurrentLockingPlan(true);
            electronicComponent.Calendars = new ObservableCollection<CalendarItemViewModel>(
                availableCalendars.Select(calendar => new CalendarItemViewModel(calendar)));
        }

        /// <summary>
        /// Initialize ComponentTimeProfiles
        /// </summary>
        /// <param name="electronicComponent">The electronic component.</param>
        private void InitializeComponentTimeProfiles(IElectronicComponentData electronicComponent)
        {
            var availableTimeProfiles = this.componentsManager.GetComponentTimeProfilesForCurrentLockingPlan(true);
            // Unlike calendars, the time profile model objects go into the collection as they are,
            // without a view-model wrapper.
            electronicComponent.ComponentTimeProfiles = new ObservableCollection<Data.Model.TimeProfiles.ComponentTimeProfile>(availableTimeProfiles);
        }

        /// <summary>
        /// Inits all free pass modes.
        /// </summary>
        /// <param name="electronicComponent">The electronic component.</param>
        /// <exception cref="System.ArgumentNullException">electronicComponent</exception>
        private void InitFreepassModes(IElectronicComponentData electronicComponent)
        {
            if (electronicComponent == null)
            {
                throw new ArgumentNullException("electronicComponent");
            }

            // The query is deferred. The manager's list is only enumerated, and each name
            // localized through the FreepassMode resource manager with the entry's Value as key,
            // when the ObservableCollection constructor below walks it.
            var allFreepassModes = from freePassMode in this.componentsManager.GetFreepassModeIdsAndNames()
                                   select new FreepassModeItem()
                                   {
                                       Id = freePassMode.Key,
                                       Name = global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager.LocalizeKeyCode(freePassMode.Value)
                                   };

            electronicComponent.FreepassModes = new ObservableCollection<FreepassModeItem>(allFreepassModes);
        }

        /// <summary>
        /// Inits all free pass modes for a specified Electronic Component.
        /// </summary>
        /// <param name="electronicComponentData">The electronic component data.</param>
        /// <param name="electronicComponent">The electronic component.</param>
        /// <exception cref="System.ArgumentNullException">
        /// electronicComponentData
        /// or
        /// electronicComponent
        /// </exception>
        private void InitFreepassModes(IElectronicComponentData electronicComponentData, Data.Model.Components.ElectronicComponent electronicComponent)
        {
            if (electronicComponentData == null)
            {
                throw new ArgumentNullException("electronicComponentData");
            }

            if (electronicComponent == null)
            {
                throw new ArgumentNullException("electronicComponent");
            }

            var availableFreepassModes = this.componentsManager.GetFreepassModeIdsAndNames();
            // Firmware-supported freepass values depend on both the component's type and its
            // software version, so two components of the same type can receive different lists.
            var firmwareVersionFreepassModes = this.componentsFirmware.AvailableFreepassModeValues(electronicComponent.TypeId, electronicComponent.SwVersion);

            // An inner join on the mode id keeps only the modes the firmware also lists. For
            // example, manager entries 0, 1 and 2 with firmware values {0, 2} yield items 0 and 2.
            // A firmware value with no manager entry is dropped, a value the firmware lists twice
            // produces two identical items, and an empty firmware list gives an empty collection.
            var filteredFreepassModes = from freepassMode in availableFreepassModes
                                        join firmwareFreepassMode in firmwareVersionFreepassModes on
                                            freepassMode.Key equals firmwareFreepassMode
                                        select new FreepassModeItem()
                                        {
                                            Id = freepassMode.Key,
                                            Name = global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager.LocalizeKeyCode(freepassMode.Value)
                                        };

            electronicComponentData.FreepassModes = new ObservableCollection<FreepassModeItem>(filteredFreepassModes);
        }

        /// <summary>
        /// Inits all BatteryOffStatuses.
        /// </summary>
        /// <param name="electronicComponent">The electronic component.</param>
        /// <exception cref="System.ArgumentNullException">electronicComponent</exception>
        private void InitBatteryOffStatuses(IElectronicComponentData electronicComponent)
        {
            if (electronicComponent == null)
            {
                throw new ArgumentNullException("electronicComponent");
            }

            var allBatteryOffStatuses = from batteryOffStatus in this.componentsManager.GetBatteryOffStatusIdsAndNames()
                                        select new BatteryOffStatusItem()
                                        {
                                            Id = batteryOffStatus.Key,
                                            Name = global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryOffStatus.EnumNames.ResourceManager.LocalizeKeyCode(batteryOffStatus.Value)
                                        };

            electronicComponent.BatteryOffStatuses = new ObservableCollection<BatteryOffStatusItem>(allBatteryOffStatuses);
        }

        /// <summary>
        /// Inits all BatteryOffStatus for a specified ElectronicComponent.
        /// </summary>
        /// <param name="electronicComponentData">The electronic component data.</param>
        /// <param name="electronicComponent">The electronic component.</param>
        private void IntiBatteryOffStatuses(IElectronicComponentData electronicComponentData, Data.Model.Components.ElectronicComponent electronicComponent)
        {
            // There are no null checks here, because this is called only from the two-argument
            // InitializeData after InitFreepassModes has already rejected null arguments.
            var availableBatteryOffModes = this.componentsManager.GetBatteryOffStatusIdsAndNames();
            // This uses the same type-and-version lookup as for freepass modes, but against the
            // firmware's battery-off values.
            var firmwareVersionBatteryOffModes = this.componentsFirmware.AvailableBatteryOffValues(electronicComponent.TypeId, electronicComponent.SwVersion);

            // This is the same inner join as for freepass modes: only statuses whose id the
            // firmware returns are kept, and their names come from the BatteryOffStatus resource
            // manager.
            var filteredbatteryOffModes = from batteryOffMode in availableBatteryOffModes
                                        join firmwareBatteryOffMode in firmwareVersionBatteryOffModes on
                                            batteryOffMode.Key equals firmwareBatteryOffMode
                                        select new BatteryOffStatusItem()
                                        {
                                            Id = batteryOffMode.Key,
                                            Name = global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryOffStatus.EnumNames.ResourceManager.LocalizeKeyCode(batteryOffMode.Value)
                                        };

            electronicComponentData.BatteryOffStatuses = new ObservableCollection<BatteryOffStatusItem>(filteredbatteryOffModes);
        }
    }
}
