/*
 * Maps an eight-byte date and time reply to ComponentDateTime and back. The bytes are, in order:
 * second, minute, hour, day, month, two-digit year, day of week and a status byte.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadDateTimeResponse : DeviceResponse
    {
        private const int _secIndex = 0;
        private const int _minIndex = 1;
        private const int _hurIndex = 2;
        private const int _dayIndex = 3;
        private const int _monIndex = 4;
        private const int _yarIndex = 5;
        private const int _dowIndex = 6;
        private const int _satIndex = 7;

        /// <summary>
        /// A new ComponentDateTime is built from the raw bytes on every read.
        /// </summary>
        public ComponentDateTime ComponentDateTime => new ComponentDateTime((int)this.Data[_secIndex], (int)this.Data[_minIndex], (int)this.Data[_hurIndex], (int)this.Data[_dayIndex], (int)this.Data[_monIndex], (int)this.Data[_yarIndex], (int)this.Data[_dowIndex], (int)this.Data[_satIndex]);

        public ReadDateTimeResponse()
          : base(DeviceCommandResponseCode.ReadDateTime, new byte[8])
        {
        }

        public ReadDateTimeResponse(ComponentDateTime dateTime)
          : base(DeviceCommandResponseCode.ReadDateTime, new byte[8])
        {
            this.Data[_secIndex] = (byte)dateTime.DateTime.Second;
            this.Data[_minIndex] = (byte)dateTime.DateTime.Minute;
            this.Data[_hurIndex] = (byte)dateTime.DateTime.Hour;
            this.Data[_dayIndex] = (byte)dateTime.DateTime.Day;
            this.Data[_monIndex] = (byte)dateTime.DateTime.Month;
            // Only the year goes through a conversion; the other fields are stored as plain
            // numbers, so 14:05:09 gives bytes 9, 5 and 14.
            this.Data[_yarIndex] = (byte)GetDateTimeSepFormat.Get2LetterYear(dateTime.DateTime.Year);
            this.Data[_dowIndex] = (byte)dateTime.DayOfTheWeek;
            this.Data[_satIndex] = System.Convert.ToByte(dateTime.DateTimeStatus);
        }
    }
}
