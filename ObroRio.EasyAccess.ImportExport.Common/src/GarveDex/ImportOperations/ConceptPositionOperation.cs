/*
 * Imports concept positions into the current locking plan with one bulk insert. It reads position
 * elements directly under the given element, with no collection container, and resolves its
 * serializer through the factory. A position whose Position value already appears among the
 * ConceptPosition records in EntityCache is skipped with a warning and counted as failed. This
 * operation adds nothing to EntityCache.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class ConceptPositionOperation : BaseOperation
    {
        public ConceptPositionOperation( IOperationRegister register, IImportOperationServiceProvider serviceProvider ) :
            base( register, serviceProvider )
        {
        }

        protected override void Executing( XElement element )
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IPositionXmlSerializer>();

            // ToArray materialises the matching children once. If none match, the loop does
            // nothing and an empty list goes to the bulk insert.
            var entityElements = element.Elements( serializer.ElementName ).ToArray();

            var positions = new List<ConceptPosition>();

            foreach( var childElement in entityElements )
            {
                try
                {
                    var position = serializer.ReadEntity( childElement );
                    position.LockingplanId = LockingPlanId;

                    // Duplicates are judged only against ConceptPosition records held in
                    // EntityCache, by Position value. A match skips the element and counts it as
                    // failed without raising an exception.
                    if( EntityCache.GetRecords<ConceptPosition>().Any( cp => cp.Position == position.Position ) )
                    {
                        Register.Warn( "Position with Position:{0} already exists in the lockingplan:{1}.", position.Id, LockingPlanId );
                        FailedCounter++;
                        continue;
                    }

                    positions.Add( position );
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    FailedCounter++;
                }
            }

            // One unit of work covers the whole batch. A failure in BulkInsert or SaveChanges
            // counts every queued position as failed, while elements that were skipped or failed
            // to parse were already counted in the loop.
            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    unitOfWork.BulkInsert( positions );
                    unitOfWork.SaveChanges();
                    Counter += positions.Count;
                }
                catch (Exception ex)
                {
                    Register.OnFailure( ex );
                    FailedCounter += positions.Count;
                }
            }
        }
    }
}
