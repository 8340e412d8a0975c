/*
 * Turns the response data into up to five fatal error records as display strings, each a 12-byte
 * record decoded by GetFatal. Every record holds a 16-bit code, then BCD year high and low, month,
 * day, hour and minute, then a 16-bit file hash and line number.
 */
using GalleTec.Utility.Core.Data;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ReadFatalHistoryResponse : DeviceResponse
    {
        private const int FATALSIZE = 12;

        public string Fatal1 => this.GetFatal(0);

        public string Fatal2 => this.GetFatal(1);

        public string Fatal3 => this.GetFatal(2);

        public string Fatal4 => this.GetFatal(3);

        public string Fatal5 => this.GetFatal(4);

        private int getFromBCD(byte bcd)
        {
            // Each nibble is one decimal digit, so 0x59 gives 5 * 10 + 9 = 59.
            return unchecked(0 * 100) + 10 * (int)(byte)((uint)bcd >> 4) + (int)(byte)((uint)bcd & 15U);
        }

        public DateTime ComponentDateTimeBcd(
          byte minute,
          byte hour,
          byte day,
          byte month,
          byte year_l,
          byte year_h = 20)
        {
            // The year is built from two BCD bytes: year_h 0x20 and year_l 0x31 give 20 * 100 +
            // 31. Seconds are always zero.
            return DateTimeFactory.Create(this.getFromBCD(year_h) * 100 + this.getFromBCD(year_l), this.getFromBCD(month), this.getFromBCD(day), this.getFromBCD(hour), this.getFromBCD(minute), 0);
        }

        private string GetFatal(int index)
        {
            // With no data every Fatal property is empty; otherwise Data needs 12 * (index + 1)
            // bytes.
            if (this.Data == null)
                return string.Empty;
            // Fatal3 (index 2) starts at byte 24.
            int srcOffset = FATALSIZE * index;
            int fatalCode = (int)BitConverter.ToUInt16(this.Data, srcOffset);
            byte yearHigh = this.Data[2 + srcOffset];
            byte yearLow = this.Data[3 + srcOffset];
            byte month = this.Data[4 + srcOffset];
            byte day = this.Data[5 + srcOffset];
            byte hour = this.Data[6 + srcOffset];
            byte minute = this.Data[7 + srcOffset];
            int fileHash = (int)BitConverter.ToUInt16(this.Data, 8 + srcOffset);
            int lineNumber = (int)BitConverter.ToUInt16(this.Data, 10 + srcOffset);
            DateTime dateTime = this.ComponentDateTimeBcd(minute, hour, day, month, yearLow, yearHigh);
            // The date is printed day first, and the file hash as four hex digits.
            return string.Format("Fatal {0:00000} on {3:00}.{2:00}.{1:0000} {4:00}:{5:00} in 0x{6:x4} @ {7}", (object)fatalCode, (object)dateTime.Year, (object)dateTime.Month, (object)dateTime.Day, (object)dateTime.Hour, (object)dateTime.Minute, (object)fileHash, (object)lineNumber);
        }
    }
}
