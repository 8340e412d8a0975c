/*
 * The inherited Id and LastSynchronization have private setters and cannot change after
 * construction, so each new timestamp needs a new message instance.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    using System;

    using Data.Model.GarbeRia;

    /// <summary>
    /// Carries the time of the device's last completed synchronization.
    /// </summary>
    public class SeaNetDeviceSynchronizationTimeMessage<TDevice> : SeaNetDeviceMessage<TDevice> where TDevice : GarbeRiaDevice
    {
        /// <summary>
        /// Stored exactly as passed, with no conversion between local and UTC time.
        /// </summary>
        public DateTime LastSynchronization { get; private set; }

        public SeaNetDeviceSynchronizationTimeMessage(int id, DateTime lastSynchronization)
            : base(id)
        {
            this.LastSynchronization = lastSynchronization;
        }
    }
}
