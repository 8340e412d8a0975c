namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ screen program ZZSpecialDaysVision - 24-PBP /PLUS - specify (set) and delete (remove) the holidays.
    /// With 24-PBP/Plus is possible enter a range of holidays, this commands writes a range in the device. This function is not supported by ZZ-Focus,
    /// instead all the single holidays must be entered one by one with the commands WriteHolidayFocusPro
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x92
    /// Command data: start, end
    /// Response code: 0x92
    /// Response data: start, end
    /// </para>
    /// </remarks>
    public sealed class WriteHolidayRangeCommand : DeviceCommand
    {
        /// <summary>
        /// The start and end each take a day byte and a month byte, in the order start day, start
        /// month, end day, end month.
        /// </summary>
        private const int _startDayIndex = 0;
        private const int _startMonthIndex = 1;
        private const int _endDayIndex = 2;
        private const int _endMonthIndex = 3;

        public byte StartDay
        {
            get { return Data[_startDayIndex]; }
            set { Data[_startDayIndex] = value; }
        }

        public byte StartMonth
        {
            get { return Data[_startMonthIndex]; }
            set { Data[_startMonthIndex] = value; }
        }

        public byte EndDay
        {
            get { return Data[_endDayIndex]; }
            set { Data[_endDayIndex] = value; }
        }

        public byte EndMonth
        {
            get { return Data[_endMonthIndex]; }
            set { Data[_endMonthIndex] = value; }
        }

        /// <summary>
        /// There is no year and no check on the values, so an invalid day or month is sent exactly
        /// as set.
        /// </summary>
        public WriteHolidayRangeCommand() : base(new byte[4])
        {
            Command = (byte)SepCommandCode.WriteHolidayRange;
        }
    }
}
