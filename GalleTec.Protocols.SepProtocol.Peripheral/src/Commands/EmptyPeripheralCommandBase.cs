/*
 * Base for payload-free commands: it passes a fixed 1 to the base constructor and seals both
 * payload methods as no-ops, so subclasses only pick a command code.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public abstract class EmptyPeripheralCommandBase : PeripheralCommandBase
    {
        protected EmptyPeripheralCommandBase(CommandCode responseCode) : base(responseCode, 1)
        { }

        internal sealed override void LoadPayload(CommandReader reader) { }

        protected sealed override void SavePayload(CommandWriter writer) { }
    }
}
