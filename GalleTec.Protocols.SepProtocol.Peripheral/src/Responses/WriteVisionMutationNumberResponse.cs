/*
 * Response to a vision mutation number write, passing only its command code to the empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteVisionMutationNumberResponse : EmptyPeripheralResponseBase
    {
        public WriteVisionMutationNumberResponse()
            : base(CommandCode.WriteVisionMutationNumber)
        {
        }
    }
}
