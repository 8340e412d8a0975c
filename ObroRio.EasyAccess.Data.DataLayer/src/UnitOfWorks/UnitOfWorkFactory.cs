/*
 * Creates a new unit of work of the requested kind on each call, built with the connection string
 * name fixed at construction. The factory caches no instance and does not share one between calls,
 * so each caller gets its own.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    public class UnitOfWorkFactory : IUnitOfWorkFactory
    {
        private readonly string connectionStringName;

        /// <summary>
        /// Defaults to the same connection string name that the data layer module passes to
        /// UnitOfWork and ImportUnitOfWork.
        /// </summary>
        public UnitOfWorkFactory() : this("GarveDexAccess")
        {            
        }

        public UnitOfWorkFactory(string connectionStringName)
        {
            this.connectionStringName = connectionStringName;
        }

        public IElectronicComponentsMassEditUnitOfWork CreateElectronicComponentMassEditUnitOfWork()
        {
            return new ElectronicComponentsMassEditUnitOfWork(this.connectionStringName);
        }

        public IMassEditUnitOfWork CreateMediumMassEditUnitOfWork()
        {            
            return new MassEditUnitOfWork(this.connectionStringName);
        }

        public IJobsUnitOfWork CreateJobsUnitOfWork()
        {
            return new JobsUnitOfWork(this.connectionStringName);
        }

        public IImportUnitOfWork CreateImportUnitOfWork()
        {
            return new ImportUnitOfWork(this.connectionStringName);
        }
    }
}
