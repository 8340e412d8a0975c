namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    using System;

    /// <summary>
    /// Plans device synchronization. PlanNextSynchronization keeps an existing plan that falls
    /// earlier than fromTime plus interval, so a longer interval never postpones a sooner run. For
    /// example, with a run planned at 10:30, planning from 10:00 with one hour leaves 10:30 in
    /// place. Use PlanNextSynchronizationIgnoreCurrentPlan to replace the plan unconditionally.
    /// GetSynchronizationInterval throws when no device or settings exist, so guard it on an empty
    /// plan.
    /// </summary>
    public interface ISynchronizationManager
    {
        /// <summary>
        /// Gets the current synchronization interval, i.e. the interval at which all SeaNet based devices should try to synchronize themselves.
        /// </summary>
        /// <returns>A time span object denoting the synchronization interval. If no device or no application settings exist, an exception will be thrown.</returns>
        TimeSpan GetSynchronizationInterval();

        /// <summary>
        /// Plans the next synchronization time for all devices.
        /// The next synchronization is planned based on the passed interval.
        /// If any synchronization is currently planned and is closer than the new
        /// synchronization time, it will not be changed.
        /// </summary>
        /// <param name="fromTime">Current time from which next synchronization will be calculated.</param>
        /// <param name="interval">Interval for next synchronization.</param>
        /// <returns>True is the next synchronization time has been changed, otherwise false.</returns>
        bool PlanNextSynchronization(DateTime fromTime, TimeSpan interval);

        /// <summary>
        /// Saves synchronization time of the device with the specified id as well as its software version.
        /// </summary>
        /// <param name="deviceId">The device's Id.</param>
        /// <param name="lastSynchronization">The last synchronization time.</param>
        /// <param name="softwareVersion">The software version of the device.</param>
        void SaveDeviceSynchronizationData(int deviceId, DateTime lastSynchronization, string softwareVersion);

        /// <summary>
        /// Plans the next synchronization but ignores the current plan and replaces it.
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <returns>True is the next synchronization time has been changed, otherwise false.</returns>
        bool PlanNextSynchronizationIgnoreCurrentPlan(TimeSpan interval);

        /// <summary>
        /// Returns the time of the upcoming synchronization, null if no synchronization is planned.
        /// </summary>
        /// <returns>The time of the upcoming synchronization, null if no synchronization is planned.</returns>
        DateTime? GetNextSynchronizationTime();
    }
}
