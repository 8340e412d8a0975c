/*
 * Contract through which a ProgressEvent is passed on to report progress.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Reporting
{
  public interface IProgressMessenger
  {
    void ReportProgress(ProgressEvent progressEvent);
  }
}
