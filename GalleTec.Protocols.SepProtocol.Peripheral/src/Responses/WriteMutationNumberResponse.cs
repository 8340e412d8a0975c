/*
 * Response to a mutation number write, passing only its command code to
 * EmptyPeripheralResponseBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteMutationNumberResponse : EmptyPeripheralResponseBase
    {
        public WriteMutationNumberResponse()
            : base(CommandCode.WriteMutationNumber)
        {
        }
    }
}
