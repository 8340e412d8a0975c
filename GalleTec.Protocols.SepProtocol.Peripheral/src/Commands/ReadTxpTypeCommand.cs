/*
 * ReadTxpType request with empty payload, inheriting sealed no-op serialization.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadTxpTypeCommand : EmptyPeripheralCommandBase
    {
        public ReadTxpTypeCommand() : base(Telegrams.CommandCode.ReadTxpType)
        { }
    }
}
