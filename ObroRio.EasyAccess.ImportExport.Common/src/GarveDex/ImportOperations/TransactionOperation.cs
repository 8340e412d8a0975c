/*
 * Imports transaction events for the current locking plan. Each transaction element is read and
 * stamped with LockingPlanId. When event conservation is enabled, transactions older than the
 * retention window are dropped. The rest are stored by one bulk insert and a single save. Read
 * failures are counted per element, while a failed save counts the whole batch as failed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Transactions;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    class TransactionOperation : BaseOperation
    {
        public TransactionOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        protected override void Executing(XElement element)
        {
            ITransactionXmlSerializer serializer = ResolveSerializer<ITransactionXmlSerializer>();
            XElement collectionElement = element.Element(serializer.CollectionElementName);
            if (collectionElement == null) return;

            // The cutoff is computed even when conservation is disabled. With
            // EventsConservationTime 30, a transaction dated 31 days ago lies before the cutoff
            // and is dropped.
            DateTime time = DateTime.Now.AddDays(-ServiceProvider.LockingPlanInfo.EventsConservationTime);

            List<Transaction> transactions = new List<Transaction>();

            foreach (XElement transactionElement in collectionElement.Elements(serializer.ElementName))
            {
                try
                {
                    Transaction transaction = serializer.ReadEntity(transactionElement);
                    transaction.LockingplanId = LockingPlanId;

                    // Dropped transactions are counted neither as imported nor as failed.
                    if (ServiceProvider.LockingPlanInfo.EventsConservationTimeEnabled && time > transaction.TransactionDate) continue;

                    transactions.Add(transaction);
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }
            }

            // All collected transactions share this unit of work, so the save either stores the
            // whole list or none of it.
            using (IImportUnitOfWork uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    uow.BulkInsert(transactions);
                    uow.SaveChanges();
                    Counter += transactions.Count;
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    // On failure, every collected transaction is counted as failed, even if only
                    // one row caused the error.
                    FailedCounter += transactions.Count;
                }
            }
        }
    }
}
