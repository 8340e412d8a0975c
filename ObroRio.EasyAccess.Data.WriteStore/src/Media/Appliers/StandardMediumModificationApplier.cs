/*
 * Writes one scalar modification onto one tracked medium entry: the mapper gives the property
 * path, the new value becomes its current value, and the property is flagged modified.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class StandardMediumModificationApplier : IStandardMediumModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, DbEntityEntry<Medium> entity, IMediumModification modification)
        {
            var modificationPropertyPath = MediumEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
            entity.Property(modificationPropertyPath).CurrentValue = modification.ModifiedValue;
            // Flagging it keeps the column in the update even when the new value equals the value
            // the entry already holds.
            entity.Property(modificationPropertyPath).IsModified = true;
        }
    }
}
