using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Activate or deactivate the privacy mode inside the device.
    /// </summary>
    public sealed class WritePrivacyModeCommand : DeviceCommand
    {
        /// <summary>
        /// The command code comes from the base constructor here instead of being assigned.
        /// </summary>
        public WritePrivacyModeCommand()  : base(DeviceCommandResponseCode.WritePrivacyMode, new byte[1])
        { }

        public PrivacyMode Mode
        {
            get { return (PrivacyMode) Data[0]; }
            set { Data[0] = (byte) value; }
        }
    }
}
