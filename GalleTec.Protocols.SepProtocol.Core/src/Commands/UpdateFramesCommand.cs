using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Send a packet with data from the software file. Start by sending a packet with the first data.
    /// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0xB5
	/// Command data: update address, data
	/// Response code: 0xB5
	/// Response data: update address, data
	/// </para>
	/// <para>
	/// Command can only be used in update mode.
	/// </para>
	/// </remarks>
	public class UpdateFramesCommand : DeviceCommand
    {
        /// <summary>
        /// dataLength must be at least 3 because bytes 0 to 2 hold the address; frame data follows
        /// from offset 3.
        /// </summary>
        public UpdateFramesCommand(int dataLength) : base(DeviceCommandResponseCode.UpdateFrames, new byte[dataLength])
        {}

        public UInt32 Address
        {
            // The address is 24-bit little-endian. For example, 0x012345 is stored as 45 23 01.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt32(Data, 0, 3); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, 3, Data, 0); }
        }
    }
}
