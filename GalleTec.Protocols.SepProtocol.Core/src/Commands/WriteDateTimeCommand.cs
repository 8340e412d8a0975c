/*
 * Packs a DateTime into the seven data bytes of the write-date-time telegram, one byte each for
 * second, minute, hour, day, month, two-digit year and day of week. The values are stored as plain
 * binary, so 14:05:30 becomes bytes 30, 5 and 14.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteDateTimeCommand : DeviceCommand
    {
        private const int _secIndex = 0;
        private const int _minIndex = 1;
        private const int _hurIndex = 2;
        private const int _dayIndex = 3;
        private const int _monIndex = 4;
        private const int _yarIndex = 5;
        private const int _dowIndex = 6;

        public DateTime ComponentDateTime
        {
            get
           {
                int sec = Data[_secIndex];
                int min = Data[_minIndex];
                int hur = Data[_hurIndex];
                int day = Data[_dayIndex];
                int mon = Data[_monIndex];
                // The getter ignores the day-of-week byte and rebuilds the full year from the
                // stored byte with Get4LetterYear.
                return DateTimeFactory.Create(GetDateTimeSepFormat.Get4LetterYear(Data[_yarIndex]), mon, day, hur, min,
                                              sec);
            }
            set
            {
                Data[_secIndex] = (byte) value.Second;
                Data[_minIndex] = (byte) value.Minute;
                Data[_hurIndex] = (byte) value.Hour;
                Data[_dayIndex] = (byte) value.Day;
                Data[_monIndex] = (byte) value.Month;
                // Get2LetterYear shrinks the year to fit one byte, so the century is not stored
                // and must be restored by Get4LetterYear on reading.
                Data[_yarIndex] = (byte) GetDateTimeSepFormat.Get2LetterYear(value.Year);
                // The day of week is computed from the same value rather than set on its own.
                Data[_dowIndex] = (byte) GetDateTimeSepFormat.GetCurrentDayOfTheWeek(value);
            }
        }

        public WriteDateTimeCommand() : base(new byte[7])
        {
            Command = (byte)SepCommandCode.WriteDateTime;
        }
    }
}
