/*
 * Imports door groups and links each one to electronic components by cylinder code. Each door
 * group is saved in its own unit of work and cached under its import id, which gives it the Id
 * used for its links. Its cylinder codes are joined against the ElectronicComponent records
 * already in EntityCache, giving one DoorGroupElectronicComponent per matching component. All
 * links are bulk-inserted together after the loop, so links appear only for electronic components
 * cached before this operation runs.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using System.Data.Entity;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class DoorGroupOperation : BaseOperation
    {
        public DoorGroupOperation( IOperationRegister register, IImportOperationServiceProvider serviceProvider ) :
            base( register, serviceProvider )
        {
        }

        protected override void Executing( XElement element )
        {
            var serializer = ResolveSerializer<IDoorGroupXmlSerializer>();

            var entityElement = element.Element( serializer.CollectionElementName );
            if( entityElement == null )
            {
                return;
            }

            var doorGroupElectronicComponents = new List<DoorGroupElectronicComponent>();

            foreach( var childElement in entityElement.Elements( serializer.ElementName ) )
            {
                try
                {
                    var doorGroup = serializer.ReadEntity( childElement );
                    doorGroup.LockingplanId = this.LockingPlanId;

                    var importId = serializer.GetImportId( childElement );

                    // Codes are read before the save, so a failure here stops the element before
                    // any door group row is written.
                    var electronicComponentCylinderCodes = serializer.GetElectronicComponentsCodes( childElement );

                    using( var unitOfWork = this.CreateUnitOfWork() )
                    {
                        unitOfWork.SetEntityState( doorGroup, EntityState.Added );
                        unitOfWork.SaveChanges();
                        Counter++;
                        EntityCache.AddRecord( importId, doorGroup );
                    }

                    // This is an inner join. A code that matches no cached component produces no
                    // link and no warning, and a code shared by two cached components produces two
                    // links.
                    var dgec = EntityCache.GetRecords<ElectronicComponent>()
                        .Join( electronicComponentCylinderCodes, e => e.CylinderCode, ec => ec, ( e, ec ) => new DoorGroupElectronicComponent
                        {
                            DoorGroupId = doorGroup.Id,
                            ElectronicComponentId = e.Id
                        } );

                    // The join is deferred and runs here, inside the try. An exception from it is
                    // caught below after this door group was already saved and counted.
                    doorGroupElectronicComponents.AddRange( dgec );
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    FailedCounter++;
                }
            }

            // With no links to write, the method returns without opening another unit of work.
            if( !doorGroupElectronicComponents.Any() )
            {
                return;
            }

            // A failed link insert is reported but changes neither counter, because the door
            // groups themselves were already saved and counted.
            try
            {
                using( var unitOfWork = CreateUnitOfWork() )
                {
                    unitOfWork.BulkInsert( doorGroupElectronicComponents );
                    unitOfWork.SaveChanges();
                }
            }
            catch( Exception ex )
            {
                Register.OnFailure( ex );
            }
        }
    }
}
