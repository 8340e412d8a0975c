/*
 * ReadLegicInfo request; payload handling is sealed empty in the base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadLegicInfoCommand : EmptyPeripheralCommandBase
    {
        public ReadLegicInfoCommand() : base(Telegrams.CommandCode.ReadLegicInfo)
        { }
    }
}
