/*
 * Adds or removes access profiles on a single medium by passing the entity's Id and the profile
 * ids from the modification to an IMediumAccessProfilesUnitOfWork.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
    public class FocusProAccessProfilesModificationApplier : IMediumModificationApplier
    {
        public void ApplyModification(IMassEditUnitOfWork unitOfWork, DbEntityEntry<Medium> entity, IMediumModification modification)
        {
            // The cast runs before the switch, so ModifiedValue must be an int[] of profile ids
            // even for types the switch ignores.
            var ids = (int[])modification.ModifiedValue;

            // Only AddAccessProfiles and RemoveAccessProfiles act, and the unit of work is cast
            // only inside those two cases.
            switch (modification.ModificationType)
            {
                case MediumModificationType.AddAccessProfiles:
                    ((IMediumAccessProfilesUnitOfWork)unitOfWork).AddAccessProfilesToMedium(entity.Entity.Id, ids);
                    break;
                case MediumModificationType.RemoveAccessProfiles:
                    ((IMediumAccessProfilesUnitOfWork)unitOfWork).RemoveAccessProfilesFromMedium(entity.Entity.Id, ids);
                    break;
            }
        }
    }
}
