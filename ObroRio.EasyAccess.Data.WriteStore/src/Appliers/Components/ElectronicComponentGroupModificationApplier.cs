/*
 * Applies one property modification to many components in one call. The modification type is
 * mapped to an entity property path, and the unit of work is asked to bulk-update that path to the
 * new value for the given ids.
 */
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers.Components
{
    public class ElectronicComponentGroupModificationApplier : IElectronicComponentGroupModificationApplier
    {
        public void ApplyModification(
            IElectronicComponentsMassEditUnitOfWork unitOfWork,
            IElectronicComponentModification modification,
            IEnumerable<int> ids)
        {
            var propertyPath =
                ComponentEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
            unitOfWork.BulkUpdate(propertyPath, modification.ModifiedValue, ids);
        }
    }
}
