using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Appliers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    /// <summary>
    /// Applies one medium edit to a tracked medium inside the medium mass edit unit of work.
    /// </summary>
    public interface IMediumModificationApplier : IModificationApplier<Medium, IMediumModification, IMassEditUnitOfWork>
    {
    }
}
