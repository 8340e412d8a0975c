using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers.Components
{
    /// <summary>
    /// Applies one component edit to a tracked component inside the mass edit unit of work.
    /// </summary>
    public interface IElectronicComponentModificationApplier
        : IModificationApplier<ElectronicComponent, IElectronicComponentModification, IElectronicComponentsMassEditUnitOfWork>
    {
    }
}
