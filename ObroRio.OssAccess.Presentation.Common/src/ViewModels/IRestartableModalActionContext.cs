/*
 * Contract for running an action that receives a cancellation token and this context, given a
 * timeout, a modal dialog factory and a dialog delay.
 */
using Blazored.Modal;

namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public interface IRestartableModalActionContext
{
  Task<RestartableModalAction.Result<T>> ExecuteAsync<T>(Func<CancellationToken, IRestartableModalActionContext, Task<T>> action, int timeout, Func<IModalReference> actionDialog, int dialogDelay);
  Task SetModalDialogFromExternalAsync(Func<IModalReference> actionDialog);
}
