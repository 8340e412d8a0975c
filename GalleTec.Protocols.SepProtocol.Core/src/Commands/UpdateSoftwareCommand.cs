using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Update software of the device.
    /// CALL sends this command to the device to inform it about its update.
    /// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0xB0
	/// Command data: update target, status
	/// Response code: 0xB0
	/// Response data: update target
	/// </para>
	/// </remarks>
	public class UpdateSoftwareCommand : DeviceCommand
    {
        public UpdateSoftwareCommand() : base(DeviceCommandResponseCode.UpdateSoftware, new byte[2])
        {}

        public UpdateTarget UpdateTarget
        {
            // Byte 0 holds the update target and byte 1 holds the status.
            get { return (UpdateTarget)Data[0]; }
            set { Data[0] = (byte)value; }
        }
        
        public UpdateStatus Status
        {
            get { return (UpdateStatus)Data[1]; }
            set { Data[1] = (byte)value; }
        }
    }
}
