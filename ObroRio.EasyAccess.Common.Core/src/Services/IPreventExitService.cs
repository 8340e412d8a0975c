using System;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Common.Core.Services
{
    /// <summary>
    ///     Requests <see cref="PrepareExit" /> and after all blockers
    ///     have been collected <see cref="CanExit" /> is raised.
    /// </summary>
    public interface IPreventExitService : INotifyPropertyChanged
    {
        /// <summary>
        ///     Is mainwindow closing and so software trigger exit.
        /// </summary>
        bool IsExiting { get; }

        /// <summary>
        ///     Is mainwindow closing and all blockers have been handled.
        /// </summary>
        bool CanExit { get; }

        /// <summary>
        /// PrepareExit begins collecting blockers. CanExit becomes true only after every handle
        /// returned by StartBlocking has been handled.
        /// </summary>
        void PrepareExit();

        /// <summary>
        /// CancelExit aborts an exit that PrepareExit started.
        /// </summary>
        void CancelExit();

        /// <summary>
        /// Exit is blocked until the returned handle is disposed.
        /// </summary>
        IDisposable StartBlocking();
    }
}
