/*
 * Holds an optional date plus an enabled flag and converts them to and from a two-byte packed
 * form. Day sits in bits 0–4 of the first byte, and month is split across bits 5–7 of the first
 * byte and bit 0 of the second. The year value from Get2LetterYear occupies bits 1–6 of the second
 * byte, and the enabled flag occupies bit 7. A null date is written as two zero bytes. Equality,
 * the operators and the hash all use both the date and the flag.
 */
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Core.Data;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
    public sealed class MediumDate
    {
        /// <summary>
        /// Bit offsets and widths used by GetDateFromByteArray. CopyToByteArray encodes the same
        /// layout, partly through these constants and partly through literal shifts and masks.
        /// </summary>
        private const int _firstByte = 0;
        private const int _secondByte = 1;
        private const int _dayByte = 0;
        private const int _dayByteLength = 5;
        private const int _monthFirstByte = 5;
        private const int _monthFirstByteLength = 3;
        private const int _monthSecondByte = 0;
        private const int _monthSecondByteLength = 1;
        private const int _yearByte = 1;
        private const int _yearByteLength = 6;
        private const int _enableByte = 7;

        public DateTime? Date { get; set; }

        public bool IsEnabled { get; set; }

        public MediumDate()
        {
            Date = null;
            IsEnabled = false;
        }

        public MediumDate(MediumDate mediumDate)
        {
            IsEnabled = mediumDate != null ? mediumDate.IsEnabled : false;
            Date = mediumDate != null ? mediumDate.Date : null;
        }
        
        /// <summary>
        /// An impossible date does not throw. The catch replaces it with today's date and clears
        /// the enabled flag.
        /// </summary>
        public MediumDate(bool isEnabled, int year, int month, int day)
        {
            try
            {
                IsEnabled = isEnabled;
                Date = new DateTime(year,month,day);
            }
            catch (Exception)
            {
                IsEnabled = false;
                Date = DateTime.Today;
            }        
        }

        /// <summary>
        /// A null Date is formatted as DateTime.MinValue.
        /// </summary>
        public string ToString(string format)
        {
            return (Date == null ? DateTime.MinValue : Date.Value).ToString(format);
        }

        public void CopyToByteArray(byte[] data, int offset)
        {
            if (Date != null)
            {
                // Month's low three bits go into bits 5–7 next to the day. Example: 21 December
                // gives 21 | (12 << 5 & 0xE0) = 0x15 | 0x80 = 0x95.
                data[offset] = (byte)(Date.Value.Day | (Date.Value.Month << _dayByteLength & 0xE0));
                int year = GetDateTimeSepFormat.Get2LetterYear(Date.Value.Year);
                // Month's fourth bit (month >> 3) lands in bit 0, and the year value is shifted
                // into bit 1 upward. For December, month >> 3 is 1.
                data[offset + 1] = (byte)((Date.Value.Month >> _monthFirstByteLength) | (year << 1));
                if (IsEnabled)
                    data[offset + 1] = (byte)(data[offset + 1] | (1 << _enableByte));
            }
            else
            {
                data[offset] = 0;
                data[offset + 1] = 0;
            }
        }

        /// <summary>
        /// Uses only the first two bytes of data. Date is whatever DateTimeFactory.TryCreate
        /// returns for the decoded parts, and the enabled bit is decoded independently of it.
        /// </summary>
        public static MediumDate GetDateFromByteArray(byte[] data)
        {
            int day = BitCopy.GetBits(data[_firstByte], _dayByte, _dayByteLength);
            int month = BitCopy.AppendBits(data[_secondByte], _monthSecondByte, _monthSecondByteLength, data[_firstByte], _monthFirstByte, _monthFirstByteLength);
            int year = GetDateTimeSepFormat.Get4LetterYear(BitCopy.GetBits(data[_secondByte], _yearByte, _yearByteLength));
            bool enable = BitCopy.GetBitToBoolean(data[_secondByte], _enableByte);
            return new MediumDate() { Date = DateTimeFactory.TryCreate(year, month, day), IsEnabled = enable };
        }

        public override bool Equals(object obj)
        {
            if (!(obj is MediumDate))
                return false;

            return Compare(this, obj as MediumDate);
        }

        public static bool operator !=(MediumDate mediumDate1, MediumDate mediumDate2)
        {
            return !Compare(mediumDate1, mediumDate2);
        }

        public static bool operator ==(MediumDate mediumDate1, MediumDate mediumDate2)
        {
            return Compare(mediumDate1, mediumDate2);
        }

        /// <summary>
        /// Combines both fields that Compare checks, so instances equal under Compare hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Date.GetHashCode() ^ IsEnabled.GetHashCode();
        }

        /// <summary>
        /// The object casts keep the null checks from calling the overloaded == recursively.
        /// Nullable Date values match when both are null or both hold the same DateTime.
        /// </summary>
        private static bool Compare(MediumDate source, MediumDate dest)
        {
            if ((object)source == null && (object)dest == null)
                return true;

            if ((object)source == null && (object)dest != null)
                return false;

            if ((object)source != null && (object)dest == null)
                return false;

            if (source.Date != dest.Date)
                return false;

            if (source.IsEnabled != dest.IsEnabled)
                return false;

            return true;
        }
    }
}
