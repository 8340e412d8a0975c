/*
 * Response confirming a communication status write, built from its command code alone on the empty
 * base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteCommunicationStatusResponse : EmptyPeripheralResponseBase
    {
        public WriteCommunicationStatusResponse()
            : base(CommandCode.WriteCommunicationStatus)
        {
        }
    }
}
