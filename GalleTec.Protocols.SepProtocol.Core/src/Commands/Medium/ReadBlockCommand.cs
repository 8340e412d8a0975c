/*
 * Builds the medium request that reads a block. Its four-byte payload holds the sub-command code,
 * a little-endian start address in bytes 1 and 2, and a one-byte length in byte 3.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class ReadBlockCommand : MediumCommandBase
    {
        #region Private Fields

        /// <summary>
        /// The address spans indexes 1 and 2, which is why the length sits at 3.
        /// </summary>
        private const int _addressIndex = 1;

        private const int _lengthIndex = 3;

        #endregion Private Fields

        #region Public Methods

        public ReadBlockCommand()
            : base(MediumSubCommandResponseCode.ReadBlock, new byte[4])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// For example, address 0x1234 is stored as Data[1] = 0x34 and Data[2] = 0x12.
        /// </summary>
        public ushort Address
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, _addressIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _addressIndex); }
        }

        public byte Length
        {
            get { return Data[_lengthIndex]; }
            set { Data[_lengthIndex] = value; }
        }

        #endregion Public Properties
    }
}
