/*
 * Imports component statuses, reusing statuses already in the database instead of inserting
 * duplicates. All stored statuses are loaded once. Each parsed element is matched to a stored
 * status first by an ImportKey equal to its import id, then by Name, and only unmatched statuses
 * are queued. The queue is written with a single BulkInsert. After that, every import id, matched
 * or new, is registered in EntityCache against the entity it resolved to. Counter counts only
 * newly inserted rows.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class ComponentStatusOperation : BaseOperation
    {
        public ComponentStatusOperation( IOperationRegister register, IImportOperationServiceProvider serviceProvider ) :
            base( register, serviceProvider )
        {
            
        }

        protected override void Executing( XElement element )
        {
            var serializer = ResolveSerializer<IComponentStatusXmlSerializer>();

            var entityElement = element.Element( serializer.CollectionElementName );
            if( entityElement == null )
            {
                return;
            }

            var componentStatuses = new List<ComponentStatus>();
            List<ComponentStatus> existingComponentStatuses;
            using( var unitOfWork = CreateUnitOfWork() )
            {
                // AsNoTracking and the immediately disposed unit of work leave these as plain
                // in-memory objects used only for matching; nothing is saved through them.
                existingComponentStatuses = unitOfWork.Context.ComponentStatuses.AsNoTracking().ToList();
            }

            var componentStatusTuples = new List<Tuple<int, ComponentStatus>>();
            foreach( var childElement in entityElement.Elements( serializer.ElementName ) )
            {
                try
                {
                    var componentStatus = serializer.ReadEntity( childElement );
                    var importId = serializer.GetImportId( childElement );
                    // The import key wins over the name. An element with import id 7 binds to the
                    // stored status whose ImportKey is 7, even if a different stored status has
                    // the same Name.
                    var existingComponentStatus = existingComponentStatuses.FirstOrDefault( cs => cs.ImportKey == importId ) ??
                                                  existingComponentStatuses.FirstOrDefault( cs => cs.Name == componentStatus.Name );
                    if( existingComponentStatus == null )
                    {
                        componentStatuses.Add( componentStatus );
                    }

                    // Each import id maps to the stored status when one matched, otherwise to the
                    // new one, so later lookups by import id resolve to the existing row when
                    // there is one.
                    componentStatusTuples.Add( new Tuple<int, ComponentStatus>( importId,existingComponentStatus ?? componentStatus ) );
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    FailedCounter++;
                }
            }

            using( var unitOfWork = CreateUnitOfWork() )
            {
                try
                {
                    unitOfWork.BulkInsert( componentStatuses );
                    unitOfWork.SaveChanges();
                    Counter += componentStatuses.Count;

                    // Cache entries are written only after the bulk save succeeds. If it throws,
                    // no import id from this collection is cached, including ids that matched
                    // existing statuses.
                    foreach( var tuple in componentStatusTuples )
                    {
                        EntityCache.AddRecord( tuple.Item1, tuple.Item2 );
                    }
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    // The whole queued batch counts as failed; statuses that matched existing rows
                    // add to neither counter.
                    FailedCounter += componentStatuses.Count;
                }
            }
        }
    }
}
