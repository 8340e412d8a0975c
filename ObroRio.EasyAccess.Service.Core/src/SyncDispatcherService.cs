/*
 * Runs dispatcher work synchronously on the calling thread, so Invoke and both BeginInvoke forms
 * call the action and return only after it has finished. RunAsyncAndContinue blocks as well: the
 * work part runs, the follow-up gets its result on the same thread, and the done callback is
 * invoked after either outcome.
 */
namespace ObroRio.EasyAccess.Service.Core
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using ObroRio.EasyAccess.Common.Core.Services;

    /// <summary>
    /// The dispatcher service of a program without a UI thread: every action runs at once, on the
    /// calling thread.
    /// </summary>
    public class SyncDispatcherService : IDispatcherService
    {
        public void Invoke(Action action)
        {
            action();
        }

        public void BeginInvoke(Action action)
        {
            action();
        }

        public void BeginInvoke<T>(Action<T> action, T param)
        {
            action(param);
        }

        public void RunAsyncAndContinue(Action asyncPart, Action followUpPart, Action<Exception> exceptionHandler, Action doneCallback = null)
        {
            // The parameterless form wraps both parts to reuse the generic one with a null object
            // result, so both forms share the same error and done handling.
            this.RunAsyncAndContinue<object>(
                () =>
                    {
                        asyncPart();
                        return null;
                    },
                r => followUpPart(),
                exceptionHandler,
                doneCallback);
        }

        public void RunAsyncAndContinue<T>(Func<T> asyncPart, Action<T> followUpPart, Action<Exception> exceptionHandler, Action doneCallback = null, TaskScheduler asyncPartTaskScheduler = null)
        {
            T result;
            try
            {
                // With a scheduler given, the async part runs there and is waited for.
                result = asyncPartTaskScheduler == null
                             ? asyncPart()
                             : Task.Factory.StartNew(asyncPart, CancellationToken.None, TaskCreationOptions.None, asyncPartTaskScheduler).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                // A failing work part goes to the handler, the follow-up is skipped, and the done
                // callback still runs before returning.
                exceptionHandler(e);
                doneCallback?.Invoke();
                return;
            }

            try
            {
                // Exceptions from the follow-up do not reach exceptionHandler; they propagate to
                // the caller after finally has run the done callback.
                followUpPart(result);
            }
            finally
            {
                doneCallback?.Invoke();
            }
        }
    }
}
