/*
 * ReadStartEndDate request without payload; only its command code is passed to the base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadStartEndDateCommand : EmptyPeripheralCommandBase
    {
        public ReadStartEndDateCommand() : base(Telegrams.CommandCode.ReadStartEndDate)
        { }
    }
}
