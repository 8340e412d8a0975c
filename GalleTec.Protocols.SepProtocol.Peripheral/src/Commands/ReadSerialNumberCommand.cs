/*
 * ReadSerialNumber request; the empty base makes its load and save no-ops.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadSerialNumberCommand : EmptyPeripheralCommandBase
    {
        public ReadSerialNumberCommand() : base(Telegrams.CommandCode.ReadSerialNumber)
        { }
    }
}
