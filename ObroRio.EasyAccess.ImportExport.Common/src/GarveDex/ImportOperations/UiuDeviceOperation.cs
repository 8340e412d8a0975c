/*
 * Imports UIU devices and links each device to the electronic components named by its component
 * entries. Every device element is read, stamped with LockingPlanId and marked Added.
 * ImportDeviceComponets then runs in the same unit of work to resolve and assign its components,
 * and one SaveChanges stores the device and its links together. Components outside the device's
 * interface range are skipped with a warning. Components without a cylinder code, with a code
 * already used by a stored device of the plan, or whose electronic component is not found are
 * cleared to an empty assignment. A device that fails, including through an exception from
 * component lookup, is reported and counted, and the loop continues.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Xml.Linq;

using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public class UiuDeviceOperation : BaseOperation
    {
        public UiuDeviceOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        protected override void Executing(XElement element)
        {
            // The serializer is chosen by the locking plan's philosophy, so the element layout it
            // reads depends on that setting.
            IUiuDeviceSerializer serializer = ServiceProvider.SerializerFactory.Resolve<IUiuDeviceSerializer>(ServiceProvider.LockingPlanInfo.Philosophy);

            foreach (XElement ue in element.Elements(serializer.ElementName))
            {
                try
                {
                    UiuDevice uiuDevice = serializer.ReadEntity(ue);
                    uiuDevice.LockingplanId = LockingPlanId;

                    // The device and its component links are stored by one save, so a failure while
                    // linking leaves no device row behind.
                    using (IImportUnitOfWork uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        uow.SetEntityState(uiuDevice, EntityState.Added);

                        // The parent element is passed together with the device code, not the
                        // device's own element. No validation delegate is given, so the optional
                        // check inside is off here.
                        ImportDeviceComponets(serializer, element, uiuDevice, uow);
                        uow.SaveChanges();
                        Counter++;
                    }

                    // Only devices whose save succeeded reach the cache.
                    int importId = serializer.GetImportId(ue);
                    ServiceProvider.SharedData.EntityCache.AddRecord<UiuDevice>(importId, uiuDevice);
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }
            }
        }

        /// <summary>
        /// Resolves each component entry for one device and assigns it through AssignUiuComponent,
        /// using the caller's unit of work so that related entities it loads are saved with the
        /// device. Exceptions are not caught here and fail the whole device in the caller.
        /// </summary>
        private void ImportDeviceComponets(IUiuDeviceSerializer deviceSerializer, XElement element, UiuDevice uiuDevice, 
            IImportUnitOfWork uow, Func<UiuComponent, bool> componentValidate = null)
        {
            UiuComponent[] components = deviceSerializer.GetComponents(element, uiuDevice.Code);         

            for (int i = 0; i < components.Length; i++)
            {
                UiuComponent comp = components[i];
                // The valid range is 1 to MaxComponentCount inclusive. With MaxComponentCount 4,
                // interface numbers 0 and 5 are skipped and never assigned.
                if (comp.InterfaceNumber > uiuDevice.MaxComponentCount || comp.InterfaceNumber < 1)
                {
                    Register.Warn("UiuComponent interface number ('{0}') is out of allowed range for UiuDevice [1 - {1}].",
                        comp.InterfaceNumber, uiuDevice.MaxComponentCount);
                    continue;
                }

                // An optional filter; a component rejected by it is skipped silently without a
                // warning.
                if (componentValidate != null && !componentValidate(comp)) continue;

                // A component without a cylinder code is still assigned, but as an empty slot with
                // status false.
                if (comp.CylinderCode == null)
                {
                    SetEmpyAssignment(comp);
                    uiuDevice.AssignUiuComponent(comp);
                    continue;
                }

                // This checks all six component slots of devices already stored for this plan. The
                // current device is only marked Added and not yet saved, so its own slots are not
                // part of this check.
                bool isAlreadyAssigned = uow.Context.UiuDevices
                    .AsNoTracking()
                    .Where(d => d.LockingplanId == LockingPlanId)
                    .Any(d =>
                            d.UiuComponent1.CylinderCode == comp.CylinderCode || 
                            d.UiuComponent2.CylinderCode == comp.CylinderCode ||
                            d.UiuComponent3.CylinderCode == comp.CylinderCode || 
                            d.UiuComponent4.CylinderCode == comp.CylinderCode ||
                            d.UiuComponent5.CylinderCode == comp.CylinderCode || 
                            d.UiuComponent6.CylinderCode == comp.CylinderCode);

                // A component whose cylinder code is already taken is cleared, and the continue
                // skips AssignUiuComponent for it.
                if (isAlreadyAssigned)
                {
                    Register.Warn("UiuComponent with SC{0} is already assigned.", comp.CylinderCode.Value);
                    SetEmpyAssignment(comp);
                    continue;
                }

                // SingleOrDefault throws if the plan holds more than one electronic component with
                // this cylinder code, which fails the whole device.
                ElectronicComponent electroComp = (from c in uow.Context.ElectronicComponents 
                                                   where c.LockingplanId == LockingPlanId 
                                                   where c.CylinderCode == comp.CylinderCode select c).SingleOrDefault();
                if (electroComp != null)
                {
                    comp.ElectronicComponentId = electroComp.Id;
                    // The electronic component is tracked by this unit of work, so the caller's
                    // SaveChanges stores the link.
                    electroComp.UiuDevice = uiuDevice;
                }
                else
                {
                    // An unknown cylinder code is logged and cleared, but the slot is still
                    // assigned below as empty.
                    Register.Warn("UiuComponent with SC{0} has not been found.", comp.CylinderCode);
                    SetEmpyAssignment(comp);
                }

                uiuDevice.AssignUiuComponent(comp);
            }
        }

        /// <summary>
        /// Clears the link and cylinder code and sets status false, so an assigned component then
        /// stands for an unused interface.
        /// </summary>
        private static void SetEmpyAssignment(UiuComponent uiuComponent)
        {
            uiuComponent.ElectronicComponentId = null;
            uiuComponent.CylinderCode = null;
            uiuComponent.Status = false;        
        }
    }
}
