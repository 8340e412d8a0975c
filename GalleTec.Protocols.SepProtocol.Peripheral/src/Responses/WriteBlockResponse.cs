/*
 * Response to a block write, built on the empty base with just its code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteBlockResponse : EmptyPeripheralResponseBase
    {
        public WriteBlockResponse()
            : base(CommandCode.WriteBlock)
        {
        }
    }
}
