/*
 * Response built on EmptyPeripheralResponseBase that passes nothing but its SelectMedium command
 * code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SelectMediumResponse : EmptyPeripheralResponseBase
    {
        public SelectMediumResponse()
            : base(CommandCode.SelectMedium)
        {
        }
    }
}
