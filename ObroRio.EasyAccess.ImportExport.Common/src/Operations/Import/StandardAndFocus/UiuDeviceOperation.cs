/*
 * Imports UIU devices from an XML element into the current locking plan, using one unit of work
 * per device, and links each device's interface components to electronic components found by
 * cylinder code. Execute only adds devices. ExecuteNachImport updates devices that match by code,
 * adds the rest, and then deletes plan devices whose codes were absent from the import. Both paths
 * pick the serializer by the plan's philosophy, run CheckFunctionalStatus before saving, and share
 * ImportDeviceComponents. That method either links a component or clears it. Per-device errors go
 * to Register.OnFailure and FailedCounter, while deletions are counted separately.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia;

#endregion

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    public class UiuDeviceOperation : UpgradeDeleteEntitiesOperationBase<UiuDevice>, IOperationWithDeleteReport
    {
        public UiuDeviceOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Adds every device element as a new row and does not look for an existing device with the
        /// same code. One bad element is logged and counted, and the loop goes on to the next.
        /// </summary>
        public override void Execute(XElement element)
        {
            IUiuDeviceSerializer deviceSerializer =
                ServiceProvider.SerializerFactory.Resolve<IUiuDeviceSerializer>(ServiceProvider.LockingPlanInfo
                    .Philosophy);
            foreach (XElement elem in element.Elements(deviceSerializer.ElementName))
            {
                try
                {
                    var uiuDevice = deviceSerializer.ReadEntity(elem);
                    uiuDevice.LockingplanId = LockingPlanId;

                    CheckFunctionalStatus(uiuDevice);

                    // Each device gets its own unit of work and one save with its ports, so a
                    // failure rolls back only that device and leaves no row of it behind.
                    using (IImportUnitOfWork uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        uow.SetEntityState(uiuDevice, EntityState.Added);

                        // Components are read from the parent element with the device code, not
                        // from this device's element.
                        ImportDeviceComponents(deviceSerializer, element, uiuDevice, uow);

                        uow.SaveChanges();

                        // Reached only after SaveChanges returns, so Counter counts devices that
                        // were actually stored.
                        Counter++;
                    }

                    // Runs outside the unit of work and only after a successful save, so a failed
                    // device gets no cache entry. The cached stub carries just the device Id under
                    // the element's import id.
                    if (ServiceProvider.LockingPlanInfo.SourceType == SourceType.Adk)
                    {
                        int importId = deviceSerializer.GetImportId(elem, true);
                        ServiceProvider.SharedData.EntityCache.AddRecord(importId, new UiuDevice { Id = uiuDevice.Id });
                    }
                }
                catch (Exception exp)
                {
                    Register.OnFailure(exp);
                    FailedCounter++;
                }
            }
        }

        /// <summary>
        /// Adds a device's components from the serializer, linking each one or clearing it. An
        /// optional componentValidate filter can drop a component and leave its interface
        /// untouched. Lookups and changes to electronic components go through the caller's uow, so
        /// they are saved with the caller's next save.
        /// </summary>
        private void ImportDeviceComponents(IUiuDeviceSerializer deviceSerializer, XElement element,
            UiuDevice uiuDevice, IImportUnitOfWork uow,
            Func<UiuComponent, bool> componentValidate = null)
        {
            var components = deviceSerializer.GetComponents(element, uiuDevice.Code);
            foreach (var uiuComponent in components)
            {
                // Interface numbers must lie in 1..MaxComponentCount. For example, with
                // MaxComponentCount 4, interface 5 or 0 is warned about and skipped, so it is not
                // assigned at all.
                if (uiuComponent.InterfaceNumber > uiuDevice.MaxComponentCount || uiuComponent.InterfaceNumber < 1)
                {
                    Register.Warn(
                        "UiuComponent interface number ('{0}') is out of allowed range for UiuDevice [1 - {1}].",
                        uiuComponent.InterfaceNumber, uiuDevice.MaxComponentCount);
                    continue;
                }

                if (componentValidate != null && !componentValidate(uiuComponent))
                    continue;

                // A component without a cylinder code is cleared and still assigned, so its
                // interface ends up empty rather than unchanged.
                if (!uiuComponent.CylinderCode.HasValue)
                {
                    SetEmpyAssignment(uiuComponent);
                }
                else
                {
                    // Reads saved rows without tracking and checks all six component slots of
                    // every device in the plan for the same cylinder code.
                    bool alreadyAssignedToOtherDevice = uow.Context
                        .UiuDevices
                        .AsNoTracking()
                        .Where(d => d.LockingplanId == LockingPlanId)
                        .Any(d => d.UiuComponent1.CylinderCode == uiuComponent.CylinderCode ||
                                  d.UiuComponent2.CylinderCode == uiuComponent.CylinderCode ||
                                  d.UiuComponent3.CylinderCode == uiuComponent.CylinderCode ||
                                  d.UiuComponent4.CylinderCode == uiuComponent.CylinderCode ||
                                  d.UiuComponent5.CylinderCode == uiuComponent.CylinderCode ||
                                  d.UiuComponent6.CylinderCode == uiuComponent.CylinderCode);

                    if (alreadyAssignedToOtherDevice)
                    {
                        Register.Warn("UiuComponent with SC{0} is already assigned.", uiuComponent.CylinderCode.Value);
                        SetEmpyAssignment(uiuComponent);
                        // Unlike the not-found case below, the cleared component is not assigned
                        // here, so the device keeps whatever that interface already had.
                        continue;
                    }
                    else
                    {
                        // SingleOrDefault throws if two components in the plan share the cylinder
                        // code; the exception reaches the caller's catch and the device counts as
                        // failed.
                        var electronicComponent = uow.Context.ElectronicComponents.SingleOrDefault(c =>
                            c.LockingplanId == LockingPlanId && c.CylinderCode == uiuComponent.CylinderCode);

                        if (electronicComponent != null)
                        {
                            // Only SwConfigId 2 and 3 are accepted; any other value clears the
                            // component and skips its assignment.
                            if (electronicComponent.SwConfigId != 2 && electronicComponent.SwConfigId != 3)
                            {
                                Register.Warn("UiuComponent with SC{0} has bad SwConfiguration ({1}).",
                                    electronicComponent.CylinderCode, electronicComponent.SwConfigId);
                                SetEmpyAssignment(uiuComponent);
                                continue;
                            }

                            uiuComponent.ElectronicComponentId = electronicComponent.Id;
                            // The electronic component is tracked by the uow, so setting this
                            // back-reference is saved together with the device.
                            electronicComponent.UiuDevice = uiuDevice;
                        }
                        else
                        {
                            Register.Warn("UiuComponent with SC{0} has not been found.", uiuComponent.CylinderCode);
                            SetEmpyAssignment(uiuComponent);
                        }
                    }
                }

                uiuDevice.AssignUiuComponent(uiuComponent);
            }
        }

        /// <summary>
        /// Resets a component to an unassigned state: no electronic component, no cylinder code and
        /// Status false.
        /// </summary>
        private static void SetEmpyAssignment(UiuComponent uiuComponent)
        {
            uiuComponent.ElectronicComponentId = null;
            uiuComponent.CylinderCode = null;
            uiuComponent.Status = false;
        }

        /// <summary>
        /// Synchronises the plan's devices with the import: each element updates or adds one
        /// device, and afterwards devices missing from the import are deleted when allowed.
        /// </summary>
        public override void ExecuteNachImport(XElement element)
        {
            IUiuDeviceSerializer deviceSerializer =
                ServiceProvider.SerializerFactory.Resolve<IUiuDeviceSerializer>(ServiceProvider.LockingPlanInfo
                    .Philosophy);

            // All elements are read up front, outside any try, so an unreadable element ends the
            // method before any device is handled. The full list is also needed later for the
            // codes that protect devices from deletion.
            var importedUius = element.Elements(deviceSerializer.ElementName)
                .Select(deviceSerializer.ReadEntity)
                .ToList();
            
            foreach (var uiuDevice in importedUius)
            {
                try
                {
                    uiuDevice.LockingplanId = LockingPlanId;
                    CheckFunctionalStatus(uiuDevice);

                    using (IImportUnitOfWork uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        var existingDevice =
                            uow.Context.UiuDevices.SingleOrDefault(d =>
                                d.LockingplanId == LockingPlanId && d.Code == uiuDevice.Code);

                        if (existingDevice != null)
                        {
                            UpdateExistingDevice(existingDevice, uiuDevice);

                            // Device fields are saved first; the component changes are saved by
                            // the second call below.
                            SaveAndTrackChanges(uow);
                            
                            ImportDeviceComponents(deviceSerializer, element, existingDevice, uow,
                                // only allow modifying component that is not assigned to a cylinder:
                                // we don't want to create unlockable schedules
                                newComponent =>
                                {
                                    var assignedComponent =
                                        existingDevice.GetUiuComponentFromInterface(newComponent.InterfaceNumber);
                                    // Passes only when the existing interface has no cylinder and
                                    // the incoming component has one. For example, existing null
                                    // with incoming 17 passes, while existing 12 with incoming 17
                                    // is rejected.
                                    return assignedComponent.CylinderCode == null
                                           && assignedComponent.CylinderCode != newComponent.CylinderCode;
                                });

                            SaveAndTrackChanges(uow, typeof(UiuDevice));
                        }
                        else
                        {
                            uow.SetEntityState(uiuDevice, EntityState.Added);

                            ImportDeviceComponents(deviceSerializer, element, uiuDevice, uow);

                            uow.SaveChanges();
                        }

                        Counter++;
                    }
                }
                catch (Exception exp)
                {
                    Register.OnFailure(exp);
                    FailedCounter++;
                }
            }

            // Declared outside the try so the catch can add all candidates to FailedDeleteCounter
            // when the delete pass throws.
            var devicesToDelete = 0;
            try
            {
                var notDeletedDevices = 0;
                using (IImportUnitOfWork uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    var importedCodes = importedUius.Select(u => u.Code).ToArray();
                    var uiuDevicesToDelete = uow.Context.UiuDevices
                        .Where(d =>
                            d.LockingplanId == LockingPlanId &&
                            !importedCodes.Contains(d.Code))
                        .ToList();

                    devicesToDelete = uiuDevicesToDelete.Count;
                    foreach (var uiuDevice in uiuDevicesToDelete)
                    {
                        // Devices with any FunctionalStatusId other than 1 are kept and counted as
                        // not deleted.
                        if (uiuDevice.FunctionalStatusId != 1)
                        {
                            Register.Warn("UIU with Code:{0} is not set to 'recorded'", uiuDevice.Code);
                            notDeletedDevices++;
                            continue;
                        }

                        // A device that still links any component to an electronic component is
                        // kept.
                        if (uiuDevice.UiuComponents.Any(c => c.ElectronicComponentId != null))
                        {
                            Register.Warn("UIU with Code:{0} still has components assigned", uiuDevice.Code);
                            notDeletedDevices++;
                            continue;
                        }

                        // Job transfers and entity changes that refer to the device are removed
                        // before the device itself is removed.
                        uow.BulkDelete(uow.Context.JobTransfers.Where(jt => jt.UiuDeviceId == uiuDevice.Id));
                        uow.BulkDelete(uow.Context.EntityChanges.Where(ec => ec.UiuDeviceId == uiuDevice.Id));

                        uow.Context.UiuDevices.Remove(uiuDevice);
                    }

                    SaveAndTrackChanges(uow);
                }

                // For example, with 5 candidates of which 2 were kept, DeleteCounter is 3 and
                // FailedDeleteCounter is 2. These lines are skipped if the save throws.
                DeleteCounter = devicesToDelete - notDeletedDevices;
                FailedDeleteCounter = notDeletedDevices;
            }
            catch (Exception exp)
            {
                Register.OnFailure(exp);
                FailedDeleteCounter += devicesToDelete;
            }
        }

        /// <summary>
        /// Supplies the UiuDevices set to the base class.
        /// </summary>
        protected override IDbSet<UiuDevice> GetDbSet(Data.DataLayer.Contexts.ISoltaTra context)
        {
            return context.UiuDevices;
        }

        /// <summary>
        /// Copies software version, model and article number. MaxComponentCount only grows: with an
        /// existing value of 4, an incoming 2 keeps 4, while an incoming 6 sets 6.
        /// </summary>
        private static void UpdateExistingDevice(UiuDevice existingDevice, UiuDevice uiuDevice)
        {
            existingDevice.SoftwareVersion = uiuDevice.SoftwareVersion;
            existingDevice.Model = uiuDevice.Model;
            existingDevice.ArticleNumber = uiuDevice.ArticleNumber;

            if (existingDevice.MaxComponentCount < uiuDevice.MaxComponentCount)
                existingDevice.MaxComponentCount = uiuDevice.MaxComponentCount;
        }

        private void CheckFunctionalStatus(UiuDevice uiuDevice)
        {
            // Applies only to Sxf sources: a device read as Recorded is warned about and stored as
            // Programmed before any save.
            if (ServiceProvider.LockingPlanInfo.SourceType == SourceType.Sxf && uiuDevice.FunctionalStatusId == SeaNetFunctionalStatus.Recorded)
            {
                Register.Warn("Unexpected status ({0}) of the UiuDevice:{1}.", uiuDevice.FunctionalStatusId,
                    uiuDevice.Name);
                uiuDevice.FunctionalStatusId = SeaNetFunctionalStatus.Programmed;
            }
        }
    }
}
