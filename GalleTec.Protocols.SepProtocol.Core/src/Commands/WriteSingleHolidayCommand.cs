/*
 * Carries one holiday as two raw data bytes, day at index 0 and month at index 1, each stored
 * exactly as given with no range check.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteSingleHolidayCommand : DeviceCommand
    {
        private const int _dayIndex = 0;
        private const int _monthIndex = 1;

        public byte Day
        {
            get { return Data[_dayIndex]; }
            set { Data[_dayIndex] = value; }
        }

        public byte Month
        {
            get { return Data[_monthIndex]; }
            set { Data[_monthIndex] = value; }
        }

        /// <summary>
        /// Both bytes start at zero until Day and Month are assigned.
        /// </summary>
        public WriteSingleHolidayCommand() : base(new byte[2])
        {
            Command = (byte)SepCommandCode.WriteSingleHoliday;
        }
    }
}
