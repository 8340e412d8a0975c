/*
 * Decodes a six-byte bootloader reply: major version at byte 0, minor at 1 and a three-character
 * ASCII type at bytes 2-4.
 */
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ReadBootloaderInfoResponse : DeviceResponse
    {
        private const int _majorIndex = 0;
        private const int _minorIndex = 1;
        private const int _bootloaderTypeIndex = 2;
        /// <summary>
        /// The type ends at byte 4, so byte 5 belongs to no field and is not read.
        /// </summary>
        private const int _bootloaderTypeSize = 3;

        public ReadBootloaderInfoResponse() : base(DeviceCommandResponseCode.ReadBootloaderInfo, new byte[6])
        {
        }

        public byte Major => this.Data[_majorIndex];

        public byte Minor => this.Data[_minorIndex];

        public string BootloaderType => Encoding.ASCII.GetString(this.Data, _bootloaderTypeIndex, _bootloaderTypeSize);
    }
}
