/*
 * GetBatteryState request; it has no fields, so load and save do nothing.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class GetBatteryStateCommand : EmptyPeripheralCommandBase
    {
        public GetBatteryStateCommand() : base(Telegrams.CommandCode.GetBatteryState)
        { }
    }
}
