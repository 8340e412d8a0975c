/*
 * Adds or removes one standard medium on a batch of components given by id.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    public interface IAllowedComponentsUnitOfWork
    {
        void AddMediumToComponents(int standardMediumId, int[] componentIds);
        void RemoveMediumFromComponents(int standardMediumId, int[] componentIds);
    }
}
