/*
 * Base for import operations that process an XML element in a main step and then a post-import
 * step. It exposes counters for imports, deletions and their failures. Subclasses save through
 * SaveAndTrackChanges, which captures property changes with the service provider's change tracker
 * before saving and stores them afterwards. Upgrades run the post-import step unless overridden.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    using System;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;

    public abstract class ImportOperation : Operation, IImportOperation
    {
        protected ImportOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register)
        {
            // The provider is required, because change tracking and LockingPlanId both read
            // through it.
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            this.ServiceProvider = serviceProvider;
        }

        public Int32 Counter
        {
            get;
            protected set;
        }

        public Int32 FailedCounter
        {
            get;
            protected set;
        }

        public Int32 DeleteCounter
        {
            get;
            protected set;
        }

        public Int32 FailedDeleteCounter
        {
            get;
            protected set;
        }

        protected IImportOperationServiceProvider ServiceProvider
        {
            get;
            private set;
        }

        public abstract void Execute(XElement element);

        public abstract void ExecuteNachImport(XElement element);

        /// <summary>
        /// The order matters: the modifier must be taken before SaveChanges clears the modified
        /// state. Commit runs only after a save that did not throw, so a failed save records
        /// nothing. Passing no types records every type.
        /// </summary>
        protected void SaveAndTrackChanges(IImportUnitOfWork uow, params Type[] filterTrackingTypes)
        {
            var modifier = this.ServiceProvider.ChangeTracker.GetModifier(uow);
            uow.SaveChanges();
            modifier.Commit(filterTrackingTypes);
        }

        public virtual Boolean StopWholeProcessing
        {
            get
            {
                return false;
            }
        }

        public Int32 LockingPlanId
        {
            get
            {
                // Reads the provider's locking plan on every access, with no caching.
                return this.ServiceProvider.LockingPlanInfo.Id;
            }
        }

        public virtual void ExecuteUpgrade(XElement element)
        {
            this.ExecuteNachImport(element);
        }

        /// <summary>
        /// These counters are set only through protected setters, and this is the one place that
        /// zeroes all four.
        /// </summary>
        public void ResetCounters()
        {
            this.Counter = 0;
            this.FailedCounter = 0;
            this.DeleteCounter = 0;
            this.FailedDeleteCounter = 0;
        }
    }
}
