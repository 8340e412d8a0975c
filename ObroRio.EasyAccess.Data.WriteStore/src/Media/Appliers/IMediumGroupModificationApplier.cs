using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.WriteStore.Appliers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    /// <summary>
    /// Applies one medium edit to all given medium ids at once.
    /// </summary>
    public interface IMediumGroupModificationApplier : IGroupModificationApplier<MediumModification, IMassEditUnitOfWork>
    {
    }
}
