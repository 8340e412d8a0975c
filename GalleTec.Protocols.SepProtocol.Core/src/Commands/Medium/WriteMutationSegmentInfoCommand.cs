/*
 * Builds the medium request that writes mutation segment information. Its seven-byte payload holds
 * the sub-code followed by three little-endian ushort values at offsets 1, 3 and 5.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class WriteMutationSegmentInfoCommand : MediumCommandBase
    {
        #region Public Methods

        public WriteMutationSegmentInfoCommand()
            : base(MediumSubCommandResponseCode.WriteMutationSegmentInfo, new byte[7])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The three values occupy the byte pairs 1–2, 3–4 and 5–6. For example, a ResponseStart of
        /// 0x0010 writes 0x10 at byte 1 and 0x00 at byte 2.
        /// </summary>
        public ushort ResponseStart
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, 1); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, 1); }
        }

        public ushort NextCommand
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, 3); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, 3); }
        }

        public ushort NextResponse
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, 5); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, 5); }
        }

        #endregion Public Properties
    }
}
