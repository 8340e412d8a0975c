/*
 * Returns the single status byte of a free-pass status reply without interpreting it.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadFreePassStatResponse : DeviceResponse
    {
        private const int _freepassStatusIndex = 0;

        public byte FreepassStatus => this.Data[_freepassStatusIndex];

        public ReadFreePassStatResponse()
          : base(DeviceCommandResponseCode.ReadFreePassStat, new byte[1])
        {
        }
    }
}
