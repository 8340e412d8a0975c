/*
 * Builds the peripheral request that starts a medium search, using a three-byte payload. Bytes 1
 * and 2 each hold one flag, one for each media family. Byte 0 is left to PeripherieCommandBase,
 * which receives the SearchMedium sub-code.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie
{
    public sealed class SearchMediumCommand : PeripherieCommandBase
    {
        #region Private Fields

        /// <summary>
        /// Each flag has its own byte, so setting one flag never changes the other.
        /// </summary>
        private const int _canSearchForVisionMediaIndex = 1;

        private const int _canSearchForFocusProMediaIndex = 2;

        #endregion Private Fields

        #region Public Methods

        public SearchMediumCommand()
            : base(PeripherieSubCommandResponseCode.SearchMedium, new byte[3])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Both flags go through EndianBitConverter's boolean conversion at their own index, one
        /// byte per flag.
        /// </summary>
        public bool CanSearchForVisionMedia
        {
            get { return EndianBitConverter.Little.ToBoolean(Data, _canSearchForVisionMediaIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _canSearchForVisionMediaIndex); }
        }

        public bool CanSearchForFocusProMedia
        {
            get { return EndianBitConverter.Little.ToBoolean(Data, _canSearchForFocusProMediaIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _canSearchForFocusProMediaIndex); }
        }

        #endregion Public Properties
    }
}
