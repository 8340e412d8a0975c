/*
 * A device command whose only setting is the ReadIdentification code it passes to its base.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ComponentReadIdnCommand : DeviceCommand
    {
        public ComponentReadIdnCommand() : base(DeviceCommandResponseCode.ReadIdentification)
        {
        }
    }
}
