/*
 * Switches for locking-plan changes and new foreign plans, plus the heading text.
 */
namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
    public interface ILockingplanChanger
    {
        bool IsLockingPlanChangeEnabled { get; set; }

        bool IsNewForeignLockingPlanEnabled { get; set; }

        string LockingPlanHeading { get; set; }
    }
}
