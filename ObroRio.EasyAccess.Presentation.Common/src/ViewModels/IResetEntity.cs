/*
 * Asks the implementer to reset its entity, chosen by an integer id.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface IResetEntity
    {
        void ResetEntity(int id);
    }
}
