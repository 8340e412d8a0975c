/*
 * Builds the legacy request that writes a time-zone date as a five-byte payload: selector, enable
 * flag, day, month and two-digit year. The Date property converts that payload to and from a
 * MediumDate. On write it reduces the year to two digits, and on read it expands the year again
 * through GetDateTimeSepFormat. A MediumDate without a date is stored as zeros for day, month and
 * year.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class WriteTimeZoneDateCommand : DeviceCommand
    {
        #region Private Fields

        /// <summary>
        /// Payload offsets run in this order: selector, enable flag, then day, month and year, one
        /// byte each.
        /// </summary>
        private const int _select = 0;

        private const int _enable = 1;

        private const int _day = 2;

        private const int _month = 3;

        private const int _year = 4;

        #endregion Private Fields

        #region Public Methods

        public WriteTimeZoneDateCommand() : base(new byte[5])
        {
            Command = (byte)DeviceCommandResponseCode.WriteTimeZoneDate;
        }

        #endregion Public Methods

        #region Public Properties

        public TimeZoneVisionSelector Select
        {
            get { return (TimeZoneVisionSelector)Data[_select]; }
            set { Data[_select] = (byte)value; }
        }

        public MediumDate Date
        {
            get
            {
                // MediumDate takes its arguments as enabled, year, month, day, the reverse of the
                // order the date bytes have in the payload.
                MediumDate result = new MediumDate(
                    EndianBitConverter.Little.ToBoolean(Data, _enable),
                    GetDateTimeSepFormat.Get4LetterYear(Data[_year]),
                    Data[_month],
                    Data[_day]);
                return result;
            }

            set
            {
                // The enable flag is written first and in both branches, so a MediumDate without a
                // date still keeps its flag.
                EndianBitConverter.Little.CopyBytes(value.IsEnabled, Data, _enable);
                if (value.Date.HasValue == false)
                {
                    Data[_day] = 0;
                    Data[_month] = 0;
                    Data[_year] = 0;
                }
                else
                {
                    Data[_day] = (byte)value.Date.Value.Day;
                    Data[_month] = (byte)value.Date.Value.Month;
                    // Only a two-digit year fits in the byte; the getter expands it again with
                    // Get4LetterYear.
                    Data[_year] = (byte)GetDateTimeSepFormat.Get2LetterYear(value.Date.Value.Year);
                }
            }
        }

        #endregion Public Properties
    }
}
