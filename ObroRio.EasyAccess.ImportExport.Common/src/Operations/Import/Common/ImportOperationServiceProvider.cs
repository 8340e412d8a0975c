/*
 * Holds the five services an import step needs: the unit-of-work factory, change tracker,
 * serializer factory, target plan info and the context shared between steps. All of them are set
 * once in the constructor and have no public setter, so every step given the same provider sees
 * the same instances.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// Hands the services of one import to its steps.
    /// </summary>
    public class ImportOperationServiceProvider : IImportOperationServiceProvider
    {
        public ImportOperationServiceProvider(
            IUnitOfWorkFactory unitOfWorkFactory,
            IChangeTracker changeTracker,
            IXmlSerializerFactory serializerFactory,
            ILockingPlanInfo lockingPlanInfo,
            ISharedContext sharedData)
        {
            UnitOfWorkFactory = unitOfWorkFactory;
            ChangeTracker = changeTracker;
            SerializerFactory = serializerFactory;
            LockingPlanInfo = lockingPlanInfo;
            SharedData = sharedData;
        }

        public IUnitOfWorkFactory UnitOfWorkFactory { get; private set; }

        public IChangeTracker ChangeTracker { get; private set; }

        public IXmlSerializerFactory SerializerFactory { get; private set; }

        public ILockingPlanInfo LockingPlanInfo { get; private set; }

        public ISharedContext SharedData { get; private set; }
    }
}
