/*
 * Exposes the validation write request as a read-only view over a six-byte payload. Bytes 1 to 3
 * hold day, month and two-digit year, and bytes 4 and 5 hold a little-endian distance. There are
 * no setters, so the values come only from whatever Data contains.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Core.Data;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public class WriteValidationCommand : MediumCommandBase
    {
        #region Private Fields

        /// <summary>
        /// The date bytes follow the sub-code in day, month, year order; the distance takes indexes
        /// 4 and 5.
        /// </summary>
        private const int _dayIndex = 1;

        private const int _monthIndex = 2;

        private const int _yearIndex = 3;

        private const int _distanceIndex = 4;

        #endregion Private Fields

        #region Public Methods

        public WriteValidationCommand()
            : base(MediumSubCommandResponseCode.WriteValidation, new byte[6])
        {
        }

        #endregion Public Methods

        #region Public Properties

        public byte Day
        {
            get { return Data[_dayIndex]; }
        }

        public byte Month
        {
            get { return Data[_monthIndex]; }
        }

        public byte Year
        {
            get { return Data[_yearIndex]; }
        }

        /// <summary>
        /// For example, bytes 0x2C and 0x01 at indexes 4 and 5 give a distance of 300.
        /// </summary>
        public ushort Distance
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, _distanceIndex); }
        }

        public DateTime? Date
        {
            get
            {
                // The stored two-digit year is expanded with Get4LetterYear before
                // DateTimeFactory.TryCreate builds the nullable date from year, month and day.
                return DateTimeFactory.TryCreate(GetDateTimeSepFormat.Get4LetterYear(Year), Month, Day);
            }
        }

        #endregion Public Properties
    }
}
