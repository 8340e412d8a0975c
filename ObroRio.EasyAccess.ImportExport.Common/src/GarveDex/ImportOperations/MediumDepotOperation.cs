/*
 * Imports media depots, merging each one into a stored depot with the same name (case-insensitive
 * under the current culture) or adding it as new. Stored depots are read once. Each depot element
 * is then saved in its own unit of work and cached under its import id, so one failing depot does
 * not undo the others.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using System.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    class MediumDepotOperation : BaseOperation
    {
        #region Constructors

        public MediumDepotOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        } 
        #endregion

        #region Methods
        protected override void Executing(XElement element)
        {
            var deserializer = ServiceProvider.SerializerFactory.Resolve<IDepotXmlSerializer>();
            var depotCollectionElement = element.Element(deserializer.CollectionElementName);
            if (depotCollectionElement == null)
            {
                // A file without the depot collection imports nothing and leaves both counters
                // unchanged.
                return;
            }

            List<MediaDepot> depots;
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Read once before the loop, so matching only considers depots stored before this
                // loop began.
                depots = unitOfWork.Context.Depots.ToList();
            }

            var mediaElements = depotCollectionElement.Elements(deserializer.ElementName);
            foreach (var mediaElement in mediaElements)
            {
                try
                {
                    var depot = deserializer.ReadEntity(mediaElement);
                    var id = deserializer.GetImportId(mediaElement);

                    var existingDepot = depots.FirstOrDefault(d => string.Equals(depot.Name,d.Name,StringComparison.CurrentCultureIgnoreCase));

                    using (var unitOfWork = CreateUnitOfWork())
                    {
                        if (existingDepot == null )
                        {
                            unitOfWork.SetEntityState(depot, System.Data.Entity.EntityState.Added);
                        }
                        else
                        {
                            depot.Id = existingDepot.Id;
                            // Copying Id and Timestamp makes the Modified save update the stored
                            // row; for example, a file depot "main" updates a stored "Main".
                            depot.Timestamp = existingDepot.Timestamp;
                            unitOfWork.SetEntityState(depot, System.Data.Entity.EntityState.Modified);
                        }
                        unitOfWork.SaveChanges();
                    }

                    // Reached only after SaveChanges succeeded, so a depot that failed to save is
                    // not cached or counted.
                    EntityCache.AddRecord(id, depot);
                    Counter++;
                }
                catch (Exception exception)
                {
                    Register.OnFailure(exception);
                    FailedCounter++;
                }
            }
        } 
        #endregion
    }
}
