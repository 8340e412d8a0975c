/*
 * Adds door groups to one component, or removes them, through the mass-edit unit of work, keyed by
 * the component's id.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers.Components
{
    public class AssignedDoorGroupModificationApplier : IElectronicComponentModificationApplier
    {
        public void ApplyModification(
            IElectronicComponentsMassEditUnitOfWork unitOfWork,
            DbEntityEntry<ElectronicComponent> entity,
            IElectronicComponentModification modification)
        {
            // ModifiedValue has to be an int array of door group ids. Any other value throws
            // InvalidCastException before the type is checked.
            var doorGroupIds = (int[])modification.ModifiedValue;
            var componentId = entity.Entity.Id;

            // Any type besides AddDoorGroup and RemoveDoorGroup leaves the component untouched.
            switch (modification.ModificationType)
            {
                case ElectronicComponentModificationType.AddDoorGroup:
                    unitOfWork.AddDoorGroupsToComponent(componentId, doorGroupIds);
                    break;
                case ElectronicComponentModificationType.RemoveDoorGroup:
                    unitOfWork.RemoveDoorGroupsFromComponent(componentId, doorGroupIds);
                    break;
            }
        }
    }
}
