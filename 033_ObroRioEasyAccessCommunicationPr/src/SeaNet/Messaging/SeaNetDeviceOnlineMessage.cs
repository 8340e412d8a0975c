namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    using Data.Model.SeaNet;

    /// <summary>
    /// Reports whether the device with this id is reachable.
    /// </summary>
    public class SeaNetDeviceOnlineMessage<TDevice> : SeaNetDeviceMessage<TDevice> where TDevice : SeaNetDevice
    {
        public bool IsOnline { get; set; }

        public SeaNetDeviceOnlineMessage(int id, bool isOnline)
            : base(id)
        {
            this.IsOnline = isOnline;
        }
    }
}
