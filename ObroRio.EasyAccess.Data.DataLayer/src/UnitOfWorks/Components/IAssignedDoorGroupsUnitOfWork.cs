/*
 * Assigns or unassigns a batch of door group ids to one electronic component.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components
{
    public interface IAssignedDoorGroupsUnitOfWork
    {
        void AddDoorGroupsToComponent(int electronicComponentId, int[] doorGroupIds);
        void RemoveDoorGroupsFromComponent(int electronicComponentId, int[] doorGroupIds);
    }
}
