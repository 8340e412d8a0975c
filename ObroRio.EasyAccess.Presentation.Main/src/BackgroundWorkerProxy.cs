/*
 * Passes every member straight to one BackgroundWorker that is created together with the proxy, so
 * callers can depend on IBackgroundWorker instead of the concrete class. Handlers added to the
 * events are attached to the inner worker, so the sender they receive is that BackgroundWorker and
 * not the proxy.
 */
using System.ComponentModel;
using ObroRio.EasyAccess.Common.Core.Threading;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// <see cref="IBackgroundWorker"/> over a <see cref="BackgroundWorker"/>.
    /// </summary>
    public class BackgroundWorkerProxy : IBackgroundWorker
    {
        private readonly BackgroundWorker worker = new BackgroundWorker();

        public bool CancellationPending => this.worker.CancellationPending;

        public bool IsBusy => this.worker.IsBusy;

        /// <summary>
        /// Must be set to true before ReportProgress is called, or the inner worker throws
        /// InvalidOperationException.
        /// </summary>
        public bool WorkerReportsProgress
        {
            get { return this.worker.WorkerReportsProgress; }
            set { this.worker.WorkerReportsProgress = value; }
        }

        /// <summary>
        /// Must be set to true before CancelAsync is called, or the inner worker throws
        /// InvalidOperationException.
        /// </summary>
        public bool WorkerSupportsCancellation
        {
            get { return this.worker.WorkerSupportsCancellation; }
            set { this.worker.WorkerSupportsCancellation = value; }
        }

        public event DoWorkEventHandler DoWork
        {
            add { this.worker.DoWork += value; }
            remove { this.worker.DoWork -= value; }
        }

        public event ProgressChangedEventHandler ProgressChanged
        {
            add { this.worker.ProgressChanged += value; }
            remove { this.worker.ProgressChanged -= value; }
        }

        public event RunWorkerCompletedEventHandler RunWorkerCompleted
        {
            add { this.worker.RunWorkerCompleted += value; }
            remove { this.worker.RunWorkerCompleted -= value; }
        }

        public void CancelAsync()
        {
            this.worker.CancelAsync();
        }

        public void ReportProgress(int percentProgress)
        {
            this.worker.ReportProgress(percentProgress);
        }

        public void ReportProgress(int percentProgress, object userState)
        {
            this.worker.ReportProgress(percentProgress, userState);
        }

        /// <summary>
        /// The inner worker throws InvalidOperationException if this is called while IsBusy is
        /// true.
        /// </summary>
        public void RunWorkerAsync()
        {
            this.worker.RunWorkerAsync();
        }

        public void RunWorkerAsync(object argument)
        {
            this.worker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Disposes the inner worker; the proxy holds no other resources.
        /// </summary>
        public void Dispose()
        {
            this.worker.Dispose();
        }
    }
}
