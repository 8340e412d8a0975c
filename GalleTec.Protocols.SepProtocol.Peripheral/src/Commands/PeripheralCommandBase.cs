using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Base class of the commands the master sends to the peripheral. Save() gives the telegram:
    /// the command code, then the payload.
    /// </summary>
    public abstract class PeripheralCommandBase : PeripheralCommandResponseBase, IDeviceCommand
    {
        protected PeripheralCommandBase(CommandCode commandCode, int defaultSize)
            : base(commandCode, defaultSize)
        {
        }

        object IDeviceCommand.CommandCode
        {
            get { return CommandCode; }
        }
    }
}
