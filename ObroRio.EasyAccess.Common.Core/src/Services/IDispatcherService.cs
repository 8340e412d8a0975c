using System;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Common.Core.Services
{
    /// <summary>
    /// A helper interface for marshalling method calls to the UI thread.
    /// </summary>
    public interface IDispatcherService
    {
        /// <summary>
        /// Invokes <paramref name="action"/> on the UI thread and waits for it to complete.
        /// </summary>
        /// <param name="action">the control execution to be invoked on main UI thread.</param>
        void Invoke(Action action);

        /// <summary>
        /// Asynchronously invokes <paramref name="action"/> on the UI thread.
        /// </summary>
        /// <param name="action">the control execution to be invoked on main UI thread.</param>
        void BeginInvoke(Action action);

        /// <summary>
        /// Asynchronously invokes <paramref name="action"/> on the UI thread with <paramref name="param"/>.
        /// </summary>
        /// <param name="action">the control execution to be invoked on main UI thread.</param>
        /// <param name="param">custom parameter that is invoked on main UI thread parameter.</param>
        void BeginInvoke<T>(Action<T> action, T param);

        /// <summary>
        /// Calls <paramref name="asyncPart"/> on the thread pool, and call <paramref name="followUpPart"/> on
        /// the UI thread when <paramref name="asyncPart"/> is finished.
        /// If <paramref name="asyncPart"/> throws an exception, calls <paramref name="exceptionHandler"/> on the UI thread.
        /// In either case, calls <paramref name="doneCallback"/> on the UI thread.
        /// </summary>
        void RunAsyncAndContinue(Action asyncPart, Action followUpPart, Action<Exception> exceptionHandler, Action doneCallback = null);

        /// <summary>
        /// This overload passes the result of asyncPart to followUpPart on the UI thread. Supplying
        /// asyncPartTaskScheduler lets the caller choose where asyncPart runs instead of the thread
        /// pool.
        /// </summary>
        void RunAsyncAndContinue<T>(Func<T> asyncPart, Action<T> followUpPart, Action<Exception> exceptionHandler,
            Action doneCallback = null, TaskScheduler asyncPartTaskScheduler = null);
    }
}
