/*
 * Assigns or unassigns a batch of access profile ids on one medium given by id.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    public interface IMediumAccessProfilesUnitOfWork
    { 
        void AddAccessProfilesToMedium(int focusProMediumId, int[] accessProfileIds);
        void RemoveAccessProfilesFromMedium(int focusProMediumId, int[] accessProfileIds);

    }
}
