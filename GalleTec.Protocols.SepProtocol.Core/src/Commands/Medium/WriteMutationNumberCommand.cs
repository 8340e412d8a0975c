/*
 * Builds the medium request that writes the mutation number as a little-endian ushort right after
 * the sub-code, in a three-byte payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class WriteMutationNumberCommand : MediumCommandBase
    {
        #region Private Fields

        private const int _mutationNumberIndex = 1;

        #endregion Private Fields

        #region Public Methods

        public WriteMutationNumberCommand()
            : base(MediumSubCommandResponseCode.WriteMutationNumber, new byte[3])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The number fills indexes 1 and 2; for example, 1000 (0x03E8) is written as 0xE8 followed
        /// by 0x03.
        /// </summary>
        public ushort MutationNumber
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, _mutationNumberIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _mutationNumberIndex); }
        }

        #endregion Public Properties
    }
}
