/*
 * Applies one scalar medium modification to many media at once. The mapper turns the modification
 * type into a property path, and the unit of work writes ModifiedValue to that path for every id
 * in a single bulk update. A unit of work that does not implement
 * IBulkUpdate<IStandardUseElectronicMedium> fails the cast.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class ElectronicMediumGroupModificationApplier : IMediumGroupModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, MediumModification modification, IEnumerable<int> ids)
        {
            var modificationPropertyPath = MediumEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
            var bulkModifiable = (IBulkUpdate<IStandardUseElectronicMedium>)unitOfWork;
            bulkModifiable.BulkUpdate(modificationPropertyPath, modification.ModifiedValue, ids);
        }
    }
}
