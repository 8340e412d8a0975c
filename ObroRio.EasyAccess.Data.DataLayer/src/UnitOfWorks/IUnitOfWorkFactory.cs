/*
 * Creates the units of work for electronic component and medium mass edits, for jobs and for
 * imports, so callers obtain them without knowing the concrete types.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    public interface IUnitOfWorkFactory
    {
        IElectronicComponentsMassEditUnitOfWork CreateElectronicComponentMassEditUnitOfWork();
        /// <summary>
        /// Returns the general IMassEditUnitOfWork type rather than a medium-specific one.
        /// </summary>
        IMassEditUnitOfWork CreateMediumMassEditUnitOfWork();
        IJobsUnitOfWork CreateJobsUnitOfWork();
        IImportUnitOfWork CreateImportUnitOfWork();
    }
}
