/*
 * Adds component ids to, or removes them from, the denied-components list of one medium through an
 * IDeniedComponentsUnitOfWork, keyed by the entity's Id.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class MediumDeniedComponentsMediaModificationApplier : IMediumModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, DbEntityEntry<Medium> entity, IMediumModification modification)
        {
            // ModifiedValue must be an int[] of component ids; any other value fails this cast.
            var ids = (int[])modification.ModifiedValue;

            // Types other than AddDeniedComponents and RemoveDeniedComponents leave the medium
            // unchanged.
            switch (modification.ModificationType)
            {
                case MediumModificationType.AddDeniedComponents:
                    ((IDeniedComponentsUnitOfWork)unitOfWork).AddToDeniedComponents(entity.Entity.Id, ids);
                    break;
                case MediumModificationType.RemoveDeniedComponents:
                    ((IDeniedComponentsUnitOfWork)unitOfWork).RemoveFromDeniedComponents(entity.Entity.Id, ids);
                    break;
            }
        }
    }
}
