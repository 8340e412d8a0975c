/*
 * Imports calendars from the calendar collection of an import document into the current locking
 * plan, saving each one as soon as it is read. The serializer's CollectionElementName picks the
 * container and its ElementName picks each calendar. Each parsed calendar gets the operation's
 * LockingPlanId, is added as a new row, and is then registered in EntityCache under its import id.
 * Counter and FailedCounter are updated per element.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars;
using System.Data.Entity;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class CalendarOperation : BaseOperation
    {
        public CalendarOperation( IOperationRegister register, IImportOperationServiceProvider serviceProvider ) :
            base( register, serviceProvider )
        {
            
        }

        protected override void Executing( XElement element )
        {
            var serializer = ResolveSerializer<ICalendarFocusProXmlSerializer>();

            var entityElement = element.Element( serializer.CollectionElementName );
            // A document without the calendar collection is not an error; the operation returns
            // with both counters unchanged.
            if( entityElement == null )
            {
                return;
            }

            foreach( var childElement in entityElement.Elements( serializer.ElementName ) )
            {
                // An exception from parsing or saving one calendar is reported and counted, and
                // the loop moves on to the next element.
                try
                {
                    var calendar = serializer.ReadEntity( childElement );
                    var importId = serializer.GetImportId( childElement );

                    calendar.LockingplanId = this.LockingPlanId;

                    // A fresh unit of work per calendar means a failed save is disposed with its
                    // own context and leaves no pending entity for the next calendar's save.
                    using( var unitOfWork = this.CreateUnitOfWork() )
                    {
                        unitOfWork.SetEntityState( calendar, EntityState.Added );
                        unitOfWork.SaveChanges();

                        // Only calendars whose SaveChanges succeeded reach the cache and the
                        // Counter.
                        EntityCache.AddRecord( importId, calendar );
                        Counter++;
                    }
                }
                catch( Exception ex )
                {
                    Register.OnFailure( ex );
                    FailedCounter++;
                }
            }
        }
    }
}
