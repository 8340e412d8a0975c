/*
 * Exposes a door group list reply as its raw payload; Data starts empty and takes its length from
 * the reply.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadDoorGroupListResponse : DeviceResponse
    {
        public byte[] DoorGroupList => this.Data;

        public ReadDoorGroupListResponse()
          : base(DeviceCommandResponseCode.ReadDoorGroupList, new byte[0])
        {
        }
    }
}
