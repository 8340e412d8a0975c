/*
 * Adds an online flag to the device id message; unlike the id, the flag can still be changed after
 * construction.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    using Data.Model.GarbeRia;

    public class SeaNetDeviceOnlineMessage<TDevice> : SeaNetDeviceMessage<TDevice> where TDevice : GarbeRiaDevice
    {
        public bool IsOnline { get; set; }

        public SeaNetDeviceOnlineMessage(int id, bool isOnline)
            : base(id)
        {
            this.IsOnline = isOnline;
        }
    }
}
