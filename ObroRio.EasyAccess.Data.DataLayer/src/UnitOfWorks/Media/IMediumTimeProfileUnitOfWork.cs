/*
 * Sets one time profile on many media; the nullable id lets a caller pass no profile.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    public interface IMediumTimeProfileUnitOfWork
    { 
        void SetTimeProfileToMedia(int? timeProfileId, int[] mediaIds);
    }
}
