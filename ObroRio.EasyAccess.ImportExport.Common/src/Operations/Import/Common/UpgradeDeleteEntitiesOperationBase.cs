namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.Contexts;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;

    /// <summary>
    /// Import step whose upgrade replaces the plan's entities of one type: the stored ones are
    /// deleted, then the file's ones are imported as on a first import.
    /// </summary>
    public abstract class UpgradeDeleteEntitiesOperationBase<TEntity> : ImportOperation
        where TEntity : class, IEntityWithLockingPlan<int>
    {
        protected UpgradeDeleteEntitiesOperationBase(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        public override void ExecuteUpgrade(XElement element)
        {
            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                var dbSet = GetDbSet(unitOfWork.Context);
                var entities = dbSet.Where(e => e.LockingplanId == LockingPlanId).ToList();
                foreach (var entity in entities)
                {
                    dbSet.Remove(entity);
                }

                unitOfWork.SaveChanges();
                DeleteCounter += entities.Count;
            }

            Execute(element);
        }

        /// <summary>
        /// The set that holds the entities this step imports.
        /// </summary>
        protected abstract IDbSet<TEntity> GetDbSet(ISoltaTra context);
    }
}
