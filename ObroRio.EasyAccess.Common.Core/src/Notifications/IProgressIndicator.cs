/*
 * Declares progress reporting that is bracketed by begin and end, given either as done-of-total
 * counts or as a direct percent.
 */
namespace ObroRio.EasyAccess.Common.Core.Notifications
{
    public interface IProgressIndicator
    {
        void BeginProgress();
        void SetProgress(int done, int total);
        void SetProgressPercent(int percent);
        void EndProgress();
    }
}
