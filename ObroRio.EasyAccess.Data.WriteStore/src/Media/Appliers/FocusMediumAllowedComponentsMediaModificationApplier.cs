/*
 * Adds or removes allowed components for one Focus medium through the SC list of an
 * IScListMediumUnitOfWork, using the entity's Id and the component ids carried in the
 * modification.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class FocusMediumAllowedComponentsMediaModificationApplier : IMediumModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, DbEntityEntry<Medium> entity, IMediumModification modification)
        {
            // ModifiedValue must be an int[] of component ids; any other value fails this cast
            // before the switch is reached.
            var ids = (int[])modification.ModifiedValue;

            // Modification types other than the two list operations fall through and change
            // nothing.
            switch (modification.ModificationType)
            {
                case MediumModificationType.AddAllowedComponents:
                    ((IScListMediumUnitOfWork)unitOfWork).AddComponentsToScList(entity.Entity.Id, ids);
                    break;
                case MediumModificationType.RemoveAllowedComponents:
                    ((IScListMediumUnitOfWork)unitOfWork).RemoveComponentsFromScList(entity.Entity.Id, ids);
                    break;
            }
        }
    }
}
