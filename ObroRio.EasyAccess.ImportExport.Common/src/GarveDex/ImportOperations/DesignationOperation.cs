/*
 * Imports designations into the current locking plan with one bulk insert. Each designation
 * element directly under the given element is parsed, tagged with LockingPlanId and queued
 * together with its import id. Parse failures are reported and counted one at a time. Once the
 * batch is saved, each queued designation is registered in EntityCache under its import id, so the
 * cache receives designations only from a batch that was saved.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class DesignationOperation : BaseOperation
    {
        public DesignationOperation( IOperationRegister register, IImportOperationServiceProvider serviceProvider ) :
            base( register, serviceProvider )
        {
        }

        protected override void Executing( XElement element )
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IDesignationXmlSerializer>();

            var designations = new List<Designation>();
            // Each tuple pairs an import id with the same object placed in the designations list,
            // so the cached entries are the instances that the bulk insert wrote.
            var designationTuples = new List<Tuple<int, Designation>>();

            foreach( var childElement in element.Elements( serializer.ElementName ) )
            {
                try
                {
                    var designation = serializer.ReadEntity( childElement );
                    designation.LockingplanId = LockingPlanId;
                    var importId = serializer.GetImportId( childElement );
                    designations.Add( designation );
                    designationTuples.Add( new Tuple<int, Designation>( importId, designation ) );
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    FailedCounter++;
                }
            }

            // If BulkInsert or SaveChanges throws, the whole batch counts as failed and none of
            // its designations are cached.
            using( var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork() )
            {
                try
                {
                    unitOfWork.BulkInsert( designations );
                    unitOfWork.SaveChanges();
                    Counter += designations.Count;

                    foreach( var tuple in designationTuples )
                    {
                        EntityCache.AddRecord( tuple.Item1, tuple.Item2 );
                    }
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    FailedCounter += designations.Count;
                }
            }
        }
    }
}
