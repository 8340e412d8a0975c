using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.FocusPro
{
    /// <summary>
    /// Represents the job operation of a focus pro import. On an upgrade it removes
    /// the job transfers and entity changes of the lockingplan.
    /// </summary>
    public class JobOperation : ImportOperation, IOperationWithReport, IOperationWithDeleteReport
    {
        /// <summary>
        /// Initializes a new instance of the job operation.
        /// </summary>
        public JobOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }

        #region Overrides of ImportOperation

        /// <inheritdoc />
        public override void Execute(XElement element)
        {
        }

        /// <summary>
        /// Jobs are not read from the plan file; this operation only acts during an upgrade.
        /// </summary>
        public override void ExecuteNachImport(XElement element)
        {
        }

        /// <inheritdoc />
        /// <remarks>
        /// Deletes all job transfers and entity changes of the lockingplan from the database.
        /// </remarks>
        public override void ExecuteUpgrade(XElement element)
        {
            // Both deletions are saved together by one SaveChanges call in a single unit of work,
            // scoped to this locking plan.
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                List<JobTransfer> jobTransfers = uow.Context.JobTransfers.Where(entity => entity.LockingplanId == LockingPlanId).ToList();
                uow.BulkDelete(jobTransfers);

                List<EntityChange> entityChanges = uow.Context.EntityChanges.Where(entity => entity.LockingplanId == LockingPlanId).ToList();
                uow.BulkDelete(entityChanges);

                uow.SaveChanges();

                // Assigned, not added: the total of both deletions. Example: 4 job transfers and 6
                // entity changes give 10.
                DeleteCounter = jobTransfers.Count + entityChanges.Count;
            }
        }

        #endregion
    }
}
