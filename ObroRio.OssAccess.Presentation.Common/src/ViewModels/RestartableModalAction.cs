/*
 * Runs a cancellable, time-limited action and, if the action is still running after a delay, shows
 * a modal dialog on the caller's synchronization context. Cancelling that dialog cancels the
 * action's token. An AsyncLock decides who may set the current modal: the delayed dialog
 * continuation, the end-of-run cleanup, or SetModalDialogFromExternalAsync, which the action can
 * call through the context interface. If the action throws OperationCanceledException, the run
 * returns null; otherwise it returns the value and whether the dialog was cancelled.
 */
using Blazored.Modal;
using Blazored.Modal.Services;

using ObroRio.OssAccess.Core.Utility.Async;

namespace ObroRio.OssAccess.Presentation.Common.ViewModels
{
    public class RestartableModalAction : IDisposable, IRestartableModalActionContext
    {
        private readonly AsyncLock setModalLock = new();

        /// <summary>
        /// Volatile because it is written by posted callbacks and continuations and read by the
        /// thread-pool task in WaitForModalResultAsync.
        /// </summary>
        private volatile IModalReference? modal;
        private volatile Task<ModalResult>? modalResultTask;
        private CancellationTokenSource? cancellationTokenSource;
        private bool disposed;
        private SynchronizationContext? modalSyncContext;

        /// <summary>
        /// Canceled is reported only when the dialog's ModalResult says it was cancelled.
        /// </summary>
        public enum DialogResult
        {
            Undefined,

            Canceled
        }

        ~RestartableModalAction()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// False when no modal is set; otherwise true once that modal's Result task has completed.
        /// </summary>
        public bool IsCompleted => modal?.Result.IsCompleted ?? false;

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ObjectDisposedException is swallowed because ExecuteAsync disposes the source when a run
        /// ends, and later Cancel calls would hit it.
        /// </summary>
        public void Cancel()
        {
            try
            {
                cancellationTokenSource?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public async Task<Result<T>?> ExecuteAsync<T>(Func<CancellationToken, IRestartableModalActionContext, Task<T>> action, int timeout, Func<IModalReference?> actionDialog, int dialogDelay)
        {
            // Closes any dialog left over from an earlier run before starting a new one.
            DisposeModal();

            cancellationTokenSource = new CancellationTokenSource();
            // This local copy lets the finally block dispose this run's source.
            var cts = cancellationTokenSource;
            try
            {
                // Captured so that external dialog swaps can be posted back to the same context.
                modalSyncContext = SynchronizationContext.Current;

                try
                {
                    // The timeout is in milliseconds; 5000 cancels the token after five seconds.
                    cancellationTokenSource?.CancelAfter(timeout);
                    var task = action(cancellationTokenSource.Token, this);

                    Task? delayTask = null;
                    try
                    {
                        // The continuation takes the token. If an action finishes in 200 ms with
                        // dialogDelay 500, Cancel below fires first and no dialog appears.
                        delayTask = Task.Delay(dialogDelay, cancellationTokenSource.Token).ContinueWith(async _ =>
                        {
                            // This attempt passes a zero timeout, so a dialog is shown only when
                            // no cleanup or external swap holds the lock.
                            var dialogLockTask = setModalLock.TryLockAsync(0);
                            if (dialogLockTask is null) return;

                            using var dialogResultLock = await dialogLockTask;
                            // The null check keeps a dialog already set externally from being
                            // replaced.
                            if (modal is null && dialogResultLock.HasLock)
                            {
                                modal = actionDialog();
                                modalResultTask = WaitForModalResultAsync();
                            }
                        }, cancellationTokenSource.Token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    catch (OperationCanceledException)
                    {
                    }

                    var result = await task;

                    ModalResult? modalResult = null!;
                    // Waits for the lock so cleanup cannot interleave with a dialog being set.
                    var cancelLockTask = setModalLock.LockAsync();
                    if (cancelLockTask is not null)
                    {
                        using var cancelResultLock = await cancelLockTask;
                        // The action completed although a timeout or dialog cancel was requested.
                        // The delayed continuation is awaited and the dialog is closed, so its
                        // cancelled result can still be reported.
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            await delayTask;

                            modal?.Close();
                            if (modalResultTask != null)
                            {
                                modalResult = await modalResultTask;
                            }
                        }
                        // Cancels the token so pending delay continuations and posted swaps of
                        // this run see cancellation and do nothing.
                        Cancel();
                    }

                    modal?.Close();
                    return new Result<T>(result, modalResult?.Cancelled == true ? DialogResult.Canceled : DialogResult.Undefined);
                }
                catch (OperationCanceledException)
                {
                    // Timeout
                }

                return null;
            }
            finally
            {
                cts?.Dispose();
            }
        }

        /// <summary>
        /// Makes a zero-timeout lock attempt. On success it posts the swap to the captured context,
        /// where the swap waits for the lock itself.
        /// </summary>
        public async Task SetModalDialogFromExternalAsync(Func<IModalReference?> actionDialog)
        {
            if (setModalLock is null) throw new ArgumentNullException(nameof(setModalLock));

            var lockTask = setModalLock.TryLockAsync(0);
            if (lockTask is not null)
            {
                using var lockResultLock = await lockTask;
                if (lockResultLock.HasLock)
                {
                    // Captures the run's own source, so a late callback does nothing once that run
                    // has finished.
                    var cts = cancellationTokenSource;
                    modalSyncContext?.Post(async obj =>
                    {
                        var postLockTask = setModalLock.LockAsync();
                        if (postLockTask is null) return;
                        using var postLock = await postLockTask;
                        // The run has already finished or timed out.
                        if (cts is null || cts.IsCancellationRequested) return;

                        // The old dialog is closed and its result awaited before the new one
                        // opens.
                        if (modal is not null)
                        {
                            modal.Close();
                            await modal.Result;
                        }
                        modal = actionDialog();
                        modalResultTask = WaitForModalResultAsync();
                    }, null);
                }
            }
        }

        /// <summary>
        /// Shows a prompt and returns null if it yields no dialog or is cancelled. Otherwise it
        /// calls function with 0 and this context.
        /// </summary>
        public async Task<Result<T>?> CancelOrRestart<T>(Func<IModalReference?> showModalCancelOrRestartDialog, Func<int, IRestartableModalActionContext, Task<Result<T>?>> function)
        {
            modal = showModalCancelOrRestartDialog();
            if (modal is null) return null;

            var result = await modal.Result;
            if (!result.Cancelled)
            {
                return await function(default, this);
            }
            return null;
        }

        public record Result<T>(T Value, DialogResult DialogResult);

        /// <summary>
        /// Managed members are disposed only on the Dispose path; the finalizer path only sets the
        /// flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    cancellationTokenSource?.Dispose();

                    setModalLock.Dispose();
                }
                disposed = true;
            }
        }

        protected void DisposeModal()
        {
            modal?.Close();
            modal = null;
        }

        /// <summary>
        /// Awaits whichever modal the field holds when the task runs; a cancelled dialog cancels
        /// the current run.
        /// </summary>
        protected async Task<ModalResult?> WaitForModalResultAsync()
        {
            return await Task.Run(async () =>
            {
                if (modal is null) return null;

                var modalResult = await modal.Result;
                if (modalResult.Cancelled) Cancel();
                return modalResult;
            }, cancellationTokenSource?.Token ?? CancellationToken.None);
        }
    }
}
