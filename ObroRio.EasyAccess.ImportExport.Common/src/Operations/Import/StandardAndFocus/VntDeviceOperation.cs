/*
 * Imports VNT devices from XML into the current locking plan. Execute parses every device element,
 * bulk inserts the parsed devices in one unit of work, and only after that save succeeds adds each
 * device to the shared entity cache under its import id when the source is Seam5.
 * ExecuteNachImport instead upserts each device by code in its own unit of work. It then uses a
 * separate unit of work to remove plan devices whose codes were absent. CheckFunctionalStatus
 * adjusts each incoming device before any save, and the counters report inserts, failures, deletes
 * and refused deletes.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    /// <summary>
    /// GetDbSet hands the base class the context's VntDevices set.
    /// </summary>
    public class VntDeviceOperation: UpgradeDeleteEntitiesOperationBase<VntDevice>, IOperationWithDeleteReport
    {
        public VntDeviceOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            // The serializer is chosen by the locking plan's philosophy, so element names and
            // parsing follow that philosophy.
            var serializer = ServiceProvider.SerializerFactory.Resolve<IVntDeviceSerializer>(ServiceProvider.LockingPlanInfo.Philosophy);

            var entities = element.Elements(serializer.ElementName);
            var vntDevices = new List<VntDevice>();
            // Import ids are held beside their devices so the cache is filled only once the bulk
            // insert has been saved.
            var cacheRecords = new List<Tuple<int, VntDevice>>();
            foreach (var deviceElement in entities)
            {
                try
                {
                    // A device that fails to parse is counted as failed and skipped, and the
                    // remaining elements are still read.
                    var device = serializer.ReadEntity(deviceElement);
                    device.LockingplanId = LockingPlanId;
                    CheckFunctionalStatus(device);
                    vntDevices.Add(device);
                    if (ServiceProvider.LockingPlanInfo.SourceType == SourceType.ImportSeam5)
                    {
                        var id = serializer.GetImportId(deviceElement, true);
                        cacheRecords.Add(new Tuple<int, VntDevice>(id, device));
                    }
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }                
            }

            // All parsed devices share one unit of work. If the bulk insert or save throws, the
            // whole list counts as failed: 10 parsed devices add 10 to FailedCounter, on top of
            // any parse failures.
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    //bulk insert
                    uow.BulkInsert(vntDevices);
                    uow.SaveChanges();
                    
                    Counter += vntDevices.Count;
                   
                    foreach (var cacheRecord in cacheRecords)
                    {
                        ServiceProvider.SharedData.EntityCache.AddRecord(cacheRecord.Item1, cacheRecord.Item2);
                    }
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter += vntDevices.Count;
                }
            }
        }

        public override void ExecuteNachImport(XElement element)
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IVntDeviceSerializer>(ServiceProvider.LockingPlanInfo.Philosophy);

            // Parsing happens outside any try, so one unreadable element throws out of the method
            // before any device is saved. The list keeps every parsed device, including those
            // whose save later fails, so their codes still shield them from the delete pass below.
            var vntDevices = element.Elements(serializer.ElementName).Select(serializer.ReadEntity).ToList();

            foreach (var vntDevice in vntDevices)
            {
                try
                {
                    vntDevice.LockingplanId = LockingPlanId;
                    CheckFunctionalStatus(vntDevice);

                    // Each device gets its own unit of work, so a failure rolls back only that
                    // device and the loop moves on.
                    using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        // SingleOrDefault throws if two plan devices share a code; that device is
                        // then caught and counted as failed.
                        var localVntDevice = uow.Context.VntDevices.SingleOrDefault(d => d.LockingplanId == this.LockingPlanId && d.Code == vntDevice.Code);
                        if (localVntDevice != null)
                        {
                            // Update the existing device
                            UpdateExistingDevice(localVntDevice, vntDevice);
                            SaveAndTrackChanges(uow);
                        }
                        else
                        {
                            // Create New Entries
                            uow.SetEntityState(vntDevice, EntityState.Added);
                            uow.SaveChanges();
                        }

                        Counter++;
                    }
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }
            }

            // We need to do this in a special transaction, because can cause a large ammount of data on SQL Server, which crashes
            // whole transaction :[
            int vntDevicesCount = 0;
            try
            {
                int failedDeletes = 0;
                using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // Codes come from all parsed devices, so any plan device whose code appears in
                    // the XML survives this pass.
                    int[] importedCodes = vntDevices.Select(d => d.Code).ToArray();
                    var notImportedDevices = uow.Context.VntDevices.Where(d => d.LockingplanId == this.LockingPlanId && !importedCodes.Contains(d.Code)).ToList();
                    
                    vntDevicesCount = notImportedDevices.Count;

                    foreach (var vntDevice in notImportedDevices)
                    {
                        // Only devices in the Recorded status may be removed; any other status is
                        // counted as a refused delete.
                        if (vntDevice.FunctionalStatusId != SeaNetFunctionalStatus.Recorded)
                        {
                            // We cannot delete a VNT/UIU which is in use!
                            Register.Warn("VNT with Code:{0} is not set to 'recorded'", vntDevice.Code);
                            failedDeletes++;
                        }
                        else
                        {
                            // Delete vntDevice movements
                            uow.BulkDelete(uow.Context.JobTransfers.Where(jt => jt.VntDeviceId == vntDevice.Id));
                            uow.BulkDelete(uow.Context.EntityChanges.Where(ec => ec.VntDeviceId == vntDevice.Id));
                            uow.Context.VntDevices.Remove(vntDevice);
                        }
                    }

                    SaveAndTrackChanges(uow);
                }

                // For example, 5 absent devices with 2 not Recorded give DeleteCounter 3 and
                // FailedDeleteCounter 2.
                DeleteCounter = vntDevicesCount - failedDeletes;
                FailedDeleteCounter = failedDeletes;
            }
            catch (Exception e)
            {
                Register.OnFailure(e);
                // This runs only when the pass threw, so the counters above were never set. All
                // absent devices found count as failed, or none if the query itself threw.
                FailedDeleteCounter += vntDevicesCount;
            }
        }

        protected override IDbSet<VntDevice> GetDbSet(Data.DataLayer.Contexts.ISoltaTra context)
        {
            return context.VntDevices;
        }

        private void UpdateExistingDevice(VntDevice existingDevice, VntDevice vntDevice)
        {
            existingDevice.SoftwareVersion = vntDevice.SoftwareVersion;
            existingDevice.ArticleNumber = vntDevice.ArticleNumber;
        }

        /// <summary>
        /// For Seam4 sources, an incoming Recorded status is logged and changed to Programmed
        /// before saving.
        /// </summary>
        private void CheckFunctionalStatus(VntDevice vntDevice)
        {
            if (ServiceProvider.LockingPlanInfo.SourceType == SourceType.ImportSeam4 &&
                vntDevice.FunctionalStatusId == SeaNetFunctionalStatus.Recorded)
            {
                Register.Warn("Unexpected status ({0}) of the UiuDevice:{1}.", SeaNetFunctionalStatus.Recorded, vntDevice.Name);
                vntDevice.FunctionalStatusId = SeaNetFunctionalStatus.Programmed;
            }
        }
    }
}
