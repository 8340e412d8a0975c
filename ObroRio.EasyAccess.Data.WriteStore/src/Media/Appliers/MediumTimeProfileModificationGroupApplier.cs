/*
 * Sets one time profile on a whole group of media in a single call. A null ModifiedValue passes
 * through as a null profile id, and the ids are copied into an array first.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class MediumTimeProfileModificationGroupApplier : IMediumGroupModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, MediumModification modification, IEnumerable<int> ids)
        {
            ((IMediumTimeProfileUnitOfWork)unitOfWork).SetTimeProfileToMedia((int?)modification.ModifiedValue, ids.ToArray());
        }
    }
}
