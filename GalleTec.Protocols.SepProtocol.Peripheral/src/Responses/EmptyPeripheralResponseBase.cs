/*
 * Base for replies that consist only of the command code. The protected constructor passes a
 * length of 1, and load and save are sealed no-ops, so a subclass only chooses its code.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class EmptyPeripheralResponseBase : PeripheralResponseBase
    {
        protected EmptyPeripheralResponseBase(CommandCode responseCode) :
            base(responseCode, 1)
        {
        }

        public
            EmptyPeripheralResponseBase()
        {
        }

        internal sealed override void LoadPayload(CommandReader reader)
        {
            // no payload
        }

        protected sealed override void SavePayload(CommandWriter writer)
        {
            // no payload
        }
    }
}
