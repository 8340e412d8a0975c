/*
 * Adds a synchronizing flag to the device id message; both values are fixed at construction
 * because their setters are private.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    using Data.Model.GarbeRia;

    public class SeaNetDeviceSynchronizingMessage<TDevice> : SeaNetDeviceMessage<TDevice> where TDevice : GarbeRiaDevice
    {
        public bool IsSynchronizing { get; private set; }

        public SeaNetDeviceSynchronizingMessage(int id, bool isSynchronizing)
            : base(id)
        {
            this.IsSynchronizing = isSynchronizing;
        }
    }
}
