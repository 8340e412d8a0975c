/*
 * Adds one standard medium to, or removes it from, each component in the modification, so the list
 * is edited from the medium's side through an IAllowedComponentsUnitOfWork.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class StandardMediumAllowedComponentsMediaModificationApplier : IMediumModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, DbEntityEntry<Medium> entity, IMediumModification modification)
        {
            // ModifiedValue must be an int[] of component ids; any other value fails this cast.
            var ids = (int[])modification.ModifiedValue;

            // Only the add and remove allowed-components types act; any other type does nothing.
            switch (modification.ModificationType)
            {
                case MediumModificationType.AddAllowedComponents:
                    ((IAllowedComponentsUnitOfWork)unitOfWork).AddMediumToComponents(entity.Entity.Id, ids);
                    break;
                case MediumModificationType.RemoveAllowedComponents:
                    ((IAllowedComponentsUnitOfWork)unitOfWork).RemoveMediumFromComponents(entity.Entity.Id, ids);
                    break;
            }
        }
    }
}
