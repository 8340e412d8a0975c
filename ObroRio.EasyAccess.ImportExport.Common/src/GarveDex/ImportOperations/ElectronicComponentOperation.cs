/*
 * Imports electronic components from XML child elements into the current locking plan. Each
 * element is read by the serializer and gets its firmware functions for the plan's philosophy. Its
 * transaction limit, calendar, freepass mode, time profile and status are then fitted to what the
 * component's type and firmware allow, and it is keyed by its import id. All components are bulk
 * inserted in one unit of work, reloaded by locking plan, and matched back to their import ids by
 * cylinder code, so the entity cache can resolve them for later operations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;


namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations; 

internal class ElectronicComponentOperation : BaseOperation {
    /// <summary>
    /// Firmware rules supply the function flags, calendar support and allowed freepass modes for
    /// each component type and software version.
    /// </summary>
    private readonly IComponentsFirmware componentsFirmware;

    public ElectronicComponentOperation(IComponentsFirmware componentsFirmware, IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider) {
        this.componentsFirmware = componentsFirmware;
    }

    protected override void Executing(XElement element) {
        IElectronicComponentXmlSerializer serializer = ResolveSerializer<IElectronicComponentXmlSerializer>();

        // Keyed by import id. Add throws on a repeated import id, and because the reading loop
        // sits outside the try block, that exception is not caught by this method.
        Dictionary<int, ElectronicComponent> components = new();
        foreach (XElement el in element.Elements(serializer.ElementName)) {
            ElectronicComponent component = serializer.ReadEntity(el);
            component.LockingplanId = LockingPlanId;
            int importId = serializer.GetImportId(el, true);

            componentsFirmware.SetElectronicComponentFunctions(component, ServiceProvider.LockingPlanInfo.PhilosophyId);

            // A limit that is missing, zero or above the firmware maximum falls back to the
            // maximum. With a maximum of 250, a limit of 500 becomes 250, and a null limit also
            // becomes 250.
            if (component.TransactionLimit > component.MaxTransactionLimit || component.TransactionLimit == 0 || component.TransactionLimit == null) {
                component.TransactionLimit = component.MaxTransactionLimit;
            }

            string calendarName = serializer.ReadCalendarName(el);
            // Calendars and time profiles are matched by name among the cached records. With no
            // match the value is null, so the calendar stays unset and no time profile is
            // attached.
            Calendar? calendar = EntityCache.GetRecords<Calendar>().FirstOrDefault(c => c.Name == calendarName);
            ResolveCalendar(component, calendar);

            string timeProfileName = serializer.ReadComponentTimeProfileName(el);
            ComponentTimeProfile? timeProfile = EntityCache.GetRecords<ComponentTimeProfile>().FirstOrDefault(ctp => ctp.Name == timeProfileName);
            ResolveFreepass(component, component.FreepassModeId, timeProfile);

            if (component.StatusId.HasValue) {
                component.StatusId = EntityCache.GetRecord<ComponentStatus>(component.StatusId.Value).Id;
            }

            components.Add(importId, component);
        }

        try {
            // batch insert
            List<ElectronicComponent> importedComponents;
            using (IImportUnitOfWork uow = CreateUnitOfWork()) {
                uow.BulkInsert(components.Values);
                uow.SaveChanges();
                // The reload reads every electronic component of this locking plan, not only this
                // batch, without change tracking, so that the stored rows can be paired with
                // import ids.
                importedComponents = uow.Context.ElectronicComponents.AsNoTracking().Where(e => e.LockingplanId == LockingPlanId).ToList();
            }
            // Pairs each import id with the stored row that has the same cylinder code. A
            // component with no matching row gets no cache entry and is not counted.
            List<ImportedComponent<int, ElectronicComponent>> insertedComponents = components.Join(importedComponents, i => i.Value.CylinderCode, c => c.CylinderCode,
                (i, c) => new ImportedComponent<int, ElectronicComponent>(i.Key, c)).ToList();
            foreach (ImportedComponent<int, ElectronicComponent> ic in insertedComponents) {
                EntityCache.AddRecord(ic.ImportId, ic.Component);
            }
            
            Counter = insertedComponents.Count();
        }
        catch (Exception ex) {
            Register.OnFailure(ex);
            // On failure the whole batch is counted as failed and nothing is added to the cache.
            FailedCounter = components.Count;
        }
    }

    private void ResolveCalendar(ElectronicComponent component, Calendar? calendar) {
        if (componentsFirmware.CalendarEnabled(component.TypeId) && calendar != null) {
            component.CalendarId = calendar.Id;
        }
    }

    /// <summary>
    /// The freepass mode starts at 1 and takes the requested mode only if the firmware lists it, so
    /// allowed modes {1, 2} with a requested 3 keep 1. The time profile is attached, and the start
    /// and end dates are kept, only when the allowed modes include 3 or 4. Otherwise both dates are
    /// cleared.
    /// </summary>
    private void ResolveFreepass(ElectronicComponent component, int freepassModeId, ComponentTimeProfile? timeProfile) {
        component.FreepassModeId = 1;

        int[] firmwareVersionFreepassModes = componentsFirmware.AvailableFreepassModeValues(component.TypeId, component.SwVersion);
        if (timeProfile != null) {
            if (firmwareVersionFreepassModes.Contains(3) ||
                firmwareVersionFreepassModes.Contains(4)) {
                component.TimeProfile = timeProfile;
            }
        }

        if (firmwareVersionFreepassModes.Contains(freepassModeId)) {
            component.FreepassModeId = freepassModeId;
        }

        if (firmwareVersionFreepassModes.Contains(3) ||
            firmwareVersionFreepassModes.Contains(4)) {
            return;
        }

        component.StartDate.IsActive = null;
        component.StartDate.Date = null;
        component.EndDate.IsActive = null;
        component.EndDate.Date = null;
    }
}
