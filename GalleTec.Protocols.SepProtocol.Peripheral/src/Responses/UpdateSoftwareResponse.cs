/*
 * Response to the software update command, passing only its code to the empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class UpdateSoftwareResponse : EmptyPeripheralResponseBase
    {
        public UpdateSoftwareResponse()
            : base(CommandCode.UpdateSoftware)
        {
        }
    }
}
