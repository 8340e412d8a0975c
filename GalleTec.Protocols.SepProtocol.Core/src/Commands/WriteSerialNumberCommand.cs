using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	/// <summary>
	/// WriteSerialNumber
	/// This command writes the serial number of the device.
	/// CALL sends this command to the device and expects it to change its serial number.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0x8E
	/// Command data: serial number of the device
	/// Response code: 0x8E
	/// Response data: serial number of the device
	/// </para>
	/// <para>
	/// Serial No. can consist of max. 16 bytes.
	/// </para>
	/// </remarks>
	public class WriteSerialNumberCommand : DeviceCommand
    {
        private const int _serialNumberIndex = 0;

        /// <summary>
        /// The payload is fixed at 16 bytes, the maximum serial-number length.
        /// </summary>
        public WriteSerialNumberCommand() : base(new byte[16])
        {
            Command = (byte) SepCommandCode.WriteSerialNumber;
        }

        public string SerialNumber
        {
            // The getter always reads all 16 bytes.
            get { return SerialNumberSepFormat.GetSerialNumber(Data, _serialNumberIndex, 16); }
            set { SerialNumberSepFormat.SetSerialNumber(value, Data, _serialNumberIndex); }
        }
    }
}
