/*
 * Builds the read-privacy-mode telegram by setting only its command code, with no data fields.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class ReadPrivacyModeCommand : DeviceCommand
    {
        public ReadPrivacyModeCommand()
        {
            Command = (byte)SepCommandCode.ReadPrivacyMode;
        }
    }
}
