using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ-Focus holiday list for time zone control (with means of the 32-PBP)
    /// The command writes a list of holidays in the device.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x92
    /// Command data: date, type, repetition
    /// Response code: 0x92
    /// Response data: date, type, repetition, result (ZZ screen program)
    /// </para>
    /// </remarks>
    public sealed class WriteHolidayFocusProRangeCommand : DeviceCommand
    {
        private int holidayCount;

        /// <summary>
        /// This uses the same 3-byte packing as the list-continue command but with no block byte,
        /// so entry n starts at offset n × 3. At most 50 fit.
        /// </summary>
        public void AddHoliday(DateTime date, HolidaysType holidayType, bool isRepeating)
        {
            var packedDate = new byte[1];

            packedDate[0] = (byte)(date.Day);
            packedDate[0] |= (byte)(date.Month << 5);
            packedDate.CopyTo(Data, (0 + (holidayCount * 3)));

            packedDate[0] = (byte)(date.Month >> 3);
            packedDate[0] |= (byte)((date.Year - 2000) << 1);
            packedDate.CopyTo(Data, (1 + (holidayCount * 3)));

            packedDate[0] = (byte)(isRepeating ? 0 : 1);
            packedDate[0] |= (byte)((byte)holidayType << 1);
            packedDate.CopyTo(Data, (2 + (holidayCount * 3)));

            holidayCount++;
        }

        /// <summary>
        /// The buffer is always 150 bytes, whatever the number of holidays actually added.
        /// </summary>
        public WriteHolidayFocusProRangeCommand() : base(new byte[3 * 50]) // max 50 holidays
        {
            Command = (byte)SepCommandCode.WriteHolidayFocusProRange;
        }
    }
}
