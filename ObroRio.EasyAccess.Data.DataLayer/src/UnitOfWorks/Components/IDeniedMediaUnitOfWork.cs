/*
 * Adds or removes a batch of media ids on one electronic component's denied list.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components
{
    public interface IDeniedMediaUnitOfWork
    {
        void AddToDeniedMedia(int electronicComponentId, int[] mediaIds);
        void RemoveFromDeniedMedia(int electronicComponentId, int[] mediaIds);
    }
}
