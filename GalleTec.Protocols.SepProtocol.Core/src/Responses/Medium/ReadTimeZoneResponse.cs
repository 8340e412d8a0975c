/*
 * Represents a time zone reply over five data bytes: a select byte, a status byte, then day, month
 * and year of a start or end date. The year byte is converted to four digits before the date is
 * built. Select and Status can also be written, which updates the same bytes. StartEndDate and
 * TimeZoneData are rebuilt from the bytes on every read.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Core.Data;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadTimeZoneResponse : DeviceResponse
    {
        private const int _selectIndex = 0;
        private const int _statusIndex = 1;
        private const int _dayIndex = 2;
        private const int _monthIndex = 3;
        private const int _yearIndex = 4;
        
        public ReadTimeZoneResponse()
            : base(DeviceCommandResponseCode.ReadTimeZone, new byte[5])
        {}

        public byte Select
        {
            get { return base.Data[_selectIndex]; }
            set { base.Data[_selectIndex] = value; }
        }

        public byte Status
        {
            get { return base.Data[_statusIndex]; }
            set { base.Data[_statusIndex] = value; }
        }

        public DateTime StartEndDate
        {
            get
            {
                return DateTimeFactory.Create(
                    GetDateTimeSepFormat.Get4LetterYear(base.Data[_yearIndex]),
                    base.Data[_monthIndex],
                    base.Data[_dayIndex]);
            }
        }

        public TimeZoneData TimeZoneData
        {
            get { return TimeZoneData.GetTimeZoneData(Data); }
        }
    }
}
