/*
 * Extends the peripheral command response with a byte payload, passing code and size arguments
 * straight to the base constructors.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class PeripheralResponseBase: PeripheralCommandResponseBase, IResponse
    {
        public PeripheralResponseBase()
        {
        }

        protected PeripheralResponseBase(CommandCode responseCode)
            : base(responseCode)
        {
        }

        protected PeripheralResponseBase(CommandCode responseCode, int defaultSize)
            : base(responseCode, defaultSize)
        {
        }

        public byte[] Data
        {
            // Null until set; only code in this assembly can assign it.
            get; internal set;
        }
    }
}
