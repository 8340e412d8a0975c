/*
 * Adds denied media to one component, or removes them, by handing the component's id and the media
 * ids to the mass-edit unit of work.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers.Components
{
    public class DeniedMediaModificationApplier : IElectronicComponentModificationApplier
    {
        public void ApplyModification(
            IElectronicComponentsMassEditUnitOfWork unitOfWork,
            DbEntityEntry<ElectronicComponent> entity,
            IElectronicComponentModification modification)
        {
            // The cast comes before the type check, so a ModifiedValue that is not an int array
            // throws even for a type that is not handled.
            var mediaIds = (int[])modification.ModifiedValue;

            // Types other than AddDeniedMedia and RemoveDeniedMedia fall through the switch and do
            // nothing.
            switch (modification.ModificationType)
            {
                case ElectronicComponentModificationType.AddDeniedMedia:
                    unitOfWork.AddToDeniedMedia(entity.Entity.Id, mediaIds);
                    break;
                case ElectronicComponentModificationType.RemoveDeniedMedia:
                    unitOfWork.RemoveFromDeniedMedia(entity.Entity.Id, mediaIds);
                    break;
            }
        }
    }
}
