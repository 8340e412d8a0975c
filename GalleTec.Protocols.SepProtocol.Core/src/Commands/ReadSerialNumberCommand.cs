namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	/// <summary>
	/// Read the serial number of the device.
	/// CALL sends this command to the device and expects a serial number back from the device.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0x8D
	/// Command data: -
	/// Response code: 0x8D
	/// Response data: serial number of the device
	/// </para>
	/// <para>
	/// Serial No. can consist of max. 16 bytes.
	/// </para>
	/// </remarks>
	public class ReadSerialNumberCommand : DeviceCommand
    {
        /// <summary>
        /// No payload is sent. The response carries a serial number of up to 16 bytes.
        /// </summary>
        public ReadSerialNumberCommand()
        {
            Command = (byte)SepCommandCode.ReadSerialNumber;
        }
    }
}
