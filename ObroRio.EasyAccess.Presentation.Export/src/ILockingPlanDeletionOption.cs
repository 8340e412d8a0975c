/*
 * Describes the deletion choices and selected plan id that LockingPlanDeletionViewModel
 * implements.
 */
namespace ObroRio.EasyAccess.Presentation.Export
{
    public interface ILockingPlanDeletionOption
    {
        bool LockingPlanDeletion { get; set; }
        bool DeletePersonalData { get; set; }
        int SelectedLockingPlanId { get; set; }
    }
}
