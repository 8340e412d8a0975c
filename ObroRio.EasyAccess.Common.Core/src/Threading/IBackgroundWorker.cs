using System;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Common.Core.Threading
{
    /// <summary>
    /// Represents a background thread.
    /// </summary>
    public interface IBackgroundWorker : IDisposable
    {
        /// <summary>
        /// Is <see cref="CancelAsync"/> called.
        /// </summary>
        bool CancellationPending { get; }

        /// <summary>
        /// Gets if a background thread is running.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// If <c>true</c> the <see cref="ReportProgress(int)"/> raises <see cref="ProgressChanged"/>.
        /// </summary>
        bool WorkerReportsProgress { get; set; }

        /// <summary>
        /// If <c>true</c> <see cref="CancelAsync"/> cancels background thread.
        /// </summary>
        bool WorkerSupportsCancellation { get; set; }

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.DoWork"/>
        /// </summary>
        event DoWorkEventHandler DoWork;

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.ProgressChanged"/>
        /// </summary>
        event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.RunWorkerCompleted"/>
        /// </summary>
        event RunWorkerCompletedEventHandler RunWorkerCompleted;

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.CancelAsync"/>
        /// </summary>
        void CancelAsync();

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.ReportProgress(int)"/>
        /// </summary>
        void ReportProgress(int percentProgress);

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.ReportProgress(int, object)"/>
        /// </summary>
        void ReportProgress(int percentProgress, object userState);

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.RunWorkerAsync()"/>
        /// </summary>
        void RunWorkerAsync();

        /// <summary>
        /// Wraps standard <see cref="BackgroundWorker.RunWorkerAsync(object)"/>
        /// </summary>
        void RunWorkerAsync(object argument);
    }
}
