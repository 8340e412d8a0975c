/*
 * Imports VNT devices for the current locking plan in one batch. Every device element is read and
 * stamped with LockingPlanId. Each device is collected along with its import id, and read failures
 * are counted per element. All collected devices are then bulk inserted with a single save. On
 * success they are counted and cached by import id; on failure the whole batch counts as failed
 * and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public class VntDeviceOperation : BaseOperation
    {
        public VntDeviceOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        protected override void Executing(XElement element)
        {
            IVntDeviceSerializer serializer = ServiceProvider.SerializerFactory.Resolve<IVntDeviceSerializer>(ServiceProvider.LockingPlanInfo.Philosophy);
            var electroCompElements = element.Elements(serializer.ElementName);

            List<VntDevice> vntDevices = new List<VntDevice>();
            // Keeps each import id next to the same device instance that is inserted, so the cache
            // can be filled only after the save succeeds.
            List<Tuple<int, VntDevice>> readedDevices = new List<Tuple<int, VntDevice>>();
            
            foreach(XElement ue in electroCompElements)
            {
                try
                {
                    VntDevice vntDevice = serializer.ReadEntity(ue);
                    vntDevice.LockingplanId = LockingPlanId;
                    vntDevices.Add(vntDevice);

                    int importId = serializer.GetImportId(ue);
                    readedDevices.Add(new Tuple<int, VntDevice>(importId, vntDevice));
                }
                catch(Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }
            }

            using (IImportUnitOfWork uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    // Devices are added in one batch, so a single bad row makes the whole save
                    // fail.
                    uow.BulkInsert(vntDevices);
                    uow.SaveChanges();
                    Counter += vntDevices.Count;

                    foreach (Tuple<int, VntDevice> device in readedDevices)
                    {
                        // Cache entries hold the same instances that were passed to BulkInsert.
                        EntityCache.AddRecord(device.Item1, device.Item2);
                    }                  
                }
                catch(Exception e)
                {
                    Register.OnFailure(e);
                    // All collected devices count as failed, including any that would have saved
                    // on their own.
                    FailedCounter += vntDevices.Count;
                }
            }
        }
    }
}
