/*
 * Builds the legacy request that writes the mutation number as a two-byte payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class WriteVisionMutationNumberCommand : DeviceCommand
    {
        #region Public Methods

        public WriteVisionMutationNumberCommand()
            : base(new byte[2])
        {
            Command = (byte)DeviceCommandResponseCode.WriteVisionMutationNumber;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The number is stored little-endian in both payload bytes; for example, 500 (0x01F4) is
        /// written as 0xF4 followed by 0x01.
        /// </summary>
        public ushort MutationNumber
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, 0); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, 0); }
        }

        #endregion Public Properties
    }
}
