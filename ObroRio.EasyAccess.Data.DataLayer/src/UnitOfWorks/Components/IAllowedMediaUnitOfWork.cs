/*
 * Adds or removes a batch of media ids on one electronic component's allowed list.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components
{
    public interface IAllowedMediaUnitOfWork
    {
        void AddToAllowedMedia(int electronicComponentId, int[] mediaIds);
        void RemoveFromAllowedMedia(int electronicComponentId, int[] mediaIds);
    }
}
