/*
 * Builds a device command from a code and a slice of a byte buffer.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands
{
    public interface ICommandFactory
    {
        IDeviceCommand CreateCommand(byte commandCode, byte[] data, int offset, int? length);
    }
}
