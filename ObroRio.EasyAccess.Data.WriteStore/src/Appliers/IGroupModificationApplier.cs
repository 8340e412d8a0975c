/*
 * Contract for applying one modification to many entity ids at once. Both type parameters are
 * contravariant.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers
{
    public interface IGroupModificationApplier<in TModification, in TUnitOfWork>
        where TModification : IEntityModification
    {
        void ApplyModification(
            TUnitOfWork unitOfWork,
            TModification modification,
            IEnumerable<int> ids);
    }
}
