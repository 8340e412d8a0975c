/*
 * Exposes a command's code as object, leaving its concrete type to implementations.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands
{
    public interface IDeviceCommand
    {
        object CommandCode { get; }
    }
}
