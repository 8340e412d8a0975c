using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ screen program 'ZZSpecialDaysFocusProListContinue' - continues the holiday list for freepass/time zone control (with means of the 32-PBP)
    /// The command writes a list of holidays in the device and is executed continuously until all holidays were sent.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x97
    /// Command data: data
    /// Response code: 0x97
    /// Response data: data, result (ZZ screen program)
    /// </para>
    /// </remarks>
    public sealed class WriteHolidayFocusProListContinueCommand : DeviceCommand
    {
        private const int _blockIndex = 0;
        private const int _dataIndex = 1;

        private int holidayCount;

        public byte Block
        {
            get { return Data[_blockIndex]; }
            set { Data[_blockIndex] = value; }
        }

        /// <summary>
        /// Each holiday takes 3 bytes after the block number. At most 50 fit, and a 51st call would
        /// write past the end of the buffer.
        /// </summary>
        public void AddHoliday(DateTime date, HolidaysType holidayType, bool isRepeating)
        {
            var packedDate = new byte[1];

            // The day goes in bits 0 to 4 and the month's low 3 bits in bits 5 to 7. For example,
            // 15 March gives 0x0F | 0x60 = 0x6F.
            packedDate[0] = (byte)(date.Day);
            packedDate[0] |= (byte)(date.Month << 5);
            packedDate.CopyTo(Data, _dataIndex + holidayCount * 3 + 0);

            // The month's top bit goes in bit 0 and the year offset from 2000 in bits 1 to 7. For
            // example, 2024 gives 24 << 1 = 0x30.
            packedDate[0] = (byte)(date.Month >> 3);
            packedDate[0] |= (byte)((date.Year - 2000) << 1);
            packedDate.CopyTo(Data, _dataIndex + holidayCount * 3 + 1);

            // Bit 0 is set for a one-off holiday and clear for a repeating one; the holiday type
            // goes in the bits above it.
            packedDate[0] = (byte)(isRepeating ? 0 : 1);
            packedDate[0] |= (byte)((byte)holidayType << 1);
            packedDate.CopyTo(Data, _dataIndex + holidayCount * 3 + 2);

            holidayCount++;
        }

        public WriteHolidayFocusProListContinueCommand() : base(new byte[1 + (3 * 50)]) // max 50 holidays with blocknr                              
        {
            Command = (byte)SepCommandCode.WriteHolidayFocusProListContinue;
        }
    }
}
