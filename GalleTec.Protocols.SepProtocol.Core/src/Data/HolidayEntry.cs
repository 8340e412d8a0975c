/*
 * Holds one holiday: its date, a series type and a holidays type. These are set directly, copied
 * from another entry, or decoded from a packed three-byte record. The byte decoder and the
 * day/month factory produce the entries that HolidayEntryList collects.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
    public class HolidayEntry
    {
        public HolidayDate HolidayDate { get; set; }
        public SeriesType SeriesType { get; set; }
        public HolidaysType HolidaysType { get; set; }

        public HolidayEntry()
        {
        }

        /// <summary>
        /// Keeps only month and day, so the entry is yearless whatever datetime's year is.
        /// </summary>
        public HolidayEntry(DateTime datetime)
        {
            this.HolidayDate = new HolidayDate(datetime.Month, datetime.Day);
        }

        /// <summary>
        /// A null source leaves all three properties at their defaults.
        /// </summary>
        public HolidayEntry(HolidayEntry holidayEntry)
        {
            if (holidayEntry != null)
            {
                this.HolidayDate = holidayEntry.HolidayDate;
                this.SeriesType = holidayEntry.SeriesType;
                this.HolidaysType = holidayEntry.HolidaysType;
            }
        }

        /// <summary>
        /// Bytes 0 and 1 use the same date layout that MediumDate.CopyToByteArray writes. Day is in
        /// bits 0–4 of byte 0. Month is built by AppendBits from bits 5–7 of byte 0 and bit 0 of
        /// byte 1. The year comes from bits 1–6 of byte 1. Byte 2 carries the series and holidays
        /// types. An impossible date throws from the DateTime constructor.
        /// </summary>
        public static HolidayEntry GetHolidayEntry(byte[] data)
        {
            int day = BitCopy.GetBits(data[0], 0, 5);
            int month = BitCopy.AppendBits(data[1], 0, 1, data[0], 5, 3);
            int year = GetDateTimeSepFormat.Get4LetterYear(BitCopy.GetBits(data[1], 1, 6));
            return new HolidayEntry()
            {
                HolidayDate = new HolidayDate(year, month, day),
                SeriesType = (SeriesType)BitCopy.GetBits(data[2], 0, 1),
                HolidaysType = (HolidaysType)BitCopy.GetBits(data[2], 1, 2),
            };
        }

        /// <summary>
        /// Builds a yearless one-time entry of HolidaysType.F1. Impossible day/month pairs throw
        /// ArgumentOutOfRangeException, which GetHolidays(byte[], int) catches and logs.
        /// </summary>
        public static HolidayEntry GetHolidayEntry(int day, int month)
        {
            return new HolidayEntry()
            {
                HolidayDate = new HolidayDate(month, day),
                SeriesType = SeriesType.OneTimeOnly,
                HolidaysType = HolidaysType.F1
            };
        }
    }
}
