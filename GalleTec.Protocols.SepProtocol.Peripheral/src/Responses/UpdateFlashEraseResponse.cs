/*
 * Response to the flash erase command, passing nothing but its code to the empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class UpdateFlashEraseResponse : EmptyPeripheralResponseBase
    {
        public UpdateFlashEraseResponse()
            : base(CommandCode.UpdateFlashErase)
        {
        }
    }
}
