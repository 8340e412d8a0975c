/*
 * Base message carrying a device id, typed by the GarbeRiaDevice subtype it concerns.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    using Data.Model.GarbeRia;

    public class SeaNetDeviceMessage<TDevice> where TDevice : GarbeRiaDevice
    {
        public int Id { get; private set; }

        public SeaNetDeviceMessage(int id)
        {
            this.Id = id;
        }
    }
}
