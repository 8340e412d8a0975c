/*
 * Adds or removes a batch of component ids on one medium's denied list.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    public interface IDeniedComponentsUnitOfWork
    {
        void AddToDeniedComponents(int mediumId, int[] componentIds);
        void RemoveFromDeniedComponents(int mediumId, int[] componentIds);
    }
}
