/*
 * RunAsyncAndContinue runs work off the UI thread and brings its outcome back. The task's
 * continuation does nothing but post to the captured dispatcher, where the follow-up receives the
 * result or the exception handler receives the fault, and the done callback runs last.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// Marshals work to the UI thread: the dispatcher of the thread that first resolves this single
    /// instance, the UI thread during start-up.
    /// </summary>
    public class DispatcherService : IDispatcherService
    {
        /// <summary>
        /// Captured when the instance is constructed, so the constructing thread decides which
        /// dispatcher every call uses.
        /// </summary>
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        public void Invoke(Action action)
        {
            // Blocks the caller until the action has run on the dispatcher thread.
            this.dispatcher.Invoke(action);
        }

        public void BeginInvoke(Action action)
        {
            this.dispatcher.BeginInvoke(action);
        }

        public void BeginInvoke<T>(Action<T> action, T param)
        {
            this.dispatcher.BeginInvoke(action, param);
        }

        public void RunAsyncAndContinue(Action asyncPart, Action followUpPart, Action<Exception> exceptionHandler, Action doneCallback = null)
        {
            // Wraps the parameterless work as a function that returns null, so the generic
            // overload does the scheduling; the follow-up ignores that null result.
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
            // Runs on the given scheduler, or on the thread pool when none is given;
            // CancellationToken.None means the task can't be cancelled.
            Task.Factory.StartNew(asyncPart, CancellationToken.None, TaskCreationOptions.None, asyncPartTaskScheduler ?? TaskScheduler.Default)
                .ContinueWith(
                    task => this.BeginInvoke(
                        () =>
                            {
                                try
                                {
                                    // A fault arrives unwrapped: if asyncPart throws a
                                    // TimeoutException, the handler receives that
                                    // TimeoutException, not the AggregateException around it.
                                    if (task.IsFaulted)
                                    {
                                        exceptionHandler(task.Exception.GetBaseException());
                                    }
                                    else
                                    {
                                        followUpPart(task.Result);
                                    }
                                }
                                finally
                                {
                                    doneCallback?.Invoke();
                                }
                            }),
                    TaskScheduler.Default);
        }
    }
}
