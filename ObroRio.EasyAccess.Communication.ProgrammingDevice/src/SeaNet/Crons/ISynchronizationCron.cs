using System;
using System.Linq;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons
{
    /// <summary>
    /// Scheduled synchronization run over the queued devices, with per-device skips and a planned
    /// next run.
    /// </summary>
    public interface ISynchronizationCron
    {
        #region interface

        /// <summary>
        /// Returns true if cron is currently synchronizing, false otherwise
        /// </summary>
        bool IsSynchronizing { get; }

        /// <summary>
        /// Starts iterating through the queue in separate task
        /// </summary>
        Task StartSynchronization(bool manual = false);
        /// <summary>
        /// Stops the synchronization cron if possible.
        /// Also safely cancels the running synchronization task.
        /// </summary>
        void StopSynchronization();
        /// <summary>
        /// Registers device synchronization skip.
        /// </summary>
        void RegisterDeviceSynchronizationSkip(int deviceId);
        /// <summary>
        /// Removes device from synchronization skip list.
        /// </summary>
        void UnregisterDeviceSynchronizationSkip(int deviceId);
        /// <summary>
        /// Registers deferred next synchronization.
        /// </summary>
        void PlanNextSynchronization();
        /// <summary>
        /// Gets next synchronization date
        /// </summary>
        DateTime? GetNextSynchronization();

        /// <summary>
        /// Initializes synchronization to start after startup delay.
        /// </summary>
        void Initialize();
        /// <summary>
        /// Clears cron from internal data (stop watches,...)
        /// </summary>
        void Clear();

        #endregion
    }
}
