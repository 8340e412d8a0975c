/*
 * Shared base for peripheral indication telegrams. It only forwards a command code and an optional
 * default size to the command-response base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications
{
    public abstract class PeripheralIndicationBase : PeripheralCommandResponseBase
    {
        protected PeripheralIndicationBase(CommandCode commandCode) : base(commandCode) { }
        protected PeripheralIndicationBase(CommandCode commandCode, int defaultSize) : base(commandCode, defaultSize) { }
    }
}
