/*
 * Adds or removes a batch of component ids on the ScList of one medium.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    public interface IScListMediumUnitOfWork
    {
        void AddComponentsToScList(int focusMediumId, int[] componentIds);
        void RemoveComponentsFromScList(int focusMediumId, int[] componentIds);
    }
}
