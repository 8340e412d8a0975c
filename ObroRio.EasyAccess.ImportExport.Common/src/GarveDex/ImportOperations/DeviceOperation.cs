/*
 * Imports devices and merges them by serial number with devices already stored. Every element is
 * processed in one shared unit of work. The first locking-plan detail of each parsed device is
 * bound to the current locking plan. If a stored device has the same SerialNumber, that detail is
 * attached to it; otherwise the parsed device is added as new. Each element is saved at once, and
 * the resulting device, stored or new, is cached under the element's import id.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices;
using System.Data.Entity;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class DeviceOperation : BaseOperation
    {
        public DeviceOperation( IOperationRegister register, IImportOperationServiceProvider serviceProvider ) :
            base( register, serviceProvider )
        {
        }

        protected override void Executing( XElement element )
        {
            var serializer = ResolveSerializer<IDeviceXmlSerializer>();

            var entityElement = element.Element( serializer.CollectionElementName );
            if( entityElement == null )
            {
                return;
            }

            using( var unitOfWork = CreateUnitOfWork() )
            {
                foreach( var childElement in entityElement.Elements( serializer.ElementName ) )
                {
                    // Declared outside the try so the catch can detach whatever was parsed before
                    // the failure.
                    Data.Model.Devices.Device device = null;
                    try
                    {
                        device = serializer.ReadEntity( childElement );
                        var importId = serializer.GetImportId( childElement );

                        // Only the first detail is bound to the locking plan. A device read with
                        // no details throws here and is counted as failed.
                        device.LockingPlanDetails.First().LockingplanId = this.LockingPlanId;

                        // The lookup queries the database through the shared context. A device
                        // saved by an earlier element in this loop is therefore found too, and it
                        // receives the new detail instead of a second device row.
                        var existingDevice = unitOfWork.Context.Devices.Include( d => d.LockingPlanDetails ).FirstOrDefault( cs => cs.SerialNumber == device.SerialNumber );

                        Data.Model.Devices.Device deviceToEvaluate;
                        if( existingDevice != null )
                        {
                            existingDevice.LockingPlanDetails.Add( device.LockingPlanDetails.First() );
                            deviceToEvaluate = existingDevice;
                        }
                        else
                        {
                            unitOfWork.SetEntityState( device, EntityState.Added );
                            deviceToEvaluate = device;
                        }

                        // Counter counts merged and newly added devices alike.
                        unitOfWork.SaveChanges();
                        Counter++;
                        EntityCache.AddRecord( importId, deviceToEvaluate );
                    }
                    catch( Exception ex )
                    {
                        // Because the context is shared, a failed entity would stay tracked and be
                        // sent again by the next element's SaveChanges. Detaching the device and
                        // its details removes them from the context.
                        if( device != null )
                        {
                            if( device.LockingPlanDetails != null )
                            {
                                device.LockingPlanDetails.ToList().ForEach( dd => unitOfWork.SetEntityState( dd, EntityState.Detached ) );
                            }
                            unitOfWork.SetEntityState( device, EntityState.Detached );
                        }
                        Register.OnFailure( ex );
                        FailedCounter++;
                    }
                }
            }
        }
    }
}
