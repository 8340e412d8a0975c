/*
 * Builds the read-softdevice-firmware telegram by setting only its command code; this class adds
 * no data fields.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public class ReadSoftdeviceFirmwareIdCommand : DeviceCommand
    {
        public ReadSoftdeviceFirmwareIdCommand()
        {
            Command = (byte)SepCommandCode.ReadSoftdeviceFirmware;
        }
    }
}
