/*
 * Sends a fixed payload of 150 zero bytes; LoadPayload reads nothing, so a received payload is not
 * kept on the instance.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadBleRssiCommand : PeripheralCommandBase
    {
        public ReadBleRssiCommand() : base(CommandCode.ReadBleRssi, 150)
        { }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(new byte[150]);
        }

        internal override void LoadPayload(CommandReader reader)
        { }
    }
}
