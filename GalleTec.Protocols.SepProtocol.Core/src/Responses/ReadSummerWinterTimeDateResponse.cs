/*
 * Turns the stored daylight-saving start and end day and month into dates for a chosen year,
 * defaulting to the current year.
 */
using System;
using GalleTec.Utility.Core.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadSummerWinterTimeDateResponse : DeviceResponse {
        /// <summary>
        /// 0 marks the year as unset, so the getter fills it on first read.
        /// </summary>
        private int _year;
        private const int _startDayIndex = 0;
        private const int _startMonthIndex = 1;
        private const int _endDayIndex = 2;
        private const int _endMonthIndex = 3;

        private const int _emptyYear = 0;
        public int Year
        {
            get
            {
                // The first read with no year set stores the current local year, and later reads
                // keep that value even across a new year.
                if (_year == _emptyYear)
                {
                    _year = DateTime.Now.Year;
                }
                return _year;
            }
            set { _year = value; }
        }

        /// <summary>
        /// Day is at index 0 and month at index 1; the result is nullable, coming straight from
        /// DateTimeFactory.TryCreate.
        /// </summary>
        public DateTime? StartDate {
            get {
                return DateTimeFactory.TryCreate(Year, Data[_startMonthIndex], Data[_startDayIndex]);
            }
        }

        public DateTime? EndDate {
            get {
                return DateTimeFactory.TryCreate(Year, Data[_endMonthIndex], Data[_endDayIndex]);
            }
        }

        public ReadSummerWinterTimeDateResponse() : base(DeviceCommandResponseCode.ReadSummerWinterTimeDate, new byte[_endMonthIndex + 1]) {
        }
    }
}
