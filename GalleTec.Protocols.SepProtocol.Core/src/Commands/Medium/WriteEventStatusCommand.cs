/*
 * Builds the medium request that writes event status as a five-byte payload: the sub-code, then a
 * command-setting byte, a configuration byte and a two-byte little-endian counter.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class WriteEventStatusCommand : MediumCommandBase
    {
        #region Private Fields

        /// <summary>
        /// Byte 0 belongs to the sub-code, so the fields start at 1. The counter takes indexes 3
        /// and 4.
        /// </summary>
        private const int _eventCMDSettingIndex = 1;

        private const int _eventConfigurationIndex = 2;

        private const int _eventCounterIndex = 3;

        #endregion Private Fields

        #region Public Methods

        public WriteEventStatusCommand()
            : base(MediumSubCommandResponseCode.WriteEventStatus, new byte[5])
        {
        }

        #endregion Public Methods

        #region Public Properties

        public byte EventCMDSetting
        {
            get { return Data[_eventCMDSettingIndex]; }
            set { Data[_eventCMDSettingIndex] = value; }
        }

        public byte EventConfiguration
        {
            get { return Data[_eventConfigurationIndex]; }
            set { Data[_eventConfigurationIndex] = value; }
        }

        /// <summary>
        /// For example, a counter of 258 (0x0102) is stored as Data[3] = 0x02 and Data[4] = 0x01.
        /// </summary>
        public ushort EventCounter
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, _eventCounterIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _eventCounterIndex); }
        }

        #endregion Public Properties
    }
}
