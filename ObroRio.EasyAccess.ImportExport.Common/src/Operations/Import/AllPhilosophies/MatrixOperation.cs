/*
 * Imports matrix entries from XML for one locking plan, linking each entry to a designation and a
 * concept position by their SeaId values. Execute first loads SeaId-to-Id maps for the plan, then
 * reads each matching child element into an entity, counting the element as failed when reading or
 * either lookup throws. All parsed entities are bulk inserted in one unit of work, so a failure
 * there fails the whole batch. ExecuteNachImport clears the plan's existing matrix and then runs
 * the same import.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;

    using Autofac;

    using ObroRio.EasyAccess.Common.Localization;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.Matrix;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;



    public class MatrixOperation : ImportOperation, IOperationWithReport
    {
        public MatrixOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IMatrixXmlSerializer>();

            var observations = element.Elements(serializer.ElementName);

            Dictionary<int?, int> designations;
            Dictionary<int, int> positions;
            using (var importUnitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Only designations with a SeaId are mapped, and ToDictionary throws if two of
                // them in the plan share a SeaId. Both maps are read without tracking, and this
                // unit of work is disposed before parsing starts.
                designations = importUnitOfWork.Context.Designations.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId && d.SeaId != null).ToDictionary(s => s.SeaId, r => r.Id);
                positions = importUnitOfWork.Context.ConceptPositions.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId).ToDictionary(s => s.SeaId, r => r.Id);
            }

            var importEntitiesList = new List<Data.Model.Matrix.Matrix>();
            foreach (var observationElement in observations)
            {
                try
                {
                    var entity = serializer.ReadEntity(observationElement);
                    entity.LockingplanId = this.LockingPlanId;

                    int veSeaId = serializer.GetDesignationSeaId(observationElement);
                    int positionSeaId = serializer.GetPositionSeaId(observationElement);

                    // The int SeaId converts to the int? key. A SeaId missing from either map
                    // throws KeyNotFoundException, so the element is counted as failed and left
                    // out of the batch. For example, three elements with one unknown position give
                    // two entities and one failure.
                    entity.DesignationId = designations[veSeaId];
                    entity.PositionId = positions[positionSeaId];

                    importEntitiesList.Add(entity);
                }
                catch (Exception)
                {
                    this.FailedCounter++;
                }
            }

            using (var importUnitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    importUnitOfWork.BulkInsert(importEntitiesList);
                    importUnitOfWork.SaveChanges();

                    this.Counter += importEntitiesList.Count;
                }
                catch (Exception ex)
                {
                    // Counter grows only after SaveChanges succeeds; otherwise every entity in the
                    // batch is counted as failed.
                    this.Register.OnFailure(ex);
                    this.FailedCounter += importEntitiesList.Count;
                }
            }
        }

        public override void ExecuteNachImport(XElement element)
        {
            using (var importUnitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // The delete is saved in its own unit of work before Execute starts.
                importUnitOfWork.DeleteMatrix(LockingPlanId);
                importUnitOfWork.SaveChanges();
            }

            this.Execute(element);
        }
    }
}
