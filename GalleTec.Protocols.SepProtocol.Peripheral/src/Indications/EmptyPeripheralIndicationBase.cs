/*
 * Base for indications that carry only their command code: it passes size 1 to the base, and its
 * load and save do nothing. They are sealed, so derived indications cannot add payload bytes.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications
{
    public class EmptyPeripheralIndicationBase : PeripheralIndicationBase
    {
        protected EmptyPeripheralIndicationBase(CommandCode commandCode)
            : base(commandCode, 1)
        {
        }

        internal sealed override void LoadPayload(CommandReader reader)
        {
        }

        protected sealed override void SavePayload(CommandWriter writer)
        {
        }
    }
}
