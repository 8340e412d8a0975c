using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.ImportExport.Common.GarveDex;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// Interface providing properties to file import operations. Inject subcomponents of this interface 
    /// instead of <see cref="IImportOperation"/>s.
    /// </summary>
    public interface IImportOperationServiceProvider
    {
        /// <summary>
        /// Factory for the units of work that import operations use.
        /// </summary>
        IUnitOfWorkFactory UnitOfWorkFactory { get; }

        /// <summary>
        /// One change tracker is shared here, so that every operation records changes in the same
        /// place.
        /// </summary>
        IChangeTracker ChangeTracker { get; }

        IXmlSerializerFactory SerializerFactory { get; }

        /// <summary>
        /// Describes the locking plan that is the import target.
        /// </summary>
        ILockingPlanInfo LockingPlanInfo { get; }

        /// <summary>
        /// Lets operations exchange state, such as mappings between time profiles, calendars and
        /// components.
        /// </summary>
        ISharedContext SharedData { get; }
    }
}
