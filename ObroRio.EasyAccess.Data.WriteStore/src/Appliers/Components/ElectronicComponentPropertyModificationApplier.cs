/*
 * Sets one mapped property on a single tracked component entry to the value carried by the
 * modification.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers.Components
{
    public class ElectronicComponentPropertyModificationApplier : IElectronicComponentModificationApplier
    {
        public void ApplyModification(
            IElectronicComponentsMassEditUnitOfWork unitOfWork,
            DbEntityEntry<ElectronicComponent> entity,
            IElectronicComponentModification modification)
        {
            var propertyPath =
                ComponentEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
            // No conversion happens here, so ModifiedValue must already fit the property's type.
            entity.Property(propertyPath).CurrentValue = modification.ModifiedValue;
            // Marking the property as modified forces it into the update even when the new value
            // equals the old one.
            entity.Property(propertyPath).IsModified = true;
        }
    }
}
