using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers.Components
{
    /// <summary>
    /// Applies one component edit to all given component ids at once.
    /// </summary>
    public interface IElectronicComponentGroupModificationApplier
        : IGroupModificationApplier<IElectronicComponentModification, IElectronicComponentsMassEditUnitOfWork>
    {
    }
}
